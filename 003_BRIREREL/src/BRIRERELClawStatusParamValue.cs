/*
 * Parameter type that adds no members of its own to its base.
 */
namespace BRIREREL
{
    public class BRIRERELClawStatusParamValue : BRIRERELParamValue
    {
    }
}

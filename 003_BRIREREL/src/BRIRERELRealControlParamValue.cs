/*
 * Adds no members; it carries only what the base parameter value holds.
 */
namespace BRIREREL
{
    public class BRIRERELRealControlParamValue : BRIRERELParamValue
    {
    }
}

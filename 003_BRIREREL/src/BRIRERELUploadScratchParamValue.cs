/*
 * Adds no members; it only gives a distinct BRIRERELParamValue subtype.
 */
namespace BRIREREL
{
    public class BRIRERELUploadScratchParamValue : BRIRERELParamValue
    {
    }
}

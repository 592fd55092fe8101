// Stands in for the platform plug-in's result of a system panel (BRIREREL.Native.BRIRERELNativeResult).
namespace BRIREREL.Native
{
    public enum BRIRERELNativeResult
    {
        Success,
        Cancel,
    }
}

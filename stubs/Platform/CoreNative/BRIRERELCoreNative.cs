// Stands in for the platform plug-in's native core (BRIREREL.CoreNative): on this machine there is no native side to start.
namespace BRIREREL.CoreNative
{
    internal static class BRIRERELCoreNative
    {
        internal static void Init()
        {
        }
    }
}

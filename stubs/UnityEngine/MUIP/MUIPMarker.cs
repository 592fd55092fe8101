// Stand-in for the Modern UI Pack plug-in's Michsky.MUIP namespace; the program imports it but uses none of its types.
namespace Michsky.MUIP
{
    internal static class MUIPMarker
    {
    }
}

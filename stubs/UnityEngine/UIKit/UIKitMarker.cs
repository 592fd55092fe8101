// Stand-in for the UIKit plug-in's namespace; the program imports it but uses none of its types.
namespace UIKit
{
    internal static class UIKitMarker
    {
    }
}

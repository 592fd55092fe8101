// Stand-in for the NaughtyAttributes plug-in's namespace (inspector attributes); the program imports it but uses none of its types.
namespace NaughtyAttributes
{
    internal static class NaughtyAttributesMarker
    {
    }
}

// Stand-in for Unity's Standard Assets UnityStandardAssets.ImageEffects namespace (camera image effects); the program imports it but uses none of its types.
namespace UnityStandardAssets.ImageEffects
{
    internal static class ImageEffectsMarker
    {
    }
}

// Stand-in for UnityEngine.ScreenOrientation (the orientation of the screen).
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }
}

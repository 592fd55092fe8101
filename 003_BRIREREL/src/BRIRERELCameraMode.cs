/*
 * Camera modes: photo is 0 and the default, video is 1.
 */
namespace BRIREREL
{
    public enum BRIRERELCameraMode
    {
        BRIRERELCameraModePhotography = 0,
        BRIRERELCameraModeVideo = 1,
    }
}

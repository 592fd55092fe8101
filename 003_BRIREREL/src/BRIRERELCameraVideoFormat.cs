/*
 * Two video formats: 720 is 0 and the default, 1080 is 1.
 */
namespace BRIREREL
{
    public enum BRIRERELCameraVideoFormat
    {
        BRIRERELCameraVideo_720x302397 = 0,
        BRIRERELCameraVideo_1080x302397 = 1,
    }
}

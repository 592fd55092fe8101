/*
 * Photo sizes 0 to 2, with 720 as the zero default.
 */
namespace BRIREREL
{
    public enum BRIRERELCameraPhotoSize
    {
        BRIRERELCameraPhotoSize_720 = 0,
        BRIRERELCameraPhotoSize_1080 = 1,
        BRIRERELCameraPhotoSize_2K = 2,
    }
}

/*
 * REQUESTING is 0, the default; the two finish states are 1 and 2.
 */
namespace BRIREREL
{
    public enum GimbalCalibrationStatus
    {
        REQUESTING = 0,
        FINISH_SUCCESS = 1,
        FINISH_FAILD = 2,
    }
}

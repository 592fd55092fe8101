/*
 * Starts at 1, so the default value 0 has no name.
 */
namespace BRIREREL
{
    public enum IMUCalibrationStatus
    {
        FINISH_SUCCESS = 1,
        FINISH_FAILD = 2,
    }
}

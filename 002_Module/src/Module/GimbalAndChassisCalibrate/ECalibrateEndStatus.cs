/*
 * Calibration end result: eSuccess is 0 and eFaild is 1.
 */
namespace Module.GimbalAndChassisCalibrate
{
    public enum ECalibrateEndStatus
    {
        eSuccess,
        eFaild
    }
}

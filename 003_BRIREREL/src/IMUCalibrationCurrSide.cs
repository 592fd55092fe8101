/*
 * Five sides numbered 0 to 4, HORIZONTAL being the default 0.
 */
namespace BRIREREL
{
    public enum IMUCalibrationCurrSide
    {
        HORIZONTAL = 0,
        FRONT_UP = 1,
        BACK_UP = 2,
        LEFT_UP = 3,
        RIGHT_UP = 4,
    }
}

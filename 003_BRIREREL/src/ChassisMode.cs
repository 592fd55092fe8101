/*
 * Six modes numbered 0 to 5; MODE_CHASSIS_FREE is the default 0.
 */
namespace BRIREREL
{
    public enum ChassisMode
    {
        MODE_CHASSIS_FREE = 0,
        MODE_CHASSIS_FOLLOW_GIMBAL = 1,
        MODE_GIMBAL_FOLLOW_CHASSIS = 2,
        MODE_CHASSIS_FPV = 3,
        ANT_CHASSIS_FPV = 4,
        ANY = 5,
    }
}

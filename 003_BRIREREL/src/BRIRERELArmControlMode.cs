/*
 * Arm control modes 0 to 2, with AC_UNLOAD as default.
 */
namespace BRIREREL
{
    public enum BRIRERELArmControlMode
    {
        AC_UNLOAD = 0,
        AC_LOAD = 1,
        AC_READY = 2,
    }
}

/*
 * Function kinds the robot can enable, numbered 1 to 6.
 */
namespace BRIREREL
{
    public enum BRIRERELRmEnableFunctionType
    {
        ROBOMASTER_SYSTEM = 1,
        BRIREREL_RM_ENABLE_FUNCTION_TYPE_RC = 2,
        SIMULATOR_STICK_INPUT = 3,
        VIRTUAL_WEAPON_MODE = 4,
        AI = 5,
        CatchInConnecting = 6,
    }
}

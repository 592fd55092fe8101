/*
 * Names external accessories the robot can carry; the gimbal, value 1, is the only one.
 */
namespace BRIREREL
{
    public enum BRIRERELExternalAccessoryType
    {
        ExternalAccessoryGimbal = 1,
    }
}

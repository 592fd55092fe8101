/*
 * Gimbal axis selector; Pitch, value 0, is its only member.
 */
namespace BRIREREL
{
    public enum BRIRERELGimbalAxis
    {
        Pitch = 0,
    }
}

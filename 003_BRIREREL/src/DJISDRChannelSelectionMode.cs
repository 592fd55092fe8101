/*
 * AUTO is 0, the default value, and MANUAL is 1.
 */
namespace BRIREREL
{
    public enum DJISDRChannelSelectionMode
    {
        AUTO = 0,
        MANUAL = 1,
    }
}

/*
 * _10M is 0, the default value, and _20M is 1.
 */
namespace BRIREREL
{
    public enum DJISDRBandwidth
    {
        _10M = 0,
        _20M = 1,
    }
}

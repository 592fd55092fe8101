/*
 * Supported device kinds, with kCommon as the zero default.
 */
namespace BRIREREL
{
    public enum BRIRERELAppSupportedDevice
    {
        kCommon = 0,
        kRobomaster = 1,
    }
}

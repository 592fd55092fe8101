/*
 * Auto is 0, the default value, and Manual is 1.
 */
namespace BRIREREL
{
    public enum BRIRERELWiFiChannelSelectionMode
    {
        BRIRERELWiFiChannelSelectionModeAuto = 0,
        BRIRERELWiFiChannelSelectionModeManual = 1,
    }
}

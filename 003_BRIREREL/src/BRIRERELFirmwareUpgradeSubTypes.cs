/*
 * Lists the firmware-upgrade exchange in numbered steps: start, config, transfer, upgrade status,
 * end and reboot. The device can request an upgrade and get an ack, and joystick upgrades and log
 * fetches have their own steps. The uint base lets values convert to and from uint without a sign
 * change.
 */
namespace BRIREREL
{
    /// <summary>
    /// Sub-types of the FirmwareUpgrade bridge events.
    /// </summary>
    public enum BRIRERELFirmwareUpgradeSubTypes : uint
    {
        BRIRERELFirmwareUpgradeStart = 1,
        BRIRERELFirmwareUpgradeFirmwareCfgString = 2,
        BRIRERELFirmwareUpgradeGetCfgEndStatus = 3,
        BRIRERELFirmwareUpgradeTransferFirmwareStatus = 4,
        BRIRERELFirmwareUpgradeTranserFirmwareEndStatus = 5,
        BRIRERELFirmwareUpgradeUpgradeSatus = 6,
        BRIRERELFirmwareUpgradeEndStatus = 7,
        BRIRERELFirmwareUpgradeReboot = 8,
        /// <summary>
        /// Values 9 and 10 are a pair: the device's upgrade request and the app's acknowledgement
        /// of it.
        /// </summary>
        BRIRERELFirmwareUpgradeDeviceRequestUpgrade = 9,
        BRIRERELFirmwareUpgradeDeviceRequestUpgradeAck = 10,
        BRIRERELFirmwareUpgradeStartJoyStickUpgrade = 11,
        BRIRERELFirmwareUpgradeJoyStickUpgradeEndStatus = 12,
        BRIRERELFirmwareUpgradeGetFirmwareLogResult = 13,
    }
}

namespace Module.FirmwareUpgrade
{
    /// <summary>
    /// States of the firmware upgrade, in the order an upgrade passes through them.
    /// </summary>
    public enum FirmwareUpgradeState
    {
        Initialize,
        LoadCheckingCfg,
        LastVersion,
        LoadCheckCfgFailed,
        HaveNewCfgDown,
        Downloading,
        WaitInstall,
        UpLoadtoDevice,
        DeviceUpgradeing,
        WaitDeviceReboot
    }
}

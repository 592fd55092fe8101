namespace BRIREREL
{
    /// <summary>
    /// The robot's Wi-Fi link mode as the control layer hands it on (numbered as Base.CONTROL.LinkMode).
    /// </summary>
    public enum RMWifiMode
    {
        AP = 0,
        Station = 2,
        None = 4,
    }
}

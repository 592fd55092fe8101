namespace BRIREREL
{
    /// <summary>
    /// How the app reaches the robot: Wi-Fi or a wired link.
    /// </summary>
    public enum BRIRERELNetworkInterfaceType
    {
        Unknown = 0,
        Wireless = 1,
        Ethernet = 2,
    }
}

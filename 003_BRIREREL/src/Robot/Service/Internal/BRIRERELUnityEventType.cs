namespace BRIREREL.Robot.Service.Internal
{
    /// <summary>
    /// Event type of the bridge to the native library: the high 32 bits of an event code
    /// (BRIRERELUnityEvent.GetCode). The native side uses the same numbers.
    /// </summary>
    public enum BRIRERELUnityEventType : uint
    {
        Unknow = 0,
        SetValue = 1,
        GetValue = 2,
        PerformAction = 3,
        StartListening = 4,
        Connection = 5,
        PrintLog = 6,
        FirmwareUpgrade = 7,
        RemoteLink = 8,
        RoboMaster = 9,
        BRIRERELUnityMainFrameEvent = 10,
        SWLinkLogEnableEvent = 11,
    }
}

namespace Module.GamePadStatus
{
    /// <summary>
    /// The notice the gamepad status pop-up shows. None (the default) means no notice is pending.
    /// </summary>
    public enum GamePadStatusType
    {
        None,
        GamePadConnected,
        GamePadDisConnected,
        GamePadMouseConnected,
        GamePadMouseDisConnected,
        GamePadKeybordConnected,
        GamePadKeybordDisConnected,
        GamePadLowBattery,
        DevicesLowBattery,
        DevicesLowestBattery
    }
}

namespace Virtual
{
    public enum VirtualControlEvent
    {
        Stop,
        Start,
        Complete,
        Save,
        PythonCode,
        RunBlock,
        GoProgramListMenu,
        StartPushBatteryPercent,
        StopPushBatteryPercent,
        StartPushWifiQuality,
        StartPushScratchState,
        StopPushScratchState,
        StartPushConnectionStatus,
        StopPushConnectionStatus,
        toggleWebPageFullScreen,
        GoConnectCar,
        PlayAudio,
        GoHome,
        loginExpired,
        GoProgramEditPage,
        GoGuideMenu,
        All
    }
}

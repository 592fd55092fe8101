namespace Module.LAB
{
    /// <summary>
    /// What a lab web page can be told about. A page gets an event only after subscribing to it
    /// (with the page's own callback name, or "" for events the controller handles itself).
    /// </summary>
    public enum WebViewSubscribeEventType
    {
        RobotBatteryPercent,
        GamePadBatteryPercent,
        RobotSignalQuality,
        RobotConnection,
        RobotConnectionType,
        OnlineModules,
        RobotAttitudeInfo,
        RobotGimbalAttitude,
        ScratchDidUpload,
        ScratchBlockState,
        ScratchExecutionState,
        ScratchErrorInfo,
        ScratchLog,
        OuputInfo,
        ToastInfo,
        CodePageTypeDidChanged,
        OnReceiveDsp,
        OnEnterProgramList
    }
}

namespace Module.GimbalAndChassisCalibrate
{
    /// <summary>
    /// Where the chassis run or the gimbal run stands.
    /// </summary>
    public enum ECalibrateStatus
    {
        EInit,
        EWait,
        EProgress,
        EFinish
    }
}

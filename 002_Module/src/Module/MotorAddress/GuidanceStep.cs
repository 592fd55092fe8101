namespace Module.MotorAddress
{
    /// <summary>
    /// Wheel addressing progress as sent with Event_GuidanceStep; the values are the guidance's step
    /// states (0 none, 2 success, 3 failure). STEP2 is the last stage: addressing has finished.
    /// </summary>
    public enum GuidanceStep
    {
        NONE = 0,
        STEP2 = 2,
        ERROR = 3
    }
}

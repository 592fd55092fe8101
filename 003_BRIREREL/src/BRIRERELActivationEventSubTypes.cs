namespace BRIREREL
{
    /// <summary>
    /// Sub-types of the RoboMaster bridge events that carry the robot activation.
    /// </summary>
    public enum BRIRERELActivationEventSubTypes : uint
    {
        SetActivateMetaData = 1,
        SetUserToken = 2,
        SetFirmwarePackageVersion = 3,
        SetProductType = 4,
        StartServerActivation = 5,
        StartRobotActivtion = 6,
        CancelUserActivate = 7,
        RequestForegroundActivate = 8,
        RequestBackgroundActivate = 9,
        ActivationSerialNumber = 10,
        RobotActivationStatus = 11,
        RobotActivateRequestCompleted = 12,
    }
}

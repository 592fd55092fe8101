namespace BRIREREL.Robot.Service.Internal
{
    /// <summary>
    /// Module whose link log SWLinkLogEnableEvent switches (sent as the event's sub-type).
    /// </summary>
    public enum DJISWLinkModuleType : uint
    {
        SDK_MODULE_UNITY = 1,
    }
}

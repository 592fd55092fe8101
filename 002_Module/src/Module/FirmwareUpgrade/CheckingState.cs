namespace Module.FirmwareUpgrade
{
    /// <summary>
    /// Progress of loading and checking a firmware configuration (the server's or the robot's).
    /// </summary>
    public enum CheckingState
    {
        Start,
        Checking,
        CheckSuccece,
        CheckFailed
    }
}

namespace Module.RobotFactory.System
{
    /// <summary>
    /// Log level written as the tag of a log line: I is information.
    /// </summary>
    public enum LogShowType
    {
        I
    }
}

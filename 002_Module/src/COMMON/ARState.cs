namespace COMMON
{
    /// <summary>
    /// Auto-follow state as reported with Event_RobotAutoFollowStateChange (the vision running
    /// status number: 1 detect, 2 pending, 3 tracking); Running is tracking a target.
    /// </summary>
    public enum ARState
    {
        Running = 3
    }
}

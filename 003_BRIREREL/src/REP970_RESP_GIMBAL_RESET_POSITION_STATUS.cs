namespace BRIREREL
{
    /// <summary>
    /// Progress the gimbal reports while it returns to its centre position.
    /// </summary>
    public enum REP970_RESP_GIMBAL_RESET_POSITION_STATUS
    {
        BRIREREL_GIMBAL_RESP_RESET_POSITION_IN_PROCESS = 0,
        BRIREREL_GIMBAL_RESP_RESET_POSITION_END = 1,
    }
}

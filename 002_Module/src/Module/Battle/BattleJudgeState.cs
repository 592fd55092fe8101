namespace Module.Battle
{
    /// <summary>
    /// What a battle player does at a state of the match judge; the values are the numbers of the
    /// judge's states (BattleJudge.state: Init, ScynPlayer, ScynConfig, ScynBattleInfo, Ready, Playing,
    /// GameEnd, Pause) that EventID_JudgeStateChange carries. A paused match waits for a robot to reconnect.
    /// </summary>
    public enum BattleJudgeState
    {
        WaitOtherRobotConnect = 0,
        WaitSync = 1,
        BattleInfoSync = 2,
        Pairing = 3,
        Battle = 5,
        Dead = 6,
        Reconnect = 7,
        Revived = 8
    }
}

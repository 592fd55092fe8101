namespace Module.Battle
{
    /// <summary>
    /// The match judge's states the race screen waits for; the values are the numbers of the judge's
    /// states (BattleJudge.state) that EventID_JudgeStateChange carries.
    /// </summary>
    public enum JudgeState
    {
        ReceiveRoomData = 2,
        LoadedLuaFile = 3,
        RandomSkill = 4,
        Battle = 5
    }
}

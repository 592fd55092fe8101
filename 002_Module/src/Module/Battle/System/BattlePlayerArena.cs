namespace Module.Battle.System
{
    /// <summary>
    /// The arena's game player (BattleJudge/BattleArena/BattlePlayerArena): a battle player with no
    /// rules of its own.
    /// </summary>
    public class BattlePlayerArena : BattlePlayer
    {
    }
}

namespace Module.Battle.System
{
    /// <summary>
    /// The game player of the arena and team modes (BattleJudge/Battle&lt;Mode&gt;/BattlePlayer&lt;Mode&gt;): a
    /// battle player with no rules of its own.
    /// </summary>
    public class BattlePlayerCommon : BattlePlayer
    {
    }
}

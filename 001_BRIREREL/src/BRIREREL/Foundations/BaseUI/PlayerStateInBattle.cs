/*
 * Two battle states for a player: normal (0) and dead (1).
 */
namespace BRIREREL.Foundations.BaseUI
{
    public enum PlayerStateInBattle
    {
        ENormal = 0,
        EDead = 1,
    }
}

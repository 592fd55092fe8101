/*
 * Event ids of the arena battle; the arena's judge sends UpdateRankUI, KillSuccess and
 * ShowFinalRankUI to the screens.
 */
namespace Module.Battle
{
    public enum BattleArenaEventID
    {
        EventID_UpdateRoomUI,
        EventID_SomeOneEnterRoom,
        EventID_SetRoomInfo,
        EventID_BadInjuredCD,
        EventID_RobotRevive,
        EventID_UpdateRankUI,
        EventID_KillSuccess,
        EventID_ShowFinalRankUI,
        EventID_RobotDead
    }
}

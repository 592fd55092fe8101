/*
 * Event IDs for race lap, checkpoint, final and live rank UI, room info and entry, room UI updates
 * and the final countdown, numbered from 0 in declaration order.
 */
namespace Module.Battle.System
{
    public enum BattleRaceEventID
    {
        EventID_InitLapNumUI,
        EventID_InitCheckPointUI,
        EventID_ShowFinalRankUI,
        EventID_ShowLapNumUI,
        EventID_GetChekcPointUI,
        EventID_GetWrongChekcPointUI,
        EventID_SetRoomInfo,
        EventID_SomeOneEnterRoom,
        EventID_UpdateRoomUI,
        EventID_FinalCountDown,
        EventID_UpdateRealTimeRankUI,
        EventID_InitRealTimeRankUI
    }
}

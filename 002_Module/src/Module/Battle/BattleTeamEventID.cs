/*
 * Event ids of the team battle room, with no explicit values, so each id's number is its position
 * and inserting one renumbers every id after it.
 */
namespace Module.Battle
{
    public enum BattleTeamEventID
    {
        EventID_UI2JudgePlay,
        EventID_UpdateLobbyJudgeInfo,
        EventID_UpdateLobbyPlayerInfo,
        EventID_PlayerExitRoom,
        EventID_UI2RoomRequestChangeIndex,
        EventID_UI2ChangeGunTyp,
        EventID_UI2ChangeGameTime,
        EventID_UI2ChangeMaxHp,
        EventID_UI2ChangeSpeed,
        EventID_UI2ChangeReviveEnable,
        EventID_UI2ChangeStronghold,
        EventID_RobotRevive,
        EventID_RobotDead
    }
}

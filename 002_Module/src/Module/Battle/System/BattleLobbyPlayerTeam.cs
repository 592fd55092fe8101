/*
 * Runs the team room's lobby player: it turns the local UI's requests into server commands and
 * publishes the resulting seats and rules to the UI and the shared data pool. start registers the
 * UI handlers, loads the default rules from the configuration on the server and asks for the first
 * free seat. stop removes the same handlers. Seat and rule changes are applied only on the server:
 * CmdChangeSeat checks SeatIsFree against the other lobby players, CmdSetRules ignores non-hosts,
 * and both then call UpdatePlayerInfo. UpdatePlayerInfo writes the local player's record and, for
 * the host's player, the judge record, and raises the matching UI events.
 */
using COMMON;
using UnityEngine;
using UnityEngine.Networking;

namespace Module.Battle.System
{
    /// <summary>
    /// The team room's lobby player (BattleJudge/BattleTeam/LobbyPlayerTeam). Its seat is a place in a
    /// team (TeamID 0 or 1, TeamNum 1 to 3) or the referee's seat (TeamID -1); a new player takes the
    /// first free place. The host's player carries the room's rules (gun, minutes, HP, speed, revive,
    /// strongholds), and every room shows them from it.
    /// </summary>
    public class BattleLobbyPlayerTeam : AutoLobbyPlayer
    {
        /// <summary>
        /// Seats within a team are numbered 1 to this value, so the two teams give six places in
        /// all.
        /// </summary>
        private const int kSeatsPerTeam = 3;

        /// <summary>
        /// The rule fields are filled from the configuration on the server and changed only through
        /// CmdSetRules. Every device shows the host player's copy.
        /// </summary>
        [SyncVar]
        protected int mGunMode;

        [SyncVar]
        protected int mGameTime;

        [SyncVar]
        protected int mMaxHp;

        /// <summary>
        /// Starts at 1, while the other rules stay at 0 until they are set.
        /// </summary>
        [SyncVar]
        protected int mSpeed = 1;

        [SyncVar]
        protected int mReviveEnable;

        [SyncVar]
        protected int mStronghold;

        /// <summary>
        /// SeatIsFree reads this on the other lobby players to compare their seats.
        /// </summary>
        public int TeamNum
        {
            get { return mTeamNum; }
        }

        public override void start()
        {
            EventMachine.Register(BattleTeamEventID.EventID_UI2RoomRequestChangeIndex, OnRequestChangeIndex);
            EventMachine.Register(BattleTeamEventID.EventID_UI2ChangeGunTyp, OnChangeGunType);
            EventMachine.Register(BattleTeamEventID.EventID_UI2ChangeGameTime, OnChangeGameTime);
            EventMachine.Register(BattleTeamEventID.EventID_UI2ChangeMaxHp, OnChangeMaxHp);
            EventMachine.Register(BattleTeamEventID.EventID_UI2ChangeSpeed, OnChangeSpeed);
            EventMachine.Register(BattleTeamEventID.EventID_UI2ChangeReviveEnable, OnChangeReviveEnable);
            EventMachine.Register(BattleTeamEventID.EventID_UI2ChangeStronghold, OnChangeStronghold);
            if (isServer)
            {
                // Only the server loads the defaults. The clients receive them through the synced
                // fields.
                mGunMode = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "Gun", "value");
                // The configured Time is divided by 60000 with integer division, so 300000 gives 5
                // and 90000 gives 1.
                mGameTime = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "Time", "value") / 60000;
                mMaxHp = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "MaxHP", "value");
            }
            // Comes after the defaults are loaded. On the host the command runs at once, so the
            // UpdatePlayerInfo it leads to already carries the loaded rules.
            CmdTakeFreeSeat();
        }

        /// <summary>
        /// Removes the same seven handlers that start registered, so a stopped player stops
        /// answering UI events.
        /// </summary>
        public override void stop()
        {
            EventMachine.Unregister(BattleTeamEventID.EventID_UI2RoomRequestChangeIndex, OnRequestChangeIndex);
            EventMachine.Unregister(BattleTeamEventID.EventID_UI2ChangeGunTyp, OnChangeGunType);
            EventMachine.Unregister(BattleTeamEventID.EventID_UI2ChangeGameTime, OnChangeGameTime);
            EventMachine.Unregister(BattleTeamEventID.EventID_UI2ChangeMaxHp, OnChangeMaxHp);
            EventMachine.Unregister(BattleTeamEventID.EventID_UI2ChangeSpeed, OnChangeSpeed);
            EventMachine.Unregister(BattleTeamEventID.EventID_UI2ChangeReviveEnable, OnChangeReviveEnable);
            EventMachine.Unregister(BattleTeamEventID.EventID_UI2ChangeStronghold, OnChangeStronghold);
        }

        /// <summary>
        /// Nothing blocks the ready state in this mode, and info is left as it was.
        /// </summary>
        public override bool CanReady(ref string info)
        {
            return true;
        }

        public override void UpdatePlayerInfo()
        {
            // Only the device's own player writes LocalPlayerData, so updates for other players
            // never overwrite it.
            if (mIsLocal)
            {
                LOGIC.Data data = LOGIC.DataPool.FindChild("BattleData", "LocalPlayerData");
                if (data == null)
                {
                    // On the first call the record is built with defaults, which the lines below
                    // overwrite at once.
                    data = LOGIC.DataPool.FindChild("BattleData").CreatChildData("LocalPlayerData", "localplayer");
                    data.CreatChildData("Name", "none");
                    data.CreatChildData("TeamID", -1);
                    data.CreatChildData("ID", -1);
                    data.CreatChildData("IsHost", false);
                    data.CreatChildData("TeamCount", 2);
                    data.CreatChildData("AvatarID", 0);
                    data.CreatChildData("TeamNum", 0);
                }
                data.FindChild("Name").Value = mName;
                data.FindChild("TeamID").Value = mTeamID;
                data.FindChild("IsHost").Value = mIsHost;
                data.FindChild("ID").Value = mID;
                data.FindChild("TeamCount").Value = mTeamCount;
                data.FindChild("AvatarID").Value = mAvatarID;
                data.FindChild("TeamNum").Value = mTeamNum;
            }
            // Sent for every player, local or not, so the room UI can draw each seat keyed by
            // netId.
            EventMachine.SendEvent(BattleTeamEventID.EventID_UpdateLobbyPlayerInfo, netId.Value, mName, mIsHost, mIsReady, mTeamID, mAvatarID, isLocalPlayer, mTeamNum);
            // Only the host's player carries the rules, so only its updates refresh the judge
            // record and the judge UI.
            if (mIsHost)
            {
                WriteJudgeInfo();
                EventMachine.SendEvent(BattleTeamEventID.EventID_UpdateLobbyJudgeInfo, isServer, mGunMode, mGameTime, mMaxHp, mSpeed, mReviveEnable, mStronghold);
            }
        }

        // The host's player carries the rules, so every device writes the room's judge record from it.
        private void WriteJudgeInfo()
        {
            LOGIC.Data judgeData = LOGIC.DataPool.FindChild("BattleData", "LocalJudgeData");
            if (judgeData == null)
            {
                // On first use the record is created, already holding the current values.
                judgeData = LOGIC.DataPool.FindChild("BattleData").CreatChildData("LocalJudgeData", "localplayer");
                judgeData.CreatChildData("Mode", "conquer");
                judgeData.CreatChildData("Time", mGameTime);
                judgeData.CreatChildData("Armor", mMaxHp);
                judgeData.CreatChildData("WaterGunType", mGunMode);
                judgeData.CreatChildData("SpeedLevel", mSpeed);
                // Stored as a bool in which only 1 counts as on: 0 or 2 both give false.
                judgeData.CreatChildData("ReviveEnable", mReviveEnable == 1);
                judgeData.CreatChildData("Stronghold", mStronghold);
            }
            // Every call rewrites each child, so the record follows the latest synced rules.
            judgeData.FindChild("Mode").Value = "conquer";
            judgeData.FindChild("Time").Value = mGameTime;
            judgeData.FindChild("Armor").Value = mMaxHp;
            judgeData.FindChild("WaterGunType").Value = mGunMode;
            judgeData.FindChild("SpeedLevel").Value = mSpeed;
            judgeData.FindChild("ReviveEnable").Value = mReviveEnable == 1;
            judgeData.FindChild("Stronghold").Value = mStronghold;
        }

        #region room events of the local player

        private void OnRequestChangeIndex(params object[] args)
        {
            // args[0] and args[1] must be ints: the requested team and the seat number.
            CmdChangeSeat((int)args[0], (int)args[1]);
        }

        private void OnChangeGunType(params object[] args)
        {
            // Each rule handler sends the whole set, with args[0] as the one changed value and the
            // rest taken from the current synced fields.
            CmdSetRules((int)args[0], mGameTime, mMaxHp, mSpeed, mReviveEnable, mStronghold);
        }

        private void OnChangeGameTime(params object[] args)
        {
            CmdSetRules(mGunMode, (int)args[0], mMaxHp, mSpeed, mReviveEnable, mStronghold);
        }

        private void OnChangeMaxHp(params object[] args)
        {
            CmdSetRules(mGunMode, mGameTime, (int)args[0], mSpeed, mReviveEnable, mStronghold);
        }

        private void OnChangeSpeed(params object[] args)
        {
            CmdSetRules(mGunMode, mGameTime, mMaxHp, (int)args[0], mReviveEnable, mStronghold);
        }

        private void OnChangeReviveEnable(params object[] args)
        {
            CmdSetRules(mGunMode, mGameTime, mMaxHp, mSpeed, (int)args[0], mStronghold);
        }

        private void OnChangeStronghold(params object[] args)
        {
            CmdSetRules(mGunMode, mGameTime, mMaxHp, mSpeed, mReviveEnable, (int)args[0]);
        }

        #endregion

        #region commands

        [Command]
        private void CmdTakeFreeSeat()
        {
            // Searches team 0 seats 1 to 3, then team 1. For example, with team 0 full and team 1
            // seat 1 held, it takes team 1 seat 2. If all six seats are held it changes nothing
            // and sends no update. It never picks the referee seat (TeamID -1).
            for (int team = 0; team < 2; team++)
            {
                for (int num = 1; num <= kSeatsPerTeam; num++)
                {
                    if (SeatIsFree(team, num))
                    {
                        // Called on the server, so it runs directly and repeats the free check.
                        CmdChangeSeat(team, num);
                        return;
                    }
                }
            }
        }

        // A seat held by another player is refused, and the room keeps showing the old one.
        [Command]
        private void CmdChangeSeat(int teamID, int teamNum)
        {
            // Only other players can block a seat. The player's own current seat never does.
            if (SeatIsFree(teamID, teamNum))
            {
                mTeamID = teamID;
                mTeamNum = teamNum;
            }
            // Sent whether or not the seat changed, so the requester's UI is refreshed either way.
            UpdatePlayerInfo();
        }

        // Only the host sets the rules.
        [Command]
        private void CmdSetRules(int gunMode, int gameTime, int maxHp, int speed, int reviveEnable, int stronghold)
        {
            // mIsHost is read from the player whose command this is, so rule requests from a
            // non-host player have no effect.
            if (!mIsHost)
            {
                return;
            }
            mGunMode = gunMode;
            mGameTime = gameTime;
            mMaxHp = maxHp;
            mSpeed = speed;
            mReviveEnable = reviveEnable;
            mStronghold = stronghold;
            UpdatePlayerInfo();
        }

        #endregion

        private bool SeatIsFree(int teamID, int teamNum)
        {
            // Scans every BattleLobbyPlayerTeam in the scene on each call. A seat matches only
            // when both TeamID and TeamNum are equal, so seat 2 of team 0 does not clash with seat
            // 2 of team 1.
            foreach (BattleLobbyPlayerTeam player in FindObjectsOfType<BattleLobbyPlayerTeam>())
            {
                if (player != this && player.TeamID == teamID && player.TeamNum == teamNum)
                {
                    return false;
                }
            }
            return true;
        }
    }
}

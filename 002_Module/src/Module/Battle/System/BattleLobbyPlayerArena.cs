/*
 * Keeps one arena lobby player's match settings (time, armor, water-gun type, speed level) and its
 * color in sync over UNet, and turns them into local data nodes, robot configuration values and UI
 * events. A change enters through a room-info event, a server Command or a SyncVar hook; each hook
 * stores the value and calls WriteJudgeInfo, which fills the local judge data, rewrites the
 * configuration through ConfigueRobot and raises the room-UI event. The host copies its own
 * settings onto every arena player in the scene through UpdateJudgeInfo. Colors are handed out by
 * the server when a player starts and are pushed back to clients by an RPC.
 */
using UnityEngine;
using UnityEngine.Networking;
using static BRIREREL.Foundations.BaseEventMachine;
using COMMON;
using Base.CONTROL;
using System.Collections.Generic;

namespace Module.Battle.System
{
    public partial class BattleLobbyPlayerArena : AutoLobbyPlayer
    {
        public BattleLobbyPlayerArena():base()
        {

        }
        /// <summary>
        /// Match length in minutes; ConfigueRobot turns it into milliseconds.
        /// </summary>
        [SyncVar(hook = "SetTime")]
        protected int mTime = 3;

        /// <summary>
        /// Armor level; ConfigueRobot multiplies it by 100 to get MaxHP.
        /// </summary>
        [SyncVar(hook = "SetArmor")]
        protected int mArmor = 12;

        [SyncVar(hook = "SetWaterGunType")]
        protected int mWaterGunType = 1;

        /// <summary>
        /// Speed level; ConfigueRobot stores 3 minus this value as MaxSpeed.
        /// </summary>
        [SyncVar(hook = "SetSpeedLevel")]
        protected int mSpeedLevel = 1;
        /// <summary>
        /// Index into GlobeValue.CommonPlayerUIColors and CommonRobotColors; 0 is the fallback
        /// color when no other slot is free.
        /// </summary>
        [SyncVar(hook = "SetColorID")]
        protected int mColorID = 0;


        /// <summary>
        /// UNet does not assign a SyncVar that has a hook, so each hook stores the new value itself
        /// before refreshing anything that depends on it.
        /// </summary>
        protected void SetTime(int value)
        {
            NetworkmTime = value;
            WriteJudgeInfo();
        }
        public int GetTime
        {
            get
            {
                return mTime;
            }
        }


        protected void SetArmor(int value)
        {
            NetworkmArmor = value;
            WriteJudgeInfo();

        }
        public int GetArmor
        {
            get
            {
                return mArmor;
            }
        }


        protected void SetWaterGunType(int value)
        {
            NetworkmWaterGunType = value;
            WriteJudgeInfo();
        }
        public int GetWaterGunType
        {
            get
            {
                return mWaterGunType;
            }
        }
        protected void SetSpeedLevel(int value)
        {
            NetworkmSpeedLevel = value;
            WriteJudgeInfo();
        }
        public int SpeedLevel
        {
            get
            {
                return mSpeedLevel;
            }
        }

        /// <summary>
        /// Color changes refresh the player info, not the judge info, because color feeds the lobby
        /// entry and the robot color.
        /// </summary>
        protected void SetColorID(int value)
        {
            NetworkmColorID = value;
            UpdatePlayerInfo();
        }
        public int GetColorID
        {
            get
            {
                return mColorID;
            }
        }

        /// <summary>
        /// Runs on the server; the SyncVar then carries the value to clients, where SetTime reacts
        /// to it.
        /// </summary>
        [Command]
        protected void CmdSetTime(int value)
        {
            NetworkmTime = value;
        }
        [Command]
        protected void CmdSetArmor(int value)
        {
            NetworkmArmor = value;
        }
        [Command]
        protected void CmdSetWaterGunType(int value)
        {
            NetworkmWaterGunType = value;
        }
        [Command]
        protected void CmdSetSpeedLevel(int value)
        {
            NetworkmSpeedLevel = value;
        }
        /// <summary>
        /// Gives this player the first color slot that no arena player in the scene is using. For
        /// example, with three players whose colors are 0, 1 and 2, slots 0, 1 and 2 are marked as
        /// taken, so the result is 3.
        /// </summary>
        [Command]
        private void CmdServerCalcColorID()
        {
            // The list includes this player, whose color is still the default 0 at start, so it
            // does not block any slot above 0.
            BattleLobbyPlayerArena[] players = GameObject.FindObjectsOfType<BattleLobbyPlayerArena>();
            List<bool> teamFlages = new List<bool>();
            for (int i = 0; i < GlobeValue.CommonPlayerUIColors.Length; i++)
            {
                teamFlages.Add(false);
            }
            for(int i=0;i< players.Length;++i)
            {
                int index = players[i].GetColorID;
                // A color of 0 never marks a slot as taken here; slot 0 is handled by the
                // player-count rule below.
                if(index > 0)
                teamFlages[index] = true;
            }
            // When the player is alone, slot 0 stays free, so that player keeps color 0; once
            // there are others, slot 0 is reserved.
            if(players.Length > 1)
                teamFlages[0] = true;
            // Declared outside the loop so that, after the loop, a value equal to Count shows that
            // no free slot was found.
            int bestIndex = 0;
            for (bestIndex = 0; bestIndex < teamFlages.Count; ++bestIndex)
            {
                if (teamFlages[bestIndex] == false)
                {
                    NetworkmColorID = bestIndex;
                    CallRpcSetColorID(bestIndex);
                    break;
                }
            }
            // Every slot is taken, so the player shares the fallback color 0.
            if(bestIndex == teamFlages.Count)
            {
                NetworkmColorID = 0;
                CallRpcSetColorID(0);
            }    
        }
        /// <summary>
        /// Runs on clients: it stores the color the server chose and then reports that same value
        /// as the team ID.
        /// </summary>
        [ClientRpc]
        protected void RpcSetColorID(int value)
        {
            NetworkmColorID = value;
            CallCmdChangeTeamID(mColorID);
        }
        /// <summary>
        /// Refreshes everything that depends on the four match settings. Only the local player
        /// writes the shared LocalJudgeData node, while every instance rewrites the configuration
        /// and raises the UI event.
        /// </summary>
        private void WriteJudgeInfo()
        {
            if(mIsLocal)
            {
                LOGIC.Data judgeData = LOGIC.DataPool.FindChild(new string[] { "BattleData", "LocalJudgeData" });
                if (judgeData == null)
                {
                    // The node is created under BattleData only on first use. ColorID is filled
                    // only here; later calls refresh the other five entries.
                    judgeData = LOGIC.DataPool.FindChild(new string[] { "BattleData" }).CreatChildData("LocalJudgeData", "localplayer");
                    judgeData.CreatChildData("Mode", "arena");
                    judgeData.CreatChildData("Time", GetTime);
                    judgeData.CreatChildData("Armor", GetArmor);
                    judgeData.CreatChildData("ColorID", GetColorID);
                    judgeData.CreatChildData("WaterGunType", GetWaterGunType);
                    judgeData.CreatChildData("SpeedLevel", SpeedLevel);
                }
                judgeData.FindChild(new string[] { "Mode" }).Value = "arena";
                judgeData.FindChild(new string[] { "Time" }).Value = GetTime;
                judgeData.FindChild(new string[] { "Armor" }).Value = GetArmor;
                judgeData.FindChild(new string[] { "ColorID" }).Value = GetColorID;
                judgeData.FindChild(new string[] { "WaterGunType" }).Value = GetWaterGunType;
                judgeData.FindChild(new string[] { "SpeedLevel" }).Value = SpeedLevel;
            }

            ConfigueRobot();

            // The UI event carries isServer and the four settings in the order time, armor, gun
            // type, speed level.
            COMMON.EventMachine.SendEvent(BattleArenaEventID.EventID_UpdateRoomUI, isServer, GetTime, GetArmor, GetWaterGunType, SpeedLevel);
        }
        /// <summary>
        /// Publishes this player's lobby entry. For the local player, this also fills
        /// LocalPlayerData and sends the robot color.
        /// </summary>
        public override void UpdatePlayerInfo()
        {
            if(mIsLocal)
            {
                LOGIC.Data data = LOGIC.DataPool.FindChild(new string[] { "BattleData", "LocalPlayerData" });
                if (data == null)
                {
                    data = LOGIC.DataPool.FindChild(new string[] { "BattleData" }).CreatChildData("LocalPlayerData", "localplayer");
                    data.CreatChildData("Name", "none");
                    data.CreatChildData("TeamID", -1);
                    data.CreatChildData("ID", -1);
                    data.CreatChildData("IsHost", false);
                    // Created with 2, but the block below always overwrites it with 16.
                    data.CreatChildData("TeamCount", 2);
                    data.CreatChildData("AvatarID", 0);
                    data.CreatChildData("TeamNum", 0);
                    data.CreatChildData("ColorID", 0);
                }
                data.FindChild(new string[] { "Name" }).Value = mName;
                data.FindChild(new string[] { "TeamID" }).Value = mTeamID;
                data.FindChild(new string[] { "IsHost" }).Value = mIsHost;
                data.FindChild(new string[] { "ID" }).Value = mID;
                data.FindChild(new string[] { "TeamCount" }).Value = 16;
                data.FindChild(new string[] { "AvatarID" }).Value = mAvatarID;
                data.FindChild(new string[] { "TeamNum" }).Value = mTeamNum;
                data.FindChild(new string[] { "ColorID" }).Value = GetColorID;
                // The simulator flag picks the UnReal controller instead of the Real one. The
                // color index selects from CommonRobotColors, so it must be within that array.
                ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real).SendRobotColor(GlobeValue.CommonRobotColors[GetColorID]);

            }            
            COMMON.EventMachine.SendEvent(BattleEventID.EventID_UpdateLobbyPlayer, netId.Value, mName, mIsHost, mIsReady, mTeamID, mAvatarID, isLocalPlayer, GetColorID);
            // Only the host pushes its settings, so that every player ends up with the host's
            // values.
            if (mIsHost)
                UpdateJudgeInfo();

        }
        /// <summary>
        /// Calls the hooks directly on every arena player in the scene instead of going through
        /// Commands, so each player rebuilds its judge data at once. Each player receives four hook
        /// calls, so three players cause twelve WriteJudgeInfo runs.
        /// </summary>
        private void UpdateJudgeInfo()
        {
            BattleLobbyPlayerArena[] players = GameObject.FindObjectsOfType<BattleLobbyPlayerArena>();
            for (int i = 0; i < players.Length; ++i)
            {
                players[i].SetTime(GetTime);
                players[i].SetArmor(GetArmor);
                players[i].SetWaterGunType(GetWaterGunType);
                players[i].SetSpeedLevel(SpeedLevel);
            }
        }
        /// <summary>
        /// Handlers are registered before the color request, and stop removes the same two, so a
        /// stopped player no longer reacts to room events.
        /// </summary>
        public override void start()
        {
            COMMON.EventMachine.Register(BattleArenaEventID.EventID_SomeOneEnterRoom, OnEnterRoom);
            COMMON.EventMachine.Register(BattleArenaEventID.EventID_SetRoomInfo, OnChangeRoomInfo);
            // Asks the server to pick a free color; the result comes back through RpcSetColorID.
            CallCmdServerCalcColorID();

        }
        public override void stop()
        {
            COMMON.EventMachine.Unregister(BattleArenaEventID.EventID_SetRoomInfo, OnChangeRoomInfo);
            COMMON.EventMachine.Unregister(BattleArenaEventID.EventID_SomeOneEnterRoom, OnEnterRoom);

        }

        /// <summary>
        /// Arena players have no ready precondition; info is never changed.
        /// </summary>
        public override bool CanReady(ref string info)
        {
            return true;

        }
        /// <summary>
        /// Writes the match settings into the multiplayer configuration tree. With the defaults (3,
        /// 12, 1, 1), Time becomes 180000 ms, MaxHP 1200, Gun 1 and MaxSpeed 2.
        /// </summary>
        private void ConfigueRobot()
        {
            COMMON.ConfigurationManager.SetValue(GetTime * 60 * 1000, "MultiPlayerConfigurationData", "JudgeConfiguration", "Time", "value");
            COMMON.ConfigurationManager.SetValue(GetArmor * 100, "MultiPlayerConfigurationData", "JudgeConfiguration", "MaxHP", "value");
            COMMON.ConfigurationManager.SetValue(GetWaterGunType, "MultiPlayerConfigurationData", "JudgeConfiguration", "Gun", "value");
            COMMON.ConfigurationManager.SetValue(3 - SpeedLevel, "MultiPlayerConfigurationData", "JudgeConfiguration", "MaxSpeed", "value");
            // These four judge switches are always written as 0 in arena mode.
            COMMON.ConfigurationManager.SetValue(0, "MultiPlayerConfigurationData", "JudgeConfiguration", "ArmorEnable", "value");
            COMMON.ConfigurationManager.SetValue(0, "MultiPlayerConfigurationData", "JudgeConfiguration", "IrEnable", "value");
            COMMON.ConfigurationManager.SetValue(0, "MultiPlayerConfigurationData", "JudgeConfiguration", "BloodCalcEnable", "value");
            COMMON.ConfigurationManager.SetValue(0, "MultiPlayerConfigurationData", "JudgeConfiguration", "StickEnable", "value");

            COMMON.ConfigurationManager.SetValue(100, "MultiPlayerConfigurationData", "SkillConfiguration", "Vertigo", "cd");
            COMMON.ConfigurationManager.SetValue(100, "MultiPlayerConfigurationData", "SkillConfiguration", "Blindness", "cd");
            COMMON.ConfigurationManager.SetValue(100, "MultiPlayerConfigurationData", "SkillConfiguration", "Invincible", "cd");
            COMMON.ConfigurationManager.SetValue(100, "MultiPlayerConfigurationData", "SkillConfiguration", "SpeedUp", "cd");
            // The four named skills get a cooldown of 100; CustomSkill gets 0.
            COMMON.ConfigurationManager.SetValue(0, "MultiPlayerConfigurationData", "SkillConfiguration", "CustomSkill", "cd");

            float vertigoTime = COMMON.ConfigurationManager.GetValue<float>("BattleParamConfigurationData", "battleParam", "VertigoTime");
            float blindnessTime = COMMON.ConfigurationManager.GetValue<float>("BattleParamConfigurationData", "battleParam", "BlindnessTime");
            float speedUpTime = COMMON.ConfigurationManager.GetValue<float>("BattleParamConfigurationData", "battleParam", "SpeedUpTime");
            float invincibleTime = COMMON.ConfigurationManager.GetValue<float>("BattleParamConfigurationData", "battleParam", "InvincibleTime");

            // Buff durations are read in seconds from the battle parameters and stored as whole
            // milliseconds; the int cast truncates, so 1.5005 s becomes 1500.
            COMMON.ConfigurationManager.SetValue((int)(vertigoTime*1000), "MultiPlayerConfigurationData", "buffConfiguration", "Vertigo", "cd");
            COMMON.ConfigurationManager.SetValue((int)(blindnessTime * 1000), "MultiPlayerConfigurationData", "buffConfiguration", "Blindness", "cd");
            COMMON.ConfigurationManager.SetValue((int)(invincibleTime*1000), "MultiPlayerConfigurationData", "buffConfiguration", "Invincible", "cd");
            COMMON.ConfigurationManager.SetValue((int)(speedUpTime*1000), "MultiPlayerConfigurationData", "buffConfiguration", "SpeedUp", "cd");

            // The overheat values are copied unchanged from the battle parameters into the judge
            // configuration.
            int OverheatIncrease = COMMON.ConfigurationManager.GetValue<int>("BattleParamConfigurationData", "battleParam", "OverheatIncrease");
            int OverheatCool1 = COMMON.ConfigurationManager.GetValue<int>("BattleParamConfigurationData", "battleParam", "OverheatCool1");
            int OverheatCool2 = COMMON.ConfigurationManager.GetValue<int>("BattleParamConfigurationData", "battleParam", "OverheatCool2");

            COMMON.ConfigurationManager.SetValue(OverheatIncrease, "MultiPlayerConfigurationData", "JudgeConfiguration", "OverheatIncrease", "value");
            COMMON.ConfigurationManager.SetValue(OverheatCool1, "MultiPlayerConfigurationData", "JudgeConfiguration", "OverheatCool1", "value");
            COMMON.ConfigurationManager.SetValue(OverheatCool2, "MultiPlayerConfigurationData", "JudgeConfiguration", "OverheatCool2", "value");


            int GunSpeed = COMMON.ConfigurationManager.GetValue<int>("BattleParamConfigurationData", "battleParam", "GunSpeed");

            // Gun type 0 fires at GunSpeed plus 2; every other type uses GunSpeed as it is.
            if (GetWaterGunType == 0)
            {
                COMMON.ConfigurationManager.SetValue(GunSpeed + 2, "MultiPlayerConfigurationData", "JudgeConfiguration", "ShootingFrequency", "value");
            }
            else
            {
                COMMON.ConfigurationManager.SetValue(GunSpeed, "MultiPlayerConfigurationData", "JudgeConfiguration", "ShootingFrequency", "value");
            }
        }
        /// <summary>
        /// When someone enters the room, the host re-sends its settings so that the newcomer
        /// receives them.
        /// </summary>
        private void OnEnterRoom(params object[] args)
        {
            if(mIsHost)
            {
                UpdateJudgeInfo();
            }
        }
        /// <summary>
        /// Expects args as boxed ints in the order time, armor, gun type, speed level; any other
        /// boxed type makes the cast throw. The values are stored locally, sent to the server
        /// through Commands and then copied to every player in the scene.
        /// </summary>
        private void OnChangeRoomInfo(params object[] args)
        {
            NetworkmTime = (int)args[0];
            NetworkmArmor = (int)args[1];
            NetworkmWaterGunType = (int)args[2];
            NetworkmSpeedLevel = (int)args[3];
            CallCmdSetTime(GetTime);
            CallCmdSetArmor(GetArmor);
            CallCmdSetWaterGunType(GetWaterGunType);
            CallCmdSetSpeedLevel(mSpeedLevel);
            UpdateJudgeInfo();
        }
    }
}

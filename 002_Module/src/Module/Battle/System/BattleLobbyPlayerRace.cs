/*
 * Keeps a race lobby player's checkpoint count, lap count, speed level and color index in UNET
 * SyncVars, and mirrors them into the BattleData pool, robot configuration and UI events. When a
 * synced value changes, its hook stores it and calls WriteJudgeInfo, or UpdatePlayerInfo for the
 * color. On start the player subscribes to room events and asks the server for a free color, which
 * comes back through an RPC. Room-info events send the new values to the server through commands
 * and also copy them at once into every lobby player in the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Module.Battle.System
{
	public class BattleLobbyPlayerRace : AutoLobbyPlayer
	{
		/// <summary>
		/// SyncVar hook: UNET skips the field assignment when a hook exists, so the hook stores the
		/// value itself before WriteJudgeInfo refreshes judge data. UpdateJudgeInfo also calls it
		/// directly on other players' objects.
		/// </summary>
		protected void SetCheckPointNum(int value)
		{
			mCheckPointNum = value;
			WriteJudgeInfo();
		}

		[SyncVar(hook = "SetCheckPointNum")]
		protected int mCheckPointNum = 5;

		public int CheckPointNum
		{
			get
			{
				return mCheckPointNum;
			}
		}

		protected void SetLAPNum(int value)
		{
			mLAPNum = value;
			WriteJudgeInfo();
		}

		[SyncVar(hook = "SetLAPNum")]
		protected int mLAPNum = 3;

		public int LAPNum
		{
			get
			{
				return mLAPNum;
			}
		}

		protected void SetSpeedLevel(int value)
		{
			mSpeedLevel = value;
			WriteJudgeInfo();
		}
		
		[SyncVar(hook = "SetSpeedLevel")]
		protected int mSpeedLevel = 1;
		
		public int SpeedLevel
		{
			get
			{
				return mSpeedLevel;
			}
		}

		/// <summary>
		/// Used as an index into CommonPlayerUIColors when a color is picked and into
		/// CommonRobotColors in UpdatePlayerInfo, so it has to stay below both table lengths.
		/// </summary>
		[SyncVar(hook = "SetColorID")]
		protected int mColorID = 0;


		protected void SetColorID(int value)
		{
			mColorID = value;
			UpdatePlayerInfo();
		}

		public int ColorID
		{
			get
			{
				return mColorID;
			}
		}

		#region commands
		/// <summary>
		/// Runs on the server; setting the SyncVar there sends the value to clients, where the
		/// SetCheckPointNum hook fires.
		/// </summary>
		[Command]
		protected void CmdSetCheckPointNum(int value)
		{
			mCheckPointNum = value;
		}
		
		
		[Command]
		protected void CmdSetLAPNum(int value)
		{
			mLAPNum = value;
		}
		
		
		[Command]
		protected void CmdSetSpeedLevel(int value)
		{
			mSpeedLevel = value;
		}
		
		/// <summary>
		/// Marks the indexes already used by lobby players and gives this player the first free
		/// one. Index 0 is reserved only when more than one player exists. Example: a table of 4
		/// colors and players holding 0, 2 and 0 give marks [true, false, true, false], so the
		/// result is 1. If every index is taken, it falls back to 0.
		/// </summary>
		[Command]
		void CmdServerCalcColorID()
		{
			BattleLobbyPlayerRace[] players = FindObjectsOfType<BattleLobbyPlayerRace>();

			List<bool> idStatus = new List<bool>();
			for (int i = 0; i < COMMON.GlobeValue.CommonPlayerUIColors.Length; i++)
			{
				idStatus.Add(false);
			}
			for (int i = 0; i < players.Length; i++)
			{
				int id = players[i].ColorID;
				if (id > 0)
				{
					// Throws if another player's ColorID is at or above the color table length.
					idStatus[id] = true;
				}
			}

			if (players.Length > 1)
			{
				idStatus[0] = true;
			}
			int idx;
			for (idx = 0; idx < idStatus.Count; idx++)
			{
				if (!idStatus[idx])
				{
					mColorID = idx;
					// The RPC sets the color on each client, and each client then sets its team ID
					// to the same number.
					RpcSetColorID(idx);
					break;
				}
			}

			if (idx == idStatus.Count)
			{
				mColorID = 0;
				RpcSetColorID(0);
			}
		}

		#endregion

		#region rpcs


		[ClientRpc]
		void RpcUpdateClientRoomInfo(int checkpoint,int lap, int speedLevel)
		{
			CmdSetCheckPointNum(checkpoint);
			CmdSetLAPNum(lap);
			CmdSetSpeedLevel(speedLevel);
		}

		[ClientRpc]
		protected void RpcSetColorID(int value)
		{
			mColorID = value;
			CmdChangeTeamID(mColorID);
		}
		#endregion

		/// <summary>
		/// The local player makes sure LocalPlayerData exists and refreshes it, then sends its
		/// robot color to the real or simulated controller. Every player object raises the
		/// lobby-update event, and the host also pushes its race settings to all players.
		/// </summary>
		public override void UpdatePlayerInfo()
		{
			if (mIsLocal)
			{
				LOGIC.Data localPlayerData = LOGIC.DataPool.FindChild("BattleData", "LocalPlayerData");
				if (localPlayerData == null)
				{
					localPlayerData =
						LOGIC.DataPool.FindChild("BattleData").CreatChildData("LocalPlayerData", "localplayer");
					localPlayerData.CreatChildData("Name", "none");
					localPlayerData.CreatChildData("TeamID", -1);
					localPlayerData.CreatChildData("ID", -1);
					localPlayerData.CreatChildData("IsHost", false);
					localPlayerData.CreatChildData("TeamCount", 2);
					localPlayerData.CreatChildData("AvatarID", 0);
					localPlayerData.CreatChildData("TeamNum", 0);
					localPlayerData.CreatChildData("ColorID", 0);
				}

				localPlayerData.FindChild("Name").Value = mName;
				localPlayerData.FindChild("TeamID").Value = mTeamID;
				localPlayerData.FindChild("IsHost").Value = mIsHost;
				localPlayerData.FindChild("ID").Value = mID;
				// Always written as 16, whatever default was created above.
				localPlayerData.FindChild("TeamCount").Value = 16;
				localPlayerData.FindChild("AvatarID").Value = mAvatarID;
				localPlayerData.FindChild("TeamNum").Value = mTeamNum;
				localPlayerData.FindChild("ColorID").Value = ColorID;

				//let robot chang color
				Base.CONTROL.ControllerFactory.GetControl(
						COMMON.GlobeValue.IsSimulator ? Base.CONTROL.ConnectMode.UnReal : Base.CONTROL.ConnectMode.Real)
				.SendRobotColor(COMMON.GlobeValue.CommonRobotColors[ColorID]);
			}
				// Sent for remote players as well, so the lobby UI gets an entry for each player
				// object.
				COMMON.EventMachine.SendEvent(BattleEventID.EventID_UpdateLobbyPlayer,
					netId.Value, 
					mName, 
					mIsHost,
					mIsReady,
					mTeamID,
					mAvatarID,
					isLocalPlayer,
					ColorID
				);
			if (mIsHost)
			{
				UpdateJudgeInfo();
			}

		}

		/// <summary>
		/// The handlers are registered before the color request, and stop must unregister the same
		/// handler pairs.
		/// </summary>
		public override void start()
		{
			//接收Room信息
			COMMON.EventMachine.Register(BattleRaceEventID.EventID_SetRoomInfo, OnChangeCheckPointNumAndLAPNum);
			COMMON.EventMachine.Register(BattleRaceEventID.EventID_SomeOneEnterRoom, OnEnterRoom);
			CmdServerCalcColorID();
		}

		public override void stop()
		{
			COMMON.EventMachine.Unregister(BattleRaceEventID.EventID_SetRoomInfo, OnChangeCheckPointNumAndLAPNum);
			COMMON.EventMachine.Unregister(BattleRaceEventID.EventID_SomeOneEnterRoom, OnEnterRoom);
		}

		/// <summary>
		/// Race mode puts no condition on readying.
		/// </summary>
		public override bool CanReady(ref string info)
		{
			return true;
		}

		/// <summary>
		/// Writes fixed robot judge and skill settings plus a MaxSpeed derived from SpeedLevel.
		/// Example: SpeedLevel 1 stores 2 and SpeedLevel 3 stores 0.
		/// </summary>
		private void ConfigueRobot()
		{
			//robot maxspeed 1-速度1(最慢） 2-速度2 3-速度3（最快）
			COMMON.ConfigurationManager.SetValue(3 - SpeedLevel, "MultiPlayerConfigurationData", "JudgeConfiguration",
				"MaxSpeed", "value");


			//robot armor 0-关闭（默认），1-开启
			COMMON.ConfigurationManager.SetValue(0, "MultiPlayerConfigurationData", "JudgeConfiguration",
				"ArmorEnable", "value");
			//robot ir 0-关闭（默认），1-开启
			COMMON.ConfigurationManager.SetValue(1, "MultiPlayerConfigurationData", "JudgeConfiguration",
				"IrEnable", "value");
			//robot 掉血 0-关闭（默认），1-开启
			COMMON.ConfigurationManager.SetValue(0, "MultiPlayerConfigurationData", "JudgeConfiguration",
				"BloodCalcEnable", "value");
			//robot 摇杆 0-关闭（默认），1-开启
			COMMON.ConfigurationManager.SetValue(0, "MultiPlayerConfigurationData", "JudgeConfiguration",
				"StickEnable", "value");

			//robot道具
			COMMON.ConfigurationManager.SetValue(100, "MultiPlayerConfigurationData", "SkillConfiguration",
				"Vertigo",
				"cd");
			COMMON.ConfigurationManager.SetValue(100, "MultiPlayerConfigurationData", "SkillConfiguration",
				"Blindness",
				"cd");
			COMMON.ConfigurationManager.SetValue(100, "MultiPlayerConfigurationData", "SkillConfiguration",
				"Invincible",
				"cd");
			COMMON.ConfigurationManager.SetValue(100, "MultiPlayerConfigurationData", "SkillConfiguration",
				"SpeedUp",
				"cd");
			COMMON.ConfigurationManager.SetValue(0, "MultiPlayerConfigurationData", "SkillConfiguration",
				"CustomSkill",
				"cd");


			// Buff durations are read as floats, multiplied by 1000 and truncated, so 2.5 becomes
			// 2500.
			float vertigoTime = COMMON.ConfigurationManager.GetValue<float>("BattleParamConfigurationData", "battleParam",
				"VertigoTime");
			float blindnessTime = COMMON.ConfigurationManager.GetValue<float>("BattleParamConfigurationData",
				"battleParam", "BlindnessTime");
			float invincibleTime = COMMON.ConfigurationManager
				.GetValue<float>("BattleParamConfigurationData", "battleParam", "InvincibleTime");
			float speedUpTime = COMMON.ConfigurationManager.GetValue<float>("BattleParamConfigurationData", "battleParam",
				"SpeedUpTime");

			COMMON.ConfigurationManager.SetValue((int) (vertigoTime * 1000), "MultiPlayerConfigurationData",
				"buffConfiguration",
				"Vertigo", "cd");
			COMMON.ConfigurationManager.SetValue((int) (blindnessTime * 1000), "MultiPlayerConfigurationData",
				"buffConfiguration", "Blindness", "cd");
			COMMON.ConfigurationManager.SetValue((int) (invincibleTime * 1000), "MultiPlayerConfigurationData",
				"buffConfiguration",
				"Invincible", "cd");
			COMMON.ConfigurationManager.SetValue((int) (speedUpTime * 1000), "MultiPlayerConfigurationData",
				"buffConfiguration",
				"SpeedUp", "cd");
		}

		/// <summary>
		/// Calls the hooks directly on every lobby object, this one included, so the values apply
		/// locally without waiting for sync. Each object's WriteJudgeInfo runs three times, once
		/// per value.
		/// </summary>
		private void UpdateJudgeInfo()
		{
			BattleLobbyPlayerRace[] players = FindObjectsOfType<BattleLobbyPlayerRace>();

			for (int i = 0; i < players.Length; i++)
			{
				players[i].SetCheckPointNum(CheckPointNum);
				players[i].SetLAPNum(LAPNum);
				players[i].SetSpeedLevel(SpeedLevel);
			}
		}

		/// <summary>
		/// Only the local player writes LocalJudgeData, creating it with current values on first
		/// use. Every object still rewrites the robot config and raises the room UI event, passing
		/// isServer along.
		/// </summary>
		private void WriteJudgeInfo()
		{
			if (mIsLocal)
			{
				LOGIC.Data localJudgeData = LOGIC.DataPool.FindChild("BattleData", "LocalJudgeData");
				if (localJudgeData == null)
				{
					localJudgeData =
						LOGIC.DataPool.FindChild("BattleData").CreatChildData("LocalJudgeData", "localplayer");
					localJudgeData.CreatChildData("Mode", "race");
					localJudgeData.CreatChildData("CheckPointNum", CheckPointNum);
					localJudgeData.CreatChildData("LAPNum", LAPNum);
					localJudgeData.CreatChildData("ColorID", ColorID);
					localJudgeData.CreatChildData("SpeedLevel", SpeedLevel);
				}

				localJudgeData.FindChild("Mode").Value = "race";
				localJudgeData.FindChild("CheckPointNum").Value = CheckPointNum;
				localJudgeData.FindChild("LAPNum").Value = LAPNum;
				localJudgeData.FindChild("ColorID").Value = ColorID;
				localJudgeData.FindChild("SpeedLevel").Value = SpeedLevel;
			}

			ConfigueRobot();
			COMMON.EventMachine.SendEvent(BattleRaceEventID.EventID_UpdateRoomUI, isServer, CheckPointNum, LAPNum, SpeedLevel);
		}

		private void OnEnterRoom(params object[] args)
		{
			if (mIsHost)
			{
				UpdateJudgeInfo();
			}
		}

		/// <summary>
		/// Expects checkpoint, lap and speed level as boxed ints in that order; anything else makes
		/// the cast throw. The values go to the server through the commands and are then applied
		/// locally at once.
		/// </summary>
		private void OnChangeCheckPointNumAndLAPNum(params object[] args)
		{
			int checkpoint = (int) args[0];
			int lap = (int) args[1];
			int speedLevel = (int) args[2];

			CmdSetCheckPointNum(checkpoint);
			CmdSetLAPNum(lap);
			CmdSetSpeedLevel(speedLevel);

			UpdateJudgeInfo();
		}
	}
}

/*
 * Runs a Unity UNET lobby for battles. On host or client start it reads the battle mode and player
 * limit from DataPool and loads the matching game and lobby player prefabs; the client side also
 * registers event handlers, which OnDestroy removes again. When the room reports ready, or a
 * client exits, ChangeToBattle checks every AutoLobbyPlayer child, fixes the room size, assigns
 * per-team IDs and starts a three-second countdown that changes to playScene only if everyone is
 * still ready. Entering any logic state other than StateModule shuts down networking and
 * discovery. Wifi SSID changes are forwarded as an event once a first name has been recorded.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using COMMON;
using UnityEngine.SceneManagement;
using LOGIC;
using UnityEngine.Networking.NetworkSystem;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using System.Collections.Generic;

namespace Module.Battle.System
{
	public class AutoNetworkManager : NetworkLobbyManager
	{
		/// <summary>
		/// Last SSID seen; "none" means nothing is recorded yet, so the first reported name is only
		/// stored and raises no event.
		/// </summary>
		string mWifiName = "none";


		#region Init

		/// <summary>
		/// Mirrors the registrations made in OnStartClient; keep both lists matching so no handler
		/// outlives this component.
		/// </summary>
		private void OnDestroy()
		{
			EventMachine.Unregister(BattleEventID.EventID_RPCRoomReadySuccess, OnRoomReadySuccess);
			EventMachine.Unregister(BattleEventID.EventID_EnterLobby, OnDestroyDeviceConnectListener);
			EventMachine.Unregister(BattleEventID.EventID_EnterRoom, OnDestroyDeviceConnectListener);
			EventMachine.Unregister(BattleEventID.EventID_EnterBattle, OnCreateDeviceConnectListener);
			EventMachine.Unregister(CommonEventID.Event_Logic_StateEnter, OnExitBattleState);
			EventMachine.Unregister(BattleEventID.EventID_ChangeMaxPlayer, OnChangeMaxPlayer);
			BRIRERELNetworkManager.DefaultManager().OnSSIDChanged -= OnWifiSSIDChange;
		}

		public override void OnStartHost()
		{
			Debuger.Log("log_ver1.0", "OnStartHost");
			// The host takes its capacity from HostInfo.MaxNum; ChangeToBattle and
			// OnChangeMaxPlayer may overwrite it later.
			this.maxPlayers = DataPool.FindChild("BattleData", "HostInfo", "MaxNum").GetValue<int>();
			this.minPlayers = 0;
			string type = DataPool.FindChild("BattleData", "HostInfo", "Mode").GetValue<string>();

			//game player prefap设置
			this.gamePlayerPrefab = BattleJudge.GetPlayerPrefab(type);

			//lobby player prefap设置
			this.lobbyPlayerPrefab = Resources.Load<NetworkLobbyPlayer>("BattleJudge/Battle" + type + "/LobbyPlayer" + type);

			//初始化
			base.OnStartHost();
			// The heartbeat is created through ClockMachine with a value of 1 rather than
			// immediately after base.OnStartHost.
			Singleton<ClockMachine>.Instance.CreateClock(1, () =>
			{
				NetHeartbetTest.CreateNetHeartbet();
			});
		}

		public override void OnStartClient(NetworkClient lobbyClient)
		{
			Debuger.Log("log_ver1.0", "OnStartClient");
			//设置game player prefap
			string type = DataPool.FindChild("BattleData", "HostInfo", "Mode").GetValue<string>();
			// Client and host derive prefabs from the same Mode value, e.g. Mode "X" loads
			// "BattleJudge/Battle" + "X" + "/LobbyPlayer" + "X".
			this.gamePlayerPrefab = BattleJudge.GetPlayerPrefab(type);

			//设置lobby player prefap
			this.lobbyPlayerPrefab = Resources.Load<NetworkLobbyPlayer>("BattleJudge/Battle" + type + "/LobbyPlayer" + type);
			base.OnStartClient(lobbyClient);
			#region 注册事件

			EventMachine.Register(BattleEventID.EventID_RPCRoomReadySuccess, OnRoomReadySuccess);
			EventMachine.Register(BattleEventID.EventID_EnterLobby, OnDestroyDeviceConnectListener);
			EventMachine.Register(BattleEventID.EventID_EnterRoom, OnDestroyDeviceConnectListener);
			EventMachine.Register(BattleEventID.EventID_EnterBattle, OnCreateDeviceConnectListener);
			EventMachine.Register(CommonEventID.Event_Logic_StateEnter, OnExitBattleState);
			EventMachine.Register(BattleEventID.EventID_ChangeMaxPlayer, OnChangeMaxPlayer);
			#endregion

			BRIRERELNetworkManager.DefaultManager().OnSSIDChanged += OnWifiSSIDChange;
			// Seeds mWifiName with the current SSID; because it starts as "none", this first call
			// only records the name.
			OnWifiSSIDChange(BRIRERELNetworkManager.DefaultManager().SSID);
		}

		public override void OnStopClient()
		{
			base.OnStopClient();
			// EnterLobby also reaches OnDestroyDeviceConnectListener through the handler
			// registered in OnStartClient.
			EventMachine.SendEvent(BattleEventID.EventID_EnterLobby);
		}

		public override void OnLobbyClientDisconnect(NetworkConnection conn)
		{
			EventMachine.SendEvent(BattleEventID.EventID_Disconnect);
		}
		#endregion

		#region Client

		/// <summary>
		/// 客户端连接添加（client add）fail
		/// </summary>
		public override void OnLobbyClientAddPlayerFailed()
		{
			EventMachine.SendEvent(BattleEventID.EventID_AddRoomFailed);
		}

		/// <summary>
		/// 服务器人满通知客户端回调（人满 预准备）
		/// </summary>
		public override void OnLobbyServerPlayersReady()
		{
		}

        #endregion

        #region Server
        /// <summary>
        /// 服务器断开连接（人满延迟准备）
        /// </summary>
        /// <param name="conn"></param>
        public override void OnLobbyServerDisconnect(NetworkConnection conn)
		{
			// Disconnects during the play scene are ignored; otherwise readiness is re-checked
			// after a 0.5 delay so the remaining players are evaluated.
			if (SceneManager.GetActiveScene().name == playScene) return;
            Singleton<ClockMachine>.Instance.CreateClock(0.5f, () =>
            {
                if (IsAllPlayersReady())
                {
                    OnLobbyServerPlayersReady();
                }
            });
        }

		#endregion
		/// <summary>
		/// 客户端退出(服务器关闭、断开连接)（ExitLBS）
		/// </summary>
		public override void OnLobbyClientExit()
		{
			base.OnLobbyClientExit();
			//场景相同的判断
			if (SceneManager.GetActiveScene().name == playScene) return;
            // Outside playScene a departed player may leave the rest all ready, so ChangeToBattle
            // is retried after a 0.5 delay.
            Singleton<ClockMachine>.Instance.CreateClock(0.5f, () =>
            {
                ChangeToBattle();
            });
        }

		/// <summary>
		/// 场景切换回调
		/// </summary>
		/// <param name="sceneName"></param>
		public override void OnLobbyServerSceneChanged(string sceneName)
		{
			base.OnLobbyServerSceneChanged(sceneName);

			// RoomScene restores maxPlayers from DataPool, undoing the narrowed value set in
			// ChangeToBattle; BattleScene creates the judge for the mode.
			if (sceneName == "RoomScene")
			{
				this.maxPlayers = DataPool.FindChild("BattleData", "HostInfo", "MaxNum").GetValue<int>();
			}
			else if (sceneName == "BattleScene")
			{
				//type->judge
				BattleJudge.CreateJudge(DataPool.FindChild("BattleData", "HostInfo", "Mode").GetValue<string>());
			}
		}


		#region 开始战斗倒计时
		IEnumerator Start2Battle()
		{
			// The countdown duration is sent with RoomAllReady so listeners can show the same
			// three seconds.
			float clock = 3f;
			EventMachine.SendEvent(BattleEventID.EventID_RoomAllReady,clock);
			while (clock >= 0)
			{
				// Any player becoming unready ends the wait early; the check after the loop then
				// fails and the room size is restored.
				if (!IsAllPlayersReady())
				{
					break;
				}
				// Counts down by frame time until clock drops below zero, so the wait is slightly
				// over three seconds.
				clock -= Time.deltaTime;
				yield return null;
			}
			// Re-checked here because the loop also ends when time runs out, not only on an
			// unready player.
			if (IsAllPlayersReady())
			{
				this.ServerChangeScene(playScene);
			}
			else
			{
				this.maxPlayers = DataPool.FindChild("BattleData", "HostInfo", "MaxNum").GetValue<int>();
			}
		}

		bool IsAllPlayersReady()
		{
			// Only lobby players parented under this object are counted; with none found the
			// method returns true.
			AutoLobbyPlayer[] players = GetComponentsInChildren<AutoLobbyPlayer>();
			foreach (var item in players)
			{
				if (!item.IsReady)
				{
					Debuger.Log("log_ver1.0", "IsAllPlayersReady:" + item.PlayerName);
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// 在开始游戏之前，配置ID、teamcount、simulator
		/// </summary>
		void ConfigurationPlayerID()
		{
			// TeamCount is used as a divisor below, so a zero value throws DivideByZeroException.
			int teamCount = DataPool.FindChild("BattleData", "HostInfo", "TeamCount").GetValue<int>();

			AutoLobbyPlayer[] players = GetComponentsInChildren<AutoLobbyPlayer>();
			Dictionary<int, int> teams = new Dictionary<int, int>();

			for (int i = 0; i < players.Length; i++)
			{
				// ID is 16 / teamCount (integer division) * teamID plus the player's order within
				// the team; with teamCount 2, the second player of team 1 gets 8 * 1 + 1 = 9, and
				// with teamCount 3 the block size is 5.
				int teamID = players[i].TeamID;

				if (!teams.ContainsKey(teamID))
				{
					teams[teamID] = 0;
				}

                //按队伍计算出每个人的ID
                int id = 16 / teamCount * teamID + teams[teamID];
				// Increment after computing the ID so the first member of each team gets offset 0.
				teams[teamID] += 1;

				//修改ID和TeamCount
				players[i].CallCmdChangeID(id);
				// Each player also receives the team count, so every client uses the same value as
				// the ID calculation.
				players[i].CallCmdChangeTeamCount(teamCount);
				players[i].CallCmdSetSimulator();
				Debug.LogWarning("battle----->ConfigurationPlayerID: teamID" + teamID);
				Debug.LogWarning("battle----->ConfigurationPlayerID: id" + id);
				Debug.LogWarning("battle----->ConfigurationPlayerID: teamCount" + teamCount);
				Debug.LogWarning("battle----->ConfigurationPlayerID: teams[teamID]" + teams[teamID]);
			}
		}
		#endregion
		/// <summary>
		/// args[0] must be a bool; any other payload makes the cast throw.
		/// </summary>
		void OnRoomReadySuccess(params object[] args)
		{
			//准备节点：可以跳转到战斗
			bool isSucc = (bool)args[0];

			Debuger.Log("log_ver1.0", "OnRoomReadySuccess------------>" + isSucc);
			if (isSucc)
			{
				ChangeToBattle();
			}
		}


		/// <summary>
		/// 创建设备连接监听器（当战斗月球时，要存在此器件）
		/// </summary>
		/// <param name="args"></param>
		void OnCreateDeviceConnectListener(params object[] args)
		{
			// The listener is added only when the local player has a TeamID other than -1; the
			// component check prevents duplicates.
			if (DataPool.FindChild("BattleData", "LocalPlayerData", "TeamID") == null)return;
			if (DataPool.FindChild("BattleData", "LocalPlayerData", "TeamID").GetValue<int>() == -1)return;
			if(this.gameObject.GetComponent<DeviceConnectListener>()==null)this.gameObject.AddComponent<DeviceConnectListener>();
		}

		/// <summary>
		/// 销毁设备连接监听器
		/// </summary>
		/// <param name="args"></param>
		void OnDestroyDeviceConnectListener(params object[] args)
		{
			// Removal is skipped when no listener exists, so repeated EnterLobby or EnterRoom
			// events are harmless.
			if(this.gameObject.GetComponent<DeviceConnectListener>()!=null)GameObject.Destroy(GetComponent<DeviceConnectListener>());
		}



		void OnChangeMaxPlayer(params object[] args)
		{
			// args[0] must be an int; it replaces the capacity until a scene change or countdown
			// restores it.
			this.maxPlayers = (int)args[0];
		}

		/// <summary>
		/// 退出战斗状态回调
		/// </summary>
		/// <param name="args"></param>
		void OnExitBattleState(params object[] args)
		{
			//判断状态是否相同
			string stateName = (string)args[0];
			// Only the StateModule state keeps the network alive; entering any other state starts
			// the shutdown coroutine.
			if (stateName == "LOGIC.LogicState+StateModule") return;

			//执行关闭
			StartCoroutine(ShutdownNetwork());
		}
		/// <summary>
		/// 关闭网络
		/// </summary>
		/// <returns></returns>
		IEnumerator ShutdownNetwork()
		{
			// Shows a waiting message, closes discovery and shuts down networking, waits one
			// second if the singleton still exists, then hides the message and destroys the
			// discovery object.
			COMMON.Waitting.ShowWaitting(Languages.GetTextByKey("battle_close_net"));
			NatDiscovery.Instance.CloseDiscovery();
			NetworkManager.Shutdown();
			// wait for shutdown sevice
			if (NetworkManager.singleton != null)
			{
				yield return new WaitForSeconds(1);
			}
			COMMON.Waitting.CloseWitting();
			GameObject.Destroy(NatDiscovery.Instance.gameObject);
		}
		/// <summary>
		/// 切换当无战斗
		/// </summary>
		void ChangeToBattle()
		{
			AutoLobbyPlayer[] players = GetComponentsInChildren<AutoLobbyPlayer>();
			Debuger.Log("log_ver1.0", "OnLobbyServerPlayersReady:" + players.Length);
			// Nothing happens unless every lobby player is ready, so this is a no-op while someone
			// is unready.
			if (IsAllPlayersReady())
			{
				Debuger.Log("log_ver1.0", "OnLobbyServerPlayersReady2:" + players.Length);
				//判断是不是只有一个人玩
				if (players.Length == 1)
				{
					// maxPlayers is set to the current player count, closing the room to further
					// joins; both branches do the same work.
					this.maxPlayers = players.Length;
					//self player config
					ConfigurationPlayerID();

					//开始战斗倒计时
					StartCoroutine(Start2Battle());
				}
				else
				{
					this.maxPlayers = players.Length;
					//self player config
					ConfigurationPlayerID();

					//开始战斗倒计时
					StartCoroutine(Start2Battle());
				}
			}
		}

		#region wifi相关

		void OnWifiSSIDChange(string wifiName)
		{
			// Only a different name triggers anything, so repeated reports of the same SSID are
			// ignored.
			if (mWifiName != wifiName)
			{
				if (mWifiName != "none")
					EventMachine.SendEvent(CommonEventID.EventID_WifiSSIDChange, wifiName);
				mWifiName = wifiName;
			}
		}
		#endregion
	}
}

/*
 * Runs the battle module as a state machine of Lobby, Room, Battle and Exit states owned by
 * SystemBattle. start() creates a coroutine host under LogicRoot, recreates the "BattleData" node
 * in DataPool, opens the battle UI, registers module-wide events, enters Lobby and sets the target
 * frame rate to 60; stop() undoes these steps and switches to Exit. Each state registers its own
 * events in Enter, unregisters them in Exit and writes itself into mLastState, so the next state
 * can tell where it came from. Lobby rebuilds networking and writes HostInfo when a room is
 * created or joined, Room hosts or joins over NetworkManager, and Battle reports the page, judge
 * settings and play time. The states share data through the BattleData tree, chiefly HostInfo's
 * Mode and IPAddress.
 */
using COMMON;
using Base.CONTROL;
using BRIREREL;
using BRIREREL.Foundations;
using LOGIC;
using System.Collections;
using Base.TOOL;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Module.Battle.System
{
    /// <summary>
    /// Nested states reach this object through their mRoot field, using its coroutine tool, its
    /// state machine and its private CreateHostInfoData.
    /// </summary>
    public class SystemBattle : ISystem
    {
        /// <summary>
        /// Created in start and deleted in stop; every coroutine in the nested states (InitNat,
        /// ShutdownNetwork, StartHost, StartClient) is started on it.
        /// </summary>
        protected CoroutineTool mCoroutineTool;

        /// <summary>
        /// Target frame rate in force before start, put back by stop.
        /// </summary>
        private int _frameRate;
        /// <summary>
        /// Each state's Exit writes its own value here; StateRoom.Enter reads it to start hosting
        /// or joining only when arriving from Lobby, so a return from Battle keeps the existing
        /// connection.
        /// </summary>
        private State mLastState = State.Lobby;

        private StateMachine<SystemBattle> mStateMachine;

        /// <summary>
        /// Lobby's Enter starts a coroutine on mCoroutineTool, so the tool is created before
        /// InitState.
        /// </summary>
        public void start()
        {
            COMMON.Loading.SetTipInfo(ModuleType.MT_Battle);
            mCoroutineTool = CoroutineTool.CreateCoroutineTool("SystemBattleObj");
            mCoroutineTool.transform.parent = U3DSingleton<LogicRoot>.Instance.transform;

            // Deleting and recreating BattleData gives each session an empty tree, dropping
            // HostInfo and judge data left from an earlier session.
            DataPool.DeleteChild("BattleData");
            DataPool.CreateChildData("BattleData", "BattleData", false);

            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Battle);
            // These four handlers stay registered in every state until stop, so a disconnect,
            // background flag or network change is handled wherever the module is.
            EventMachine.Register(BattleEventID.EventID_Disconnect, OnDisconnect);
            EventMachine.Register(CommonEventID.EventID_InBackground, OnBackground);
            EventMachine.Register(CommonEventID.EventID_WifiSSIDChange, OnWifiSSIDChange);
            EventMachine.Register(BattleEventID.EventID_UI2ClearJudgeData, OnClearJudgeData);

            InitState();

            // The previous value is saved before the override so stop can restore it.
            _frameRate = Application.targetFrameRate;
            Application.targetFrameRate = 60;
        }

        /// <summary>
        /// Nothing runs per frame; all work is driven by events and coroutines.
        /// </summary>
        public void update()
        {
        }

        public void stop()
        {
            // The module-wide handlers are dropped first, so no disconnect or network event can
            // push the machine back to Lobby while it is being moved to Exit.
            EventMachine.Unregister(BattleEventID.EventID_Disconnect, OnDisconnect);
            EventMachine.Unregister(CommonEventID.EventID_InBackground, OnBackground);
            EventMachine.Unregister(CommonEventID.EventID_WifiSSIDChange, OnWifiSSIDChange);
            EventMachine.Unregister(BattleEventID.EventID_UI2ClearJudgeData, OnClearJudgeData);
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Battle);

            // Switching to the empty Exit state lets the state being left run its Exit and drop
            // its own handlers.
            ExitState();

            // The coroutine tool is deleted only after ExitState, since the states use it up to
            // that point.
            CoroutineTool.DeleteCoroutineTool(mCoroutineTool);
            Application.targetFrameRate = _frameRate;
        }

        /// <summary>
        /// Replaces BattleData/HostInfo with a fresh node holding nine values; Room and Battle read
        /// Mode and IPAddress from it, and an IPAddress of "localhost" marks this device as the
        /// host (see IsHost).
        /// </summary>
        private void CreateHostInfoData
        (
            string name,
            string mode,
            int time,
            int hpMax,
            int max,
            int teamCount,
            string ip,
            string guid,
            int battleVersion
        )
        {
            // An old HostInfo from a previous room is removed first so the new node holds only
            // these values.
            if (DataPool.FindChild(new[] {"BattleData", "HostInfo"}) != null)
            {
                DataPool.FindChild("BattleData").DeleteChildData("HostInfo");
            }

            var hostInfo = DataPool.FindChild("BattleData").CreatChildData("HostInfo", "HostInfo");
            hostInfo.CreatChildData("Name", name);
            hostInfo.CreatChildData("Mode", mode);
            hostInfo.CreatChildData("Time", time);
            hostInfo.CreatChildData("HPMax", hpMax);
            hostInfo.CreatChildData("MaxNum", max);
            hostInfo.CreatChildData("TeamCount", teamCount);
            hostInfo.CreatChildData("IPAddress", ip);
            hostInfo.CreatChildData("Guid", guid);
            hostInfo.CreatChildData("BattleVersion", battleVersion);
        }

        /// <summary>
        /// args[0] must be a bool; true sends the machine to Lobby and false leaves it as it is.
        /// </summary>
        private void OnBackground(params object[] args)
        {
            if ((bool)args[0])
            {
                mStateMachine.ChangeState(State.Lobby);
            }
        }

        /// <summary>
        /// Any open prompt is closed first so this warning replaces it; the move to Lobby happens
        /// only when the prompt's callback runs, not at once.
        /// </summary>
        private void OnWifiSSIDChange(params object[] args)
        {
            InfoShow.ClosePrompt();
            InfoShow.ShowPrompt(Languages.GetTextByKey("battle_can_not_change_network_desc"), () =>
            {
                mStateMachine.ChangeState(State.Lobby);
            }, Languages.GetTextByKey("common_popup_warning"), string.Empty);
        }

        /// <summary>
        /// Removes BattleData/JudgeData when present and does nothing when it is absent.
        /// </summary>
        private void OnClearJudgeData(params object[] args)
        {
            if (DataPool.FindChild(new[] {"BattleData", "JudgeData"}) != null)
            {
                DataPool.FindChild("BattleData").DeleteChildData("JudgeData");
            }
        }

        /// <summary>
        /// A disconnect in any state leads back to Lobby, which rebuilds the network on entry.
        /// </summary>
        private void OnDisconnect(params object[] args)
        {
            mStateMachine.ChangeState(State.Lobby);
        }

        /// <summary>
        /// The four states are keyed by the State enum; Lobby is set as the starting state.
        /// </summary>
        private void InitState()
        {
            mStateMachine = new StateMachine<SystemBattle>(this);
            mStateMachine.Add(State.Lobby, new StateLobby());
            mStateMachine.Add(State.Room, new StateRoom());
            mStateMachine.Add(State.Battle, new StateBattle());
            mStateMachine.Add(State.Exit, new StateExit());
            mStateMachine.SetCurrentState(State.Lobby);
        }

        private void ExitState()
        {
            mStateMachine.ChangeState(State.Exit);
        }

#region State Define

        #region enum State

        /// <summary>
        /// Keys for the state machine; Exit is the target of ExitState and has no behaviour of its
        /// own.
        /// </summary>
        private enum State
        {
            Lobby,
            Room,
            Battle,
            Exit,
        }

        #endregion

        #region class StateLobby

        /// <summary>
        /// Entry point of the module: Enter rebuilds networking through InitNat and listens for
        /// menu events, and a created or joined room writes HostInfo and moves to Room.
        /// </summary>
        private class StateLobby : BRIREREL.Foundations.State<SystemBattle>
        {
            private SystemBattle mRoot;

            /// <summary>
            /// True while InitNat is running, so entering Lobby again during a rebuild skips a
            /// second teardown rather than overlapping it.
            /// </summary>
            private bool mIsNatReStartLock = false;

            public override void Enter(SystemBattle root)
            {
                mRoot = root;
                mRoot.mCoroutineTool.StartCoroutine(InitNat());
                // The controller, the simulated one when GlobeValue.IsSimulator is set, is told
                // the main menu page is showing with no scene.
                ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real)
                    .SendCurrState(BRIRERELAppPage.MainMenu, BRIRERELAppScene.NotShow);
                EventMachine.Register(BattleEventID.EventID_UI2CreateRoom, OnCreateRoom);
                EventMachine.Register(BattleEventID.EventID_UI2EnterRoom, OnEnterRoom);
                EventMachine.Register(BattleEventID.EventID_UI2BackToMenu, OnBackToMenu);
                EventMachine.Register(BattleEventID.EventID_UIConfigurationDone, OnConfigurationDone);
                EventMachine.Register(BattleEventID.EventID_UIConfigurationRestore, OnConfigurationRestore);
            }

            public override void Exit(SystemBattle root)
            {
                EventMachine.Unregister(BattleEventID.EventID_UI2CreateRoom, OnCreateRoom);
                EventMachine.Unregister(BattleEventID.EventID_UI2EnterRoom, OnEnterRoom);
                EventMachine.Unregister(BattleEventID.EventID_UI2BackToMenu, OnBackToMenu);
                EventMachine.Unregister(BattleEventID.EventID_UIConfigurationDone, OnConfigurationDone);
                EventMachine.Unregister(BattleEventID.EventID_UIConfigurationRestore, OnConfigurationRestore);
                // Recorded so Room knows it came from Lobby and must start hosting or joining.
                mRoot.mLastState = State.Lobby;
            }

            /// <summary>
            /// args holds name, mode, time, hpMax, max and teamCount, with guid and battleVersion
            /// optional at 6 and 7; an empty name becomes "Default Room" while a null name stays
            /// null, and ip "localhost" makes this device the host for StateRoom.
            /// </summary>
            private void OnCreateRoom(params object[] args)
            {
                var ip = "localhost";
                var name = (string)args[0];
                name = name == "" ? "Default Room" : name;
                var mode = (string)args[1];
                var time = (int)args[2];
                var hpMax = (int)args[3];
                var max = (int)args[4];
                var teamCount = (int)args[5];
                var guid = "xxx";
                var battleVersion = 0;
                // Without the optional pair the room keeps guid "xxx" and battleVersion 0.
                if (args.Length > 6)
                {
                    guid = (string)args[6];
                    battleVersion = (int)args[7];
                }

                mRoot.CreateHostInfoData(name, mode, time, hpMax, max, teamCount, ip, guid, battleVersion);
                mRoot.mStateMachine.ChangeState(State.Room);
            }

            /// <summary>
            /// args holds ip, name, mode, time, hpMax, max, teamCount and isServer, with guid and
            /// battleVersion optional at 8 and 9; the join proceeds only when the room's version
            /// equals GlobeValue.BattleVersion.
            /// </summary>
            private void OnEnterRoom(params object[] args)
            {
                var ip = (string)args[0];
                var name = (string)args[1];
                var mode = (string)args[2];
                var time = (int)args[3];
                var hpMax = (int)args[4];
                var max = (int)args[5];
                var teamCount = (int)args[6];
                var isServer = (bool)args[7];
                var guid = "xxx";
                var battleVersion = 0;
                // When the sender omits the pair, battleVersion stays 0, so such a join passes
                // only if the local version is also 0.
                if (args.Length > 8)
                {
                    guid = (string)args[8];
                    battleVersion = (int)args[9];
                }

                // Room version above the local one, e.g. room 4 against local 3: the "lower"
                // prompt shows and the lobby stays as it is.
                if (battleVersion > GlobeValue.BattleVersion)
                {
                    InfoShow.ShowPrompt(Languages.GetTextByKey("battle_lobby_version_mismatch_lower"), null, Languages.GetTextByKey("common_popup_normal"), string.Empty);
                    return;
                }

                // Room version below the local one, e.g. room 2 against local 3: the "higher"
                // prompt shows and nothing else happens.
                if (battleVersion < GlobeValue.BattleVersion)
                {
                    InfoShow.ShowPrompt(Languages.GetTextByKey("battle_lobby_version_mismatch_higher"), null, Languages.GetTextByKey("common_popup_normal"), string.Empty);
                    return;
                }

                mRoot.CreateHostInfoData(name, mode, time, hpMax, max, teamCount, ip, guid, battleVersion);
                mRoot.mStateMachine.ChangeState(State.Room);
            }

            /// <summary>
            /// Tears the network down in a coroutine, which then sends Event_Logic_EnterMenu; the
            /// state machine itself is not changed here.
            /// </summary>
            private void OnBackToMenu(params object[] args)
            {
                mRoot.mCoroutineTool.StartCoroutine(ShutdownNetwork());
            }

            private void OnConfigurationDone(params object[] args)
            {
                // Saves the settings to XML when the UI reports the configuration as finished.
                ConfigurationManager.SaveSettingToXml();
            }

            private void OnConfigurationRestore(params object[] args)
            {
                // Resets every configuration value when the UI asks for a restore.
                ConfigurationManager.ResetAllConfiguration();
            }

            /// <summary>
            /// Shuts down discovery, NetworkManager and NetworkTransport, initialises the transport
            /// again, replaces NatDiscovery by instantiating the "BattleNetworkManager" prefab,
            /// starts listening and then sends EventID_EnterLobby. Each pause is a single fixed
            /// wait after one check, not a loop until the condition holds, so the whole rebuild
            /// takes at least 0.5 seconds and at most 2 seconds.
            /// </summary>
            private IEnumerator InitNat()
            {
                if (mIsNatReStartLock)
                {
                    yield break;
                }

                // Taken before the first yield so that a second call during the waits sees it.
                mIsNatReStartLock = true;
                COMMON.Waitting.ShowWaitting(Languages.GetTextByKey("battle_init_net"));
                // The waiting prompt stays up from here until the end of the rebuild.
                yield return new WaitForSeconds(0.5f);
                // 保险流程
                if (NatDiscovery.Instance != null)
                {
                    NatDiscovery.Instance.CloseDiscovery();
                }

                if (NetworkManager.singleton != null)
                {
                    NetworkManager.Shutdown();
                }

                // Checked once after Shutdown; when the singleton still exists, one 0.25-second
                // pause follows.
                if (NetworkManager.singleton != null)
                {
                    yield return new WaitForSeconds(0.25f);
                }

                // The transport is shut down and initialised again so the new discovery and
                // NetworkManager start on a fresh transport.
                NetworkTransport.Shutdown();

                // 保险流程
                if (NetworkTransport.IsStarted)
                {
                    yield return new WaitForSeconds(0.5f);
                }

                NetworkTransport.Init();

                // 保险流程
                if (NatDiscovery.Instance != null)
                {
                    // Unity destroys objects at the end of the frame, so the old discovery can
                    // still be found right after this call, and the check below then waits 0.25
                    // seconds once.
                    UnityEngine.Object.Destroy(NatDiscovery.Instance.gameObject);
                }

                if (UnityEngine.Object.FindObjectOfType<NatDiscovery>() != null)
                {
                    yield return new WaitForSeconds(0.25f);
                }

                // NatDiscovery.Instance is used without a check a few lines below, so this prefab
                // is expected to provide the new discovery instance; the name is set on the clone
                // Unity creates.
                var obj = UnityEngine.Object.Instantiate(Resources.Load("BattleNetworkManager"));
                obj.name = "AutoNetworkManager";
                // 保险流程
                if (!NetworkTransport.IsStarted)
                {
                    yield return new WaitForSeconds(0.25f);
                }

                // Listening for broadcasts is what lets the lobby find rooms that hosts announce
                // with StartBroadcast.
                NatDiscovery.Instance.StartListener();

                // 保险流程
                if (!NetworkTransport.IsBroadcastDiscoveryRunning())
                {
                    yield return new WaitForSeconds(0.25f);
                }

                // The lobby UI is told that networking is ready, then the prompt is closed and the
                // lock released.
                EventMachine.SendEvent(BattleEventID.EventID_EnterLobby);
                COMMON.Waitting.CloseWitting();
                mIsNatReStartLock = false;
            }

            /// <summary>
            /// Closes discovery and shuts down NetworkManager, waits one second once if the
            /// singleton still exists, destroys the discovery object and then asks the logic layer
            /// to return to the main menu.
            /// </summary>
            private IEnumerator ShutdownNetwork()
            {
                COMMON.Waitting.ShowWaitting(Languages.GetTextByKey("battle_close_net"));
                NatDiscovery.Instance.CloseDiscovery();
                NetworkManager.Shutdown();
                if (NetworkManager.singleton != null)
                {
                    yield return new WaitForSeconds(1f);
                }

                UnityEngine.Object.Destroy(NatDiscovery.Instance.gameObject);
                EventMachine.SendEvent(CommonEventID.Event_Logic_EnterMenu);
                COMMON.Waitting.CloseWitting();
            }
        }
        #endregion

        #region class StateRoom
        /// <summary>
        /// Shows the room page for the HostInfo mode and, when arriving from Lobby, starts hosting
        /// or joining; it leaves for Lobby on request or failure and for Battle on
        /// EventID_EnterBattle.
        /// </summary>
        private class StateRoom : BRIREREL.Foundations.State<SystemBattle>
        {
            private SystemBattle mRoot;
            /// <summary>
            /// Set by EventID_EnterRoom and cleared on each Enter; StartClient waits for it in its
            /// last phase.
            /// </summary>
            private bool _isEnterRoom;
            /// <summary>
            /// Handle to StartClient so that going back to Lobby can stop a join still in progress;
            /// the host coroutine is not kept.
            /// </summary>
            private Coroutine mClientCoroutine;

            public override void Enter(SystemBattle root)
            {
                mRoot = root;
                _isEnterRoom = false;
                // Coming back from Battle, mLastState is Battle, so the existing host or client
                // connection is kept and nothing is restarted.
                if (mRoot.mLastState == State.Lobby)
                {
                    // The last room's player and judge data go with it (its players may write them until the
                    // network is rebuilt): this room (of any mode) writes its own.
                    DataPool.FindChild("BattleData").DeleteChildData("LocalPlayerData");
                    DataPool.FindChild("BattleData").DeleteChildData("LocalJudgeData");
                    // IsHost is true only for rooms made by OnCreateRoom, which stores "localhost"
                    // as the address.
                    if (IsHost)
                    {
                        mRoot.mCoroutineTool.StartCoroutine(StartHost());
                    }
                    else
                    {
                        mClientCoroutine = mRoot.mCoroutineTool.StartCoroutine(StartClient());
                    }
                }

                // Mode comes from the HostInfo written in Lobby; an unknown mode is only logged,
                // and the events below are still registered.
                var mode = DataPool.FindChild("BattleData", "HostInfo", "Mode").GetValue<string>();
                if (mode.Equals("Race"))
                {
                    ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real)
                        .SendCurrState(BRIRERELAppPage.RaceOfRoom, BRIRERELAppScene.ShowScene);
                }
                else if (mode.Equals("Arena"))
                {
                    ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real)
                        .SendCurrState(BRIRERELAppPage.ArenaOfRoom, BRIRERELAppScene.ShowScene);
                }
                else if (mode.Equals("Team"))
                {
                    ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real)
                        .SendCurrState(BRIRERELAppPage.TeamOfRoom, BRIRERELAppScene.ShowScene);
                }
                else
                {
                    Debuger.Error("log_ver1.0", $"----->:unknown mode:{mode}");
                }

                EventMachine.Register(BattleEventID.EventID_UI2EnterLobby, OnBackToLobby);
                // A failed join leads to the same handler as the UI's back button, so the client
                // coroutine is stopped in both cases.
                EventMachine.Register(BattleEventID.EventID_AddRoomFailed, OnBackToLobby);
                EventMachine.Register(BattleEventID.EventID_EnterBattle, OnEnterBattle);
                // Only sets _isEnterRoom, which StartClient polls to confirm the room was entered.
                EventMachine.Register(BattleEventID.EventID_EnterRoom, OnEnterRoom);
            }

            public override void Exit(SystemBattle root)
            {
                EventMachine.Unregister(BattleEventID.EventID_UI2EnterLobby, OnBackToLobby);
                EventMachine.Unregister(BattleEventID.EventID_AddRoomFailed, OnBackToLobby);
                EventMachine.Unregister(BattleEventID.EventID_EnterBattle, OnEnterBattle);
                EventMachine.Unregister(BattleEventID.EventID_EnterRoom, OnEnterRoom);
                mRoot.mLastState = State.Room;
            }

            private void OnBackToLobby(params object[] args)
            {
                // A join still running would time out in the lobby and take it back there again.
                if (mClientCoroutine != null)
                {
                    mRoot.mCoroutineTool.StopCoroutine(mClientCoroutine);
                    mClientCoroutine = null;
                }
                mRoot.mStateMachine.ChangeState(State.Lobby);
            }

            private void OnEnterBattle(params object[] args)
            {
                mRoot.mStateMachine.ChangeState(State.Battle);
            }

            private void OnEnterRoom(params object[] args)
            {
                _isEnterRoom = true;
            }

            /// <summary>
            /// Hosts are recognised by the "localhost" address that OnCreateRoom stores; a joined
            /// room holds the address passed in by the UI.
            /// </summary>
            private bool IsHost => DataPool.FindChild("BattleData", "HostInfo", "IPAddress").GetValue<string>() == "localhost";

            /// <summary>
            /// Loads RoomScene asynchronously and checks it each frame, then starts the host and
            /// the room broadcast, and closes the waiting prompt only once the network is active.
            /// </summary>
            private IEnumerator StartHost()
            {
                COMMON.Waitting.ShowWaitting(Languages.GetTextByKey("battle_creating_room"));
                var asyn = SceneManager.LoadSceneAsync("RoomScene");

                //等待资源加载完毕
                while (!asyn.isDone)
                    yield return null;

                NetworkManager.singleton.StartHost();
                NatDiscovery.Instance.StartBroadcast();
                while (NetworkManager.singleton.isNetworkActive == false) //激活后才能使用以下语句
                {
                    yield return null;
                }
                COMMON.Waitting.CloseWitting();
            }

            /// <summary>
            /// Joins in three phases, each counting down up to 4 one-second ticks: wait for
            /// NetworkManager to exist, wait for the client to connect, then wait for
            /// EventID_EnterRoom. A phase that ends with ticks left resets the count to 4; one that
            /// runs out leaves it at 0, so the later loops are skipped and the failure prompt and
            /// move to Lobby follow. Example: connected after two ticks (count 2), reset to 4,
            /// entered after one more tick (count 3), so the prompt closes after 0.25 seconds.
            /// </summary>
            private IEnumerator StartClient()
            {
                COMMON.Waitting.ShowWaitting(Languages.GetTextByKey("battle_joining_room"));
                var ipdata = DataPool.FindChild("BattleData", "HostInfo", "IPAddress");
                // Ends the join at once when HostInfo has no IPAddress.
                if (ipdata == null)
                {
                    yield break;
                }

                var ip = ipdata.GetValue<string>();
                //关闭广播监听
                NatDiscovery.Instance.StopListener();
                NetworkManager.singleton.networkAddress = ip;
                NetworkManager.singleton.StartClient();

                var clock = 4;

                while (NetworkManager.singleton == null && clock > 0)
                {
                    clock--;
                    yield return new WaitForSeconds(1);
                }

                Debuger.Log("log_ver1.0", $"Battle : Enter Room Step 1, Clock : { clock }\tNetworkManager : { NetworkManager.singleton }");

                if (clock > 0)
                {
                    clock = 4;
                }

                // Phase two: a missing NetworkManager or client ends the coroutine after 1.5
                // seconds without any state change, and a connected client breaks out with ticks
                // to spare.
                while (clock > 0)
                {
                    if (NetworkManager.singleton == null)
                    {
                        yield return new WaitForSeconds(1.5f);
                        COMMON.Waitting.CloseWitting();
                        yield break;
                    }

                    if (NetworkManager.singleton.client == null)
                    {
                        yield return new WaitForSeconds(1.5f);
                        COMMON.Waitting.CloseWitting();
                        yield break;
                    }

                    if (NetworkManager.singleton.client.isConnected)
                    {
                        break;
                    }

                    clock--;
                    yield return new WaitForSeconds(1);
                }
                Debuger.Log("log_ver1.0", $"Battle : Enter Room Step 2, Clock : { clock }\tclient : { NetworkManager.singleton.client }");

                if (clock > 0)
                {
                    clock = 4;
                }

                // Phase three: waits for OnEnterRoom to set _isEnterRoom.
                while (!_isEnterRoom && clock > 0)
                {
                    clock--;
                    yield return new WaitForSeconds(1);
                }

                Debuger.Log("log_ver1.0", $"Battle : Enter Room Step 3, Clock : { clock }\t_isEnterRoom : { _isEnterRoom.ToString() }");
                // A count of 0 after any phase means the join timed out: a prompt is shown and the
                // machine returns to Lobby, which rebuilds the network.
                if (clock <= 0)
                {
                    InfoShow.ShowPrompt(Languages.GetTextByKey("battle_join_room_failed_net"), null, Languages.GetTextByKey("common_popup_normal"), string.Empty);
                    mRoot.mStateMachine.ChangeState(State.Lobby);
                }

                // Runs on success and failure alike, so the waiting prompt is closed in both
                // cases.
                yield return new WaitForSeconds(0.25f);
                COMMON.Waitting.CloseWitting();
            }
        }
        #endregion

        #region class StateBattle
        /// <summary>
        /// Active while a match runs: marks the host as playing, shows the game page for the mode,
        /// resets three judge flags and starts the play-time analytic, which Exit ends.
        /// </summary>
        private class StateBattle : BRIREREL.Foundations.State<SystemBattle>
        {
            private SystemBattle mRoot;

            public override void Enter(SystemBattle root)
            {
                mRoot = root;
                // Only the host's discovery is flagged as playing; clients leave IsPlaying alone.
                if (NatDiscovery.Instance.isServer)
                {
                    NatDiscovery.Instance.IsPlaying = true;
                }

                // Each known mode picks its game page and sends a stay-duration analytic with
                // true, which Exit pairs with false for the same key.
                var mode = DataPool.FindChild("BattleData", "HostInfo", "Mode").GetValue<string>();
                if (mode.Equals("Race"))
                {
                    ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real)
                        .SendCurrState(BRIRERELAppPage.RaceOfGaming, BRIRERELAppScene.ShowScene);
                    EventMachine.SendEvent(CommonEventID.Event_Analytic, new object[] { "rm_app_function_stay_duration", "battle_race", true });
                }
                else if (mode.Equals("Arena"))
                {
                    ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real)
                        .SendCurrState(BRIRERELAppPage.ArenaOfGaming, BRIRERELAppScene.ShowScene);
                    EventMachine.SendEvent(CommonEventID.Event_Analytic, new object[] { "rm_app_function_stay_duration", "battle_arena", true });
                }
                else if (mode.Equals("Team"))
                {
                    ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real)
                        .SendCurrState(BRIRERELAppPage.TeamOfGaming, BRIRERELAppScene.ShowScene);
                    EventMachine.SendEvent(CommonEventID.Event_Analytic, new object[] { "rm_app_function_stay_duration", "battle_team", true });
                }
                else
                {
                    Debuger.Error("log_ver1.0", $"----->:unknown mode:{mode}");
                }

                //进入对战后重置裁判配置
                ConfigurationManager.SetValue(0, "MultiPlayerConfigurationData", "JudgeConfiguration", "ArmorEnable", "value");
                ConfigurationManager.SetValue(0, "MultiPlayerConfigurationData", "JudgeConfiguration", "BloodCalcEnable", "value");
                ConfigurationManager.SetValue(0, "MultiPlayerConfigurationData", "JudgeConfiguration", "StickEnable", "value");

                // The whole MultiPlayer table, with the three flags just set to 0, is sent to the
                // controller; the callback ignores its result.
                ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real)
                    .SendJudgeConfiguration(ConfigurationManager.GetConfigurationTable(ConfigurationType.MultiPlayer), (value) => { });

                EventMachine.Register(BattleEventID.EventID_UI2EnterLobby, OnBackToLobby);
                EventMachine.Register(BattleEventID.EventID_ReturnToRoom, OnBackToRoom);
            }

            public override void Exit(SystemBattle root)
            {
                // Mirrors Enter: only the host clears IsPlaying.
                if (NatDiscovery.Instance.isServer)
                {
                    NatDiscovery.Instance.IsPlaying = false;
                }

                // ServerReturnToLobby on the NetworkLobbyManager is called on every exit from
                // Battle, whether towards Room or Lobby.
                NetworkManager.singleton.GetComponent<NetworkLobbyManager>().ServerReturnToLobby();
                EventMachine.Unregister(BattleEventID.EventID_UI2EnterLobby, OnBackToLobby);
                EventMachine.Unregister(BattleEventID.EventID_ReturnToRoom, OnBackToRoom);
                
                // 统计小游戏使用时长
                if (DataPool.FindChild("BattleData", "HostInfo", "Mode") != null)
                {
                    // Ends the stay-duration analytic started in Enter; the null check above lets
                    // Exit run even when HostInfo's Mode is missing.
                    var mode = DataPool.FindChild("BattleData", "HostInfo", "Mode").GetValue<string>();
                    if (mode.Equals("Race"))
                    {
                        EventMachine.SendEvent(CommonEventID.Event_Analytic, new object[] { "rm_app_function_stay_duration", "battle_race", false });
                    }
                    else if (mode.Equals("Arena"))
                    {
                        EventMachine.SendEvent(CommonEventID.Event_Analytic, new object[] { "rm_app_function_stay_duration", "battle_arena", false });
                    }
                    else if (mode.Equals("Team"))
                    {
                        EventMachine.SendEvent(CommonEventID.Event_Analytic, new object[] { "rm_app_function_stay_duration", "battle_team", false });
                    }
                    else
                    {
                        Debuger.Error("log_ver1.0", $"----->:unknown mode:{mode}");
                    }
                }

                // With mLastState set to Battle, a move to Room skips restarting the host or
                // client.
                mRoot.mLastState = State.Battle;
            }

            private void OnBackToLobby(params object[] args)
            {
                // EventID_BattleEnd is sent with 0 before the state change, so listeners hear it
                // while Battle is still the current state.
                EventMachine.SendEvent(BattleEventID.EventID_BattleEnd, 0);
                mRoot.mStateMachine.ChangeState(State.Lobby);
            }

            private void OnBackToRoom(params object[] args)
            {
                // Room's Enter sees mLastState as Battle and keeps the current connection.
                mRoot.mStateMachine.ChangeState(State.Room);
            }
        }
        #endregion

        #region class StateExit
        /// <summary>
        /// Target of ExitState on stop; it has no behaviour, so switching to it only runs the Exit
        /// of the state being left.
        /// </summary>
        private class StateExit : BRIREREL.Foundations.State<SystemBattle>
        {
        }
        #endregion

#endregion
    }
}

/*
 * Runs one robot battle participant over the network. The local player's instance reads its
 * identity from DataPool and sends it to the server through commands; the resulting SyncVar values
 * reach clients, whose hooks re-announce the robot's info on EventMachine. PlayerStart builds a
 * robot controller, real or simulated depending on GlobeValue.IsSimulator, and a coroutine waits
 * for it to connect before subscribing controller listeners and UI events; PlayerStop, called from
 * OnDestroy, removes them again for the local player. Armor hits are queued and matched to the
 * next HP change to credit damage to the attacker. mState moves from Init through ClientReady,
 * ConfigReady and BattleInfoReady to Playing as each step is acknowledged.
 */
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using LOGIC;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Module.Battle.System
{

	[NetworkSettings(channel = 0, sendInterval = 0.033f)]
    public abstract partial class BattlePlayer : NetworkBehaviour
    {
        /// <summary>
        /// Lifecycle stage kept in the synced mState as an int: ClientReady is set in PlayerStart,
        /// ConfigReady and BattleInfoReady when the controller accepts the configuration or battle
        /// info, Playing when the judge enters Battle.
        /// </summary>
        public enum state
        {
            Init=0,
            ClientReady=1,
            ConfigReady=2,
            BattleInfoReady=3,
            Playing=4,
            Dead=5,
        }
        /// <summary>
        /// Created in PlayerStart; PlayerStop only touches it when mIsLocal is set, which
        /// OnStartLocalPlayer does before calling PlayerStart.
        /// </summary>
        protected Base.CONTROL.IControl mController;

        /// <summary>
        /// Copied from isLocalPlayer when the local player starts, so that only the owning instance
        /// resets the robot and unregisters handlers in PlayerStop.
        /// </summary>
        protected bool mIsLocal = false;
        /// <summary>
        /// Follows the blindness buff: OnRobotBuffActive sets it from the buff's active flag.
        /// </summary>
        protected bool isBlind = false;

        /// <summary>
        /// Simulator builds use the UnReal mode, which also makes PlayerStart load the virtual
        /// arena and spawn a simulated robot.
        /// </summary>
        private Base.CONTROL.ConnectMode mConnectMode = (GlobeValue.IsSimulator ? Base.CONTROL.ConnectMode.UnReal : Base.CONTROL.ConnectMode.Real);

        /// <summary>
        /// Rebuilt from FindObjectsOfType on every public-screen RPC, so it reflects whichever
        /// players exist on this machine at that moment.
        /// </summary>
        List<BattlePlayer> players;

        /// <summary>
        /// One armor hit waiting to be matched with the HP drop it causes; mValue holds the negated
        /// amount reported by the controller.
        /// </summary>
        class Attack
        {
            public int mArmorID;
            public int mValue;
            public int mRoleID;
            public Attack(int armor, int value, int role)
            {
                mArmorID = armor;
                mValue = value;
                mRoleID = role;
            }
        };
        /// <summary>
        /// First-in first-out: each HP change removes at most one entry, so hits are credited in
        /// arrival order.
        /// </summary>
        Queue<Attack> mAttacks = new Queue<Attack>();

        /// <summary>
        /// When the value changes, the SetID hook renames the GameObject to "Player-&lt;id&gt;".
        /// </summary>
        [SyncVar(hook = "SetID")]
        private int mID = -1;
        [SyncVar]
        private int mTeamCount = -1;
        [SyncVar]
        private int mTeamNum = -1;

        /// <summary>
        /// Skill IDs fired by OnRobotInfraredRay for slots 0 and 1.
        /// </summary>
        [SyncVar]
        private int mSkillAID = 1101;
        [SyncVar]
        private int mSkillBID = 1102;

        /// <summary>
        /// Starts at -1 until PlayerStart sends the configured maximum HP.
        /// </summary>
        [SyncVar(hook = "SetHP")]
        private float mHP = -1.0f;
        [SyncVar(hook = "SetMaxHP")]
        private float mMaxHP = -1.0f;
        [SyncVar(hook = "SetName")]
        private string mName;
        [SyncVar(hook = "SetAvatarID")]
        private int mAvatarID = -1;
        [SyncVar]
        private int mState = (int)BattlePlayer.state.Init;

        /// <summary>
        /// Starts true, so the marker re-enable in OnRobomasterSystemConnection fires only after a
        /// disconnect has first been reported.
        /// </summary>
        protected bool mIsConnect = true;

        /// <summary>
        /// Last HP value forwarded to the server; readings within 0.001 of it are dropped.
        /// </summary>
        private float mOldHp = 12345f;

        /// <summary>
        /// Last requested digital zoom; 100 matches the zoom sent when the battle starts and stops.
        /// </summary>
        protected int mZoom = 100;
        /// <summary>
        /// Loaded from configuration on the first buff event; while it is 0 the lookup is repeated
        /// on each event.
        /// </summary>
        private int mBuffIDBlindness = 0;

        /// <summary>
        /// Aim input summed while auto-aim is on; once its length passes 1 the robot goes back to
        /// free aim.
        /// </summary>
        private Vector2 mMouseOffset = Vector2.zero;
        private bool mIsAutoAimed = false;

        /// <summary>
        /// True for one second after each zoom request (see MarkerLock).
        /// </summary>
        protected bool mIsMarkerLock = false;

        /// <summary>
        /// Runs only on the client that owns this player; mIsLocal must be set before PlayerStart
        /// so that the later PlayerStop knows to tear down the controller.
        /// </summary>
        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();

            mIsLocal = isLocalPlayer;

            EventMachine.SendEvent(BattleEventID.EventID_EnterBattle, NetworkManager.singleton.numPlayers);
            PlayerStart();
        }
        /// <summary>
        /// Keeps the player object alive when scenes change, so the battle connection survives
        /// scene loads.
        /// </summary>
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
        /// <summary>
        /// Every instance, local or remote, goes through PlayerStop, which announces its removal
        /// before deciding whether to reset the robot.
        /// </summary>
        void OnDestroy()
        {
            PlayerStop();
        }


        // 一局对战游戏的开始
        #region  GameStart
        public virtual void PlayerStart()
        {
            // Registered before the data check, so public-screen requests are relayed even when
            // LocalPlayerData is missing and the rest of the setup is skipped.
            EventMachine.Register(BattleEventID.EventID_UI2PublicScreenInfo, OnUI2PublicScreenInfo);

            Data localPlayerData = DataPool.FindChild("BattleData", "LocalPlayerData");
            if (localPlayerData == null)
            {
                return;
            }
            // Each value goes to the server by command; the SyncVar hooks then run on clients and
            // re-announce the robot's info.
            CallCmdSetID(localPlayerData.FindChild("ID").GetValue<int>());
            CallCmdSetTeamCount(localPlayerData.FindChild("TeamCount").GetValue<int>());
            CallCmdSetTeamNum(localPlayerData.FindChild("TeamNum").GetValue<int>());
            CallCmdSetName(localPlayerData.FindChild("Name").GetValue<string>());
            CallCmdSetAvatarID(localPlayerData.FindChild("AvatarID").GetValue<int>());
            // HP and max HP both start from the configured MaxHP, so the player enters the battle
            // at full health.
            CallCmdSetMaxHP(ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "MaxHP", "value"));
            CallCmdSetHP(ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "MaxHP", "value"));

            // For ID 3 this gives "Robot-3", used both as the controller connection name and as
            // the name the virtual camera searches for.
            var name = "Robot-" + localPlayerData.FindChild("ID").GetValue<int>();
            if (mConnectMode == Base.CONTROL.ConnectMode.UnReal)
            {
                StartCoroutine(CreateVirtualScene(name));
            }

            // Created right after the scene-loading coroutine starts; that coroutine keeps running
            // in parallel with the connection setup below.
            mController = Base.CONTROL.ControllerFactory.GetControl(mConnectMode);


            mController.CreateConnect(name, "none");
            // ClientReady is reported as soon as the connection is requested, before the
            // controller has actually connected.
            CallCmdSetState((int)state.ClientReady);
            StartCoroutine(ConfigurationRobot());
        }

        //配置机器人
        IEnumerator ConfigurationRobot()
        {
            // Polls every 0.1 s with no timeout; nothing below runs until the controller reports a
            // connection.
            while (!mController.IsConnect())//是否连接上
            {
                yield return new WaitForSeconds(0.1f);
            }
            Data localPlayerData = DataPool.FindChild("BattleData", "LocalPlayerData");

            // Puts the robot in a known state: revived, 1x zoom, gun unlocked and movement locked
            // until the judge reports Battle.
            mController.SetRobotState(RobotState.Revive);                                                  // 每次开始游戏，先复活

            mController.SendCameraDigitalZoom(100, false);  // 1.射击过程默认使用x1
            mController.GunLock = false;                              // 1.射击 
            mController.ControlLock = true;                           // 2.移动控制
            mController.SendSystemSafeMode(BRIRERELSystemSafeMode.Normal);//移动为Normal

            // Reads current and total HP once through the same handlers the listeners use, so HP
            // is set even if no change event arrives.
            mController.GetAvailableValue(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, OnRobomasterSystemCurrentHP);
            mController.GetAvailableValue(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, OnRobomasterSystemTotalHP);

            /**********以下是监听部分，仅限使用AddListener监听 */
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobomasterSystemConnection, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, OnRobomasterSystemCurrentHP, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, OnRobomasterSystemTotalHP, this);
            mController.AddListener(BRIRERELKeys.BRIRERELArmorUnderAttack, OnSendArmorUnderAttack, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemUnderAbilitiesAttack, OnRobotInfraredRayHited, this);

            mController.AddListener(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor, OnRobotCameraDigitalZoomChange, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemBuffs, OnRobotBuffActive, this);

            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire, OnGunFire, this);
            mController.AddListener(BRIRERELKeys.BRIRERELVisionAimbotRunningStatus, OnVisionAimbotRunningStatus, this);
            mController.AddListener(BRIRERELKeys.BRIRERELVisionMarkerRunningStatus, OnVisionMarkerRunningStatus, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, OnCustomSkillStateUpdate, this);

            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemSkillStatus, OnSkillStatus, this);

            // UI and judge events are registered only after the controller connects, so any sent
            // earlier are not handled here.
            EventMachine.Register(BattleEventID.EventID_UI2Control, OnRobotControl);
            EventMachine.Register(BattleEventID.EventID_UI2RobotCustomSkill, OnRobotCustomSkill);
            EventMachine.Register(BattleEventID.EventID_MarkerEnable, OnMarkerEnable);

            //Set技能|红外射线
            EventMachine.Register(BattleEventID.EventID_UI2RobotInfraredRay, OnRobotInfraredRay);

            EventMachine.Register(BattleEventID.EventID_UI2RobotCameraDigitalZoom, OnRobotCameraDigitalZoom);

            EventMachine.Register(BattleEventID.EventID_UI2RobotAutoAimed, OnRobotEnableAimbot);

            EventMachine.Register(BattleEventID.EventID_UI2Pause, OnBattlePause);
            EventMachine.Register(BattleEventID.EventID_BattleEnd, OnBattleEnd);

            EventMachine.Register(BattleEventID.EventID_RobotSyncConfiguration, OnRobotConfiguration);
            EventMachine.Register(BattleEventID.EventID_RobotSyncBattleInfo, OnRobotSyncBattleInfo);
            EventMachine.Register(BattleEventID.EventID_JudgeStateChange, OnJudgeStateChange);
            // Asks for the connection status once all handlers are in place.
            EventMachine.SendEvent(CommonEventID.Event_GetRobotIsConnect);
        }
        #endregion

        // 一局对战游戏的结束
        #region  GameStop
        public virtual void PlayerStop()
        {
			// Sent by every instance; only the local one goes on to reset the robot and drop its
			// handlers.
			EventMachine.SendEvent(BattleEventID.EventID_DestroyBattlePlayer, ID);

			if (!mIsLocal) 
            {
                return;
            }

            // Returns the robot to a neutral state (skill stopped, revived, controls and gun
            // locked, safe mode disabled, detection off, 1x zoom) before reporting the battle end.
            mController.StopCustomSkill(null);
            mController.SetRobotState(RobotState.Revive);                                                  // 每次开始游戏，先复活

            mController.ControlLock = true;
            mController.GunLock = true;
            mController.SendSystemSafeMode(BRIRERELSystemSafeMode.DISABLE);//移动为disable
            mController.SendDetectionEnable(BRIRERELDetectionType.BRIRERELDetectionTypeNone, null);
            mController.SendCameraDigitalZoom(100, false);  // 1.射击过程默认使用x1

            mController.SendBattleEnd(0);

            //Control
            EventMachine.Unregister(BattleEventID.EventID_UI2Control, OnRobotControl);
            EventMachine.Unregister(BattleEventID.EventID_UI2RobotCustomSkill, OnRobotCustomSkill);
            EventMachine.Unregister(BattleEventID.EventID_MarkerEnable, OnMarkerEnable);

            //Set技能|红外射线
            EventMachine.Unregister(BattleEventID.EventID_UI2RobotInfraredRay, OnRobotInfraredRay);

            //Set相机变焦|自瞄
            EventMachine.Unregister(BattleEventID.EventID_UI2RobotCameraDigitalZoom, OnRobotCameraDigitalZoom);

            EventMachine.Unregister(BattleEventID.EventID_UI2RobotAutoAimed, OnRobotEnableAimbot);

            //Pause
            EventMachine.Unregister(BattleEventID.EventID_UI2Pause, OnBattlePause);
            EventMachine.Unregister(BattleEventID.EventID_BattleEnd, OnBattleEnd);


            EventMachine.Unregister(BattleEventID.EventID_RobotSyncConfiguration, OnRobotConfiguration);
            EventMachine.Unregister(BattleEventID.EventID_RobotSyncBattleInfo, OnRobotSyncBattleInfo);
            EventMachine.Unregister(BattleEventID.EventID_JudgeStateChange, OnJudgeStateChange);


            EventMachine.Unregister(BattleEventID.EventID_UI2PublicScreenInfo, OnUI2PublicScreenInfo);

            //Robomaster相关事件
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobomasterSystemConnection, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, OnRobomasterSystemCurrentHP, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, OnRobomasterSystemTotalHP, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELArmorUnderAttack, OnSendArmorUnderAttack, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemUnderAbilitiesAttack, OnRobotInfraredRayHited, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor, OnRobotCameraDigitalZoomChange, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemBuffs, OnRobotBuffActive, this);

            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire, OnGunFire, this);

            mController.RemoveListener(BRIRERELKeys.BRIRERELVisionAimbotRunningStatus, OnVisionAimbotRunningStatus, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELVisionMarkerRunningStatus, OnVisionMarkerRunningStatus, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, OnCustomSkillStateUpdate, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemSkillStatus, OnSkillStatus, this);
        }

        /// <summary>
        /// Loads the simulated arena additively, polling every 0.1 s until reported progress
        /// reaches 1, then asks the server to spawn the virtual robot and points the virtual camera
        /// at the robot name.
        /// </summary>
        IEnumerator CreateVirtualScene(string robotName)
        {
            AsyncOperation asyn = SceneManager.LoadSceneAsync("Net Unreal Tournament", LoadSceneMode.Additive);
            while (asyn.progress < 1.0f)
            {
                yield return new WaitForSeconds(0.1f);
            }

            CallCmdSpawnRobot();
            //找找相机
            Base.TOOL.U3DSingleton<Base.CONTROL.VirtualCamera>.Instance.SearchName = robotName;
        }


        /// <summary>
        /// Runs on the server, started by CmdSpawnRobot. It waits until the owning client is ready,
        /// then for a start position whose name contains "Red" for team 0 or "Blue" otherwise and
        /// does not yet contain "-used". The chosen point is renamed with "-used" so no later
        /// player takes it. The robot is spawned with authority given to this player's connection.
        /// </summary>
        IEnumerator CreateRobot()
        {
            while (true)
            {
                if (connectionToClient.isReady)
                    break;
                yield return new WaitForSeconds(0.1f);
            }

            Transform startPos = NetworkManager.singleton.GetStartPosition();

            while (startPos == null)
            {
                yield return new WaitForSeconds(0.25f);
                startPos = NetworkManager.singleton.GetStartPosition();
            }
            // Retries every frame until a matching unused point comes back, so each team needs at
            // least one free start point in the scene.
            while (startPos.name.Contains("-used") || !startPos.name.Contains(Base.CONTROL.IControl.GetTeamID(mTeamCount, mID) == 0 ? "Red" : "Blue"))
            {
                yield return null;
                startPos = NetworkManager.singleton.GetStartPosition();
            }
            startPos.name += "-used";
            GameObject light = Instantiate(Resources.Load<GameObject>("Simulitor/NetworkVirtualRobot"), startPos.position, startPos.rotation);

            NetworkServer.SpawnWithClientAuthority(light, connectionToClient);
            light.GetComponent<NetworkVirtualRobot>().NetworkmID = mID;
            light.GetComponent<NetworkVirtualRobot>().NetworkmTeamNum = mTeamCount;
        }
        #endregion



        // 对战双方即对战通信的Service的生命周期绑定
        #region 初始化
        [Command]
        void CmdSpawnRobot()
        {
            // Runs as a server coroutine because connectionToClient and the spawning calls are
            // only available there.
            StartCoroutine(CreateRobot());
        }
        [Command]
        void CmdSetID(int id)
        {
            NetworkmID = id;
        }

        /// <summary>
        /// SyncVar hook on clients: it stores the new value itself and renames the object, for
        /// example id 5 becomes "Player-5".
        /// </summary>
        void SetID(int id)
        {
            NetworkmID = id;
            name = "Player-" + id;
        }
        public int ID { get { return mID; } }

        [Command]
        void CmdSetTeamCount(int count)
        {
            NetworkmTeamCount = count;
        }
        public int TeamCount { get { return mTeamCount; } }

        /// <summary>
        /// Computed on each read from team count and ID; a result of -1 is treated elsewhere as not
        /// belonging to any team.
        /// </summary>
        public int TeamID { get { return Base.CONTROL.IControl.GetTeamID(mTeamCount, mID); } }

        [Command]
        void CmdSetTeamNum(int num)
        {
            NetworkmTeamNum = num;
        }
        public int TeamNum { get { return mTeamNum; } }

        public int SkillAID { get { return mSkillAID; } }
        public int SkillBID { get { return mSkillBID; } }

        /// <summary>
        /// HP hook: stores the value, lets a local subclass react through ChangeHP, announces the
        /// full robot info to every listener, and for the local player also sends the HP and max HP
        /// to the UI.
        /// </summary>
        void SetHP(float hp)
        {
            NetworkmHP = hp;
            if (isLocalPlayer)
            {
                ChangeHP(hp);
            }
            EventMachine.SendEvent(BattleEventID.EventID_SycnRobotInfo, mID, TeamID, mHP, mMaxHP, mName, mAvatarID, mTeamNum);
            if (isLocalPlayer)
            {
                EventMachine.SendEvent(CommonEventID.Event_RobotHPChange, mHP, mMaxHP);
            }
        }

        [Command]
        void CmdSetHP(float value)
        {
            NetworkmHP = value;
        }
        public float HP { get { return mHP; } }

        /// <summary>
        /// Override point for subclasses; the base version only logs.
        /// </summary>
        public virtual void ChangeHP(float hp)
        {
				Debuger.Log ("log_ver1.0", "base changehp");
        }

        /// <summary>
        /// Same announcements as SetHP, without the ChangeHP call.
        /// </summary>
        void SetMaxHP(float maxhp)
        {
            NetworkmMaxHP = maxhp;
            EventMachine.SendEvent(BattleEventID.EventID_SycnRobotInfo, mID, TeamID, mHP, mMaxHP, mName, mAvatarID, mTeamNum);
            if (isLocalPlayer)
            {
                EventMachine.SendEvent(CommonEventID.Event_RobotHPChange, mHP, mMaxHP);
            }
        }
        [Command]
        void CmdSetMaxHP(float value)
        {
            NetworkmMaxHP = value;
        }
        public float MaxHP { get { return mMaxHP; } }

        void SetName(string str)
        {
            NetworkmName = str;
            EventMachine.SendEvent(BattleEventID.EventID_SycnRobotInfo, mID, TeamID, mHP, mMaxHP, mName, mAvatarID, mTeamNum);
        }
        [Command]
        void CmdSetName(string value)
        {
            NetworkmName = value;
        }
        public string Name { get { return mName; } }

        void SetAvatarID(int id)
        {
            NetworkmAvatarID = id;
            EventMachine.SendEvent(BattleEventID.EventID_SycnRobotInfo, mID, TeamID, mHP, mMaxHP, mName, mAvatarID, mTeamNum);
        }
        [Command]
        void CmdSetAvatarID(int value)
        {
            NetworkmAvatarID = value;
        }
        public int AvaterID { get { return mAvatarID; } }

        /// <summary>
        /// Runs on the server and reports attacker ID, victim ID, damage and whether this player's
        /// HP is already at or below zero.
        /// </summary>
        [Command]
        void CmdSetDamageDone(int attackid, float value)
        {
            EventMachine.SendEvent(BattleEventID.EventID_RobotDamageDone, attackid, ID, value, (HP <= 0));
        }

        /// <summary>
        /// Relays the buff through an RPC, so the buff event is raised on every client and not only
        /// on the server.
        /// </summary>
        [Command]
        void CmdSetBuff(int buffID, bool isAdd, int senderID)
        {
            RpcSetBuff(buffID, isAdd, senderID);
        }
        [ClientRpc]
        void RpcSetBuff(int buffID, bool isAdd, int senderID)
        {
            EventMachine.SendEvent(BattleEventID.EventID_RobotBuff, buffID, isAdd, ID, TeamID, senderID);
        }

        [Command]
        void CmdSetState(int value)
        {
            NetworkmState = value;
        }
        public state State { get { return (state)mState; } }


        /// <summary>
        /// Runs on the server; the RPC then makes every client re-announce this robot's current
        /// synced info.
        /// </summary>
        [Command]
        void CmdSycnRobotInfo()
        {
            //在synvar修改之前进行命令 | 使用广播获取信息
            NetworkmID = mID;
            RpcSycnRobotInfo();
        }
        [ClientRpc]
        void RpcSycnRobotInfo()
        {
            EventMachine.SendEvent(BattleEventID.EventID_SycnRobotInfo, mID, TeamID, mHP, mMaxHP, mName, mAvatarID, mTeamNum);
        }

        [Command]
        void CmdSycnPublicScreenInfo_One(BattlePublicScreenInfoType infoType, int playerID)
        {
            RpcSycnPublicScreenInfo_One(infoType, playerID);
        }
        /// <summary>
        /// Finds the player's name and team among the BattlePlayer objects on this client; if no
        /// name is found, nothing is shown. The color starts as UI color 0 and changes to the
        /// team's UI color when the team index is within range. In "Team" mode it is replaced by
        /// robot color 8 for team 0 and robot color 9 for any other team.
        /// </summary>
        [ClientRpc]
        void RpcSycnPublicScreenInfo_One(BattlePublicScreenInfoType infoType, int playerID)
        {
            players = new List<BattlePlayer>(FindObjectsOfType<BattlePlayer>());

            int playerTeamID = 0;
            string playerName = "";
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i] != null && players[i].ID == playerID)
                {
                    playerName = players[i].Name;
                    playerTeamID = players[i].TeamID;
                }
            }
            if (!string.IsNullOrEmpty(playerName))
            {
                Color color1 = GlobeValue.CommonPlayerUIColors[0];
                if (playerTeamID >= 0 && playerTeamID < GlobeValue.CommonRobotColors.Length)
                {
                    color1 = GlobeValue.CommonPlayerUIColors[playerTeamID];
                }
                if (string.Equals(DataPool.FindChild("BattleData", "HostInfo", "Mode").GetValue<string>(), "Team"))
                {
                    color1 = (playerTeamID == 0 ? GlobeValue.CommonRobotColors[8] : GlobeValue.CommonRobotColors[9]);
                }
                EventMachine.SendEvent(BattleEventID.EventID_PublicScreenInfo, infoType, playerName, color1);
            }
        }


        [Command]
        void CmdSycnPublicScreenInfo_Two(BattlePublicScreenInfoType infoType, int playerAID, int playerBID)
        {
            RpcSycnPublicScreenInfo_Two(infoType, playerAID, playerBID);
        }
        /// <summary>
        /// Like the one-player version, but both names must be found. A player found with team -1
        /// cancels the message; a player not found keeps team 0 and is then stopped by the
        /// empty-name check.
        /// </summary>
        [ClientRpc]
        void RpcSycnPublicScreenInfo_Two(BattlePublicScreenInfoType infoType, int playerAID, int playerBID)
        {
            players = new List<BattlePlayer>(FindObjectsOfType<BattlePlayer>());

            int playerATeamID = 0;
            string playerAName = "";
            int playerBTeamID = 0;
            string playerBName = "";
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i] != null && players[i].ID == playerAID)
                {
                    playerAName = players[i].Name;
                    playerATeamID = players[i].TeamID;
                }
                if (players[i] != null && players[i].ID == playerBID)
                {
                    playerBName = players[i].Name;
                    playerBTeamID = players[i].TeamID;
                }
            }
            if (playerATeamID == -1 || playerBTeamID == -1)
            {
                return;
            }
            if (!string.IsNullOrEmpty(playerAName) && !string.IsNullOrEmpty(playerBName))
            {
                //自身绘制对比 1黑 2红 3蓝||其他玩家绘制对比 1红 2蓝(普通模式) 1红 2黑 (组队模式)
                Color color1 = GlobeValue.CommonPlayerUIColors[0];
                Color color2 = GlobeValue.CommonPlayerUIColors[0];
                if (playerATeamID < GlobeValue.CommonPlayerUIColors.Length)
                {
                    color1 = GlobeValue.CommonPlayerUIColors[playerATeamID];
                }
                if (playerBTeamID < GlobeValue.CommonPlayerUIColors.Length)
                {
                    color2 = GlobeValue.CommonPlayerUIColors[playerBTeamID];
                }
                if (string.Equals(DataPool.FindChild("BattleData", "HostInfo", "Mode").GetValue<string>(), "Team"))
                {
                    color1 = (playerATeamID == 0 ? GlobeValue.CommonRobotColors[8] : GlobeValue.CommonRobotColors[9]);
                    color2 = (playerBTeamID == 0 ? GlobeValue.CommonRobotColors[8] : GlobeValue.CommonRobotColors[9]);
                }
                EventMachine.SendEvent(BattleEventID.EventID_PublicScreenInfo, infoType, playerAName, color1, playerBName, color2);
            }
        }
        #endregion

        /// <summary>
        /// When the connection returns after a disconnect, marker detection is switched back on
        /// through the MarkerEnable event, which OnMarkerEnable turns into FreeAim detection.
        /// </summary>
        void OnRobomasterSystemConnection(params object[] args)
        {
            bool connect = (bool)args[0];
            if (mIsConnect == false && connect == true)
            {
                EventMachine.SendEvent(BattleEventID.EventID_MarkerEnable, true, null);
            }
            mIsConnect = connect;

				Debuger.Log ("log_ver1.0", "battle-----> " + "OnRobomasterSystemConnection: mIsConnect:" + mIsConnect);
        }
        /** Server */
        void OnRobomasterSystemCurrentHP(params object[] args)
        {
            // Example: last forwarded 100, a reading of 100.0004 is ignored; a reading of 80 is
            // sent to the server, stored locally at once, and one queued hit is removed. That hit
            // is credited only when the attacker's team is known and differs from this robot's
            // team, so hits from teammates are discarded.
            float currHp = (float)args[0];
            if (Math.Abs(currHp - mOldHp) < 0.001f)
            {
                return;
            }
            CallCmdSetHP(currHp);
            // Also stored on this instance so mHP is up to date before the server's value comes
            // back.
            NetworkmHP = currHp;
				Debuger.Log ("log_ver1.0", "battle-----> " + "OnRobomasterSystemCurrentHP: hp:" + currHp + ",mAttacks.Count:" + mAttacks.Count);
            if (mAttacks.Count > 0)
            {
                Attack attack = mAttacks.Dequeue();

                int selfTeamID = Base.CONTROL.IControl.GetTeamID(mTeamCount, mID);
                int attackTeamID = Base.CONTROL.IControl.GetTeamID(mTeamCount, attack.mRoleID);
                if (selfTeamID != attackTeamID && attackTeamID != -1)
                {
                    CallCmdSetDamageDone(attack.mRoleID, attack.mValue);
                }
            }
            mOldHp = currHp;
        }
        /** Server */
        void OnRobomasterSystemTotalHP(params object[] args)
        {
            // Only the total is forwarded; the max HP hook does the announcing.
            CallCmdSetMaxHP((float)args[0]);
        }

        /** Server */
        void OnSendArmorUnderAttack(params object[] args)
        {
            // The amount is negated before queuing; it waits in mAttacks until the next HP reading
            // credits it.
            int armorID = (int)args[0];
            int value = -(int)args[1];
            int roleid = (int)args[2];

            mAttacks.Enqueue(new Attack(armorID, value, roleid));
            EventMachine.SendEvent(CommonEventID.Event_RobotBeHited, armorID, value);
				Debuger.Log ("log_ver1.0", "battle-----> " + "OnSendArmorUnderAttack: armorID:" + armorID + ",value:" + value + ",roleID:" + roleid);
        }
        /** Server */
        void OnRobotInfraredRayHited(params object[] args)
        {
            // Maps the configured Vertigo, Blindness, SpeedUp and Invincible skill IDs to hit
            // messages, naming the sender and this robot; any other ID is logged and dropped. The
            // message goes through OnUI2PublicScreenInfo, which picks the one- or two-player
            // broadcast.
            int senderID = (int)args[0];
            int skillID = (int)args[1];
            int deviceID = (int)args[2];

				Debuger.Log ("log_ver1.0", "battle-----> " + "OnRobotInfraredRayHited: senderID:" + senderID + ",skillID:" + skillID + ",deviceID:" + deviceID + "selfID:" + ID);

            // Every branch below either replaces this starting value or returns.
            BattlePublicScreenInfoType infoType = BattlePublicScreenInfoType.GetSkillA;
            if (skillID == ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "SkillConfiguration", "Vertigo"))
            {
                infoType = BattlePublicScreenInfoType.SkillAHit;
            }
            else if (skillID == ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "SkillConfiguration", "Blindness"))
            {
                infoType = BattlePublicScreenInfoType.SkillBHit;
            }
            else if (skillID == ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "SkillConfiguration", "SpeedUp"))
            {
                infoType = BattlePublicScreenInfoType.SkillCHit;
            }
            else if (skillID == ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "SkillConfiguration", "Invincible"))
            {
                infoType = BattlePublicScreenInfoType.SkillDHit;
            }

            else
            {
					Debuger.Log ("log_ver1.0", "battle----->" + "OnRobotInfraredRayHited: more skillID:" + skillID);
                return;
            }
            EventMachine.SendEvent(BattleEventID.EventID_UI2PublicScreenInfo, infoType, senderID, ID);
        }

        /** Client */
        void OnRobotCameraDigitalZoomChange(params object[] args)
        {
            EventMachine.SendEvent(CommonEventID.Event_RobotCameraDigitalZoom, (int)args[0]);
        }

        /** Server */
        void OnRobotBuffActive(params object[] args)

        {
            // Argument order from the controller: sender, buff ID, source skill, active flag.
            int senderID = (int)args[0];
            int buffID = (int)args[1];
            int fromSkill = (int)args[2];
            bool isActive = (bool)args[3];

				Debuger.Log ("log_ver1.0", "battle-----> " + "OnRobotBuffActive: senderID:" + senderID + ",buffID:" + buffID + ",fromSkill:" + fromSkill + ",isActive:" + isActive + ",selfID:" + ID);
            // Returns before the broadcast and the blindness handling, so events with this source
            // skill have no effect here.
            if (fromSkill == 1190)
            {
                return;
            }

            CallCmdSetBuff(buffID, isActive, senderID);

            //Blind
            if (mBuffIDBlindness == 0)
            {
                mBuffIDBlindness = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "buffConfiguration", "Blindness");
            }
            if (buffID == mBuffIDBlindness)
            {
                isBlind = isActive;
                EventMachine.SendEvent(CommonEventID.Event_RobotInterference, isActive);
            }
        }
        /// <summary>
        /// Forwards the fire value from the controller to the UI.
        /// </summary>
        public void OnGunFire(params object[] args)
        {
            EventMachine.SendEvent(CommonEventID.Event_RobotFire, (int)args[0]);
        }
        /** Client */
        void OnVisionAimbotRunningStatus(params object[] args)
        {
            // Forwards detected rectangles to be drawn; the mode argument is 3 while auto-aim is
            // on and 2 otherwise.
            List<BRIRERELVisionRect> rects = (List<BRIRERELVisionRect>)args[0];
            EventMachine.SendEvent(CommonEventID.Event_UIView_Drawrect, rects, (mIsAutoAimed ? 3 : 2));
        }

        /** Client */
        void OnVisionMarkerRunningStatus(params object[] args)
        {
            List<BRIRERELVisionRect> rects = (List<BRIRERELVisionRect>)args[0];
            EventMachine.SendEvent(CommonEventID.Event_RobotCatchMarker, rects);
        }

        /** Client */
        void OnCustomSkillStateUpdate(params object[] args)
        {
            // Forwards the skill's state, name and description to the UI.
            BRIRERELScratchState state = (BRIRERELScratchState)args[0];
            string name = (string)args[1];
            string desc = (string)args[2];
            EventMachine.SendEvent(CommonEventID.Event_RobotCustomSkill, state, name, desc);
        }

        /// <summary>
        /// Arguments: [0] fire flag, [1] to [4] pose values, [5] and [6] pose flags; the pose and
        /// fire state are sent on every call. While auto-aim is on, values [3] and [4] are summed.
        /// For example 0.6 then 0.6 gives 1.2, which is above 1, so free aim is restored and
        /// auto-aim ends. Any call with both values at zero clears the sum, so only continuous aim
        /// input cancels auto-aim.
        /// </summary>
        private void OnRobotControl(params object[] args)
        {
            mController.SendPose((float)args[1], (float)args[2], (float)args[3], (float)args[4], (bool)args[5], (bool)args[6]);

            bool fire = (bool)args[0];
            mController.SendFire(fire ? 1 : 0);

            if (mIsAutoAimed)
            {
                float x = (float)args[3];
                float y = (float)args[4];
                if (x != 0 || y != 0)
                {
                    mMouseOffset.x += x;
                    mMouseOffset.y += y;
                    if (mMouseOffset.magnitude > 1)
                    {
                        mController.SendDetectionEnable(BRIRERELDetectionType.FreeAim);
                        mIsAutoAimed = false;
                    }
                }
                else
                {
                    mMouseOffset = Vector2.zero;
                }
            }
            else
            {
                mMouseOffset = Vector2.zero;
            }
        }
        /// <summary>
        /// args[0] picks aim detection or free aim on the controller.
        /// </summary>
        private void OnRobotEnableAimbot(params object[] args)
        {
            mIsAutoAimed = true;
            if ((bool)args[0])
            {
                mController.SendDetectionEnable(BRIRERELDetectionType.BRIRERELDetectionTypeAim);
            }
            else
            {
                mController.SendDetectionEnable(BRIRERELDetectionType.FreeAim);
            }
        }
        /// <summary>
        /// args[0] starts or stops the custom skill; the callback in args[1] is passed on to the
        /// controller.
        /// </summary>
        private void OnRobotCustomSkill(params object[] args)
        {
            bool scrachEnable = (bool)args[0];
            Action<bool> callback = (Action<bool>)args[1];
            if (scrachEnable)
            {
                mController.SendCustomSkill(callback);
            }
            else
            {
                mController.StopCustomSkill(callback);
            }
        }

        /// <summary>
        /// Enabling selects FreeAim detection and disabling selects none; the optional callback in
        /// args[1] is passed on.
        /// </summary>
        private void OnMarkerEnable(params object[] args)
        {
            bool markerEnable = (bool)args[0];
            Action<bool> callback = (Action<bool>)args[1];

				Debuger.Log ("log_ver1.0", "battle----->" + "OnMarkerEnable:" + markerEnable);
            if (markerEnable)
            {
                mController.SendDetectionEnable(BRIRERELDetectionType.FreeAim, callback);
            }
            else
            {
                mController.SendDetectionEnable(BRIRERELDetectionType.BRIRERELDetectionTypeNone, callback);
            }
        }

        /** Client */
        private void OnRobotInfraredRay(params object[] args)
        {
            // Slot 0 fires SkillAID and slot 1 fires SkillBID; any other slot is ignored.
            int skillPos = (int)args[0];
            switch (skillPos)
            {
                case 0:
                    {
                        mController.SendInfraredRay(SkillAID);
                    }
                    break;
                case 1:
                    {
                        mController.SendInfraredRay(SkillBID);
                    }
                    break;
            }
        }

        /** Client */
        private void OnRobotCameraDigitalZoom(params object[] args)
        {
            // The aimbot flag in args[1] is optional and defaults to true when only the zoom is
            // given.
            mZoom = (int)args[0];

            if (args.Length == 2)
            {
                bool enableAimbot = (bool)args[1];
                mController.SendCameraDigitalZoom(mZoom, enableAimbot);
            }
            else
            {
                mController.SendCameraDigitalZoom(mZoom, true);
            }

            // Started and stopped by name so that a repeated zoom request restarts the one-second
            // lock instead of running two timers at once.
            StopCoroutine("MarkerLock");
            StartCoroutine("MarkerLock");
        }

        /// <summary>
        /// Keeps mIsMarkerLock true for one second after the latest zoom request.
        /// </summary>
        IEnumerator MarkerLock()
        {
            mIsMarkerLock = true;
            yield return new WaitForSeconds(1);
            mIsMarkerLock = false;
        }

        /// <summary>
        /// args[0] true locks movement while paused; false unlocks it.
        /// </summary>
        private void OnBattlePause(params object[] args)
        {
            mController.ControlLock = (bool)args[0];
        }

        /// <summary>
        /// Relays a skill's ID and cooldown time to the UI.
        /// </summary>
        private void OnSkillStatus(params object[] args)
        {
            int skillID = (int)args[0];
			float cd = (float)args[1];

	  		EventMachine.SendEvent(CommonEventID.Event_RobotInfraredRaySkillCD, skillID, cd);//第一个参数，技能ID,第二个参数CD时间
        }

        /// <summary>
        /// Empty in the base class; subclasses override it to react to the end of a battle.
        /// </summary>
        protected virtual void OnBattleEnd(params object[] args)
        {
        }

        /// <summary>
        /// Only a positive reply from the controller moves the state to ConfigReady; a failure
        /// leaves the state unchanged.
        /// </summary>
        private void OnRobotConfiguration(params object[] args)
        {
            mController.SendJudgeConfiguration((string)args[0], (value) =>
            {
                if (value)
                {
                    CallCmdSetState((int)state.ConfigReady);
                }
            });
        }

        /// <summary>
        /// Skipped once BattleInfoReady is reached, so the battle info is sent to the robot only
        /// until it has been accepted.
        /// </summary>
        private void OnRobotSyncBattleInfo(params object[] args)
        {
            if (State == state.BattleInfoReady)
            {
                return;
            }
            mController.SendBattleInfo((string)args[0], (value) =>
            {
                if (value)
                {
                    CallCmdSetState((int)state.BattleInfoReady);
                }
            });
        }
        /// <summary>
        /// BattleInfoSync re-announces robot info, Pairing has the local player send the battle
        /// begin with team count and ID from DataPool, Battle unlocks movement and sets Playing,
        /// and Reconnect locks movement again; all other states do nothing.
        /// </summary>
        private void OnJudgeStateChange(params object[] args)
        {
            BattleJudgeState judgeState = (BattleJudgeState)args[0];
            switch (judgeState)
            {
                case BattleJudgeState.WaitOtherRobotConnect:
                    break;
                case BattleJudgeState.WaitSync:
                    break;
                case BattleJudgeState.BattleInfoSync:
                    {
                        CallCmdSycnRobotInfo();
                    }
                    break;
                case BattleJudgeState.Pairing:
                    {
                        if (isLocalPlayer)
                        {
                            Data localPlayerData = DataPool.FindChild("BattleData", "LocalPlayerData");
                            if (localPlayerData != null)
                            {
                                mController.SendBattleBegin(localPlayerData.FindChild("TeamCount").GetValue<int>(), localPlayerData.FindChild("ID").GetValue<int>());
                            }
                        }
                    }
                    break;
                case BattleJudgeState.Battle:
                    {
                        mController.ControlLock = false;
                        CallCmdSetState((int)state.Playing);
                    }
                    break;
                case BattleJudgeState.Reconnect:
                    {
                        mController.ControlLock = true;
                    }
                    break;
                case BattleJudgeState.Revived:
                    break;
                case BattleJudgeState.Dead:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Types up to and including GetSkillD carry one player ID in args[1]; later types carry
        /// two, in args[1] and args[2].
        /// </summary>
        private void OnUI2PublicScreenInfo(params object[] args)
        {
            BattlePublicScreenInfoType infoType = (BattlePublicScreenInfoType)args[0];
            if (infoType <= BattlePublicScreenInfoType.GetSkillD)
            {
                CallCmdSycnPublicScreenInfo_One(infoType, (int)args[1]);
            }
            else
            {
                CallCmdSycnPublicScreenInfo_Two(infoType, (int)args[1], (int)args[2]);
            }
        }
    }
}

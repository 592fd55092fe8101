/*
 * Runs the server-side judge of a networked battle and tells every client about its progress
 * through remote calls that raise events locally. The server spawns a judge prefab chosen by mode;
 * OnStartServer marks the instance as server and calls the subclass's ServerStart, and OnDestroy
 * calls ServerStop on that same instance. The JudgeReady coroutine moves through setup stages: it
 * waits for players, pushes the configuration table, then pushes skill info. Each stage ends by
 * assigning State, which broadcasts the new value. Each RPC has a Call method that writes the
 * message, an id set in the static constructor, and an Invoke method that reads it back on
 * clients.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Module.Battle.System
{

    /// <summary>
    /// 战斗裁判基类，用于判定
    /// </summary>
    [NetworkSettings(channel = 0, sendInterval = 0.033f)]
    public abstract class BattleJudge : NetworkBehaviour
    {
        
        /// <summary>
        /// Clients receive these values as plain ints through RpcChangeJudgeState, so the order of
        /// the members fixes the numbers they see.
        /// </summary>
        protected enum state
        {
            Init,

            ScynPlayer,

            ScynConfig,

            ScynBattleInfo,

            Ready,

            Playing,

            GameEnd,

            Pause,
        }

        //是否为Server，可以利用该标志位判断是执行服务器逻辑还是Cilent逻辑
        private bool mIsServer;

        /// <summary>
        /// Assigning through State also notifies clients; writing mState directly changes only the
        /// server's copy.
        /// </summary>
        protected state mState;

        /// <summary>
        /// These three ids are set and registered in the static constructor. Each Call method
        /// writes its id so that clients can route the message to the matching Invoke method.
        /// </summary>
        private static int kRpcRpcChangeJudgeState;

        private static int kRpcRpcSyncConfiguration;

        private static int kRpcRpcSyncBattleInfo;

        public override void OnStartServer()
        {
            base.OnStartServer();

            // The flag is set only here, so OnDestroy runs ServerStop only on the server's
            // instance.
            mIsServer = true;

            ServerStart();
        }
        private void OnDestroy()
        {
            
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "BattleJudge----->OnDestroy");
            base.OnNetworkDestroy();
            if (mIsServer)
            {                
                ServerStop();
            }
        }

        //Server使用该方法初始化数据
        public abstract void ServerStart();

        //Server使用该方法结算数据
        public abstract void ServerStop();



        /// <summary>
        /// 裁判组件自动化创建
        /// </summary>
        public static void CreateJudge(string mode)
        {
            // The mode string picks both folder and prefab; for mode "X" the path is
            // "BattleJudge/BattleX/BattleJudgeX".
            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>
       ("BattleJudge/Battle" + mode + "/BattleJudge" + mode));
            // Spawning after instantiation creates the judge on connected clients, which is what
            // lets its RPCs reach them.
            NetworkServer.Spawn(obj);  //将对象的生成处理委托给NetworkServer
        }

        public static GameObject GetPlayerPrefab(string mode)
        {
            // Follows the same folder scheme as CreateJudge, but loads the player prefab without
            // instantiating it.
            GameObject obj = Resources.Load<GameObject>
       ("BattleJudge/Battle" + mode + "/BattlePlayer" + mode);
            return obj;
        }

        protected T[] GetAllPlayers<T>() where T : BattlePlayer
        {
            // Scans the scene on each call, so callers that loop repeatedly pay that cost every
            // time.
            return FindObjectsOfType<T>();
        }

        protected T GetPlayer<T>(int id) where T : BattlePlayer
        {
            T[] players = GetAllPlayers<T>();

            // A linear scan where the first player with a matching ID wins; if none matches, the
            // result is null.
            foreach (T player in players)
            {
                if (player.ID == id)
                {
                    return player;
                }
            }

            return default(T);
        }

        /// <summary>
        /// There is only a setter, so each assignment broadcasts the new state even when the value
        /// is unchanged.
        /// </summary>
        protected state State
        {
            set
            {
                mState = value;

                CallRpcChangeJudgeState((int)mState);
            }
        }

        protected IEnumerator JudgeReady()
        {
            bool allReady = false;

            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "battleJudge-----> 0.开始同步");

            // This first wait has no timeout. It polls once a second until the number of non-null
            // server connections equals the number of BattlePlayer objects.
            while (!allReady)
            {
                int playerNum = 0;
                foreach (var temp in NetworkServer.connections)
                {
                    if (temp != null)
                        playerNum++;
                }
                allReady = playerNum == GetAllPlayers<BattlePlayer>().Length;
                yield return new WaitForSeconds(1);
            }

            State = state.Init;

            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "battleJudge-----> 1.等待所有玩家被创建");

            // Four one-second checks at most; after the fourth, the stage advances whether or not
            // the players are ready.
            int clock = 4;
            allReady = false;
            //C2S:等待出生点
            while (clock > 0 && !allReady)
            {
                
                yield return new WaitForSeconds(1);
                foreach (BattlePlayer player in GetAllPlayers<BattlePlayer>())
                {
                                   
                    if (player.State != BattlePlayer.state.ClientReady)
                    {
                        allReady = false;
                        break;
                    }
                    // allReady becomes true only after at least one player passes. With no players
                    // the loop keeps failing until clock reaches 0.
                    allReady = true;
                }
                --clock;
            }
            State = state.ScynPlayer;


            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "battleJudge-----> 2.同步配置表");

            //通知客服端拉取最新更新的配置表
            CallRpcSyncConfiguration(COMMON.ConfigurationManager.GetConfigurationTable
                (COMMON.ConfigurationType.MultiPlayer));

            clock = 4;
            allReady = false;
            //C2S:等待同步配置表
            while (clock > 0 && !allReady)
            {
                yield return new WaitForSeconds(1);
                foreach (BattlePlayer player in GetAllPlayers<BattlePlayer>())
                {
                    // Players whose TeamID is -1 never block this stage; only players with another
                    // TeamID must reach ConfigReady.
                    if (player.State != BattlePlayer.state.ConfigReady && player.TeamID != -1)
                    {
                        allReady = false;
                        break;
                    }
                    allReady = true;
                }
                --clock;
            }
            State = state.ScynConfig;

            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "battleJudge-----> 3.同步技能表");

            //构造技能信息表
            string allPlayerSkillInfo = GetAllPlayers<BattlePlayer>().Length + ",";
            // Each player adds four comma-terminated fields: ID, the literal 2, SkillAID and
            // SkillBID. For two players with IDs 7 and 9 the string is "2,7,2,11,12,9,2,13,14,",
            // trailing comma included.
            foreach (BattlePlayer player in GetAllPlayers<BattlePlayer>())
            {
                allPlayerSkillInfo += player.ID + ",";
                allPlayerSkillInfo += "2" + ",";
                allPlayerSkillInfo += player.SkillAID + ",";
                allPlayerSkillInfo += player.SkillBID + ",";
            }
            clock = 4;
            allReady = false;
            //C2S:等待同步技能信息
            while (clock > 0 && !allReady)
            {
                // Unlike the configuration, which is sent once, the skill info is sent again each
                // second until every player reports BattleInfoReady or the clock runs out.
                CallRpcSyncBattleInfo(allPlayerSkillInfo);
                yield return new WaitForSeconds(1);
                foreach (BattlePlayer player in GetAllPlayers<BattlePlayer>())
                {
                    if (player.State != BattlePlayer.state.BattleInfoReady)
                    {
                        allReady = false;
                        break;
                    }
                    allReady = true;
                }
                --clock;
            }
            State = state.ScynBattleInfo;

            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "battleJudge-----> 4.同步结束");



            //开局
            yield return new WaitForSeconds(2);
            State = state.Ready;
            // The coroutine finishes five seconds after Ready is broadcast, so a caller that
            // yields on it resumes only then.
            yield return new WaitForSeconds(5);
        }

        // Counts the room's time (JudgeConfiguration Time, in milliseconds) down on every device, a second a step, to 0.
        protected IEnumerator CountDown()
        {
            // Integer division drops partial seconds: 90500 gives 90, which sends 90 down to 1 and
            // then 0. Any value under 1000 sends only 0.
            int left = COMMON.ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "Time", "value") / 1000;
            while (left > 0)
            {
                RpcTimeChange(left);
                yield return new WaitForSeconds(1);
                left--;
            }
            RpcTimeChange(0);
        }

        [ClientRpc]
        private void RpcTimeChange(int secondsLeft)
        {
            // The clients' work happens through the event machine, so whoever listens to these
            // event ids decides what the battle screen does.
            COMMON.EventMachine.SendEvent(BattleEventID.EventID_BattleTimeChange, secondsLeft);
        }

        [ClientRpc]
        protected void RpcReturnToRoom()
        {
            COMMON.EventMachine.SendEvent(BattleEventID.EventID_ReturnToRoom);
        }

        [ClientRpc]
        void RpcChangeJudgeState(int value)
        {
            COMMON.EventMachine.SendEvent(BattleEventID.EventID_JudgeStateChange, value);
        }

        [ClientRpc]
        private void RpcSyncConfiguration(string value)
        {
            COMMON.EventMachine.SendEvent(BattleEventID.EventID_RobotSyncConfiguration, value);
        }

        [ClientRpc]
        private void RpcSyncBattleInfo(string value)
        {
            COMMON.EventMachine.SendEvent(BattleEventID.EventID_RobotSyncBattleInfo, value);
        }
        
        void UNetVersion()
        {
        }

        protected static void InvokeRpcRpcChangeJudgeState(NetworkBehaviour obj, NetworkReader reader)
        {
            // Runs on the receiving side. It refuses to dispatch unless a client is active, then
            // reads the argument in the same packed form that CallRpcChangeJudgeState wrote it.
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcChangeJudgeState called on server.");
                return;
            }
            ((BattleJudge)obj).RpcChangeJudgeState((int)reader.ReadPackedUInt32());
        }

        protected static void InvokeRpcRpcSyncConfiguration(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSyncConfiguration called on server.");
                return;
            }
            ((BattleJudge)obj).RpcSyncConfiguration(reader.ReadString());
        }


        protected static void InvokeRpcRpcSyncBattleInfo(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSyncBattleInfo called on server.");
                return;
            }
            ((BattleJudge)obj).RpcSyncBattleInfo(reader.ReadString());
        }
        public void CallRpcChangeJudgeState(int value)
        {
            // Only the server may send. A client calling this gets an error log and nothing is
            // sent.
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcChangeJudgeState called on client.");
                return;
            }


            // The message holds two shorts, then the packed RPC id, the judge's netId so clients
            // can find the object, and the packed state value. The Invoke method reads these
            // fields back in the same order.
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcChangeJudgeState);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)value);
            // Channel 0 matches the channel given in the NetworkSettings attribute.
            SendRPCInternal(networkWriter, 0, "RpcChangeJudgeState");
        }

        public void CallRpcSyncConfiguration(string value)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSyncConfiguration called on client.");
                return;
            }


            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcSyncConfiguration);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(value);
            SendRPCInternal(networkWriter, 0, "RpcSyncConfiguration");
        }

        public void CallRpcSyncBattleInfo(string value)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSyncBattleInfo called on client.");
                return;
            }


            // The layout is the same as in the other Call methods. Only the id and the string
            // payload differ, and the string is read back with ReadString.
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcSyncBattleInfo);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(value);
            SendRPCInternal(networkWriter, 0, "RpcSyncBattleInfo");
        }

        public override float GetNetworkSendInterval()
        {
            // Matches the sendInterval in the class attribute, so both report the same rate.
            return 0.033f;
        }

        static BattleJudge()
        {
            // Each id is paired with its Invoke method for this type. A client can dispatch a
            // message only if the id written by the sender was registered here.
            kRpcRpcChangeJudgeState = 1273177311;
            NetworkBehaviour.RegisterRpcDelegate(typeof(BattleJudge), kRpcRpcChangeJudgeState, new CmdDelegate(InvokeRpcRpcChangeJudgeState));
            kRpcRpcSyncConfiguration = -613960858;
            NetworkBehaviour.RegisterRpcDelegate(typeof(BattleJudge), kRpcRpcSyncConfiguration, new CmdDelegate(InvokeRpcRpcSyncConfiguration));

            kRpcRpcSyncBattleInfo = -141695722;
            NetworkBehaviour.RegisterRpcDelegate(typeof(BattleJudge), kRpcRpcSyncBattleInfo, new CmdDelegate(InvokeRpcRpcSyncBattleInfo));

            // The second argument is the number of channels registered for this behaviour.
            NetworkCRC.RegisterBehaviour("BattleJudge", 0);
        }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            // The judge keeps no synchronized state: returning false reports that nothing was
            // written, and the empty OnDeserialize below expects nothing to read.
            return false;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }

        public override void PreStartClient()
        {
        }
    }
}

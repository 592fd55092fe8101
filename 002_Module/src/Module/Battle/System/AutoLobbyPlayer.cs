/*
 * Keeps one room player's identity, seat and readiness in SyncVars that only the server writes,
 * and carries a client's requests to the server as commands. Once started, the local player's
 * object sends its name and avatar to the server, and it turns the room screen's ready requests
 * into CmdSetReady after asking the mode's CanReady. The host's own object also relays the
 * all-ready countdown to every client by RPC. Each Network* setter marks its own dirty bit so the
 * value goes out, and the clients' hooks store it and redraw the player through UpdatePlayerInfo.
 */
using Base.AppService;
using BRIREREL.Foundations;
using COMMON;
using UnityEngine;
using UnityEngine.Networking;

namespace Module.Battle.System
{
    /// <summary>
    /// A player's object in a battle room: who it is (name, avatar, host), its seat (team, id, team count)
    /// and whether it is ready. The mode's lobby player (BattleLobbyPlayerArena, BattleLobbyPlayerRace)
    /// adds the room's settings. Lobby players live under the network manager, which counts them.
    /// The Network*, CallCmd*, CallRpc* and Invoke* members are the ones UNet's weaver generates.
    /// </summary>
    public abstract class AutoLobbyPlayer : NetworkLobbyPlayer
    {
        /// <summary>
        /// Holds "none" until the local player's CmdSetName reaches the server.
        /// </summary>
        [SyncVar(hook = "SetName")]
        protected string mName = "none";

        [SyncVar(hook = "SetAvatarID")]
        protected int mAvatarID;

        [SyncVar(hook = "SetIsHost")]
        protected bool mIsHost;

        [SyncVar(hook = "SetIsReady")]
        protected bool mIsReady;

        /// <summary>
        /// Both this and mID start at -1 and are set on the server by CmdChangeTeamID and
        /// CmdChangeID; their hooks redraw the player on each change.
        /// </summary>
        [SyncVar(hook = "SetTeamID")]
        protected int mTeamID = -1;

        [SyncVar(hook = "SetID")]
        protected int mID = -1;

        /// <summary>
        /// These three SyncVars have no hook, so a change to them reaches clients without calling
        /// UpdatePlayerInfo.
        /// </summary>
        [SyncVar]
        protected int mTeamNum;

        [SyncVar]
        protected int mTeamCount = 2;

        [SyncVar]
        protected bool mIsSimulator;

        /// <summary>
        /// Set when the object first becomes the local player. It stops OnStartLocalPlayer from
        /// running its setup twice and tells OnDestroy to undo the registrations and call stop.
        /// </summary>
        protected bool mIsLocal;

        /// <summary>
        /// Ids of the commands and the RPC. The static constructor pairs each id with its Invoke*
        /// method, and the Call* methods write the id into outgoing messages so the receiving side
        /// picks the right invoker.
        /// </summary>
        private static int kCmdCmdSetName;
        private static int kCmdCmdSetAvatarID;
        private static int kCmdCmdSetReady;
        private static int kCmdCmdChangeID;
        private static int kCmdCmdChangeTeamID;
        private static int kCmdCmdChangeTeamCount;
        private static int kCmdCmdSetSimulator;
        private static int kRpcRpcStartRoomCountdown;

        /// <summary>
        /// Runs once for the type, before any instance exists, so an incoming command or RPC
        /// carrying one of these ids already finds its Invoke* method.
        /// </summary>
        static AutoLobbyPlayer()
        {
            kCmdCmdSetName = -218426012;
            RegisterCommandDelegate(typeof(AutoLobbyPlayer), kCmdCmdSetName, InvokeCmdCmdSetName);
            kCmdCmdSetAvatarID = 669277837;
            RegisterCommandDelegate(typeof(AutoLobbyPlayer), kCmdCmdSetAvatarID, InvokeCmdCmdSetAvatarID);
            kCmdCmdSetReady = 1822530026;
            RegisterCommandDelegate(typeof(AutoLobbyPlayer), kCmdCmdSetReady, InvokeCmdCmdSetReady);
            kCmdCmdChangeID = 1851846740;
            RegisterCommandDelegate(typeof(AutoLobbyPlayer), kCmdCmdChangeID, InvokeCmdCmdChangeID);
            kCmdCmdChangeTeamID = -1915963631;
            RegisterCommandDelegate(typeof(AutoLobbyPlayer), kCmdCmdChangeTeamID, InvokeCmdCmdChangeTeamID);
            kCmdCmdChangeTeamCount = 1638688569;
            RegisterCommandDelegate(typeof(AutoLobbyPlayer), kCmdCmdChangeTeamCount, InvokeCmdCmdChangeTeamCount);
            kCmdCmdSetSimulator = 2015070411;
            RegisterCommandDelegate(typeof(AutoLobbyPlayer), kCmdCmdSetSimulator, InvokeCmdCmdSetSimulator);
            kRpcRpcStartRoomCountdown = 240534152;
            RegisterRpcDelegate(typeof(AutoLobbyPlayer), kRpcRpcStartRoomCountdown, InvokeRpcRpcStartRoomCountdown);
            NetworkCRC.RegisterBehaviour("AutoLobbyPlayer", 0);
        }

        /// <summary>
        /// Read-only views; the fields change through the Network* setters, which the commands call
        /// on the server.
        /// </summary>
        public bool IsReady
        {
            get { return mIsReady; }
        }

        public string PlayerName
        {
            get { return mName; }
        }

        public int TeamID
        {
            get { return mTeamID; }
        }

        // The mode's room: start/stop frame the local player's time in the room, UpdatePlayerInfo
        // shows a change of the player, CanReady says whether it may get ready (and why not).
        public abstract void start();

        public abstract void stop();

        public abstract void UpdatePlayerInfo();

        /// <summary>
        /// When it returns false and leaves info empty, OnRoomReady refuses without showing a
        /// prompt.
        /// </summary>
        public abstract bool CanReady(ref string info);

        #region life cycle

        /// <summary>
        /// Puts the object under the network manager's transform, keeping its local position, as
        /// soon as it exists on a client.
        /// </summary>
        public override void OnStartClient()
        {
            transform.SetParent(NetworkManager.singleton.transform, false);
            base.OnStartClient();
        }

        // Entering the room (first or back from a match) the player is not ready; the local player's
        // screen goes to the room.
        public override void OnClientEnterLobby()
        {
            base.OnClientEnterLobby();
            // Only the server writes SyncVars; clients receive the false value through the sync
            // and the SetIsReady hook.
            if (isServer)
            {
                NetworkmIsReady = false;
            }
            if (isLocalPlayer)
            {
                EventMachine.SendEvent(BattleEventID.EventID_EnterRoom);
            }
            // Runs on every device for every lobby player, so each room redraws this player.
            UpdatePlayerInfo();
        }

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            // A second call returns here, so the event handlers are never registered twice.
            if (mIsLocal)
            {
                return;
            }
            mIsLocal = true;
            EventMachine.Register(BattleEventID.EventID_UI2RoomReady, OnRoomReady);
            // Only the host's own player marks itself as host and listens for all-ready, so the
            // countdown RPC goes out once and from the server.
            if (isServer)
            {
                NetworkmIsHost = true;
                EventMachine.Register(BattleEventID.EventID_RoomAllReady, OnRoomAllReady);
            }
            // Name and avatar come from the signed-in account; the commands set them on the
            // server, from where they reach every client.
            CallCmdSetName(Singleton<AccountManager>.Instance.SkypixelProfileModel.name);
            CallCmdSetAvatarID(Singleton<AccountManager>.Instance.GetCurrentUserAvatarId());
            // Called after the handlers are registered, so the mode's start already sees ready
            // requests handled.
            start();
        }

        private void OnDestroy()
        {
            if (mIsLocal)
            {
                EventMachine.Unregister(BattleEventID.EventID_UI2RoomReady, OnRoomReady);
                EventMachine.Unregister(BattleEventID.EventID_RoomAllReady, OnRoomAllReady);
                stop();
            }
            // Sent on every device for every lobby player, whether local or not, carrying its
            // network id.
            EventMachine.SendEvent(BattleEventID.EventID_DestroyLobbyPlayer, netId.Value);
        }

        #endregion

        #region events

        private void OnRoomReady(params object[] args)
        {
            // args[0] must be a boxed bool; any other type throws InvalidCastException.
            bool ready = (bool)args[0];
            string info = string.Empty;
            // Only a request to get ready is checked; un-readying always goes to the server.
            // Example: CanReady returns false with info empty, so no prompt is shown, but
            // RoomReadySuccess(false) still resets the screen.
            if (ready && !CanReady(ref info))
            {
                if (!string.IsNullOrEmpty(info))
                {
                    InfoShow.ShowPrompt(info, null, Languages.GetTextByKey("common_popup_warning"), string.Empty);
                }
                EventMachine.SendEvent(BattleEventID.EventID_RoomReadySuccess, false);
                return;
            }
            // The result comes back through the SetIsReady hook, which sends RoomReadySuccess with
            // the stored value.
            CallCmdSetReady(ready);
        }

        // The host's manager starts the match countdown; every player's room shows it.
        private void OnRoomAllReady(params object[] args)
        {
            // args[0] must be a boxed float; an int here would fail the cast.
            CallRpcStartRoomCountdown((float)args[0]);
        }

        #endregion

        #region sync var hooks

        /// <summary>
        /// Each hook stores the value through its Network* property and then redraws the player. On
        /// a host the setter has already set the guard, so this inner assignment skips the hook and
        /// does not recurse.
        /// </summary>
        protected void SetName(string value)
        {
            NetworkmName = value;
            UpdatePlayerInfo();
        }

        protected void SetAvatarID(int value)
        {
            NetworkmAvatarID = value;
            UpdatePlayerInfo();
        }

        protected void SetIsHost(bool value)
        {
            NetworkmIsHost = value;
            UpdatePlayerInfo();
        }

        protected void SetIsReady(bool value)
        {
            NetworkmIsReady = value;
            // Only the local player's own change tells the room screen that its request took
            // effect.
            if (isLocalPlayer)
            {
                EventMachine.SendEvent(BattleEventID.EventID_RoomReadySuccess, value);
            }
            UpdatePlayerInfo();
        }

        protected void SetTeamID(int value)
        {
            NetworkmTeamID = value;
            UpdatePlayerInfo();
        }

        protected void SetID(int value)
        {
            NetworkmID = value;
            UpdatePlayerInfo();
        }

        #endregion

        #region commands and rpcs

        [Command]
        protected void CmdSetName(string value)
        {
            NetworkmName = value;
        }

        [Command]
        protected void CmdSetAvatarID(int value)
        {
            NetworkmAvatarID = value;
        }

        // The host's manager hears of every change of readiness and starts the match when all are ready.
        [Command]
        protected void CmdSetReady(bool value)
        {
            // Runs on the server, so the listeners of EventID_RPCRoomReadySuccess are on the host.
            NetworkmIsReady = value;
            EventMachine.SendEvent(BattleEventID.EventID_RPCRoomReadySuccess, value);
        }

        [Command]
        protected void CmdChangeID(int id)
        {
            NetworkmID = id;
        }

        [Command]
        protected void CmdChangeTeamID(int teamID)
        {
            NetworkmTeamID = teamID;
        }

        [Command]
        protected void CmdChangeTeamCount(int teamCount)
        {
            NetworkmTeamCount = teamCount;
        }

        [Command]
        protected void CmdSetSimulator()
        {
            // The command takes no argument, so the value stored is GlobeValue.IsSimulator as read
            // on the server, where the command runs.
            NetworkmIsSimulator = GlobeValue.IsSimulator;
        }

        [ClientRpc]
        protected void RpcStartRoomCountdown(float clock)
        {
            // Runs on every client that receives the RPC.
            EventMachine.SendEvent(BattleEventID.EventID_StartRoomCountdown, clock);
        }

        #endregion

        #region network sync

        public string NetworkmName
        {
            get { return mName; }
            set
            {
                // On a host the client gets no sync message for its own change, so the setter
                // calls the hook itself. Trace: NetworkmName = "A" sets the guard and calls
                // SetName("A"), which assigns NetworkmName again; this time the guard skips the
                // hook, SetSyncVar stores "A", and UpdatePlayerInfo runs once.
                if (NetworkServer.localClientActive && !syncVarHookGuard)
                {
                    syncVarHookGuard = true;
                    SetName(value);
                    syncVarHookGuard = false;
                }
                // SetSyncVar stores the value and, when it has changed, sets dirty bit 1 so the
                // next update sends mName. Each SyncVar has its own bit, doubling in declaration
                // order up to 256.
                SetSyncVar(value, ref mName, 1u);
            }
        }

        public int NetworkmAvatarID
        {
            get { return mAvatarID; }
            set
            {
                if (NetworkServer.localClientActive && !syncVarHookGuard)
                {
                    syncVarHookGuard = true;
                    SetAvatarID(value);
                    syncVarHookGuard = false;
                }
                SetSyncVar(value, ref mAvatarID, 2u);
            }
        }

        public bool NetworkmIsHost
        {
            get { return mIsHost; }
            set
            {
                if (NetworkServer.localClientActive && !syncVarHookGuard)
                {
                    syncVarHookGuard = true;
                    SetIsHost(value);
                    syncVarHookGuard = false;
                }
                SetSyncVar(value, ref mIsHost, 4u);
            }
        }

        public bool NetworkmIsReady
        {
            get { return mIsReady; }
            set
            {
                if (NetworkServer.localClientActive && !syncVarHookGuard)
                {
                    syncVarHookGuard = true;
                    SetIsReady(value);
                    syncVarHookGuard = false;
                }
                SetSyncVar(value, ref mIsReady, 8u);
            }
        }

        public int NetworkmTeamID
        {
            get { return mTeamID; }
            set
            {
                if (NetworkServer.localClientActive && !syncVarHookGuard)
                {
                    syncVarHookGuard = true;
                    SetTeamID(value);
                    syncVarHookGuard = false;
                }
                SetSyncVar(value, ref mTeamID, 16u);
            }
        }

        public int NetworkmID
        {
            get { return mID; }
            set
            {
                if (NetworkServer.localClientActive && !syncVarHookGuard)
                {
                    syncVarHookGuard = true;
                    SetID(value);
                    syncVarHookGuard = false;
                }
                SetSyncVar(value, ref mID, 32u);
            }
        }

        /// <summary>
        /// The setter has no hook, so it only stores the value and marks bit 64.
        /// </summary>
        public int NetworkmTeamNum
        {
            get { return mTeamNum; }
            set { SetSyncVar(value, ref mTeamNum, 64u); }
        }

        public int NetworkmTeamCount
        {
            get { return mTeamCount; }
            set { SetSyncVar(value, ref mTeamCount, 128u); }
        }

        public bool NetworkmIsSimulator
        {
            get { return mIsSimulator; }
            set { SetSyncVar(value, ref mIsSimulator, 256u); }
        }

        /// <summary>
        /// The leading zero short holds the place of the message length. After it come the message
        /// type, the packed hash that picks the invoker, and the netId that picks the object on the
        /// server.
        /// </summary>
        protected NetworkWriter CreateCommandWriter(int commandHash)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)MsgType.Command);
            writer.WritePackedUInt32((uint)commandHash);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            return writer;
        }

        protected NetworkWriter CreateRpcWriter(int rpcHash)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)MsgType.Rpc);
            writer.WritePackedUInt32((uint)rpcHash);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            return writer;
        }

        public void CallCmdSetName(string value)
        {
            // A call with no active client, such as on a dedicated server, logs the error and
            // sends nothing.
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetName called on server.");
                return;
            }
            // On a host the command runs in place, with no message.
            if (isServer)
            {
                CmdSetName(value);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetName);
            writer.Write(value);
            SendCommandInternal(writer, 0, "CmdSetName");
        }

        public void CallCmdSetAvatarID(int value)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetAvatarID called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetAvatarID(value);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetAvatarID);
            // The int goes out as a packed uint, and the Invoke side casts it back. An avatar id
            // of 5 fits in one byte.
            writer.WritePackedUInt32((uint)value);
            SendCommandInternal(writer, 0, "CmdSetAvatarID");
        }

        public void CallCmdSetReady(bool value)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetReady called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetReady(value);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetReady);
            writer.Write(value);
            SendCommandInternal(writer, 0, "CmdSetReady");
        }

        public void CallCmdChangeID(int id)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdChangeID called on server.");
                return;
            }
            if (isServer)
            {
                CmdChangeID(id);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdChangeID);
            writer.WritePackedUInt32((uint)id);
            SendCommandInternal(writer, 0, "CmdChangeID");
        }

        public void CallCmdChangeTeamID(int teamID)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdChangeTeamID called on server.");
                return;
            }
            if (isServer)
            {
                CmdChangeTeamID(teamID);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdChangeTeamID);
            // A team id of -1 is cast to 4294967295 and packed into five bytes; the (int) cast in
            // InvokeCmdCmdChangeTeamID turns it back into -1.
            writer.WritePackedUInt32((uint)teamID);
            SendCommandInternal(writer, 0, "CmdChangeTeamID");
        }

        public void CallCmdChangeTeamCount(int teamCount)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdChangeTeamCount called on server.");
                return;
            }
            if (isServer)
            {
                CmdChangeTeamCount(teamCount);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdChangeTeamCount);
            writer.WritePackedUInt32((uint)teamCount);
            SendCommandInternal(writer, 0, "CmdChangeTeamCount");
        }

        public void CallCmdSetSimulator()
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetSimulator called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetSimulator();
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetSimulator);
            // This command carries only its header, with no payload.
            SendCommandInternal(writer, 0, "CmdSetSimulator");
        }

        public void CallRpcStartRoomCountdown(float clock)
        {
            // Only the server may send an RPC; elsewhere the call logs the error and returns.
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcStartRoomCountdown called on client.");
                return;
            }
            NetworkWriter writer = CreateRpcWriter(kRpcRpcStartRoomCountdown);
            writer.Write(clock);
            SendRPCInternal(writer, 0, "RpcStartRoomCountdown");
        }

        /// <summary>
        /// Each invoker reads the arguments in the order and format its Call* method wrote them, so
        /// changing one side means changing the other.
        /// </summary>
        protected static void InvokeCmdCmdSetName(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetName called on client.");
                return;
            }
            ((AutoLobbyPlayer)obj).CmdSetName(reader.ReadString());
        }

        protected static void InvokeCmdCmdSetAvatarID(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetAvatarID called on client.");
                return;
            }
            ((AutoLobbyPlayer)obj).CmdSetAvatarID((int)reader.ReadPackedUInt32());
        }

        protected static void InvokeCmdCmdSetReady(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetReady called on client.");
                return;
            }
            ((AutoLobbyPlayer)obj).CmdSetReady(reader.ReadBoolean());
        }

        protected static void InvokeCmdCmdChangeID(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdChangeID called on client.");
                return;
            }
            ((AutoLobbyPlayer)obj).CmdChangeID((int)reader.ReadPackedUInt32());
        }

        protected static void InvokeCmdCmdChangeTeamID(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdChangeTeamID called on client.");
                return;
            }
            ((AutoLobbyPlayer)obj).CmdChangeTeamID((int)reader.ReadPackedUInt32());
        }

        protected static void InvokeCmdCmdChangeTeamCount(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdChangeTeamCount called on client.");
                return;
            }
            ((AutoLobbyPlayer)obj).CmdChangeTeamCount((int)reader.ReadPackedUInt32());
        }

        protected static void InvokeCmdCmdSetSimulator(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetSimulator called on client.");
                return;
            }
            ((AutoLobbyPlayer)obj).CmdSetSimulator();
        }

        /// <summary>
        /// ReadSingle matches the float the sender wrote with writer.Write(clock).
        /// </summary>
        protected static void InvokeRpcRpcStartRoomCountdown(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcStartRoomCountdown called on server.");
                return;
            }
            ((AutoLobbyPlayer)obj).RpcStartRoomCountdown(reader.ReadSingle());
        }

        #endregion
    }
}

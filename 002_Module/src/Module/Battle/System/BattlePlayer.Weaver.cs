/*
 * Connects BattlePlayer's synced fields and its fourteen commands to UNet's messaging. The static
 * constructor binds each command hash to an Invoke method, which the server runs when that command
 * arrives. Each Invoke reads the arguments in the order the matching Call method wrote them. Call
 * methods do nothing without an active client, run the command in place on the host, and otherwise
 * build a message with CreateCommandWriter and send it on channel 0. The Networkm properties write
 * the synced fields, some through a change handler first, and mark each field's dirty bit.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Module.Battle.System
{
    /// <summary>
    /// The members of BattlePlayer that UNet's weaver generates for its sync vars and commands (dirty bits
    /// 1 to 512 in field order; BattlePlayerRace's start at 1024).
    /// </summary>
    public abstract partial class BattlePlayer
    {
        /// <summary>
        /// One hash per command, assigned in the static constructor before any message is sent or
        /// received. CreateCommandWriter puts the hash in outgoing messages, and the registered
        /// delegates are looked up by it.
        /// </summary>
        private static int kCmdCmdSpawnRobot;
        private static int kCmdCmdSetID;
        private static int kCmdCmdSetTeamCount;
        private static int kCmdCmdSetTeamNum;
        private static int kCmdCmdSetHP;
        private static int kCmdCmdSetMaxHP;
        private static int kCmdCmdSetName;
        private static int kCmdCmdSetAvatarID;
        private static int kCmdCmdSetDamageDone;
        private static int kCmdCmdSetBuff;
        private static int kCmdCmdSetState;
        private static int kCmdCmdSycnRobotInfo;
        private static int kCmdCmdSycnPublicScreenInfo_One;
        private static int kCmdCmdSycnPublicScreenInfo_Two;

        /// <summary>
        /// Runs once for the type before its first use, so all fourteen delegates are in place
        /// before any BattlePlayer command can arrive.
        /// </summary>
        static BattlePlayer()
        {
            kCmdCmdSpawnRobot = -2120555591;
            RegisterCommandDelegate(typeof(BattlePlayer), kCmdCmdSpawnRobot, InvokeCmdCmdSpawnRobot);
            kCmdCmdSetID = 1770614451;
            RegisterCommandDelegate(typeof(BattlePlayer), kCmdCmdSetID, InvokeCmdCmdSetID);
            kCmdCmdSetTeamCount = 1781125114;
            RegisterCommandDelegate(typeof(BattlePlayer), kCmdCmdSetTeamCount, InvokeCmdCmdSetTeamCount);
            kCmdCmdSetTeamNum = -1906513615;
            RegisterCommandDelegate(typeof(BattlePlayer), kCmdCmdSetTeamNum, InvokeCmdCmdSetTeamNum);
            kCmdCmdSetHP = 1770614432;
            RegisterCommandDelegate(typeof(BattlePlayer), kCmdCmdSetHP, InvokeCmdCmdSetHP);
            kCmdCmdSetMaxHP = 1886423220;
            RegisterCommandDelegate(typeof(BattlePlayer), kCmdCmdSetMaxHP, InvokeCmdCmdSetMaxHP);
            kCmdCmdSetName = 753618499;
            RegisterCommandDelegate(typeof(BattlePlayer), kCmdCmdSetName, InvokeCmdCmdSetName);
            kCmdCmdSetAvatarID = 188682220;
            RegisterCommandDelegate(typeof(BattlePlayer), kCmdCmdSetAvatarID, InvokeCmdCmdSetAvatarID);
            kCmdCmdSetDamageDone = -436863671;
            RegisterCommandDelegate(typeof(BattlePlayer), kCmdCmdSetDamageDone, InvokeCmdCmdSetDamageDone);
            kCmdCmdSetBuff = 753280011;
            RegisterCommandDelegate(typeof(BattlePlayer), kCmdCmdSetBuff, InvokeCmdCmdSetBuff);
            kCmdCmdSetState = 1892509657;
            RegisterCommandDelegate(typeof(BattlePlayer), kCmdCmdSetState, InvokeCmdCmdSetState);
            kCmdCmdSycnRobotInfo = 332796829;
            RegisterCommandDelegate(typeof(BattlePlayer), kCmdCmdSycnRobotInfo, InvokeCmdCmdSycnRobotInfo);
            kCmdCmdSycnPublicScreenInfo_One = 228677637;
            RegisterCommandDelegate(typeof(BattlePlayer), kCmdCmdSycnPublicScreenInfo_One, InvokeCmdCmdSycnPublicScreenInfo_One);
            kCmdCmdSycnPublicScreenInfo_Two = 228682731;
            RegisterCommandDelegate(typeof(BattlePlayer), kCmdCmdSycnPublicScreenInfo_Two, InvokeCmdCmdSycnPublicScreenInfo_Two);
            // Registers the behaviour's name with UNet's network CRC check, together with the
            // value 0.
            NetworkCRC.RegisterBehaviour("BattlePlayer", 0);
        }

        /// <summary>
        /// On the host, SetID runs first with syncVarHookGuard set, so a write made from inside the
        /// handler does not call it again. SetSyncVar then stores the id under bit 1.
        /// </summary>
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
                SetSyncVar(value, ref mID, 1u);
            }
        }

        /// <summary>
        /// Has no handler: only the field and its bit 2 change, so nothing on the host reacts
        /// locally to the new value.
        /// </summary>
        public int NetworkmTeamCount
        {
            get { return mTeamCount; }
            set { SetSyncVar(value, ref mTeamCount, 2u); }
        }

        /// <summary>
        /// Also has no handler. It uses bit 4.
        /// </summary>
        public int NetworkmTeamNum
        {
            get { return mTeamNum; }
            set { SetSyncVar(value, ref mTeamNum, 4u); }
        }

        /// <summary>
        /// A float field with SetHP as its handler, under bit 32 (1 &lt;&lt; 5).
        /// </summary>
        public float NetworkmHP
        {
            get { return mHP; }
            set
            {
                if (NetworkServer.localClientActive && !syncVarHookGuard)
                {
                    syncVarHookGuard = true;
                    SetHP(value);
                    syncVarHookGuard = false;
                }
                SetSyncVar(value, ref mHP, 32u);
            }
        }

        /// <summary>
        /// Same path with SetMaxHP as the handler, under bit 64 (1 &lt;&lt; 6).
        /// </summary>
        public float NetworkmMaxHP
        {
            get { return mMaxHP; }
            set
            {
                if (NetworkServer.localClientActive && !syncVarHookGuard)
                {
                    syncVarHookGuard = true;
                    SetMaxHP(value);
                    syncVarHookGuard = false;
                }
                SetSyncVar(value, ref mMaxHP, 64u);
            }
        }

        /// <summary>
        /// Strings take the same path: SetName runs first on the host, and the field uses bit 128.
        /// </summary>
        public string NetworkmName
        {
            get { return mName; }
            set
            {
                if (NetworkServer.localClientActive && !syncVarHookGuard)
                {
                    syncVarHookGuard = true;
                    SetName(value);
                    syncVarHookGuard = false;
                }
                SetSyncVar(value, ref mName, 128u);
            }
        }

        /// <summary>
        /// SetAvatarID is the handler, under bit 256.
        /// </summary>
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
                SetSyncVar(value, ref mAvatarID, 256u);
            }
        }

        /// <summary>
        /// Has no handler. Bit 512 (1 &lt;&lt; 9) is the highest bit this class uses.
        /// </summary>
        public int NetworkmState
        {
            get { return mState; }
            set { SetSyncVar(value, ref mState, 512u); }
        }

        /// <summary>
        /// Starts every command message sent from this class. It writes a zero short, then the
        /// Command message type, then the packed hash naming the command, then this object's netId
        /// naming the target. Callers append their arguments after this.
        /// </summary>
        private NetworkWriter CreateCommandWriter(int commandHash)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)MsgType.Command);
            writer.WritePackedUInt32((uint)commandHash);
            // Fetches the NetworkIdentity with GetComponent on every send, so it must sit on the
            // same GameObject as this behaviour.
            writer.Write(GetComponent<NetworkIdentity>().netId);
            return writer;
        }

        /// <summary>
        /// The message has no arguments, only what CreateCommandWriter writes.
        /// </summary>
        public void CallCmdSpawnRobot()
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSpawnRobot called on server.");
                return;
            }
            // On the host the command is called directly, so it has run by the time this method
            // returns. On the sent path it runs later, on the server.
            if (isServer)
            {
                CmdSpawnRobot();
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSpawnRobot);
            SendCommandInternal(writer, 0, "CmdSpawnRobot");
        }

        /// <summary>
        /// Same three cases as the other Call methods: log and return without a client, call
        /// directly on the host, otherwise send.
        /// </summary>
        public void CallCmdSetID(int id)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetID called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetID(id);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetID);
            // The id is written as a packed uint, and a negative id still round-trips: -1 becomes
            // 4294967295 and is cast back to -1 in InvokeCmdCmdSetID.
            writer.WritePackedUInt32((uint)id);
            SendCommandInternal(writer, 0, "CmdSetID");
        }

        /// <summary>
        /// Sends the count packed. InvokeCmdCmdSetTeamCount reads it back the same way.
        /// </summary>
        public void CallCmdSetTeamCount(int count)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetTeamCount called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetTeamCount(count);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetTeamCount);
            writer.WritePackedUInt32((uint)count);
            SendCommandInternal(writer, 0, "CmdSetTeamCount");
        }

        /// <summary>
        /// Sends the number packed, exactly like CallCmdSetTeamCount.
        /// </summary>
        public void CallCmdSetTeamNum(int num)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetTeamNum called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetTeamNum(num);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetTeamNum);
            writer.WritePackedUInt32((uint)num);
            SendCommandInternal(writer, 0, "CmdSetTeamNum");
        }

        public void CallCmdSetHP(float value)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetHP called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetHP(value);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetHP);
            // Floats are written at full four-byte width rather than packed, and read back with
            // ReadSingle.
            writer.Write(value);
            SendCommandInternal(writer, 0, "CmdSetHP");
        }

        public void CallCmdSetMaxHP(float value)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetMaxHP called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetMaxHP(value);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetMaxHP);
            // Same float layout as CallCmdSetHP.
            writer.Write(value);
            SendCommandInternal(writer, 0, "CmdSetMaxHP");
        }

        public void CallCmdSetName(string value)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetName called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetName(value);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetName);
            // The string is written with NetworkWriter.Write(string) and read back with
            // ReadString.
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
            // The avatar id is packed, like the other int arguments.
            writer.WritePackedUInt32((uint)value);
            SendCommandInternal(writer, 0, "CmdSetAvatarID");
        }

        public void CallCmdSetDamageDone(int attackid, float value)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetDamageDone called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetDamageDone(attackid, value);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetDamageDone);
            // attackid goes first, then the float value. InvokeCmdCmdSetDamageDone reads them in
            // this order, so the two methods must change together.
            writer.WritePackedUInt32((uint)attackid);
            writer.Write(value);
            SendCommandInternal(writer, 0, "CmdSetDamageDone");
        }

        public void CallCmdSetBuff(int buffID, bool isAdd, int senderID)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetBuff called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetBuff(buffID, isAdd, senderID);
                return;
            }
            // Three fields: the buff id packed, the add flag as a bool, and the sender id packed.
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetBuff);
            writer.WritePackedUInt32((uint)buffID);
            writer.Write(isAdd);
            writer.WritePackedUInt32((uint)senderID);
            SendCommandInternal(writer, 0, "CmdSetBuff");
        }

        public void CallCmdSetState(int value)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetState called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetState(value);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetState);
            // The state is sent packed, and the server applies it through CmdSetState.
            writer.WritePackedUInt32((uint)value);
            SendCommandInternal(writer, 0, "CmdSetState");
        }

        public void CallCmdSycnRobotInfo()
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSycnRobotInfo called on server.");
                return;
            }
            if (isServer)
            {
                CmdSycnRobotInfo();
                return;
            }
            // Like CallCmdSpawnRobot, this sends only the header.
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSycnRobotInfo);
            SendCommandInternal(writer, 0, "CmdSycnRobotInfo");
        }

        public void CallCmdSycnPublicScreenInfo_One(BattlePublicScreenInfoType infoType, int playerID)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSycnPublicScreenInfo_One called on server.");
                return;
            }
            if (isServer)
            {
                CmdSycnPublicScreenInfo_One(infoType, playerID);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSycnPublicScreenInfo_One);
            // The enum goes out as its packed underlying value and is cast back to
            // BattlePublicScreenInfoType on the server.
            writer.WritePackedUInt32((uint)infoType);
            writer.WritePackedUInt32((uint)playerID);
            SendCommandInternal(writer, 0, "CmdSycnPublicScreenInfo_One");
        }

        public void CallCmdSycnPublicScreenInfo_Two(BattlePublicScreenInfoType infoType, int playerAID, int playerBID)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSycnPublicScreenInfo_Two called on server.");
                return;
            }
            if (isServer)
            {
                CmdSycnPublicScreenInfo_Two(infoType, playerAID, playerBID);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSycnPublicScreenInfo_Two);
            // infoType first, then the two player ids, which the server reads back in the same
            // order.
            writer.WritePackedUInt32((uint)infoType);
            writer.WritePackedUInt32((uint)playerAID);
            writer.WritePackedUInt32((uint)playerBID);
            SendCommandInternal(writer, 0, "CmdSycnPublicScreenInfo_Two");
        }

        /// <summary>
        /// Runs on the server. obj is the BattlePlayer named by the message's netId, and there is
        /// nothing to read.
        /// </summary>
        protected static void InvokeCmdCmdSpawnRobot(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSpawnRobot called on client.");
                return;
            }
            ((BattlePlayer)obj).CmdSpawnRobot();
        }

        /// <summary>
        /// The guard stops a process without an active server from running it. One packed value is
        /// read back as an int.
        /// </summary>
        protected static void InvokeCmdCmdSetID(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetID called on client.");
                return;
            }
            ((BattlePlayer)obj).CmdSetID((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads one packed value, as CallCmdSetTeamCount wrote it.
        /// </summary>
        protected static void InvokeCmdCmdSetTeamCount(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetTeamCount called on client.");
                return;
            }
            ((BattlePlayer)obj).CmdSetTeamCount((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads one packed value, as CallCmdSetTeamNum wrote it.
        /// </summary>
        protected static void InvokeCmdCmdSetTeamNum(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetTeamNum called on client.");
                return;
            }
            ((BattlePlayer)obj).CmdSetTeamNum((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// ReadSingle matches the Write(float) in CallCmdSetHP.
        /// </summary>
        protected static void InvokeCmdCmdSetHP(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetHP called on client.");
                return;
            }
            ((BattlePlayer)obj).CmdSetHP(reader.ReadSingle());
        }

        /// <summary>
        /// ReadSingle matches the Write(float) in CallCmdSetMaxHP.
        /// </summary>
        protected static void InvokeCmdCmdSetMaxHP(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetMaxHP called on client.");
                return;
            }
            ((BattlePlayer)obj).CmdSetMaxHP(reader.ReadSingle());
        }

        /// <summary>
        /// ReadString matches the Write(string) in CallCmdSetName.
        /// </summary>
        protected static void InvokeCmdCmdSetName(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetName called on client.");
                return;
            }
            ((BattlePlayer)obj).CmdSetName(reader.ReadString());
        }

        /// <summary>
        /// Reads one packed value, as CallCmdSetAvatarID wrote it.
        /// </summary>
        protected static void InvokeCmdCmdSetAvatarID(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetAvatarID called on client.");
                return;
            }
            ((BattlePlayer)obj).CmdSetAvatarID((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads the packed attack id and then the float, in the order CallCmdSetDamageDone wrote
        /// them.
        /// </summary>
        protected static void InvokeCmdCmdSetDamageDone(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetDamageDone called on client.");
                return;
            }
            ((BattlePlayer)obj).CmdSetDamageDone((int)reader.ReadPackedUInt32(), reader.ReadSingle());
        }

        /// <summary>
        /// Reads packed, bool, packed: the layout CallCmdSetBuff wrote.
        /// </summary>
        protected static void InvokeCmdCmdSetBuff(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetBuff called on client.");
                return;
            }
            ((BattlePlayer)obj).CmdSetBuff((int)reader.ReadPackedUInt32(), reader.ReadBoolean(), (int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads one packed value, as CallCmdSetState wrote it.
        /// </summary>
        protected static void InvokeCmdCmdSetState(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetState called on client.");
                return;
            }
            ((BattlePlayer)obj).CmdSetState((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Has nothing to read, matching CallCmdSycnRobotInfo.
        /// </summary>
        protected static void InvokeCmdCmdSycnRobotInfo(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSycnRobotInfo called on client.");
                return;
            }
            ((BattlePlayer)obj).CmdSycnRobotInfo();
        }

        /// <summary>
        /// Reads the enum value and then one player id, both packed.
        /// </summary>
        protected static void InvokeCmdCmdSycnPublicScreenInfo_One(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSycnPublicScreenInfo_One called on client.");
                return;
            }
            ((BattlePlayer)obj).CmdSycnPublicScreenInfo_One((BattlePublicScreenInfoType)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads the enum value and then the two player ids, all packed, in the order
        /// CallCmdSycnPublicScreenInfo_Two wrote them.
        /// </summary>
        protected static void InvokeCmdCmdSycnPublicScreenInfo_Two(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSycnPublicScreenInfo_Two called on client.");
                return;
            }
            ((BattlePlayer)obj).CmdSycnPublicScreenInfo_Two((BattlePublicScreenInfoType)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }
    }
}

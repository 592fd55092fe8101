/*
 * Connects BattleLobbyPlayerArena's five synced settings, five commands and one rpc to UNet's
 * messaging. The static constructor binds each message hash to an Invoke method, so a command
 * arriving on the server or an rpc arriving on a client is decoded and passed to the matching Cmd
 * or Rpc method. Each Call method either runs its command in place on the host or writes the hash,
 * the object's id and the arguments and sends them. Each Invoke method reads those arguments back
 * in the same order. The Networkm properties route writes to the synced fields through their
 * change handlers and mark each field's dirty bit.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Module.Battle.System
{
    /// <summary>
    /// The members of BattleLobbyPlayerArena that UNet's weaver generates for its sync vars, commands and
    /// rpc (dirty bits from 512 on, after AutoLobbyPlayer's).
    /// </summary>
    public partial class BattleLobbyPlayerArena
    {
        /// <summary>
        /// One hash per command and one for the rpc. The static constructor sets them once, and
        /// they serve both to tag outgoing messages and to find the delegate for incoming ones.
        /// </summary>
        private static int kCmdCmdSetTime;
        private static int kCmdCmdSetArmor;
        private static int kCmdCmdSetWaterGunType;
        private static int kCmdCmdSetSpeedLevel;
        private static int kCmdCmdServerCalcColorID;
        private static int kRpcRpcSetColorID;

        /// <summary>
        /// Runs once for the type before it is first used, so every delegate is registered before
        /// any message for this class can be handled.
        /// </summary>
        static BattleLobbyPlayerArena()
        {
            kCmdCmdSetTime = -590451372;
            RegisterCommandDelegate(typeof(BattleLobbyPlayerArena), kCmdCmdSetTime, InvokeCmdCmdSetTime);
            kCmdCmdSetArmor = -1141401704;
            RegisterCommandDelegate(typeof(BattleLobbyPlayerArena), kCmdCmdSetArmor, InvokeCmdCmdSetArmor);
            kCmdCmdSetWaterGunType = -764095734;
            RegisterCommandDelegate(typeof(BattleLobbyPlayerArena), kCmdCmdSetWaterGunType, InvokeCmdCmdSetWaterGunType);
            kCmdCmdSetSpeedLevel = 1990432964;
            RegisterCommandDelegate(typeof(BattleLobbyPlayerArena), kCmdCmdSetSpeedLevel, InvokeCmdCmdSetSpeedLevel);
            kCmdCmdServerCalcColorID = -992495317;
            RegisterCommandDelegate(typeof(BattleLobbyPlayerArena), kCmdCmdServerCalcColorID, InvokeCmdCmdServerCalcColorID);
            kRpcRpcSetColorID = 2095943362;
            RegisterRpcDelegate(typeof(BattleLobbyPlayerArena), kRpcRpcSetColorID, InvokeRpcRpcSetColorID);
            NetworkCRC.RegisterBehaviour("BattleLobbyPlayerArena", 0);
        }

        /// <summary>
        /// On the host (a server with its own local client active), a write first runs SetTime with
        /// syncVarHookGuard set, so the handler sees the new value locally. The guard keeps a write
        /// made from inside the handler from calling the handler again. SetSyncVar then stores the
        /// value under dirty bit 512, that is 1 &lt;&lt; 9.
        /// </summary>
        public int NetworkmTime
        {
            get { return mTime; }
            set
            {
                if (NetworkServer.localClientActive && !syncVarHookGuard)
                {
                    syncVarHookGuard = true;
                    SetTime(value);
                    syncVarHookGuard = false;
                }
                SetSyncVar(value, ref mTime, 512u);
            }
        }

        /// <summary>
        /// Same pattern as NetworkmTime, with SetArmor as the handler and bit 1024 (1 &lt;&lt; 10).
        /// </summary>
        public int NetworkmArmor
        {
            get { return mArmor; }
            set
            {
                if (NetworkServer.localClientActive && !syncVarHookGuard)
                {
                    syncVarHookGuard = true;
                    SetArmor(value);
                    syncVarHookGuard = false;
                }
                SetSyncVar(value, ref mArmor, 1024u);
            }
        }

        /// <summary>
        /// Same pattern, with SetWaterGunType and bit 2048 (1 &lt;&lt; 11).
        /// </summary>
        public int NetworkmWaterGunType
        {
            get { return mWaterGunType; }
            set
            {
                if (NetworkServer.localClientActive && !syncVarHookGuard)
                {
                    syncVarHookGuard = true;
                    SetWaterGunType(value);
                    syncVarHookGuard = false;
                }
                SetSyncVar(value, ref mWaterGunType, 2048u);
            }
        }

        /// <summary>
        /// Same pattern, with SetSpeedLevel and bit 4096 (1 &lt;&lt; 12).
        /// </summary>
        public int NetworkmSpeedLevel
        {
            get { return mSpeedLevel; }
            set
            {
                if (NetworkServer.localClientActive && !syncVarHookGuard)
                {
                    syncVarHookGuard = true;
                    SetSpeedLevel(value);
                    syncVarHookGuard = false;
                }
                SetSyncVar(value, ref mSpeedLevel, 4096u);
            }
        }

        /// <summary>
        /// Same pattern, with SetColorID and bit 8192 (1 &lt;&lt; 13). Each field has its own bit,
        /// so a change to one can be sent without the others.
        /// </summary>
        public int NetworkmColorID
        {
            get { return mColorID; }
            set
            {
                if (NetworkServer.localClientActive && !syncVarHookGuard)
                {
                    syncVarHookGuard = true;
                    SetColorID(value);
                    syncVarHookGuard = false;
                }
                SetSyncVar(value, ref mColorID, 8192u);
            }
        }

        /// <summary>
        /// Three cases. With no active client (a server without a local client) it logs an error
        /// and does nothing. On the host it calls CmdSetTime directly and sends no message.
        /// Otherwise it sends the value to the server on channel 0.
        /// </summary>
        public void CallCmdSetTime(int value)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetTime called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetTime(value);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetTime);
            // The int goes out as a packed uint, and a negative value still survives the trip: -1
            // is written as 4294967295 and cast back to -1 in InvokeCmdCmdSetTime.
            writer.WritePackedUInt32((uint)value);
            SendCommandInternal(writer, 0, "CmdSetTime");
        }

        /// <summary>
        /// Same three cases as CallCmdSetTime, for the armor value.
        /// </summary>
        public void CallCmdSetArmor(int value)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetArmor called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetArmor(value);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetArmor);
            writer.WritePackedUInt32((uint)value);
            SendCommandInternal(writer, 0, "CmdSetArmor");
        }

        /// <summary>
        /// Same three cases, for the water gun type.
        /// </summary>
        public void CallCmdSetWaterGunType(int value)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetWaterGunType called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetWaterGunType(value);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetWaterGunType);
            writer.WritePackedUInt32((uint)value);
            SendCommandInternal(writer, 0, "CmdSetWaterGunType");
        }

        /// <summary>
        /// Same three cases, for the speed level.
        /// </summary>
        public void CallCmdSetSpeedLevel(int value)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetSpeedLevel called on server.");
                return;
            }
            if (isServer)
            {
                CmdSetSpeedLevel(value);
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdSetSpeedLevel);
            writer.WritePackedUInt32((uint)value);
            SendCommandInternal(writer, 0, "CmdSetSpeedLevel");
        }

        /// <summary>
        /// Takes no argument, so the message carries only what CreateCommandWriter puts in: the
        /// hash and the object's id.
        /// </summary>
        public void CallCmdServerCalcColorID()
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdServerCalcColorID called on server.");
                return;
            }
            if (isServer)
            {
                CmdServerCalcColorID();
                return;
            }
            NetworkWriter writer = CreateCommandWriter(kCmdCmdServerCalcColorID);
            SendCommandInternal(writer, 0, "CmdServerCalcColorID");
        }

        /// <summary>
        /// Server side only. Unlike the commands there is no host shortcut: every call writes the
        /// value and sends it to the clients as an rpc.
        /// </summary>
        public void CallRpcSetColorID(int value)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function RpcSetColorID called on client.");
                return;
            }
            NetworkWriter writer = CreateRpcWriter(kRpcRpcSetColorID);
            writer.WritePackedUInt32((uint)value);
            SendRPCInternal(writer, 0, "RpcSetColorID");
        }

        /// <summary>
        /// Runs on the server when a CmdSetTime message arrives. The guard stops a process without
        /// an active server from acting on it, and the one packed value is read back as an int.
        /// </summary>
        protected static void InvokeCmdCmdSetTime(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetTime called on client.");
                return;
            }
            ((BattleLobbyPlayerArena)obj).CmdSetTime((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads one packed value, just as CallCmdSetArmor wrote it.
        /// </summary>
        protected static void InvokeCmdCmdSetArmor(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetArmor called on client.");
                return;
            }
            ((BattleLobbyPlayerArena)obj).CmdSetArmor((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads one packed value, just as CallCmdSetWaterGunType wrote it.
        /// </summary>
        protected static void InvokeCmdCmdSetWaterGunType(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetWaterGunType called on client.");
                return;
            }
            ((BattleLobbyPlayerArena)obj).CmdSetWaterGunType((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads one packed value, just as CallCmdSetSpeedLevel wrote it.
        /// </summary>
        protected static void InvokeCmdCmdSetSpeedLevel(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetSpeedLevel called on client.");
                return;
            }
            ((BattleLobbyPlayerArena)obj).CmdSetSpeedLevel((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Has nothing to read, matching CallCmdServerCalcColorID's empty message.
        /// </summary>
        protected static void InvokeCmdCmdServerCalcColorID(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdServerCalcColorID called on client.");
                return;
            }
            ((BattleLobbyPlayerArena)obj).CmdServerCalcColorID();
        }

        /// <summary>
        /// Runs on a client. The guard refuses it where no client is active, then reads the colour
        /// id packed by CallRpcSetColorID.
        /// </summary>
        protected static void InvokeRpcRpcSetColorID(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetColorID called on server.");
                return;
            }
            ((BattleLobbyPlayerArena)obj).RpcSetColorID((int)reader.ReadPackedUInt32());
        }
    }
}

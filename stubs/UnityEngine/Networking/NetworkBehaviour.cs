// Stand-in for Unity's UnityEngine.Networking.NetworkBehaviour (a networked script: server/client state, sync vars, commands and RPCs; with host and client in one program, commands and RPCs run at once).
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        private sealed class Invoker
        {
            public bool mIsCommand;
            public Type mInvokeClass;
            public CmdDelegate mInvokeFunction;
        }

        private static readonly Dictionary<int, Invoker> sInvokers = new Dictionary<int, Invoker>();

        private uint mSyncVarDirtyBits;

        public bool isServer
        {
            get { return Identity != null && Identity.isServer; }
        }

        public bool isClient
        {
            get { return Identity != null && Identity.isClient; }
        }

        public bool isLocalPlayer
        {
            get { return Identity != null && Identity.isLocalPlayer; }
        }

        public bool hasAuthority
        {
            get { return Identity != null && Identity.hasAuthority; }
        }

        public NetworkInstanceId netId
        {
            get { return Identity == null ? new NetworkInstanceId(0) : Identity.netId; }
        }

        public NetworkConnection connectionToClient
        {
            get { return Identity == null ? null : Identity.connectionToClient; }
        }

        protected uint syncVarDirtyBits
        {
            get { return mSyncVarDirtyBits; }
        }

        protected bool syncVarHookGuard { get; set; }

        /// <summary>
        /// Without a NetworkIdentity this gives null, so the flags read false and netId is 0 with
        /// no error logged; UNet logs an error that no NetworkIdentity is on the object.
        /// </summary>
        private NetworkIdentity Identity
        {
            get { return GetComponent<NetworkIdentity>(); }
        }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            Register(invokeClass, cmdHash, func, true);
        }

        protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            Register(invokeClass, cmdHash, func, false);
        }

        private static void Register(Type invokeClass, int hash, CmdDelegate func, bool isCommand)
        {
            if (sInvokers.ContainsKey(hash))
            {
                return;
            }
            sInvokers[hash] = new Invoker { mIsCommand = isCommand, mInvokeClass = invokeClass, mInvokeFunction = func };
        }

        // The command goes straight to the server half of this program.
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!isLocalPlayer && !hasAuthority)
            {
                Debug.LogWarning("Trying to send command for object without authority.");
                return;
            }
            // UNet checks for a ready client connection at this point; this stub checks that the
            // server is active instead, and its message names connectionToClient.
            if (!NetworkServer.active)
            {
                Debug.LogError("Send command attempted with no client running [client=" + connectionToClient + "].");
                return;
            }
            // channelId and cmdName are not used here, whereas UNet sends the writer on the given
            // channel.
            NetworkServer.Deliver(writer, true);
        }

        // The RPC goes straight to the client half of this program.
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer)
            {
                Debug.LogWarning("ClientRpc call on un-spawned object");
                return;
            }
            // channelId and rpcName are not used here.
            NetworkServer.Deliver(writer, false);
        }

        internal bool InvokeDelegate(int hash, bool isCommand, NetworkReader reader)
        {
            Invoker invoker;
            if (!sInvokers.TryGetValue(hash, out invoker) || invoker.mIsCommand != isCommand)
            {
                return false;
            }
            if (!invoker.mInvokeClass.IsInstanceOfType(this))
            {
                return false;
            }
            invoker.mInvokeFunction(this, reader);
            return true;
        }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            bool changed = value == null ? fieldValue != null : !value.Equals(fieldValue);
            if (changed)
            {
                fieldValue = value;
                mSyncVarDirtyBits |= dirtyBit;
            }
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState)
            {
                writer.WritePackedUInt32(0);
            }
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (!initialState)
            {
                reader.ReadPackedUInt32();
            }
        }

        public virtual void PreStartClient()
        {
        }

        public virtual void OnNetworkDestroy()
        {
        }

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStartClient()
        {
        }

        public virtual void OnStartLocalPlayer()
        {
        }

        public virtual float GetNetworkSendInterval()
        {
            return 0.1f;
        }
    }
}

// Stand-in for Unity's UnityEngine.Networking.NetworkServer (the server side of the game network: spawned objects and client connections; its one client is this program's own).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
    public sealed class NetworkServer
    {
        private static readonly List<NetworkConnection> sConnections = new List<NetworkConnection>();
        private static readonly Dictionary<uint, NetworkIdentity> sObjects = new Dictionary<uint, NetworkIdentity>();
        private static uint sNextNetId = 1;
        private static bool sActive;
        private static bool sLocalClientActive;

        // A reset of the scene ends the game network with it.
        static NetworkServer()
        {
            Engine.Resetting += Shutdown;
        }

        public static bool active
        {
            get { return sActive; }
        }

        public static bool localClientActive
        {
            get { return sLocalClientActive; }
        }

        public static ReadOnlyCollection<NetworkConnection> connections
        {
            get { return sConnections.AsReadOnly(); }
        }

        public static void Spawn(GameObject obj)
        {
            SpawnObject(obj, null, false);
        }

        /// <summary>
        /// Unity logs an error and returns false when conn is not ready. This stub spawns with
        /// authority for any connection.
        /// </summary>
        public static bool SpawnWithClientAuthority(GameObject obj, NetworkConnection conn)
        {
            return SpawnObject(obj, conn, false);
        }

        internal static void Listen()
        {
            sActive = true;
        }

        // The host's own client joins as connection 0.
        internal static NetworkConnection ConnectLocalClient()
        {
            NetworkConnection connection = new NetworkConnection(0, "localClient");
            sConnections.Add(connection);
            sLocalClientActive = true;
            return connection;
        }

        internal static void Shutdown()
        {
            sActive = false;
            sLocalClientActive = false;
            sConnections.Clear();
            foreach (NetworkIdentity identity in new List<NetworkIdentity>(sObjects.Values))
            {
                if (identity != null)
                {
                    identity.mSpawned = false;
                    identity.mIsLocalPlayer = false;
                    identity.mHasAuthority = false;
                }
            }
            sObjects.Clear();
        }

        // The connection's player object becomes obj: spawned with the connection owning it, and the local player of the host's client.
        internal static void ReplacePlayerForConnection(NetworkConnection conn, GameObject obj)
        {
            if (conn.mPlayer != null)
            {
                NetworkIdentity previous = conn.mPlayer.GetComponent<NetworkIdentity>();
                if (previous != null)
                {
                    previous.mIsLocalPlayer = false;
                }
            }
            conn.mPlayer = obj;
            SpawnObject(obj, conn, true);
        }

        private static bool SpawnObject(GameObject obj, NetworkConnection owner, bool isPlayer)
        {
            if (!sActive)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return false;
            }
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
                return false;
            }
            bool firstSpawn = !identity.mSpawned;
            if (firstSpawn)
            {
                identity.netId = new NetworkInstanceId(sNextNetId++);
                identity.mSpawned = true;
                sObjects[identity.netId.Value] = identity;
            }
            identity.connectionToClient = owner;
            // The owner here is always the host's own client, so owning means local authority.
            identity.mHasAuthority = owner != null;
            identity.mIsLocalPlayer = isPlayer;
            // Unity also calls OnStartAuthority on scripts of objects its local client owns. This
            // loop does not.
            foreach (NetworkBehaviour behaviour in identity.Behaviours)
            {
                if (firstSpawn)
                {
                    behaviour.OnStartServer();
                    behaviour.PreStartClient();
                    behaviour.OnStartClient();
                }
                if (isPlayer)
                {
                    behaviour.OnStartLocalPlayer();
                }
            }
            return true;
        }

        // A command or RPC message reaches the object it names and the script type that registered its hash.
        internal static void Deliver(NetworkWriter writer, bool isCommand)
        {
            writer.FinishMessage();
            NetworkReader reader = new NetworkReader(writer);
            reader.ReadUInt16();
            reader.ReadUInt16();
            int hash = (int)reader.ReadPackedUInt32();
            NetworkInstanceId netId = reader.ReadNetworkId();
            NetworkIdentity identity;
            if (!sObjects.TryGetValue(netId.Value, out identity) || identity == null)
            {
                Debug.LogWarning((isCommand ? "Instance not found when handling Command message [netId=" : "Did not find target for RPC message for ") + netId + "]");
                return;
            }
            foreach (NetworkBehaviour behaviour in identity.Behaviours)
            {
                if (behaviour.InvokeDelegate(hash, isCommand, reader))
                {
                    return;
                }
            }
            Debug.LogError("Found no behaviour for incoming " + (isCommand ? "Command" : "ClientRpc") + " [hash=" + hash + "] on " + identity.gameObject);
        }
    }
}

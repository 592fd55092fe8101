// Stand-in for Unity's UnityEngine.Networking.NetworkIdentity (makes an object networked: its id and whether this program is its server, client, owner).
namespace UnityEngine.Networking
{
    [DisallowMultipleComponent]
    public sealed class NetworkIdentity : MonoBehaviour
    {
        internal bool mSpawned;
        internal bool mIsLocalPlayer;
        internal bool mHasAuthority;

        public NetworkInstanceId netId { get; internal set; }

        public bool isServer
        {
            get { return mSpawned && NetworkServer.active; }
        }

        public bool isClient
        {
            get { return mSpawned && NetworkClient.active; }
        }

        public bool isLocalPlayer
        {
            get { return mIsLocalPlayer; }
        }

        public bool hasAuthority
        {
            get { return mHasAuthority; }
        }

        public NetworkConnection connectionToClient { get; internal set; }

        // The networked scripts on this object, in component order.
        internal NetworkBehaviour[] Behaviours
        {
            get { return GetComponents<NetworkBehaviour>(); }
        }
    }
}

// Stand-in for Unity's UnityEngine.Networking.NetworkBroadcastResult (one announcement a NetworkDiscovery heard: the sender's address and the announced bytes).
namespace UnityEngine.Networking
{
    public struct NetworkBroadcastResult
    {
        public string serverAddress;

        public byte[] broadcastData;
    }
}

// Stand-in for Unity's UnityEngine.Networking.NetworkConnection (the server's link to one client; here only the host's own client).
namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        internal NetworkConnection(int connectionId, string address)
        {
            this.connectionId = connectionId;
            this.address = address;
        }

        public int connectionId { get; private set; }

        public string address { get; private set; }

        // Ready once the client has loaded the server's scene and receives its objects.
        public bool isReady { get; internal set; }

        // The object that stands for this client's player (the lobby player, then the game player).
        internal GameObject mPlayer;

        public override string ToString()
        {
            return "hostId: 0 connectionId: " + connectionId + " isReady: " + isReady;
        }
    }
}

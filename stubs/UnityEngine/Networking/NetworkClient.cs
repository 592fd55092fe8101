// Stand-in for Unity's UnityEngine.Networking.NetworkClient (the client side of the game network; the host's own client connects at once).
namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        private static bool sActive;

        static NetworkClient()
        {
            Engine.Resetting += ShutdownAll;
        }

        public static bool active
        {
            get { return sActive; }
        }

        internal NetworkClient()
        {
            sActive = true;
        }

        public NetworkConnection connection { get; internal set; }

        public bool isConnected
        {
            get { return connection != null; }
        }

        internal static void ShutdownAll()
        {
            sActive = false;
        }
    }
}

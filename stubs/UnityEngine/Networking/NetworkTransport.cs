// Stand-in for Unity's UnityEngine.Networking.NetworkTransport (the transport layer under the game network; here its started state and whether a discovery runs).
namespace UnityEngine.Networking
{
    public static class NetworkTransport
    {
        private static bool sIsStarted;

        // Discoveries announcing or listening now (NetworkDiscovery counts itself in and out).
        internal static int sDiscoveries;

        static NetworkTransport()
        {
            Engine.Resetting += Shutdown;
        }

        public static bool IsStarted
        {
            get { return sIsStarted; }
        }

        public static void Init()
        {
            sIsStarted = true;
        }

        public static void Shutdown()
        {
            sIsStarted = false;
        }

        public static bool IsBroadcastDiscoveryRunning()
        {
            return sDiscoveries > 0;
        }
    }
}

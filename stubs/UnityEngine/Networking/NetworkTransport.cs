// Stand-in for Unity's UnityEngine.Networking.NetworkTransport (the transport layer under the game network; here only its started state).
namespace UnityEngine.Networking
{
    public static class NetworkTransport
    {
        private static bool sIsStarted;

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

        // No LAN broadcast is sent from this machine, so discovery never runs.
        public static bool IsBroadcastDiscoveryRunning()
        {
            return false;
        }
    }
}

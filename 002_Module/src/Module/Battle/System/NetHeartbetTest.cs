using BRIREREL.Foundations;
using UnityEngine.Networking;

namespace Module.Battle.System
{
    /// <summary>
    /// A once-a-second log of the room's connections while the host's network runs.
    /// </summary>
    public static class NetHeartbetTest
    {
        private static bool sIsRunning;

        public static void CreateNetHeartbet()
        {
            if (sIsRunning)
            {
                return;
            }
            sIsRunning = true;
            Beat();
        }

        private static void Beat()
        {
            if (!NetworkServer.active)
            {
                sIsRunning = false;
                return;
            }
            Debuger.Log("log_ver1.0", "NetHeartbet----->connections: " + NetworkServer.connections.Count);
            Singleton<ClockMachine>.Instance.CreateClock(1, Beat);
        }
    }
}

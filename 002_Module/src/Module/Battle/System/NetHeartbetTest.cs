using BRIREREL.Foundations;
using UnityEngine.Networking;

namespace Module.Battle.System
{
    /// <summary>
    /// A once-a-second log of the room's connections while the host's network that created it runs.
    /// </summary>
    public static class NetHeartbetTest
    {
        public static void CreateNetHeartbet()
        {
            Beat(NetworkManager.singleton);
        }

        private static void Beat(NetworkManager manager)
        {
            if (manager == null || NetworkManager.singleton != manager || !NetworkServer.active)
            {
                return;
            }
            Debuger.Log("log_ver1.0", "NetHeartbet----->connections: " + NetworkServer.connections.Count);
            Singleton<ClockMachine>.Instance.CreateClock(1, () => Beat(manager));
        }
    }
}

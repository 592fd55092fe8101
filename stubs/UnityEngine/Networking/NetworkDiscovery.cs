// Stand-in for Unity's UnityEngine.Networking.NetworkDiscovery (announces a game on the LAN or listens for announcements; no broadcast leaves this machine, so none arrives).
namespace UnityEngine.Networking
{
    public class NetworkDiscovery : MonoBehaviour
    {
        private int mHostId = -1;

        public string broadcastData { get; set; } = "HELLO";

        public bool running { get; private set; }

        public bool isServer { get; private set; }

        public bool isClient { get; private set; }

        public bool Initialize()
        {
            if (!NetworkTransport.IsStarted)
            {
                NetworkTransport.Init();
            }
            mHostId = 0;
            return true;
        }

        public bool StartAsServer()
        {
            if (mHostId == -1 || running)
            {
                Debug.LogWarning("NetworkDiscovery StartAsServer already started or not initialized");
                return false;
            }
            isServer = true;
            running = true;
            return true;
        }

        public bool StartAsClient()
        {
            if (mHostId == -1 || running)
            {
                Debug.LogWarning("NetworkDiscovery StartAsClient already started or not initialized");
                return false;
            }
            isClient = true;
            running = true;
            return true;
        }

        public void StopBroadcast()
        {
            if (mHostId == -1)
            {
                Debug.LogError("NetworkDiscovery StopBroadcast not initialized");
                return;
            }
            if (!running)
            {
                Debug.LogWarning("NetworkDiscovery StopBroadcast not started");
                return;
            }
            mHostId = -1;
            running = false;
            isServer = false;
            isClient = false;
        }
    }
}

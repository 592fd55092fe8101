// Stand-in for Unity's UnityEngine.Networking.NetworkDiscovery (announces a game on the LAN or listens for announcements).
// Announcements go to the loopback broadcast address 127.255.255.255 (port 47777, once a second of real time, from a
// timer as Unity's transport sends them), so they never leave this machine but reach every program on it that listens;
// what a listener hears is collected in broadcastsReceived (by sender address and port) in its Update.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public class NetworkDiscovery : MonoBehaviour
    {
        private const int kBroadcastPort = 47777;

        private const int kBroadcastInterval = 1000;

        private static readonly IPEndPoint sBroadcastAddress = new IPEndPoint(IPAddress.Parse("127.255.255.255"), kBroadcastPort);

        private int mHostId = -1;

        private UdpClient mSocket;

        private Timer mTimer;

        public string broadcastData { get; set; } = "HELLO";

        public bool running { get; private set; }

        public bool isServer { get; private set; }

        public bool isClient { get; private set; }

        public Dictionary<string, NetworkBroadcastResult> broadcastsReceived { get; private set; }

        /// <summary>
        /// Always returns true here. Unity's Initialize returns false when broadcastData is too
        /// long to announce, but this stub checks no size.
        /// </summary>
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
            mSocket = new UdpClient();
            mSocket.EnableBroadcast = true;
            mTimer = new Timer(Send, null, 0, kBroadcastInterval);
            isServer = true;
            Start();
            return true;
        }

        public bool StartAsClient()
        {
            if (mHostId == -1 || running)
            {
                Debug.LogWarning("NetworkDiscovery StartAsClient already started or not initialized");
                return false;
            }
            mSocket = new UdpClient();
            mSocket.ExclusiveAddressUse = false;
            mSocket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            mSocket.Client.Bind(sBroadcastAddress);
            broadcastsReceived = new Dictionary<string, NetworkBroadcastResult>();
            isClient = true;
            Start();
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
            Close();
            mHostId = -1;
            isServer = false;
            isClient = false;
        }

        private void Start()
        {
            running = true;
            NetworkTransport.sDiscoveries++;
            Engine.Resetting += Close;
        }

        private void Close()
        {
            Engine.Resetting -= Close;
            if (mTimer != null)
            {
                mTimer.Dispose();
                mTimer = null;
            }
            mSocket.Close();
            NetworkTransport.sDiscoveries--;
            running = false;
        }

        private void Send(object state)
        {
            byte[] data = Encoding.Unicode.GetBytes(broadcastData);
            try
            {
                mSocket.Send(data, data.Length, sBroadcastAddress);
            }
            catch (ObjectDisposedException)
            {
                // Stopped while this tick was on its way.
            }
        }

        /// <summary>
        /// Unity's Update also passes each announcement it hears to the virtual
        /// OnReceivedBroadcast. This one only stores it in broadcastsReceived.
        /// </summary>
        private void Update()
        {
            if (!isClient)
            {
                return;
            }
            while (mSocket.Available > 0)
            {
                IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                byte[] data = mSocket.Receive(ref sender);
                broadcastsReceived[sender.ToString()] = new NetworkBroadcastResult { serverAddress = sender.Address.ToString(), broadcastData = data };
            }
        }
    }
}

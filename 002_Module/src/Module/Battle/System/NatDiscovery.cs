/*
 * Room announcement built on Unity's NetworkDiscovery, with the component last awakened registered
 * as Instance. StartListener restarts it as a client. StartBroadcast restarts it as a server that
 * announces a semicolon-joined room record taken from the data pool's BattleData/HostInfo plus the
 * playing flag. Each start first stops any running discovery through CloseDiscovery, then calls
 * Initialize before starting in its role.
 */
using LOGIC;
using UnityEngine.Networking;

namespace Module.Battle.System
{
    /// <summary>
    /// The room discovery on the BattleNetworkManager prefab: in the lobby it listens for rooms, a host
    /// announces its room (HostInfo and whether a match is being played).
    /// </summary>
    public class NatDiscovery : NetworkDiscovery
    {
        private bool mIsPlaying;

        public static NatDiscovery Instance { get; private set; }

        public bool IsPlaying
        {
            get { return mIsPlaying; }
            set
            {
                mIsPlaying = value;
                // Only a server rebuilds broadcastData, so the record's last field follows the
                // flag; a listener just stores it.
                if (isServer)
                {
                    broadcastData = RoomData();
                }
            }
        }

        private void Awake()
        {
            // OnDestroy clears this only while it still points here, so an older component's
            // teardown leaves a newer one registered.
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void StartListener()
        {
            CloseDiscovery();
            Initialize();
            StartAsClient();
        }

        public void StopListener()
        {
            if (running && isClient)
            {
                // Reached only while running as a client, so StopListener leaves a host's
                // broadcast running.
                StopBroadcast();
            }
        }

        public void StartBroadcast()
        {
            CloseDiscovery();
            // Set on the field, not the property, so a new room is announced as not playing and
            // the record is built once, below.
            mIsPlaying = false;
            broadcastData = RoomData();
            Initialize();
            StartAsServer();
        }

        public void CloseDiscovery()
        {
            if (running)
            {
                StopBroadcast();
            }
        }

        private string RoomData()
        {
            Data hostInfo = DataPool.FindChild("BattleData", "HostInfo");
            if (hostInfo == null)
            {
                // Without host info the announced record is empty.
                return string.Empty;
            }
            // Nine fields in fixed order; the bool prints as True or False, so a free room ends in
            // ";False".
            return string.Join(";",
                hostInfo.FindChild("Name").GetValue<string>(),
                hostInfo.FindChild("Mode").GetValue<string>(),
                hostInfo.FindChild("Time").GetValue<int>(),
                hostInfo.FindChild("HPMax").GetValue<int>(),
                hostInfo.FindChild("MaxNum").GetValue<int>(),
                hostInfo.FindChild("TeamCount").GetValue<int>(),
                hostInfo.FindChild("Guid").GetValue<string>(),
                hostInfo.FindChild("BattleVersion").GetValue<int>(),
                mIsPlaying);
        }
    }
}

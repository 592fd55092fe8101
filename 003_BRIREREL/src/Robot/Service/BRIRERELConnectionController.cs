/*
 * Tracks which robot the app should talk to. It listens on a UDP port for encrypted robot
 * broadcasts and points the native bridge connection at the right host. Init reads stored settings
 * (interface type, saved device ID, wired SSID) and the current Wi-Fi SSID, then Start attaches
 * the connection-state listener, applies the active SSID and starts the UDP server. Each broadcast
 * is parsed by the nested message class and, depending on its pairing flag, app ID and the saved
 * device ID, may move the connection through ResetConnection. A device ID is the active SSID
 * joined to a robot MAC; it is saved once a connection is confirmed and cleared when a pairing
 * switches host. UnInit relies on the objects Init creates, so it must come after Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BRIREREL.Foundations;
using BRIREREL.Base.Service;
using BRIREREL.Robot.Service.Internal;

namespace BRIREREL.Robot.Service
{
    public class BRIRERELConnectionController
    {
        /// <summary>
        /// Raised only from ResetConnection, with the new host, after the bridge has been
        /// restarted; the SSID-change path also moves the connect IP but does not raise this.
        /// </summary>
        public event Action<string> OnConnectIPChanged;
        /// <summary>
        /// Raised with the new error state only once the consecutive error count has reached
        /// DEFAULT_ERROR_COUNT, so listeners see a debounced flag rather than every failure.
        /// </summary>
        public event Action<bool>   OnUDPServerError;
        /// <summary>
        /// A plain delegate field, not an event; it receives the live mBroadcastMessages dictionary
        /// itself each time the active SSID changes and the dictionary is cleared.
        /// </summary>
        public Action<Dictionary<string, BRIRERELRobotBroadcastMessage>> OnBroadcastMessageChanged;
        /// <summary>
        /// Compared against the app ID inside each broadcast, and sent back as the 8-byte pairing
        /// acknowledgement; replaced by ResetAppID.
        /// </summary>
        public ulong AppID { get; set; }
        public bool  UDPServerError { get; private set; }
        /// <summary>
        /// Raised with the robot's IP after an acknowledgement is sent to a pairing broadcast from
        /// the host we are already connected to.
        /// </summary>
        public event Action<string> OnPairCompleted;
        /// <summary>
        /// The SSID currently in force, taken from the wired or Wi-Fi SSID according to the
        /// interface type; it is the prefix of every device ID built by MakeDeviceID.
        /// </summary>
        public string CurrentSSID
        {
            get { return mCurrentSSID;  }
        }
        public string CurrentConnectIP
        {
            get { return mConnectingIP; }
        }
        /// <summary>
        /// Setting this stores the value in preferences and, in Ethernet mode, makes it the active
        /// SSID.
        /// </summary>
        public string WireSSID
        {
            get
            {
                return mWireSSID;
            }
            set
            {
                OnWireSSIDChanged(value);
            }
        }
        /// <summary>
        /// Setting this stores the type and picks the fallback host: Wireless falls back to
        /// kRobotDefaultIP, Ethernet to an empty host, which RestartDeviceConnection treats as
        /// close only.
        /// </summary>
        public BRIRERELNetworkInterfaceType NetworkInterfaceType
        {
            get { return mNetworkInterfaceType;  }
            set {  OnNetworkInterfaceTypeChanged(value); }
        }
        #region init
        /// <summary>
        /// Must run before any other member, since it creates the UDP server, coroutine runner and
        /// network reference that the rest use.
        /// </summary>
        public void Init(INetwork pNetwork) 
        {
            mBRIRERELNetworkManager = pNetwork;
            UDPServerError = false;
            // Assigned through the property so mDefaultIP is chosen before Start applies the SSID;
            // the stored value defaults to Ethernet and is written back and saved by the setter.
            NetworkInterfaceType = (BRIRERELNetworkInterfaceType)BRIRERELPlayerPrefs.GetInt(kNetworkInterfaceType, (int)BRIRERELNetworkInterfaceType.Ethernet);
            AppID                = BRIRERELHelper.GetAppID();
            mConnectedDeviceID   = BRIRERELPlayerPrefs.GetString(kRobotID);
            // Starting empty means that in Wireless mode the first real SSID differs from the
            // fallback host and triggers a connect; with Ethernet both are empty and nothing is
            // restarted.
            mConnectingIP        = string.Empty;
            mWireSSID            = BRIRERELPlayerPrefs.GetString(kWireConnectSSID);
            mWiFiSSID            = mBRIRERELNetworkManager.SSID;
            Debuger.Log(TAG, "Init AppID: "+AppID+"\tDeviceID: "+mConnectedDeviceID + "\tWireSSID: "+ mWireSSID + "\tWiFiSSID: "+mWiFiSSID + "\tNetworkType: "+mNetworkInterfaceType);
            Start();
        }

        /// <summary>
        /// Order matters: the SSID is applied before subscribing to Wi-Fi changes, and the UDP
        /// server is started last so no broadcast is handled before the active SSID and fallback
        /// host are set.
        /// </summary>
        private void Start()
        {
            mCoroutineTool = CoroutineTool.CreateCoroutineTool("BRIRERELConnectionController");
            mCoroutineTool.StartCoroutine(CheckBroadcastMessageTimeout());
            // Only successful results update the connected flag; a failed result leaves
            // mDeviceConnected as it was.
            BRIRERELCommandController.Instance().StartListeningOnKey(BRIRERELKeys.BRIRERELAirLinkConnection, this, (result) =>
            {
                if (result.Succeeded) {
                    OnDeviceConnectionChanged(result.Value.BoolValue);
                }
            }, isIgnoreRepeat:true);
            // If the chosen SSID is null it equals the initial mCurrentSSID, so OnSSIDChanged does
            // nothing and no connection is opened.
            if(NetworkInterfaceType == BRIRERELNetworkInterfaceType.Ethernet)
            {
                OnSSIDChanged(mWireSSID);
            }
            else
            {
                OnSSIDChanged(mWiFiSSID);
            }
            mBRIRERELNetworkManager.OnSSIDChanged   += OnWiFiSSIDChanged;
            // The port comes from mRM_UDP_SERVER_PORT, which callers may change before Init.
            mUDPServer                          = new ValnoRex.DJIUDPServer(mRM_UDP_SERVER_PORT);
            mUDPServer.OnRecvData              += OnRecvBroadcastMessage;
            mUDPServer.OnError                 += OnRecvUDPServerError;
            mUDPServer.Start();
        }


        /// <summary>
        /// Reverses Start: stops the server before detaching its handlers, then drops the command
        /// listener and the Wi-Fi SSID subscription.
        /// </summary>
        public void UnInit()
        {
            mUDPServer.Stop();
            mUDPServer.OnRecvData              -= OnRecvBroadcastMessage;
            mUDPServer.OnError                 -= OnRecvUDPServerError;
            BRIRERELCommandController.Instance().StopListening(this);
            mBRIRERELNetworkManager.OnSSIDChanged -= OnWiFiSSIDChanged;
        }

        /// <summary>
        /// Sends an open request for whatever host the bridge already has; mConnectingIP is not
        /// changed.
        /// </summary>
        public void OpenConnection()
        {
            var dEvent = new BRIRERELUnityEvent(BRIRERELUnityEventType.Connection, (uint)BRIRERELControlEventSubType.Open);
            BRIRERELUnityBridge.Instance().SendEvent(dEvent);
        }

        public void CloseConnection()
        {
            var dEvent = new BRIRERELUnityEvent(BRIRERELUnityEventType.Connection, (uint)BRIRERELControlEventSubType.Close);
            BRIRERELUnityBridge.Instance().SendEvent(dEvent);
        }

        #endregion
        #region public

        /// <summary>
        /// Generates a fresh app ID and points the connection back at kRobotDefaultIP, whatever the
        /// interface type; the saved device ID is cleared only if the connect IP actually changes,
        /// since ResetConnection does nothing when the IP is the same.
        /// </summary>
        public void ResetAppID()
        {
            BRIRERELHelper.ClearAppUUID();
            AppID = BRIRERELHelper.GetAppID();
            ResetConnection(kRobotDefaultIP, null, true);
        }
        #endregion

        #region private
        /// <summary>
        /// Public and mutable; ReStartUDP overwrites it, while the error-driven restart calls Start
        /// with no port.
        /// </summary>
        public int mRM_UDP_SERVER_PORT = 45678;
        /// <summary>
        /// Reuses one event object, calling Reset before each send. The connection is always closed
        /// first; a null or empty host stops there, leaving it closed. Otherwise host, the fixed
        /// port value and open are sent in that order.
        /// </summary>
        private void RestartDeviceConnection(string host)
        {
            BRIRERELUnityEvent d = new BRIRERELUnityEvent();
            d.Reset(BRIRERELUnityEventType.Connection, (uint)BRIRERELControlEventSubType.Close);
            BRIRERELUnityBridge.Instance().SendEvent(d);
            if (!string.IsNullOrEmpty(host))
            {
                d.Reset(BRIRERELUnityEventType.Connection, (uint)BRIRERELControlEventSubType.HostAdd);
                BRIRERELUnityBridge.Instance().SendEvent(d, host, 0);

                d.Reset(BRIRERELUnityEventType.Connection, (uint)BRIRERELControlEventSubType.PortAdd);
                BRIRERELUnityBridge.Instance().SendEvent(d, 10607UL, 0);

                d.Reset(BRIRERELUnityEventType.Connection, (uint)BRIRERELControlEventSubType.Open);
                BRIRERELUnityBridge.Instance().SendEvent(d);
            }
        }

        private bool IsMyAppID(ulong appid)
        {
            return AppID == appid;
        }

        /// <summary>
        /// True only when the ID built from the active SSID and this MAC is non-null and equals the
        /// saved ID; for example SSID "Lab" and MAC "A:1B:2C:3D:4E:5F" must match a stored
        /// "LabA:1B:2C:3D:4E:5F".
        /// </summary>
        private bool IsMyConnectedDevice(string mac)
        {
            string d_id = MakeDeviceID(mCurrentSSID, mac);
            if (d_id != mConnectedDeviceID || string.IsNullOrEmpty(d_id))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Plain concatenation with no separator; returns null if either part is null or empty, so
        /// no device can match while the SSID is unknown.
        /// </summary>
        private string MakeDeviceID(string ssid, string mac)
        {
            if (string.IsNullOrEmpty(mac))
            {
                return null;
            }
            if (string.IsNullOrEmpty(ssid))
            {
                return null;
            }
            return ssid + mac;
        }

        /// <summary>
        /// Each error schedules a delayed restart and adds one to the count; a NoError report
        /// resets the count. Trace: starting at 0, the first ten errors only restart (count reaches
        /// 10); the eleventh finds count &gt;= 10 and the flag false, so it sets and raises true. A
        /// later NoError with count still &gt;= 10 raises false before the count goes back to 0.
        /// </summary>
        public void OnRecvUDPServerError(ValnoRex.DJIUDPServerErrorCode code)
        {
            Debuger.Log(TAG, "Recv UDP Server Error, Code = " + code);
            bool error = code != ValnoRex.DJIUDPServerErrorCode.NoError;
            if (mUDPErrorCount >= DEFAULT_ERROR_COUNT && UDPServerError != error)
            {
                UDPServerError = error;
                if(OnUDPServerError != null)
                {
                    OnUDPServerError(error);
                }
                
            }

            if (error)
            {
                RestartUDPServer();
                mUDPErrorCount++;
            }
            else {
                mUDPErrorCount = 0;
            }
        }

        /// <summary>
        /// Decision table for each broadcast. Pairing: our app ID answers or switches to that host,
        /// while another app pairing our saved robot sends us back to the fallback host.
        /// Non-pairing: while connected, our host reporting another app ID also sends us back;
        /// while disconnected, a robot with our app ID and saved device ID is reconnected without
        /// clearing the saved ID.
        /// </summary>
        public void OnRecvBroadcastMessage(string ip, int port, byte[] data)
        {
            BRIRERELRobotBroadcastMessage message = new BRIRERELRobotBroadcastMessage(data);
            // Invalid covers null or short data, a wrong header after decryption, or a frame under
            // 24 bytes.
            if (!message.IsValid)
            {
                Debuger.LogFormat(TAG, "Broadcast Message Invalid Length = {0} !!! ",data.Length);
                return;
            }
            OnRecvNewBroadcastMessage(message);
            if (message.IsPairing)
            {
                if (IsMyAppID(message.AppID))
                {
                    // Already connected to this host: acknowledge with AppID as 8 bytes in machine
                    // byte order and report the pairing as done.
                    if (mDeviceConnected && mConnectingIP == ip)
                    {
                        bool ret = mUDPServer.SendDataTo(ip, port, BitConverter.GetBytes(AppID));
                        Debuger.Log(TAG, "Send ACK To IP: " + ip + " Port: " + port + (ret ? " Succeeded" : " Failed"));

                        if(OnPairCompleted != null)
                        {
                            OnPairCompleted(ip);
                        }
                    }
                    else
                    {
                        // Switch to the pairing robot and clear the saved ID; its MAC is kept in
                        // mConnectingMac and saved only when the connection is confirmed.
                        ResetConnection(ip, message.MAC, true);
                    }
                }
                else
                {
                    // Our current robot is pairing with another app, so fall back and forget it.
                    if (mConnectingIP == ip && IsMyConnectedDevice(message.MAC))
                    {
                        ResetConnection(mDefaultIP, null, true);
                    }
                }
            }
            else
            {
                if (mDeviceConnected)
                {
                    if (mConnectingIP == ip && !IsMyAppID(message.AppID))
                    {
                        // The saved ID is kept here (clearCache false), so the robot can be
                        // reconnected later by the disconnected branch below.
                        ResetConnection(mDefaultIP, null, false);
                    }
                }
                else
                {
                    if (IsMyAppID(message.AppID) && IsMyConnectedDevice(message.MAC))
                    {
                        ResetConnection(ip, message.MAC, false);
                    }
                }
            }
        }

        #endregion
        #region UDP
        /// <summary>
        /// Needs Init to have run; the new port is stored first so later Start calls made by this
        /// restart use it.
        /// </summary>
        public void ReStartUDP(int port = 45678)
        {
            mRM_UDP_SERVER_PORT = port;
            mCoroutineTool.StartCoroutine(IReStartUDP(mRM_UDP_SERVER_PORT));
        }
        /// <summary>
        /// Stops, waits one second, then starts on the given port; a failed start is only logged
        /// and not retried.
        /// </summary>
        private IEnumerator IReStartUDP(int port)
        {
            mUDPServer.Stop();
            yield return new WaitForSeconds(1.0f);
            Debuger.Log(TAG, "UDP Server Restart..."); 
            bool ret = mUDPServer.Start(port);
            if (!ret)
            {
                Debuger.Error(TAG, "UDP Server Start Failed...");
            }
        }

        /// <summary>
        /// Used by the error handler; restarts on the server's own current port rather than
        /// mRM_UDP_SERVER_PORT.
        /// </summary>
        private void RestartUDPServer()
        {
            mCoroutineTool.StartCoroutine(RestartUDPServerWithDelay());
        }

        private IEnumerator RestartUDPServerWithDelay()
        {
            mUDPServer.Stop();
            yield return new WaitForSeconds(1.0f);
            Debuger.Log(TAG, "UDP Server Restart...");
            bool ret = mUDPServer.Start();
            if (!ret)
            {
                Debuger.Log(TAG, "UDP Server Restart Failed...");
            }
        }

        #endregion

        #region connect Control
        /// <summary>
        /// Does nothing when the host is unchanged, so repeated broadcasts from the same robot do
        /// not keep restarting the bridge. The saved ID is cleared before the IP changes, and
        /// listeners are told only after RestartDeviceConnection has sent its events.
        /// </summary>
        private void ResetConnection(string ip, string mac, bool clearCache)
        {
            if (mConnectingIP != ip)
            {
                Debuger.Log(TAG, "Reset Connection: " + ip + "\tMacAddr: " + mac + "\tClearCache: " + clearCache);
                if (clearCache)
                {
                    Debuger.Log(TAG, "Clear DeviceId");
                    ResetConnectedDeviceID(null);
                }
                mConnectingIP = ip;
                mConnectingMac = mac;
                RestartDeviceConnection(ip);
                if(OnConnectIPChanged!=null)
                {
                    OnConnectIPChanged(ip);
                }
               
            }
        }
        #endregion

        #region connect type
        /// <summary>
        /// Only stores the type and picks the fallback host; the active SSID is not re-chosen here,
        /// so the new fallback takes effect at the next SSID change.
        /// </summary>
        private void OnNetworkInterfaceTypeChanged(BRIRERELNetworkInterfaceType type)
        {
            Debuger.Log(TAG, "NetworkInterface Changed: " + type);
            mNetworkInterfaceType = type;
            BRIRERELPlayerPrefs.SetInt(kNetworkInterfaceType, (int)type);
            BRIRERELPlayerPrefs.Save();

            if (type == BRIRERELNetworkInterfaceType.Wireless)
            {
                mDefaultIP = kRobotDefaultIP;
            }
            else
            {
                mDefaultIP = string.Empty;
            }
        }

        /// <summary>
        /// Always records the Wi-Fi SSID, but it becomes the active SSID only in Wireless mode.
        /// </summary>
        public void OnWiFiSSIDChanged(string newSSID)
        {
            mWiFiSSID = newSSID;
            Debuger.Log(TAG, "WiFi SSID Changed: " + newSSID);
            if (NetworkInterfaceType == BRIRERELNetworkInterfaceType.Wireless)
            {
                OnSSIDChanged(mWiFiSSID);
            }
        }

        /// <summary>
        /// An empty value deletes the stored key instead of saving an empty string.
        /// </summary>
        private void OnWireSSIDChanged(string newSSID)
        {
            mWireSSID = newSSID;
            Debuger.Log(TAG, "Ethernet SSID Changed: " + newSSID);
            if(string.IsNullOrEmpty(mWireSSID))
            {
                BRIRERELPlayerPrefs.DeleteKey(kWireConnectSSID);
            }
            else
            {
                BRIRERELPlayerPrefs.SetString(kWireConnectSSID, mWireSSID);
            }
            BRIRERELPlayerPrefs.Save();
            if(NetworkInterfaceType == BRIRERELNetworkInterfaceType.Ethernet)
            {
                OnSSIDChanged(mWireSSID);
            }          
        }

        /// <summary>
        /// On a real change it clears the known broadcasts, notifies listeners and moves the
        /// connection to the fallback host. Unlike ResetConnection, it does not raise
        /// OnConnectIPChanged, clear the saved ID or touch mConnectingMac; in Ethernet mode the
        /// empty fallback leaves the bridge closed.
        /// </summary>
        private void OnSSIDChanged(string ssid)
        {
            if(mCurrentSSID != ssid)
            {
                mCurrentSSID = ssid;
                mBroadcastMessages.Clear();
                if(OnBroadcastMessageChanged != null)
                {
                    OnBroadcastMessageChanged(mBroadcastMessages);
                }
           
                if(mConnectingIP != mDefaultIP)
                {
                    Debuger.Log(TAG, "Reset Connection To: "+ mDefaultIP);
                    mConnectingIP = mDefaultIP;
                    RestartDeviceConnection(mDefaultIP);
                }
            }
        }

        
        /// <summary>
        /// The pending MAC is used once: on the first confirmed connection it is turned into a
        /// saved device ID with the SSID active at that moment, then dropped.
        /// </summary>
        private void OnDeviceConnectionChanged(bool isConnected)
        {
            Debuger.Log(TAG, "Device Connection Changed " + isConnected);
            if (isConnected && mConnectingMac != null)
            {
                Debuger.Log(TAG, "Device Connected, Try Save DeviceId: "+ mConnectingMac);
                ResetConnectedDeviceID(mConnectingMac);
                mConnectingMac = null;
            }
            mDeviceConnected = isConnected;
        }

        /// <summary>
        /// A null MAC gives a null ID, which deletes the stored key; preferences are written only
        /// when the ID actually changes.
        /// </summary>
        private void ResetConnectedDeviceID(string mac)
        {
            string d_id = MakeDeviceID(mCurrentSSID, mac);
            if (mConnectedDeviceID != d_id)
            {
                Debuger.Log(TAG, "BRIRERELPlayerPrefs DeviceId Save Succeeded: " + d_id);
                mConnectedDeviceID = d_id;
                if (d_id != null)
                {
                    BRIRERELPlayerPrefs.SetString(kRobotID, d_id);
                }
                else
                {
                    BRIRERELPlayerPrefs.DeleteKey(kRobotID);
                }
                BRIRERELPlayerPrefs.Save();
            }
        }
        #endregion
        #region broadcast
        /// <summary>
        /// Passed by reference to OnBroadcastMessageChanged listeners, so they see later changes to
        /// the same object.
        /// </summary>
        private Dictionary<string, BRIRERELRobotBroadcastMessage> mBroadcastMessages = new Dictionary<string, BRIRERELRobotBroadcastMessage>();


        private void OnRecvNewBroadcastMessage(BRIRERELRobotBroadcastMessage message)
        {

        }

        #endregion
        #region check
        private IEnumerator CheckBroadcastMessageTimeout()
        {
            yield return true;
        }
        #endregion
        #region data define

        public class BRIRERELRobotBroadcastMessage
        {
            public bool IsValid { get; set; }
            public bool IsPairing { get; set; }
            public string IP { get; set; }
            public string MAC { get; set; }
            public ulong AppID { get; set; }
            public float UpdateTime { get; set; }

            /// <summary>
            /// Byte layout after decryption: two fixed header bytes, byte 2 holds flags (bit 0
            /// means pairing), bytes 6-9 the IPv4 address, 10-15 the MAC and 16-23 the app ID. Null
            /// or 1-byte input returns before decryption with IsValid left false.
            /// </summary>
            public BRIRERELRobotBroadcastMessage(byte[] data)
            {
                if (data == null || data.Length < 2)
                {
                    return;
                }
                data = BRIRERELCommonAlgorithm.SimpleDecrypt(data);
                if (data[0] == 0x5a && data[1] == 0x5b)
                {
                    if (data.Length < 24)
                    {
                        IsValid = false;
                        return;
                    }
                    byte command = data[2];
                    IsPairing = (command & 0x01) > 0;
                    IP = string.Format("{0}.{1}.{2}.{3}", data[6], data[7], data[8], data[9]);
                    // Hex without zero padding: byte 0x0A becomes "A", so MACs look like
                    // "A:1B:..." and device IDs saved from them depend on this exact form.
                    MAC = string.Format("{0:X}:{1:X}:{2:X}:{3:X}:{4:X}:{5:X}", data[10], data[11], data[12], data[13], data[14], data[15]);
                    AppID = BitConverter.ToUInt64(data, 16);
                    UpdateTime = Time.time;
                    IsValid = true;
                }
                else
                {
                    IsValid = false;
                }
            }

            /// <summary>
            /// Compares pairing flag, IP, app ID and MAC only; IsValid and UpdateTime are ignored,
            /// so repeated broadcasts from one robot compare equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                var message = obj as BRIRERELRobotBroadcastMessage;
                if (message == null)
                {
                    return false;
                }
                if (message.IsPairing != this.IsPairing || message.IP != this.IP || message.AppID != this.AppID || message.MAC != this.MAC)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Hashes the same four fields Equals compares, keeping equal messages on equal hashes.
            /// </summary>
            public override int GetHashCode()
            {
                var hashCode = -1974140340;
                hashCode = hashCode * -1521134295 + IsPairing.GetHashCode();
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(IP);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(MAC);
                hashCode = hashCode * -1521134295 + AppID.GetHashCode();
                return hashCode;
            }
        }

        #endregion

        #region member
        private static readonly string TAG = "CONN";
        /// <summary>
        /// Public fallback host used in Wireless mode and by ResetAppID.
        /// </summary>
        public static readonly string kRobotDefaultIP = "192.168.2.1";
        /// <summary>
        /// Preference key names; renaming any of them makes previously stored values unreachable.
        /// </summary>
        private static readonly string kRobotID       = "RM_CONNECTED_DEVICE_ID_KEY";
        private static readonly string kWireConnectSSID = "kWireConnectSSID";
        private static readonly string kNetworkInterfaceType = "kNetworkInterfaceType";
        /// <summary>
        /// Replaced during Init by the NetworkInterfaceType setter.
        /// </summary>
        private string mDefaultIP = BRIRERELConnectionController.kRobotDefaultIP;
        /// <summary>
        /// The host the bridge was last pointed at; empty or null means it was only closed.
        /// </summary>
        private string mConnectingIP;
        /// <summary>
        /// MAC of the robot being connected to, held until the bridge reports a connection.
        /// </summary>
        private string mConnectingMac;
        /// <summary>
        /// Saved SSID+MAC of the last confirmed robot, or null when none.
        /// </summary>
        private string mConnectedDeviceID;
        private string mCurrentSSID;
        private string mWiFiSSID;
        private string mWireSSID;
        private bool   mDeviceConnected = false;
        
        /// <summary>
        /// Consecutive UDP errors since the last NoError report.
        /// </summary>
        private int mUDPErrorCount = 0;
        private ValnoRex.DJIUDPServer mUDPServer;
        private BRIRERELNetworkInterfaceType mNetworkInterfaceType;
        private INetwork        mBRIRERELNetworkManager;
        private CoroutineTool   mCoroutineTool;

        private const int DEFAULT_ERROR_COUNT = 10;
        #endregion
    }
}

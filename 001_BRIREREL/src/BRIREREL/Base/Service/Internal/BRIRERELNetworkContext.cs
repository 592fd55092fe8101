/*
 * Tracks whether the internet is reachable and which Wi-Fi SSID is current, and publishes changes
 * through two events. The constructor initializes the native layer, reads the SSID, subscribes to
 * native Wi-Fi change notifications and starts a one-shot reachability test coroutine. Each SSID
 * change stops any test still tracked and starts a new one, so at most one tracked test runs at a
 * time. A test sends an HTTP GET to the CountryCode server address and maps success or failure
 * onto InternetReachable.
 */
using System;
using DebugerTool = BRIREREL.Foundations.Debuger;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Net.NetworkInformation;
using BRIREREL.Foundations;
using UnityEngine.Networking;
using BRIRERELNative = BRIREREL.Native.BRIRERELNative;

namespace BRIREREL.Base.Service.Internal
{
    public class BRIRERELNetworkContext
    {
        /// <summary>
        /// Coroutines run through this helper because this class is not a MonoBehaviour.
        /// </summary>
        private CoroutineTool mCoroutineTool = null;
        /// <summary>
        /// Handle of the running reachability test, or null when none is running; StopAllCoroutine
        /// uses it to cancel a test before a new one starts.
        /// </summary>
        private Coroutine mCoroutine = null;
        private NetworkReachability mLastReachability = NetworkReachability.NotReachable;

        public event Action<string> SSIDChanged;
        public event Action<bool> ReachabilityChanged;

        /// <summary>
        /// Starts false, so a successful first test raises ReachabilityChanged(true) and a failed
        /// first test raises nothing.
        /// </summary>
        public bool InternetReachable { get; internal set; }
        public string SSID { get; internal set; }
        public string BSSID { get; internal set; }
        public bool NetworkTesting { get; internal set; }

        public BRIRERELNetworkContext()
        {
            // Raised before the first test starts, so readers see a test in progress right after
            // construction.
            NetworkTesting = true;
            mLastReachability = Application.internetReachability;

            mCoroutineTool = CoroutineTool.CreateCoroutineTool("BRIRERELNetworkContext");

            // Native setup must come before the SSID read and the event subscription below.
            BRIRERELNative.Init();
            
            SSID = BRIRERELNative.MacOS.WiFi.SSID;

            BRIRERELNative.MacOS.WiFi.OnWiFiChanged += OnWiFiSSIDChanged;

            mCoroutine = mCoroutineTool.StartCoroutine(TestNetwork());
        }

        public List<string> GetIPv4() {
            var v4list = new List<string>();

            foreach(var adapter in NetworkInterface.GetAllNetworkInterfaces()) {
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ||
                    adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet) {
                    var ips = adapter.GetIPProperties().UnicastAddresses;
                    foreach(var ip in ips) {
                        var dnsEligible = ip.IsDnsEligible; // 是否有dns服务
                        if (ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && dnsEligible) {
                            v4list.Add(ip.Address.ToString());
                        }
                    }
                }
            }

            return v4list;
        }

        private IEnumerator TestNetwork()
        {
            DebugerTool.Log("Network", "Start Network Testing ...");

            this.NetworkTesting = true;

            var url = BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.CountryCode, false);
            var request = UnityWebRequest.Get(url);
            // Timeout is in seconds; after 5 seconds with no reply the request ends with an error
            // and counts as unreachable.
            request.timeout = 5;

            yield return request.SendWebRequest();

            // Any transport failure or HTTP error status, such as a 404 or 500, is reported as
            // unreachable even if other sites load.
            if (request.isNetworkError || request.isHttpError)
            {
                DebugerTool.Log("Network", "Network Test failed ....");
                this.OnInternetReachabilityChanged(false);
            }
            else
            {
                DebugerTool.Log("Network", "Network Test ok ....");
                this.OnInternetReachabilityChanged(true);
            }

            // The flag and the handle are cleared on completion, so a later StopAllCoroutine does
            // not stop a coroutine that has already finished.
            this.NetworkTesting = false;
            mCoroutine = null;

            yield return true;
        }

        private IEnumerator TestCarrier()
        {
            DebugerTool.Log("Network", "Start Carrier Testing ...");

            while (true)
            {
                if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                {
                    this.OnInternetReachabilityChanged(true);
                    this.NetworkTesting = false;
                }
                else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    if (this.mLastReachability == NetworkReachability.NotReachable)
                    {
                        this.StopAllCoroutine();
                        this.mCoroutine = mCoroutineTool.StartCoroutine(TestNetwork());
                    }
                }
                else if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    this.OnInternetReachabilityChanged(false);
                    this.NetworkTesting = false;
                }

                this.mLastReachability = Application.internetReachability;

                yield return new WaitForSeconds(1.0f);
            }
        }

        private void OnWiFiSSIDChanged(string newSSID)
        {
            // The SSID check, the event and the test restart all run inside the action passed to
            // BRIRERELThreading, not on the thread that delivered the native notification.
            MonoSingleton<BRIRERELThreading>.Instance.DispatchOnMainThread(()=> {
                // A notification repeating the current SSID is ignored, so it neither fires
                // SSIDChanged nor restarts the test.
                if (SSID != newSSID) {
                    DebugerTool.Log("Network", "OnWiFiSSIDChanged: New SSID = " + (newSSID ?? "[null]"));

                    this.SSID = newSSID;
                    this.SSIDChanged?.Invoke(newSSID);

                    // The running test is stopped first so that two tests never race to set
                    // InternetReachable.
                    this.StopAllCoroutine();
                    this.mCoroutine = mCoroutineTool.StartCoroutine(TestNetwork());
                }
            });
        }

        private void OnInternetReachabilityChanged(bool reachable)
        {
            // Fires only on a real change, so repeated results with the same value stay silent.
            if (this.InternetReachable != reachable)
            {
                DebugerTool.Log("Network", "Internet Reachability Changed: Reachable = " + reachable.ToString());

                this.InternetReachable = reachable;
                this.ReachabilityChanged?.Invoke(reachable);
            }
        }

        /// <summary>
        /// Stops only the tracked test coroutine and leaves the helper's other coroutines running.
        /// </summary>
        private void StopAllCoroutine()
        {
            if (this.mCoroutine != null)
            {
                this.mCoroutineTool.StopCoroutine(this.mCoroutine);
                this.mCoroutine = null;
            }
        }

        private string ToStandardBSSID(string value)
        {
            var values = value.Split(new char[] { ':','-' });
            if (values.Length < 6)
            {
                return null;
            }

            var strValue = "";
            for (int i = 0; i < values.Length; i++)
            {
                var v = Convert.ToInt32(values[i], 16);
                if (i != 0)
                {
                    strValue += ":";
                }
                strValue = strValue + string.Format("{0:x2}", v);
            }

            return strValue;
        }
    }
}

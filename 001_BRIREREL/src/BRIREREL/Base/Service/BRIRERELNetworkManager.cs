/*
 * Shares one BRIRERELNetworkManager, created when the type is initialized, that reads network
 * state from a BRIRERELNetworkContext. The properties read through to the context on every access,
 * and IPv4 does this by calling GetIPv4 each time. The private constructor relays the context's
 * SSIDChanged and ReachabilityChanged events to OnSSIDChanged and OnReachabilityChanged.
 * BRIRERELContryCodeContext subscribes to the second event to repeat its network lookup.
 */
using System;
using System.Collections.Generic;
using BRIREREL.Base.Service.Internal;

namespace BRIREREL.Base.Service
{
    public class BRIRERELNetworkManager : INetwork
    {
        BRIRERELNetworkContext mContext = new BRIRERELNetworkContext();
        private static BRIRERELNetworkManager s_NetworkManager = new BRIRERELNetworkManager();
        public event Action<string> OnSSIDChanged;
        public event Action<bool> OnReachabilityChanged;
        public bool InternetReachable
        {
            get
            {
                return mContext.InternetReachable;
            }
        }
        public bool NetworkTesting
        {
            get
            { 
                return mContext.NetworkTesting;
            }
        }
        public string SSID
        {
            get
            {
                return mContext.SSID;
            }
        }
        public string BSSID
        {
            get
            {
                return mContext.BSSID;
            }
        }
        public List<string> IPv4
        {
            get
            {
                return mContext.GetIPv4();
            }
        }
        private BRIRERELNetworkManager()
        {
            // Subscribers are checked when each event fires, so handlers attached after
            // construction are still called.
            mContext.SSIDChanged += (obj) => 
            {
                if (OnSSIDChanged != null)
                {
                    OnSSIDChanged(obj);
                }
            };
            mContext.ReachabilityChanged += (obj) => 
            {
                if (OnReachabilityChanged != null)
                {
                    OnReachabilityChanged(obj);
                }
            };
        }
        public static BRIRERELNetworkManager DefaultManager()
        {
            return s_NetworkManager;
        }
    }
}

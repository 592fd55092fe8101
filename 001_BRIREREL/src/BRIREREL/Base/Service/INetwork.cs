/*
 * Declares the network state a consumer can watch: whether the internet is reachable, whether a
 * test is running, the current Wi-Fi SSID and BSSID and the IPv4 addresses, plus events for SSID
 * and reachability changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace BRIREREL.Base.Service
{
    public interface INetwork
    {
        // SSID改变
        event Action<string> OnSSIDChanged;

        // 互联网可达性改变时被触发
        event Action<bool> OnReachabilityChanged;

        // 是否可以访问互联网
        bool InternetReachable { get; }

        // 是否正处于检测网络状态中
        bool NetworkTesting { get; }

        // 当前网络SSID
        string SSID { get; }

        // 当前网络BSSID
        string BSSID { get; }

        List<string> IPv4 { get; }
    }
}

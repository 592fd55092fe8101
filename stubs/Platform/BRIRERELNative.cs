// Stands in for the platform plug-in's entry point (BRIREREL.Native.BRIRERELNative): this machine has no system panels and no Wi-Fi to report.
using System;
using BRIREREL.CoreNative;

namespace BRIREREL.Native
{
    public static class BRIRERELNative
    {
        public static void Init()
        {
            BRIRERELCoreNative.Init();
        }

        public static class MacOS
        {
            /// <summary>
            /// The system's network settings panel; there is none here, so nothing opens.
            /// </summary>
            public static void ShowNetworkPanel()
            {
            }

            /// <summary>
            /// No panel opens, so the user picks nothing: the callback gets Cancel and no paths.
            /// </summary>
            public static void ShowOpenFilePanel(string fileType, Action<BRIRERELNativeResult, string[]> callback)
            {
                if (callback != null)
                {
                    callback(BRIRERELNativeResult.Cancel, new string[0]);
                }
            }

            /// <summary>
            /// No panel opens, so nothing is saved: the callback gets Cancel.
            /// </summary>
            public static void ShowSaveFilePanel(string path, Action<BRIRERELNativeResult> callback)
            {
                if (callback != null)
                {
                    callback(BRIRERELNativeResult.Cancel);
                }
            }

            public static class WiFi
            {
                /// <summary>
                /// Raised with the new SSID when the Wi-Fi network changes; this machine reports no Wi-Fi, so it never is and handlers are not kept.
                /// </summary>
                public static event Action<string> OnWiFiChanged
                {
                    add { }
                    remove { }
                }

                /// <summary>
                /// SSID of the Wi-Fi network the machine is on: null, as no Wi-Fi is reported here.
                /// </summary>
                public static string SSID
                {
                    get { return null; }
                }
            }
        }
    }
}

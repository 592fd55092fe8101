/*
 * Hosts a hidden web view for the bundled feedback page. Once the page reports that it has loaded,
 * a 0.3-second clock sends it the current account token. When the page asks for system
 * information, the reply carries the app, firmware, device and OS details through the page's own
 * callback, using FeedbackInfo as the JSON shape.
 */
using Base.AppService;
using Base.TOOL;
using BRIREREL;
using BRIREREL.Foundations;
using COMMON;
using UnityEngine;
using Virtual;
using Debug = UnityEngine.Debug;

namespace Module.LAB.Virtual
{
    /// <summary>
    /// All fields start empty, so any value left unset serializes as an empty string rather than
    /// null.
    /// </summary>
    public class FeedbackInfo
    {
        [Newtonsoft.Json.JsonProperty]
        public string appVersion;
        [Newtonsoft.Json.JsonProperty]
        public string firmwareVersion;
        [Newtonsoft.Json.JsonProperty]
        public string deviceModule;
        [Newtonsoft.Json.JsonProperty]
        public string osType;

        public FeedbackInfo()
        {
            appVersion = "";
            firmwareVersion = "";
            deviceModule = "";
            osType = "";
        }
    }
    public class FeedbackModuleWebViewController : BaseWebViewController
    {
        public FeedbackModuleWebViewController() : base() { }

        public override void Initialize(RectTransform pParent)
        {
            base.Initialize(pParent);
            if (m_webView == null)
            {
                this.CreateWebView(pParent);
            }
        }

        public void CreateWebView(RectTransform pParent)
        {
            m_webView = new BRIRERELWebViewObject("FeedbackModuleWebView", pParent);
            
            m_webView.Init(
                 msg =>
                 {
                     this.OnReceivedMessage(msg);
                 },
                 true, "",
                msg =>
                {
                    Debug.LogError(string.Format("CallOnError[{0}]", msg));
                },
                msg =>
                {
                    Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
                    // The token is sent 0.3 seconds after the loaded callback fires, through a
                    // ClockMachine clock, rather than directly inside the callback.
                    Singleton<ClockMachine>.Instance.CreateClock(0.3f, () => {
                        SendToken();
                    });
                }
            );
            LoadUrl();

            m_webView.SetVisibility(false);
        }

        private void LoadUrl()
        {
            string courseLocalPath = global::System.IO.Path.Combine(Application.streamingAssetsPath, "visual_programming/lead.html#/Feedback");
            m_webView.LoadURL("file://" + courseLocalPath);
        }

        /// <summary>
        /// A null token is sent as an empty string and serialized as a JavaScript string literal.
        /// Only its length is logged.
        /// </summary>
        private void SendToken()
        {
            string json = Singleton<AccountManager>.Instance.GetCurrentToken();
            Debuger.Log("log_ver1.0", "token length : " + (json == null ? 0 : json.Length));
            m_webView.EvaluateJS("jsbridge.loadFeedBack(" + Newtonsoft.Json.JsonConvert.SerializeObject(json ?? "") + ");");
        }

        protected override void OnGetSystemInfo(VirtualWebMessage message)
        {
            FeedbackInfo info = new FeedbackInfo();

            info.appVersion = Application.version;
            info.deviceModule = SystemInfo.deviceModel;

            // The firmware version comes from stored preferences; a missing or empty value is
            // replaced by a zero placeholder.
            info.firmwareVersion = BRIRERELPlayerPrefs.GetString(Common.FirmwareVersionKey);
            if (string.IsNullOrEmpty(info.firmwareVersion))
            {
                info.firmwareVersion = "00.00.0000";
            }

            info.osType = SystemInfo.operatingSystem;

            // A reply is sent only when the page supplied a non-null cb_id; the information is
            // gathered either way.
            if (message.Args.ContainsKey("cb_id"))
            {
                string cb_id = message.Args["cb_id"];
                if (cb_id == null)
                {
                    return;
                }


                string json = Newtonsoft.Json.JsonConvert.SerializeObject(info);

                string codeStr = "jsbridge[" + Newtonsoft.Json.JsonConvert.SerializeObject(cb_id) + "](" + json + ");";
                m_webView.EvaluateJS(codeStr);
                Debuger.Log("log_ver1.0", "feedback : system info :" + codeStr);
            }
        }
    }
}

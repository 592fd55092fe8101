/*
 * Drives the connection tab of the settings screen from robot-side keys. Awake subscribes handlers
 * to connection, link mode, channel, signal quality, SSID, password, auto-return,
 * channel-selection-mode and SNR keys, plus the service connection's IP event; OnDestroy removes
 * each one and turns SNR pushes off. OnUpdateConnectionState chooses which of the AP, Station and
 * SDR panels is visible from the connection state and link mode. The channel-selection mode turns
 * SNR pushes on or off. Each SNR push adds or updates one bar row per channel, and mCurrChannel,
 * set from channel events, marks the current row and blocks reselecting it.
 */
using BRIREREL;
using Base.CONTROL;
using COMMON;
using UnityEngine.UI;
using BRIREREL.Foundations;
using UnityEngine;
using DG.Tweening;
using BRIREREL.Robot.Service;

namespace Module.Setting.View
{
    public class ViewSettingConnect : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Used by every handler and by OnDestroy, which unsubscribes through it; it is set once in
        /// Awake.
        /// </summary>
        IControl mControl;
        /// <summary>
        /// Stays -1 until the first channel event arrives, so before then no SNR row is marked as
        /// selected and no row click is ignored.
        /// </summary>
        int mCurrChannel = -1;
        int mSignalQuality;
        WifiInfoView mWifiInfoView;
        /// <summary>
        /// Full SSID and password as last pushed. The UI may show a truncated SSID, but both call
        /// sites pass these full values to the info view.
        /// </summary>
        string mSSID;
        string mPassword;
        /// <summary>
        /// Container for the per-channel SNR rows, found lazily by whichever of the SNR or
        /// connection handlers runs first.
        /// </summary>
        Transform mChannelContent;

        private void Awake()
        {
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            // Two handlers share the connection key: one refreshes the panels and the other clears
            // channel rows on disconnect. OnDestroy removes both.
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobomasterConnection, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobomasterSystemConnection, this);

            mControl.AddListener(BRIRERELKeys.BRIRERELWiFiLinkMode, OnRobomasterWiFiLinkMode, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELAirLinkSignalQuality, OnAirLinkSignalQuality, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELWiFiLinkCurrentChannelNumber, OnLinkCurrentChannelChange, this);

            mControl.AddListener(BRIRERELKeys.BRIRERELWiFiLinkSSID, OnWiFiLinkSSIDChange, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELWiFiLinkPassword, OnWiFiLinkPasswordChange, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemReturnEnabled, OnRobomasterSystemReturnEnabled, this);

            mControl.AddListener(BRIRERELKeys.BRIRERELWiFiLinkChannelSelectionMode, OnWiFiLinkChannelSelectionMode, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELWiFiLinkSNR, OnBRIRERELWiFiLinkSNR, this);

            BRIRERELServiceManager.Instance.Connection.OnConnectIPChanged += OnShowConnectRobotIp;
            // Seeds the Station panel with the IP known now, since the event reports only later
            // changes. The AP panel instead shows the default robot IP constant.
            OnShowConnectRobotIp(BRIRERELServiceManager.Instance.Connection.CurrentConnectIP);
            base.transform.Find("Viewport/Content/APPanel/RobotIp/Text").GetComponent<Text>().text = BRIRERELConnectionController.kRobotDefaultIP;
            // Sets the panels for the state at open time; later changes arrive through the
            // connection and link-mode listeners.
            OnUpdateConnectionState();
        }

        private void Start()
        {
            // The true argument includes inactive children, so scroll views inside hidden panels
            // also get the sensitivity.
            foreach (var item in this.GetComponentsInChildren<ScrollRect>(true))
            {
                item.scrollSensitivity = GlobeValue.DefaultScrollSensitivity;
            }
        }

        void OnDestroy()
        {
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobomasterConnection, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobomasterSystemConnection, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELWiFiLinkMode, OnRobomasterWiFiLinkMode, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELAirLinkSignalQuality, OnAirLinkSignalQuality, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELWiFiLinkCurrentChannelNumber, OnLinkCurrentChannelChange, this);

            mControl.RemoveListener(BRIRERELKeys.BRIRERELWiFiLinkSSID, OnWiFiLinkSSIDChange, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELWiFiLinkPassword, OnWiFiLinkPasswordChange, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemReturnEnabled, OnRobomasterSystemReturnEnabled, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELWiFiLinkChannelSelectionMode, OnWiFiLinkChannelSelectionMode, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELWiFiLinkSNR, OnBRIRERELWiFiLinkSNR, this);

            BRIRERELServiceManager.Instance.Connection.OnConnectIPChanged -= OnShowConnectRobotIp;

            // Automatic channel-selection mode may have turned SNR pushes on, so leaving the tab
            // turns them off regardless of the current mode.
            mControl.SendWiFiLinkSNRPushEnabled(false);
        }

        private void OnRobomasterConnection(params object[] args)
        {
            OnUpdateConnectionState();
        }


        private void OnRobomasterWiFiLinkMode(params object[] args)
        {
            OnUpdateConnectionState();
        }

        private void OnLinkCurrentChannelChange(params object[] args)
        {
            Debuger.Warning("log_ver1.0", "-------------->CurrentChannel : " + args[0]);
            // Channels up to 14 are labelled 2.4 GHz and higher ones 5.8 GHz; for example, channel
            // 6 shows 2.4 GHz and channel 149 shows 5.8 GHz. The payload must be a boxed int for
            // these casts to succeed.
            var freqBand = (int)args[0] <= 14 ? "2.4 GHz" : "5.8 GHz";
            base.transform.Find("Viewport/Content/APPanel/WifiChannel/Text").GetComponent<Text>().text = freqBand;
            base.transform.Find("Viewport/Content/StationPanel/WifiChannel/Text").GetComponent<Text>().text = freqBand;
            // Stored for the SNR rows, which mark this channel and ignore clicks on it.
            mCurrChannel = (int)args[0];
        }

        private void OnAirLinkSignalQuality(params object[] args)
        {
            int signalQuality = (int)args[0];
            // The same value goes to the AP, Station and SDR panels whether or not they are
            // visible, so a panel shown later already holds it.
            base.transform.Find("Viewport/Content/APPanel/WifiSignalQuality/Text").GetComponent<Text>().text = signalQuality.ToString();
            base.transform.Find("Viewport/Content/StationPanel/WifiSignalQuality/Text").GetComponent<Text>().text = signalQuality.ToString();
            base.transform.Find("Viewport/Content/SDRPanel/WifiSignalQuality/Text").GetComponent<Text>().text = signalQuality.ToString();
        }

        /// <summary>
        /// Finds the child named WifiInfoView under this object's grandparent on first use and
        /// caches it for every later call.
        /// </summary>
        WifiInfoView WifiInfoViewShow
        {
            get
            {
                if (mWifiInfoView == null)
                {
                    mWifiInfoView = base.transform.parent.parent.Find("WifiInfoView").GetComponent<WifiInfoView>();
                }
                return mWifiInfoView;
            }
        }

        private void OnWiFiLinkSSIDChange(params object[] args)
        {
            mSSID = (string)args[0];
            string result = mSSID;
            // SSIDs longer than 16 characters are cut for display: a 20-character name shows its
            // first 16 characters plus three dots, while mSSID keeps the full value.
            if (mSSID.Length > 16)
            {
                result = mSSID.Substring(0, 16) + "...";
            }

            base.transform.Find("Viewport/Content/APPanel/WifiSSID/Text").GetComponent<InputField>().text = result;
            base.transform.Find("Viewport/Content/StationPanel/WifiSSID/Text").GetComponent<Text>().text = result;
            // SSID and password arrive as separate events, so the info view receives whatever is
            // known so far; the other value may still be null.
            WifiInfoViewShow.SetSSIDAndPassword(mSSID, mPassword);
        }


        private void OnWiFiLinkPasswordChange(params object[] args)
        {
            mPassword = (string)args[0];
            Debuger.Log("log_ver1.0", "PasswordChange!!!!");
            base.transform.Find("Viewport/Content/APPanel/WifiPassword/Text").GetComponent<InputField>().text = (string)args[0];
            WifiInfoViewShow.SetSSIDAndPassword(mSSID, mPassword);
        }


        private void OnRobomasterSystemReturnEnabled(params object[] args)
        {
            // Mirrors the robot's auto-return setting on the switch without animating it.
            base.transform.Find("Viewport/Content/AutoBackDisconnectNode/SwitchButton").GetComponent<ButtonSwitch>().SetIsOnImmediately((bool)args[0]);
        }

        private void OnWiFiLinkChannelSelectionMode(params object[] args)
        {
            // The payload is boxed as a long, so it is unboxed as long before narrowing to int;
            // unboxing it directly as int would throw.
            if ((int)((long)(args[0])) == (int)BRIRERELWiFiChannelSelectionMode.BRIRERELWiFiChannelSelectionModeManual)
            {
                // Manual mode collapses the panel to 1400 by 200 over 0.2 s and stops SNR pushes.
                // Automatic mode, below, expands it to 864 high, starts the spinner and requests
                // pushes.
                base.transform.Find("Viewport/Content/WiFiSignalQualityPanel/TapToggle").GetComponent<TapToggle>().SetType(0);
                base.transform.Find("Viewport/Content/WiFiSignalQualityPanel").GetComponent<RectTransform>().DOSizeDelta(new Vector2(1400, 200), 0.2f).SetEase(Ease.OutSine);
                mControl.SendWiFiLinkSNRPushEnabled(false);
            }
            else
            {
                base.transform.Find("Viewport/Content/WiFiSignalQualityPanel/TapToggle").GetComponent<TapToggle>().SetType(1);
                base.transform.Find("Viewport/Content/WiFiSignalQualityPanel").GetComponent<RectTransform>().DOSizeDelta(new Vector2(1400, 864), 0.2f).SetEase(Ease.OutSine);
                base.transform.Find("Viewport/Content/WiFiSignalQualityPanel/Form/loading").gameObject.SetActive(true);
                // The spinner rotates forever (-1 loops). It is only hidden in
                // OnBRIRERELWiFiLinkSNR when data arrives; the tween itself is not killed.
                base.transform.Find("Viewport/Content/WiFiSignalQualityPanel/Form/loading").DORotate(Vector3.forward * -360, 2.4f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
                mControl.SendWiFiLinkSNRPushEnabled(true);
            }
        }

        private void OnBRIRERELWiFiLinkSNR(params object[] args)
        {
            if (mChannelContent == null)
            {
                mChannelContent = base.transform.Find("Viewport/Content/WiFiSignalQualityPanel/Form/Viewport/Content");
            }
            // Any SNR push hides the spinner that automatic mode showed.
            base.transform.Find("Viewport/Content/WiFiSignalQualityPanel/Form/loading").gameObject.SetActive(false);
            var data = (BRIRERELWiFiSNRParamValue)args[0];
            for (int i = 0; i < data.channels.Count; i++)
            {
                // Rows are found by the name channel followed by the number. A channel without a
                // row gets one cloned from the template child named channel, and later pushes
                // update that row in place.
                Transform item = mChannelContent.Find("channel" + data.channels[i].channel);
                if (item == null)
                {
                    var clone = mChannelContent.Find("channel").gameObject;
                    item = GameObject.Instantiate(clone, clone.transform.parent).transform;
                    item.name = "channel" + data.channels[i].channel;
                    item.gameObject.SetActive(true);
                    // Copied into a local declared inside the loop, so each row's click handler
                    // captures its own channel.
                    long currchannel = data.channels[i].channel;
                    item.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // Clicking the current channel does nothing. Any other channel shows a
                        // confirmation prompt and sends the channel change only when it is
                        // confirmed.
                        if (mCurrChannel == currchannel) return;

                        InfoShow.ShowSelectPrompt(Languages.GetTextByKey("setting_connect_channel_popup_content"), () =>
                             {
                                 mControl.SendWiFiLinkCurrentChannelNumber(currchannel);
                             }
                         , null, Languages.GetTextByKey("setting_connect_channel_popup_title"), "", "");

                    });
                }

                item.Find("Num").GetComponent<Text>().text = data.channels[i].channel.ToString();
                item.Find("Value").GetComponent<Text>().text = data.channels[i].value.ToString();
                // Values above -70 get the red sprites and all others green: -65 is red, while -70
                // and -80 are green.
                if (data.channels[i].value > -70)
                {
                    item.Find("Show").GetComponent<Image>().sprite = Resources.Load<Sprite>("UIs/img-setting-signal-red-top");
                    item.Find("Back").GetComponent<Image>().sprite = Resources.Load<Sprite>("UIs/img-setting-signal-red-bg");
                }
                else
                {
                    item.Find("Show").GetComponent<Image>().sprite = Resources.Load<Sprite>("UIs/img-setting-signal-green-top");
                    item.Find("Back").GetComponent<Image>().sprite = Resources.Load<Sprite>("UIs/img-setting-signal-green-bg");
                }

                // Marks only the row whose channel equals mCurrChannel. Rows are re-marked on each
                // push, not when the channel event arrives.
                item.Find("Select").gameObject.SetActive(data.channels[i].channel == mCurrChannel);

                // Maps -100 to an empty bar and -60 to a full one, with a floor of 0.1. For
                // example, -80 gives 20/40 = 0.5 and a height of 158, -100 gives 0, raised to 0.1
                // for 31.6, and -50 gives 1.25, which Mathf.Lerp clamps to 316.
                float per = Mathf.Max((100 + data.channels[i].value) / 40.0f, 0.1f);
                item.Find("Show").GetComponent<RectTransform>().DOSizeDelta(new Vector2(50, Mathf.Lerp(0, 316, per)), 0.2f).SetEase(Ease.OutSine);
            }
        }

        private void OnRobomasterSystemConnection(params object[] args)
        {
            bool connect = (bool)args[0];

            if (mChannelContent == null)
            {
                mChannelContent = base.transform.Find("Viewport/Content/WiFiSignalQualityPanel/Form/Viewport/Content");
            }

            if (!connect)
            {
                // On disconnect, rows are destroyed from the last child down to index 1, keeping
                // the first child. New rows are cloned from the child named channel, so later
                // pushes depend on that template being the child kept. Unity's Destroy takes
                // effect after the current frame.
                for (int i = mChannelContent.childCount - 1; i >= 1; i--)
                {
                    Destroy(mChannelContent.GetChild(i).gameObject);
                }
            }
        }

        private void OnUpdateConnectionState()
        {
            // Panels are shown only when connected with a link mode other than None; otherwise all
            // four are hidden and the button shows the not-connected text.
            if (mControl.IsConnect() && mControl.GetLinkMode() != LinkMode.None)
            {
                base.transform.Find("Viewport/Content/ConnectButton/Text").GetComponent<TextLanguages>().Key = "setting_connect_connected_chance_btn";
                base.transform.Find("Viewport/Content/ConnectButton/name").GetComponent<TextLanguages>().Key = "setting_connect_toconnect_desc";
                switch (mControl.GetLinkMode())
                {
                    case LinkMode.AP:
                        {
                            base.transform.Find("Viewport/Content/APPanel").gameObject.SetActive(true);
                            base.transform.Find("Viewport/Content/StationPanel").gameObject.SetActive(false);
                            base.transform.Find("Viewport/Content/SDRPanel").gameObject.SetActive(false);
                            base.transform.Find("Viewport/Content/WiFiSignalQualityPanel").gameObject.SetActive(true);
                        }
                        break;
                    case LinkMode.Station:
                        {
                            base.transform.Find("Viewport/Content/APPanel").gameObject.SetActive(false);
                            base.transform.Find("Viewport/Content/StationPanel").gameObject.SetActive(true);
                            base.transform.Find("Viewport/Content/SDRPanel").gameObject.SetActive(false);
                            base.transform.Find("Viewport/Content/WiFiSignalQualityPanel").gameObject.SetActive(false);
                        }
                        break;
                    // SDR mode leaves the signal quality panel in whatever state an earlier call
                    // set.
                    case LinkMode.SDR:
                        {
                            base.transform.Find("Viewport/Content/APPanel").gameObject.SetActive(false);
                            base.transform.Find("Viewport/Content/StationPanel").gameObject.SetActive(false);
                            base.transform.Find("Viewport/Content/SDRPanel").gameObject.SetActive(true);
                        }
                        break;
                }
            }
            else
            {
                base.transform.Find("Viewport/Content/ConnectButton/Text").GetComponent<TextLanguages>().Key = "setting_connect_notconnect_desc";
                base.transform.Find("Viewport/Content/APPanel").gameObject.SetActive(false);
                base.transform.Find("Viewport/Content/StationPanel").gameObject.SetActive(false);
                base.transform.Find("Viewport/Content/SDRPanel").gameObject.SetActive(false);
                base.transform.Find("Viewport/Content/WiFiSignalQualityPanel").gameObject.SetActive(false);
                base.transform.Find("Viewport/Content/ConnectButton/name").GetComponent<TextLanguages>().Key = "setting_connect_toconnect_desc";
            }
        }

        public void OnAutoBackDisconnect(bool value)
        {
            mControl.SendAutoBackWhenDisconnect(value);
        }

        /// <summary>
        /// Opens the info view and fills it with the last known SSID and password, either of which
        /// may still be null.
        /// </summary>
        public void OnOpenWifiView()
        {
            WifiInfoViewShow.gameObject.SetActive(true);
            WifiInfoViewShow.SetInitSSIDAndPassword(mSSID, mPassword);
        }

        public void OnConnectRobot()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_RMConnection);
        }

        public void OnShowConnectRobotInfo()
        {
            WifiInfoViewShow.gameObject.SetActive(true);
            WifiInfoViewShow.OnChannelSelect();
        }

        public void OnSelectWifiLinkChannelSelectionMode(int value)
        {
            // The UI passes an int that is cast to the mode enum. Manual sends the mode and then
            // shows a prompt whose confirm calls SendRebootDevice, automatic only sends the mode,
            // and any other value sends nothing.
            BRIRERELWiFiChannelSelectionMode wifiLinkChannelSelectionMode = (BRIRERELWiFiChannelSelectionMode)value;
            if (wifiLinkChannelSelectionMode == BRIRERELWiFiChannelSelectionMode.BRIRERELWiFiChannelSelectionModeManual)
            {
                mControl.SendwifiChannelSelectionMode(wifiLinkChannelSelectionMode);
                InfoShow.ShowSelectPrompt(Languages.GetTextByKey("setting_connect_channel_change_popup_content"), mControl.SendRebootDevice,
                    null, Languages.GetTextByKey("common_popup_title_tip"), null, Languages.GetTextByKey("setting_connect_channel_change_popup_reboot"));
            }
            else if (wifiLinkChannelSelectionMode == BRIRERELWiFiChannelSelectionMode.BRIRERELWiFiChannelSelectionModeAuto)
            {
                mControl.SendwifiChannelSelectionMode(wifiLinkChannelSelectionMode);
            }
        }

        void OnShowConnectRobotIp(string ip)
        {
            // A null or empty IP is ignored, so the Station panel keeps the last address it
            // showed.
            if (string.IsNullOrEmpty(ip)) return;
            base.transform.Find("Viewport/Content/StationPanel/RobotIp/Text").GetComponent<Text>().text = ip;
        }
    }
}

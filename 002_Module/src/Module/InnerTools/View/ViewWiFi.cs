/*
 * Drives a WiFi debug panel that shows the country code, channel selection mode, signal quality,
 * per-channel readings, SSID and password, and sends edits back to the service. Awake subscribes
 * to the country code event and to five keys, enables SNR pushes and restores a saved switch
 * state. OnDestroy stops listening, disables SNR pushes and removes the event handler. The channel
 * pushed on one key is kept in mCurrChannel and read when SNR pushes paint the channel bars. Bars
 * are cloned from a template node the first time a channel appears and reused after that, each
 * with a click handler that requests its own channel.
 */
using BRIREREL;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service.Internal;
using UnityEngine;
using UnityEngine.UI;

namespace Module.InnerTools.View
{
    public class ViewWiFi : UITool
    {
        /// <summary>
        /// Holds the last channel number pushed by the service. It stays 0 until the first push, so
        /// before then only a channel numbered 0 would be highlighted as current.
        /// </summary>
        private int mCurrChannel = 0;

        public override string GetName()
        {
            return "WiFi";
        }

        void Awake()
        {
            // Subscribing and then calling the handler with the present code fills the label at
            // once, instead of waiting for the next change event.
            BRIRERELCountryCodeManager.defaultManager().OnCountryCodeChanged += OnCountryCodeChanged;
            OnCountryCodeChanged(BRIRERELCountryCodeManager.defaultManager().CountryCode);

            InitWiFiLinkChannelSelectionMode();

            BRIRERELKeys iOAVCameraRecordStatus = BRIRERELKeys.BRIRERELAirLinkSignalQuality;
            System.Action<BRIRERELResult> listeningBlock = (BRIRERELResult result) =>
            {
                if (result.Succeeded)
                {
                    // Example: a pushed value of 30 gives level 3 and the label text "Quality LV.3
                    // [30]".
                    int level = GetWiFiSignalQualityLevel(result.Value.IntValue);
                    transform.Find("Viewport/Content/WiFiChannelModeNode/Quality").GetComponent<Text>().text = $"Quality LV.{level} [{result.Value.IntValue}]";
                }
            };
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(iOAVCameraRecordStatus, this, listeningBlock, true);


            iOAVCameraRecordStatus = BRIRERELKeys.BRIRERELWiFiLinkCurrentChannelNumber;
            listeningBlock = (BRIRERELResult result) =>
            {
                if (result.Succeeded)
                {
                    BRIRERELLongParamValue value = result.Value as BRIRERELLongParamValue;
                    // The value is only stored here; bar colors pick it up on the next SNR push,
                    // not at once.
                    mCurrChannel = (int)value.value;
                }
            };
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(iOAVCameraRecordStatus, this, listeningBlock, true);


            // SNR pushes are switched on here and switched off again in OnDestroy.
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELWiFiLinkSNRPushEnabled, new BRIRERELBoolParamValue(true));

            // SNR 打开
            iOAVCameraRecordStatus = BRIRERELKeys.BRIRERELWiFiLinkSNR;
            listeningBlock = (BRIRERELResult result) =>
            {
                Debug.LogWarning( "WIFILinkSNR Change!");
                if (result.Succeeded)
                {
                    BRIRERELWiFiSNRParamValue value = result.Value as BRIRERELWiFiSNRParamValue;

                    for (int i=0;i< value.channels.Count;i++)
                    {
                        Debug.LogWarning( "Channel[" + value.channels[i].channel + "]\t:" + value.channels[i].value);

                        // Each channel has its own node named "channel" followed by its number.
                        // Find returns null for a channel not seen before, and that is the case
                        // that creates a node.
                        var snrChannel = transform.Find("Viewport/Content/WiFiSignalQualityNode/Form/Viewport/Content/channel" + value.channels[i].channel);

                        if(snrChannel == null)
                        {
                            GameObject prefab = transform.Find("Viewport/Content/WiFiSignalQualityNode/Form/Viewport/Content/channel").gameObject;

                            // The clone goes under the template's parent so it joins the same
                            // list. The SetActive call below makes it visible whatever the
                            // template's own state is.
                            snrChannel = GameObject.Instantiate<GameObject>(prefab, prefab.transform.parent).transform;

                            snrChannel.name = "channel" + value.channels[i].channel;

                            snrChannel.gameObject.SetActive(true);

                            // Copying the channel to a local lets the click lambda capture this
                            // channel's number rather than the loop index or the value list.
                            long currchannel = value.channels[i].channel;

                            snrChannel.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
                            {
                                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELWiFiLinkCurrentChannelNumber, new BRIRERELLongParamValue(currchannel));
                            });
                        }

                        snrChannel.Find("Name").GetComponent<Text>().text = value.channels[i].channel.ToString();
                        snrChannel.Find("Value").GetComponent<Text>().text = value.channels[i].value.ToString();

                        // The current channel takes the first color. Otherwise readings above -70
                        // get the second color, and readings of -70 or below get the third.
                        // Example: with mCurrChannel 36, a reading of -65 on channel 36 gets the
                        // first color, and the same reading on channel 40 gets the second.
                        if(value.channels[i].channel == mCurrChannel)
                        {
                            snrChannel.Find("Button").GetComponent<Image>().color = Base.TOOL.MathHelpers.String2Color("#00FF61FF");
                        }
                        else if (value.channels[i].value > -70)
                        {
                            snrChannel.Find("Button").GetComponent<Image>().color = Base.TOOL.MathHelpers.String2Color("#FF4747FF");
                        }
                        else
                        {
                            snrChannel.Find("Button").GetComponent<Image>().color = Base.TOOL.MathHelpers.String2Color("#47B3FFFF");
                        }

                        // Mathf.Lerp clamps its factor to 0 to 1, so a reading of -100 or below
                        // gives height 0 and -60 or above gives 448. Example: -80 gives 20 / 40 =
                        // 0.5, for a height of 224.
                        snrChannel.GetComponent<RectTransform>().sizeDelta = new Vector2(100, Mathf.Lerp(0, 448, (100 + value.channels[i].value) / 40f));
                    }

                }
            };
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(iOAVCameraRecordStatus, this, listeningBlock, true);

            // SSID 返回
            iOAVCameraRecordStatus = BRIRERELKeys.BRIRERELWiFiLinkSSID;
            listeningBlock = (BRIRERELResult result) =>
            {
                if (result.Succeeded)
                {
                    BRIRERELStringParamValue value = result.Value as BRIRERELStringParamValue;
                    // A push overwrites the field, including any edit that has not been sent yet.
                    transform.Find("Viewport/Content/WiFiSSIDNode/InputField").GetComponent<InputField>().text = value.value;
                }
            };
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(iOAVCameraRecordStatus, this, listeningBlock, true);

            // PASSWORD 返回
            iOAVCameraRecordStatus = BRIRERELKeys.BRIRERELWiFiLinkPassword;
            listeningBlock = (BRIRERELResult result) =>
            {
                if (result.Succeeded)
                {
                    BRIRERELStringParamValue value = result.Value as BRIRERELStringParamValue;
                    transform.Find("Viewport/Content/WiFiPasswordNode/InputField").GetComponent<InputField>().text = value.value;
                }
            };
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(iOAVCameraRecordStatus, this, listeningBlock, true);

            // Restores the saved switch state, treating a missing entry as 1, which means on.
            // OnSwitchCountryCode writes the same key.
            transform.Find("Viewport/Content/WiFiCountryCodeSwitch/Toggle1").GetComponent<Toggle>().isOn = BRIRERELPlayerPrefs.GetInt("WiFiCountryCodeSwitch", 1) == 1 ? true : false;
        }

        private void OnCountryCodeChanged(string code)
        {
            transform.Find("Viewport/Content/WiFiCountryCodeTest/countrycode").GetComponent<Text>().text = code;
        }

        void OnDestroy()
        {
            BRIRERELServiceManager.Instance.Command.StopListening(this);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELWiFiLinkSNRPushEnabled, new BRIRERELBoolParamValue(false));

            BRIRERELCountryCodeManager.defaultManager().OnCountryCodeChanged -= OnCountryCodeChanged;
        }

        #region UI Events

        /// <summary>
        /// Maps the raw quality value to a level: below 10 gives 1, 10 to 24 gives 2, 25 to 44
        /// gives 3, and 45 or more gives 4.
        /// </summary>
        private int GetWiFiSignalQualityLevel(int value)
        {
            if (value < 10)
            {
                return 1;
            }
            else if (value < 25)
            {
                return 2;
            }
            else if (value < 45)
            {
                return 3;
            }
            else
            {
                return 4;
            }
        }

        /// <summary>
        /// Sends the field text as the new SSID, then fires the reboot action straight after.
        /// Neither call passes a callback.
        /// </summary>
        public void OnSetWIFISSID()
        {
            var ssid = transform.Find("Viewport/Content/WiFiSSIDNode/InputField").GetComponent<InputField>().text;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELWiFiLinkSSID, new BRIRERELStringParamValue(ssid));
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELWiFiLinkReboot);
        }

        public void OnSetWIFIPassword()
        {
            var password = transform.Find("Viewport/Content/WiFiPasswordNode/InputField").GetComponent<InputField>().text;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELWiFiLinkPassword, new BRIRERELStringParamValue(password));
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELWiFiLinkReboot);

        }

        public void OnSendCountryCode()
        {
            // Reads the InputField's child Text component, which holds the displayed text, rather
            // than the InputField's own text property.
            var code = transform.Find("Viewport/Content/WiFiCountryCodeNode/InputField/Text").GetComponent<Text>().text;
            BRIRERELCountryCodeManager.defaultManager().ForceUpdateWithString(code);
        }

        public void OnSendLocalTestCountryCode()
        {
            Debuger.Log("log_ver1.0", "开始查询");
            float x = 0f;
            float y = 0f;
            // When the text does not parse, TryParse sets the out value to 0, so a bad entry
            // queries 0 for that coordinate.
            float.TryParse(transform.Find("Viewport/Content/WiFiCountryCodeTest/InputFieldx/Text").GetComponent<Text>().text, out x);
            float.TryParse(transform.Find("Viewport/Content/WiFiCountryCodeTest/InputFieldy/Text").GetComponent<Text>().text, out y);

            BRIRERELCountryCodeManager.defaultManager().ForceUpdateWithLocation(x, y);
        }

        public void OnWiFiLinkChannelSelectionMode(bool value)
        {
            // true (Auto) sends 0 and false sends 1, matching InitWiFiLinkChannelSelectionMode,
            // which shows Auto for 0. The label is set locally without waiting for the service.
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELWiFiLinkChannelSelectionMode, new BRIRERELLongParamValue(value ? 0 : 1));
            transform.Find("Viewport/Content/WiFiChannelModeNode/Mode").GetComponent<Text>().text = value ? "Auto" : "Manual";
        }

        private void InitWiFiLinkChannelSelectionMode()
        {
            // Reads whatever value is available now. When there is none, the Mode label keeps the
            // text it was laid out with.
            var result = BRIRERELServiceManager.Instance.Command.GetAvailableValueForKey(BRIRERELKeys.BRIRERELWiFiLinkChannelSelectionMode);

            if(result.Value != null)
            {
                var selectionmode = result.Value as BRIRERELLongParamValue;
                transform.Find("Viewport/Content/WiFiChannelModeNode/Mode").GetComponent<Text>().text = selectionmode.value == 0 ? "Auto" : "Manual";
            }
        }

        public void OnSwitchCountryCode(bool isOn)
        {
            BRIRERELPlayerPrefs.SetInt("WiFiCountryCodeSwitch", isOn ? 1 : 0);
        }

        public void OnSSIDLogEnableButtonClicked()
        {
            // Builds a main-frame event carrying the OpenNewSSIDLog code and sends it through the
            // Unity bridge. The panel itself changes nothing.
            BRIRERELUnityEvent platEvent = new BRIRERELUnityEvent(BRIRERELUnityEventType.BRIRERELUnityMainFrameEvent,
                (uint)BRIRERELUnityMainFrameEvents.BRIRERELUnityMainFrameEvent_OpenNewSSIDLog);
            BRIRERELUnityBridge.Instance().SendEvent(platEvent);
        }
        #endregion
    }
}

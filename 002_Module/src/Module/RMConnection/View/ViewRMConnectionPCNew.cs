/*
 * Guides the user through connecting the robot from a PC, either in AP mode or in station mode.
 * Station mode has a wireless tab and a wired tab. The wireless tab follows the current SSID,
 * fills in any password saved for that SSID and renders a QR code for the robot to scan. The wired
 * tab takes a typed network name and password, stores both, and renders the same kind of QR code.
 * Robot-connection and link-mode listeners track state. A password is saved per SSID once the
 * robot reports station mode after a QR code was shown. The view closes itself on the second
 * non-None link mode it receives.
 */
using System.Collections;
using Base.CONTROL;
using COMMON;
using BRIREREL;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service;
using UI;
using UnityEngine;
using UnityEngine.UI;
using ZXing;
using ZXing.Common;

namespace Module.RMConnection.View
{
    public class ViewRMConnectionPCNew : UIView
    {
        private IControl mControl;
        /// <summary>
        /// Updated by OnRobotConnect; saving a station password requires this to be true.
        /// </summary>
        private bool IsConnect;
        private string WiFiName;
        private Text WifiInfoText;
        private Text ChangeButton;
        private InputField PasswordInputField;
        private bool isInAPPanel;
        private bool isInStationPanel;
        /// <summary>
        /// Set by UpdateQRCode whenever a QR code is produced, and cleared by the back and re-input
        /// buttons and by an empty SSID. It gates the per-SSID password save in OnWiFiLinkMode.
        /// </summary>
        private bool isNeedUpdateSavedPassword;
        /// <summary>
        /// Name shown above the QR code by ShowQRCodePanel; it must be set before that method is
        /// called.
        /// </summary>
        private string CurSelctSSid;
        private string CurPasswordForSave;
        private const string connect_latest_wifi_name_pc_key = "connect_latest_wifi_name_pc_key";
        private const string connect_latest_wifi_pwd_pc_key = "connect_latest_wifi_pwd_pc_key";
        /// <summary>
        /// isInit marks that one non-None link mode has been seen, and isClose makes the self-close
        /// happen only once.
        /// </summary>
        private bool isInit;
        private bool isClose;
        /// <summary>
        /// Prefix of the preference key for a saved password; the SSID is appended. For example,
        /// SSID "Home" uses key connect_prefix_wifi_pwdHome.
        /// </summary>
        private const string connect_prefix_wifi_pwd = "connect_prefix_wifi_pwd";
        private Image QRCodeImage;
        private LinkMode WifiLinkMode = LinkMode.None;
        private static string TAG = "RMConnection";
        /// <summary>
        /// When a QR message equals this text, UpdateQRCode draws the code faded to alpha 0.1.
        /// </summary>
        private static string FakeWiFiInfoText = "BRIREREL.Robomaster";

        void Awake()
        {
            transform.Find("SelectPage").gameObject.SetActive(true);
            transform.Find("ModePage").gameObject.SetActive(false);
            WifiInfoText = transform.Find("ModePage/StationPanel/Step1/IntroText/WirelessWifiInfoText").GetComponent<Text>();
            ChangeButton = transform.Find("ModePage/StationPanel/Step1/IntroText/WirelessWifiInfoText/ChangeButton").GetComponent<Text>();
            PasswordInputField = transform.Find("ModePage/StationPanel/Step1/IntroText/WirelessWifiInfoText/PasswordInputField").GetComponent<InputField>();
            QRCodeImage = transform.Find("ModePage/StationPanel/Step1/IntroText/QRCodeImage").GetComponent<Image>();
            // Picks the simulated or the real control depending on GlobeValue.IsSimulator.
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            IsConnect = mControl.IsConnect();
            BRIRERELNetworkManager.DefaultManager().OnSSIDChanged += OnWiffSSIDChange;
            // Applies the current SSID at once. Since isInStationPanel is still false here, this
            // only records WiFiName.
            OnWiffSSIDChange(BRIRERELNetworkManager.DefaultManager().SSID);
            mControl.AddListener(BRIRERELKeys.BRIRERELWiFiLinkMode, OnWiFiLinkMode, this);
            // This coroutine runs on this view and stops with it.
            StartCoroutine(IUpdateEthernetConnectivityStatus());
        }

        void OnDestroy()
        {
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELWiFiLinkMode, OnWiFiLinkMode, this);
            BRIRERELNetworkManager.DefaultManager().OnSSIDChanged -= OnWiffSSIDChange;
        }

        public void OnCloseButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_RMConnection);
        }

        public void OnAPModeCellClick()
        {
            transform.Find("SelectPage").gameObject.SetActive(false);
            transform.Find("ModePage").gameObject.SetActive(true);
            transform.Find("ModePage/APPanel").gameObject.SetActive(true);
            transform.Find("ModePage/StationPanel").gameObject.SetActive(false);
            isInAPPanel = true;
            isInStationPanel = false;
        }

        public void OnStationModeCellClick()
        {
            transform.Find("SelectPage").gameObject.SetActive(false);
            transform.Find("ModePage").gameObject.SetActive(true);
            transform.Find("ModePage/APPanel").gameObject.SetActive(false);
            transform.Find("ModePage/StationPanel").gameObject.SetActive(true);
            isInAPPanel = false;
            isInStationPanel = true;
            // The panel flags are set first so that this refresh actually updates the station UI.
            OnWiffSSIDChange(WiFiName);
            // When the last reported link mode is the zero value, the not-connected texts override
            // whatever the SSID refresh showed.
            if (WifiLinkMode == 0)
            {
                SetStationPanelUI(false);
            }
            switch (BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Connection.NetworkInterfaceType)
            {
                // An unknown interface is treated as wireless. The toggle handler also stores
                // Wireless, so the check below then refreshes the SSID.
                case BRIRERELNetworkInterfaceType.Unknown:
                case BRIRERELNetworkInterfaceType.Wireless:
                    transform.Find("ModePage/StationPanel/Step1/IntroText/TapToggle").GetComponent<TapToggle>().SetType(0);
                    OnWireLessOrWireTapTpggle1(true);
                    break;
                case BRIRERELNetworkInterfaceType.Ethernet:
                    transform.Find("ModePage/StationPanel/Step1/IntroText/TapToggle").GetComponent<TapToggle>().SetType(1);
                    OnWireLessOrWireTapTpggle2(true);
                    break;
            }
            if (BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Connection.NetworkInterfaceType != BRIRERELNetworkInterfaceType.Ethernet)
            {
                OnWiffSSIDChange(BRIRERELNetworkManager.DefaultManager().SSID);
            }
            Transform wirePanel = transform.Find("ModePage/StationPanel/Step1/IntroText/WirePanel");
            // Prefills the wired tab with the name and password saved by
            // OnGenerateQRCodeButtonClick.
            if (BRIRERELPlayerPrefs.HasKey(connect_latest_wifi_name_pc_key))
            {
                wirePanel.Find("WifiNameInputField").GetComponent<InputField>().text = BRIRERELPlayerPrefs.GetString(connect_latest_wifi_name_pc_key);
            }
            if (BRIRERELPlayerPrefs.HasKey(connect_latest_wifi_pwd_pc_key))
            {
                wirePanel.Find("PassInputField").GetComponent<InputField>().text = BRIRERELPlayerPrefs.GetString(connect_latest_wifi_pwd_pc_key);
            }
        }

        public void OnAPPanelBackButtonClick()
        {
            transform.Find("ModePage/APPanel").gameObject.SetActive(false);
            transform.Find("ModePage").gameObject.SetActive(false);
            transform.Find("SelectPage").gameObject.SetActive(true);
            isInAPPanel = false;
            isInStationPanel = false;
        }

        public void OnAPPanelGoConnectButtonClick()
        {
            OpenSettingView();
        }

        public void OnStationPanelBackButtonClick()
        {
            transform.Find("ModePage/StationPanel").gameObject.SetActive(false);
            transform.Find("ModePage").gameObject.SetActive(false);
            transform.Find("SelectPage").gameObject.SetActive(true);
            isInAPPanel = false;
            isInStationPanel = false;
            isNeedUpdateSavedPassword = false;
        }

        /// <summary>
        /// Both tab handlers ignore their argument and write the chosen interface type to the
        /// shared connection, which other parts of this view read.
        /// </summary>
        public void OnWireLessOrWireTapTpggle1(bool value)
        {
            transform.Find("ModePage/StationPanel/Step1/IntroText/WirelessWifiInfoText").gameObject.SetActive(true);
            transform.Find("ModePage/StationPanel/Step1/IntroText/WirePanel").gameObject.SetActive(false);
            QRCodeImage.gameObject.SetActive(false);
            WifiInfoText.gameObject.SetActive(true);
            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Connection.NetworkInterfaceType = BRIRERELNetworkInterfaceType.Wireless;
        }

        public void OnWireLessOrWireTapTpggle2(bool value)
        {
            transform.Find("ModePage/StationPanel/Step1/IntroText/WirelessWifiInfoText").gameObject.SetActive(false);
            transform.Find("ModePage/StationPanel/Step1/IntroText/WirePanel").gameObject.SetActive(true);
            QRCodeImage.gameObject.SetActive(false);
            WifiInfoText.gameObject.SetActive(false);
            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Connection.NetworkInterfaceType = BRIRERELNetworkInterfaceType.Ethernet;
        }

        public void OnChangeWifiButtonClick()
        {
            OpenSettingView();
        }

        public void OnPasswordInputFieldEndEdit(string password)
        {
            // Builds the QR code from the current SSID and the typed password. Because
            // UpdateQRCode sets isNeedUpdateSavedPassword, that password is stored for the SSID
            // once the robot reports station mode.
            QRCodeImage.gameObject.SetActive(true);
            string qrMessage = new BRIRERELNetworkQRMessage(BRIRERELNetworkManager.DefaultManager().SSID, password, "").GetQRMessage();
            UpdateQRCode(qrMessage);
        }

        public void OnReInputPwdButtonClick()
        {
            QRCodeImage.gameObject.SetActive(false);
            // Hides the QR code and stops the pending save, so a mistyped password is not stored.
            isNeedUpdateSavedPassword = false;
        }

        public void OnQRCodeImageClick()
        {
            transform.Find("ModePage/StationPanel/QRImagePanel").gameObject.SetActive(true);
        }

        private void SetStationPanelUI(bool isConnectWifi)
        {
            if (isConnectWifi)
            {
                string wifiName = WiFiName;
                // Long names are cut to 25 characters plus "...". For example, a 30-character SSID
                // shows its first 25 characters.
                if (WiFiName.Length > 25)
                {
                    wifiName = WiFiName.Substring(0, 25) + "...";
                }
                WifiInfoText.text = Languages.GetTextByKey("setting_connectguide_routerguide_connected_desc").Replace("XXX", wifiName);
                ChangeButton.text = Languages.GetTextByKey("setting_connectguide_routerguide_switch_btn");
                QRCodeImage.gameObject.SetActive(true);
                return;
            }
            WifiInfoText.text = Languages.GetTextByKey("setting_connectguide_routerguide_notconnected_desc");
            ChangeButton.text = Languages.GetTextByKey("setting_connectguide_routerguide_goconnected_btn");
            // In the not-connected state the password field, the QR code and the enlarged QR panel
            // are all hidden.
            PasswordInputField.gameObject.SetActive(false);
            QRCodeImage.gameObject.SetActive(false);
            transform.Find("ModePage/StationPanel/QRImagePanel").gameObject.SetActive(false);
        }

        private IEnumerator IUpdateEthernetConnectivityStatus()
        {
            Transform wirePanel = transform.Find("ModePage/StationPanel/Step1/IntroText/WirePanel");
            Text statusText = wirePanel.Find("WireConnectStatus/name").GetComponent<Text>();
            GameObject connectedImage = wirePanel.Find("WireConnectStatus/Connected").gameObject;
            GameObject titleText = wirePanel.Find("Text2").gameObject;
            GameObject NameInput = wirePanel.Find("WifiNameInputField").gameObject;
            GameObject Pwdinput = wirePanel.Find("PassInputField").gameObject;
            GameObject OkButton = wirePanel.Find("OkButton").gameObject;
            // Every 0.5 s the wired tab's status is reset to connected and all of its inputs are
            // shown again, until the coroutine stops.
            while (true)
            {
                statusText.text = Languages.GetTextByKey("setting_connectguide_routerguide1_pc_wired_status_connected");
                connectedImage.SetActive(true);
                titleText.SetActive(true);
                NameInput.SetActive(true);
                Pwdinput.SetActive(true);
                OkButton.SetActive(true);
                yield return new WaitForSeconds(0.5f);
            }
        }

        public void OnGenerateQRCodeButtonClick()
        {
            Transform wirePanel = transform.Find("ModePage/StationPanel/Step1/IntroText/WirePanel");
            string wifiName = wirePanel.Find("WifiNameInputField").GetComponent<InputField>().text;
            string password = wirePanel.Find("PassInputField").GetComponent<InputField>().text;
            // An empty network name only shows a prompt, and nothing is stored. An empty password
            // is accepted and saved.
            if (string.IsNullOrEmpty(wifiName))
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("setting_connect_ap_set_wifi_name_tips"), null, "", "");
                return;
            }
            // CurSelctSSid must be set before ShowQRCodePanel, which reads it for the caption.
            CurSelctSSid = wifiName;
            BRIRERELPlayerPrefs.SetString(connect_latest_wifi_name_pc_key, wifiName);
            BRIRERELPlayerPrefs.SetString(connect_latest_wifi_pwd_pc_key, password);
            // The typed name is also handed to the shared connection as the wired SSID.
            BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Connection.WireSSID = wifiName;
            string qrMessage = new BRIRERELNetworkQRMessage(wifiName, password, "").GetQRMessage();
            Debuger.Log(TAG, "************wifiname:" + wifiName);
            ShowQRCodePanel(qrMessage);
        }

        private void OnRobotConnect(params object[] args)
        {
            // args[0] must be a bool.
            bool isConnect = (bool)args[0];
            IsConnect = isConnect;
            Debuger.Log(TAG, "ViewRMConnectionMobileNew: OnRobotConnect:" + IsConnect);
        }

        private void OnWiffSSIDChange(string wifi)
        {
            // WiFiName is always stored, even outside the station panel, so OnStationModeCellClick
            // can replay it later.
            WiFiName = wifi;
            if (isInStationPanel)
            {
                // Any enlarged QR view is closed because it may show the previous network.
                transform.Find("ModePage/StationPanel/QRImagePanel").gameObject.SetActive(false);
                if (string.IsNullOrEmpty(WiFiName))
                {
                    SetStationPanelUI(false);
                    isNeedUpdateSavedPassword = false;
                    return;
                }
                SetStationPanelUI(true);
                // With no saved password the user must type one, and OnPasswordInputFieldEndEdit
                // then builds the QR code. Otherwise the saved password fills the field and the QR
                // code is shown at once.
                if (GetWiffPassword(WiFiName) == null)
                {
                    QRCodeImage.gameObject.SetActive(false);
                    PasswordInputField.gameObject.SetActive(true);
                    PasswordInputField.text = "";
                    return;
                }
                QRCodeImage.gameObject.SetActive(true);
                string password = GetWiffPassword(WiFiName);
                PasswordInputField.text = password;
                string qrMessage = new BRIRERELNetworkQRMessage(wifi, password, "").GetQRMessage();
                CurSelctSSid = WiFiName;
                ShowQRCodePanel(qrMessage);
            }
        }

        private void OnWiFiLinkMode(params object[] args)
        {
            LinkMode linkMode = (LinkMode)args[0];
            // The password is saved under the current SSID only when the robot is connected, a QR
            // code was produced, the robot reports station mode, the station panel is open and the
            // interface is not Ethernet.
            if (IsConnect && isNeedUpdateSavedPassword && linkMode == LinkMode.Station && isInStationPanel
                && BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Connection.NetworkInterfaceType != BRIRERELNetworkInterfaceType.Ethernet)
            {
                BRIRERELPlayerPrefs.SetString(connect_prefix_wifi_pwd + WiFiName, PasswordInputField.text);
                Debuger.Log(TAG, "ViewRMConnectionPCNew: SavePwd.Count:" + PasswordInputField.text.Length + ",SSID:" + WiFiName);
            }
            // The first non-None mode only sets isInit. The next non-None mode closes the view
            // once and returns before WifiLinkMode is updated. A None mode never counts toward
            // this.
            if (linkMode != LinkMode.None)
            {
                if (isInit)
                {
                    if (!isClose)
                    {
                        isClose = true;
                        OnCloseButtonClick();
                        return;
                    }
                }
                else
                {
                    isInit = true;
                }
            }
            WifiLinkMode = linkMode;
            Debuger.Log(TAG, "ViewRMConnectionMobileNew: OnWiFiLinkMode:" + WifiLinkMode);
        }

        /// <summary>
        /// Returns null when nothing is stored for the name, which OnWiffSSIDChange uses to tell
        /// "no saved password" from a stored value.
        /// </summary>
        private string GetWiffPassword(string wifiName)
        {
            string key = connect_prefix_wifi_pwd + wifiName;
            if (BRIRERELPlayerPrefs.HasKey(key))
            {
                return BRIRERELPlayerPrefs.GetString(key);
            }
            return null;
        }

        private void OpenSettingView()
        {
            BRIRERELControllerManager.Instance().GetNativeController().OpenSettingsView(BRIRERELOpenAppSettingPage.Wifi);
        }

        private void ShowQRCodePanel(string msg)
        {
            // CurSelctSSid must not be null here; both callers set it first.
            string ssid = CurSelctSSid;
            if (ssid.Length > 25)
            {
                ssid = ssid.Substring(0, 25) + "...";
            }
            WifiInfoText.text = Languages.GetTextByKey("setting_connectguide_routerguide_connected_desc").Replace("XXX", ssid);
            UpdateQRCode(msg);
            QRCodeImage.gameObject.SetActive(true);
        }

        private void UpdateQRCode(string message)
        {
            // The flag is set before the early returns, so a skipped render still marks the
            // password for saving.
            isNeedUpdateSavedPassword = true;
            Debuger.Log(TAG, "UpdateQRCode");
            if (QRCodeImage == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(message))
            {
                Debuger.Error(TAG, "UpdateQRCode message is empty");
                return;
            }
            Rect rect = QRCodeImage.rectTransform.rect;
            // The casts truncate the rect size. For example, a 200.7 by 200.7 rect gives a 200 by
            // 200 code and texture.
            int width = (int)rect.width;
            int height = (int)rect.height;
            BitMatrix bitMatrix = new MultiFormatWriter().encode(message, BarcodeFormat.QR_CODE, width, height);
            Color32[] pixels = new Color32[width * height];
            Color32 white = new Color32(255, 255, 255, 255);
            Color32 black = new Color32(0, 0, 0, 255);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (bitMatrix[x, y])
                        pixels[y * width + x] = black;
                    else
                        pixels[y * width + x] = white;
                }
            }
            Texture2D texture = new Texture2D(width, height);
            texture.SetPixels32(pixels);
            texture.Apply();
            // The same sprite is shared with the enlarged QR panel's image, so both always show
            // the same code.
            QRCodeImage.sprite = Sprite.Create(texture, new Rect(0f, 0f, width, height), new Vector2(0f, 0f));
            transform.Find("ModePage/StationPanel/QRImagePanel/QRCodeImage").GetComponent<Image>().sprite = QRCodeImage.sprite;
            if (message.Equals(FakeWiFiInfoText))
            {
                // Both images need a CanvasGroup for their alpha to be set.
                QRCodeImage.GetComponent<CanvasGroup>().alpha = 0.1f;
                transform.Find("ModePage/StationPanel/QRImagePanel/QRCodeImage").GetComponent<CanvasGroup>().alpha = 0.1f;
                return;
            }
            QRCodeImage.GetComponent<CanvasGroup>().alpha = 1f;
            transform.Find("ModePage/StationPanel/QRImagePanel/QRCodeImage").GetComponent<CanvasGroup>().alpha = 1f;
        }
    }
}

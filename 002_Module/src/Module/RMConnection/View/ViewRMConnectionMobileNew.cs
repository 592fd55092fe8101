/*
 * Mobile connection guide with a selection page and a mode page that holds an AP panel and a
 * Station panel. The Station panel shows the phone's current Wi-Fi name and turns it, plus a
 * password, into a QR code. The password is remembered per SSID in player prefs once the robot
 * reports Station link mode while connected. SSID changes from the network manager and link-mode
 * events from the controller drive the panel, and the second non-None link mode closes the view.
 * If location permission is denied, the user is led to app settings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using COMMON;
using BRIREREL;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service;
using Base.CONTROL;
using ZXing;
using ZXing.Common;

using UI;

using static COMMON.EventMachine;

namespace Module.RMConnection.View
{
    public class ViewRMConnectionMobileNew : UIView
    {
        static string TAG = "RMConnection";
        IControl mControl;

        bool IsConnect = false;

        string WiFiName;
        LinkMode WifiLinkMode = LinkMode.None;

        Text WifiInfoText;
        Text ChangeButton;
        InputField PasswordInputField;

        private string InvalidPassword = "(null)";
        /// <summary>
        /// Prefix for saved-password keys. The full key is this prefix followed by the SSID.
        /// </summary>
        private const string connect_prefix_wifi_pwd = "connect_prefix_wifi_pwd";
        private Image QRCodeImage;
        /// <summary>
        /// When the QR message equals this text, both QR images are drawn at 10% opacity.
        /// </summary>
        private static string FakeWiFiInfoText = "BRIREREL.Robomaster";

        void Awake()
        {
            // The view always opens on the selection page.
            transform.Find("SelectPage").gameObject.SetActive(true);
            transform.Find("ModePage").gameObject.SetActive(false);

            WifiInfoText = transform.Find("ModePage/StationPanel/Step1/IntroText/WifiInfoText").GetComponent<Text>();
            ChangeButton = transform.Find("ModePage/StationPanel/Step1/IntroText/WifiInfoText/ChangeButton").GetComponent<Text>();
            PasswordInputField = transform.Find("ModePage/StationPanel/Step1/IntroText/WifiInfoText/PasswordInputField").GetComponent<InputField>();
            QRCodeImage = transform.Find("ModePage/StationPanel/Step1/IntroText/WifiInfoText/QRCodeImage").GetComponent<Image>();

            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);

            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            // The initial state is read directly, since the listener only reports later changes.
            IsConnect = mControl.IsConnect();

            BRIRERELNetworkManager.DefaultManager().OnSSIDChanged += OnWiffSSIDChange;
            // Applies the current SSID immediately. No panel is open yet, so this only records the
            // name.
            OnWiffSSIDChange(BRIRERELNetworkManager.DefaultManager().SSID);
            mControl.AddListener(BRIRERELKeys.BRIRERELWiFiLinkMode, OnWiFiLinkMode, this);

            // 密码输入框监听
            PasswordInputField.onEndEdit.AddListener(OnPasswordInputFieldEndEdit);
        }

        void OnDestroy()
        {
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELWiFiLinkMode, OnWiFiLinkMode, this);
            BRIRERELNetworkManager.DefaultManager().OnSSIDChanged -= OnWiffSSIDChange;
            // Releases the native callback that Start subscribed.
            BRIRERELControllerManager.Instance().GetNativeController().OnRequestLocationPermissionCallback -= OnRequestLocationPermissionCallback;
        }

        void Start()
        {
            BRIRERELControllerManager.Instance().GetNativeController().OnRequestLocationPermissionCallback += OnRequestLocationPermissionCallback;
        }

        /// <summary>
        /// Reference time for the one-second check in the permission callback.
        /// </summary>
        float mAndroidRequestPermissionTime;

        bool isInAPPanel = false;
        bool isInStationPanel = false;

        /// <summary>
        /// Set by the first non-None link mode. It tells the initial mode report apart from a later
        /// change.
        /// </summary>
        bool isInit = false;
        
        /// <summary>
        /// Guards the close request so it is sent at most once.
        /// </summary>
        bool isClose = false;

        /// <summary>
        /// Becomes true once a QR code is built, so the typed password can be saved when the robot
        /// switches to Station mode. It is cleared on leaving the panel, re-entering the password,
        /// or losing Wi-Fi.
        /// </summary>
        bool isNeedUpdateSavedPassword = false;


        void OnRequestLocationPermissionCallback(bool allow)
        {
            Debuger.Log(TAG, "OnRequestLocationPermissionCallback:" + allow);
            if (!allow)
            {
                // A denial more than one second after mAndroidRequestPermissionTime shows a prompt
                // whose confirm button opens app settings. A faster denial opens the settings
                // directly.
                if (Time.realtimeSinceStartup - mAndroidRequestPermissionTime > 1)
                {
                    InfoShow.ShowSelectPrompt(Languages.GetTextByKey("location_permission_title"), () => {
                        BRIRERELControllerManager.Instance().GetNativeController().OpenSettingsView(BRIRERELOpenAppSettingPage.AppDetailSetting);
                    }, () => { }, Languages.GetTextByKey("common_popup_normal"), Languages.GetTextByKey("record_audio_permission_cancel_button"), Languages.GetTextByKey("record_audio_permission_set_button"));
                }
                else
                {
                    BRIRERELControllerManager.Instance().GetNativeController().OpenSettingsView(BRIRERELOpenAppSettingPage.AppDetailSetting);
                }
            }
        }

        public void OnCloseButtonClick()
        {
            SendEvent(COMMON.CommonEventID.Event_UIView_Close, ModuleType.MT_RMConnection);
        }

        //热点模式点击
        public void OnAPModeCellClick()
        {
            // Only the AP panel is shown. The flags tell the SSID and link-mode handlers which
            // panel is visible.
            transform.Find("SelectPage").gameObject.SetActive(false);
            transform.Find("ModePage").gameObject.SetActive(true);
            transform.Find("ModePage/APPanel").gameObject.SetActive(true);
            transform.Find("ModePage/StationPanel").gameObject.SetActive(false);

            isInAPPanel = true;
            isInStationPanel = false;
        }

        //station模式点击
        public void OnStationModeCellClick() 
        {
        }

        void OpenStationModePanel()
        {
            transform.Find("SelectPage").gameObject.SetActive(false);
            transform.Find("ModePage").gameObject.SetActive(true);
            transform.Find("ModePage/APPanel").gameObject.SetActive(false);
            transform.Find("ModePage/StationPanel").gameObject.SetActive(true);

            isInAPPanel = false;
            isInStationPanel = true;

            // Re-runs the SSID handler with the stored name, so the Station panel reflects the
            // current network and any saved password.
            OnWiffSSIDChange(WiFiName);
            // In AP link mode the panel is forced to the not-connected state.
            if (WifiLinkMode == LinkMode.AP)
            {
                SetStationPanelUI(false);
            }
        }

        bool iOS13Adaptation()
        {
            return false;
        }

        //AP页面 返回
        public void OnAPPanelBackButtonClick()
        {
            transform.Find("ModePage/APPanel").gameObject.SetActive(false);
            transform.Find("ModePage").gameObject.SetActive(false);
            transform.Find("SelectPage").gameObject.SetActive(true);

            isInAPPanel = false;
            isInStationPanel = false;
        }

        // AP 跳转wifi设置页面
        public void OnAPPanelGoConnectButtonClick()
        {
            OpenSettingView();
        }

        //Station 页面返回
        public void OnStationPanelBackButtonClick()
        {
            transform.Find("ModePage/StationPanel").gameObject.SetActive(false);
            transform.Find("ModePage").gameObject.SetActive(false);
            transform.Find("SelectPage").gameObject.SetActive(true);

            isInAPPanel = false;
            isInStationPanel = false;
            // Leaving the panel discards any pending password save.
            isNeedUpdateSavedPassword = false;
        }

        //切换wifi按钮点击回调
        public void OnChangeWifiButtonClick()
        {
            OpenSettingView();
        }

        //密码输入结束回调
        public void OnPasswordInputFieldEndEdit(string password)
        {
            // Finishing an edit swaps the input field for the QR image and rebuilds the code from
            // the entered text.
            QRCodeImage.gameObject.SetActive(true);
            PasswordInputField.gameObject.SetActive(false);

            // Uses the network manager's live SSID rather than the cached WiFiName.
            String message = new BRIRERELNetworkQRMessage(BRIRERELNetworkManager.DefaultManager().SSID, password, "").GetQRMessage();
            UpdateQRCode(message);
        }

        public void OnReInputPwdButtonClick()
        {
            QRCodeImage.gameObject.SetActive(false);
            PasswordInputField.gameObject.SetActive(true);
            // Re-entering a password cancels saving the previous one until a new QR code is built.
            isNeedUpdateSavedPassword = false;
        }

        public void OnQRCodeImageClick()
        {
            transform.Find("ModePage/StationPanel/QRImagePanel").gameObject.SetActive(true);
        }

        void SetStationPanelUI(bool isConnectWifi)
        {
            if (isConnectWifi)
            {
                var wifiName = WiFiName;
                // Long names are cut: a 30-character SSID shows its first 25 characters followed
                // by "...". WiFiName must be non-null on this path.
                if (WiFiName.Length > 25)
                {
                    wifiName = WiFiName.Substring(0, 25) + "...";
                }
                // The localized description contains the placeholder "XXX", which is replaced by
                // the shortened name.
                WifiInfoText.text = Languages.GetTextByKey("setting_connectguide_routerguide_connected_desc").Replace("XXX", wifiName);
                ChangeButton.text = Languages.GetTextByKey("setting_connectguide_routerguide_switch_btn");

                PasswordInputField.gameObject.SetActive(false);
                QRCodeImage.gameObject.SetActive(true);
            }
            else
            {
                // 未连接到wifi
                WifiInfoText.text = Languages.GetTextByKey("setting_connectguide_routerguide_notconnected_desc");
                ChangeButton.text = Languages.GetTextByKey("setting_connectguide_routerguide_goconnected_btn");

                PasswordInputField.gameObject.SetActive(false);
                QRCodeImage.gameObject.SetActive(false);
                // The enlarged QR panel is closed as well, since no QR code applies without a
                // network.
                transform.Find("ModePage/StationPanel/QRImagePanel").gameObject.SetActive(false);
            }
        }

        //连接状态监听
        void OnRobotConnect(params object[] args)
        {
            bool isconnect = (bool)args[0];
            IsConnect = isconnect;
            Debuger.Log(TAG, "ViewRMConnectionMobileNew: OnRobotConnect:" + IsConnect);
        }

        //Wifi名监听
        void OnWiffSSIDChange(string wifi)
        {
            WiFiName = wifi;
            Debuger.Log(TAG, "ViewRMConnectionMobileNew: OnWiffSSIDChange:" + WiFiName);
            // Outside the Station panel, only the name is recorded.
            if (isInStationPanel)
            {
                // Any SSID change closes the enlarged QR panel.
                transform.Find("ModePage/StationPanel/QRImagePanel").gameObject.SetActive(false);
                if (string.IsNullOrEmpty(WiFiName))
                {
                    SetStationPanelUI(false);
                    isNeedUpdateSavedPassword = false;
                }
                else
                {
                    SetStationPanelUI(true);
                    // With a saved password, the input is hidden, refilled and the QR code
                    // rebuilt. Otherwise an empty input is shown for entry.
                    if (GetWiffPassword(WiFiName) != null)
                    {
                        QRCodeImage.gameObject.SetActive(true);
                        PasswordInputField.gameObject.SetActive(false);
                        var password = GetWiffPassword(WiFiName);
                        PasswordInputField.text = password;
                        String message = new BRIRERELNetworkQRMessage(WiFiName, password, "").GetQRMessage();
                        UpdateQRCode(message);

                    }
                    else
                    {
                        QRCodeImage.gameObject.SetActive(false);
                        PasswordInputField.gameObject.SetActive(true);
                        PasswordInputField.text = "";
                    }
                }
            }
        }

        void OnWiFiLinkMode(params object[] args) 
        {
            LinkMode mode = (LinkMode)args[0];
            // The password is saved only when the robot is connected, a QR code has been built
            // since the last reset, the new mode is Station and the Station panel is open. This
            // runs before the close logic, so the password is kept even on the event that closes
            // the view.
            if (IsConnect && isNeedUpdateSavedPassword && mode == LinkMode.Station && isInStationPanel) {
                // 更新已保存的wifi密码
                BRIRERELPlayerPrefs.SetString(connect_prefix_wifi_pwd + this.WiFiName, this.PasswordInputField.text);
                Debuger.Log(TAG, "ViewRMConnectionMobileNew: SavePwd");
            }

            // Example: a first report of AP sets isInit and updates the panel. A later Station
            // report sets isClose, sends the close event and returns without storing the mode.
            // None reports never count toward this.
            if (mode != LinkMode.None)
            {
                if (isInit == false)
                {
                    isInit = true;
                }
                else
                {
                    if (!isClose)
                    {
                        isClose = true;
                        OnCloseButtonClick();
                        return;
                    }
                }
            }

            WifiLinkMode = mode;
            Debuger.Log(TAG, "ViewRMConnectionMobileNew: OnWiFiLinkMode:" + WifiLinkMode);
            if (WifiLinkMode == LinkMode.AP)
            {
                SetStationPanelUI(false);
            }
        }

        //获取wifi密码
        string GetWiffPassword(string wifiName)
        {
            string key = connect_prefix_wifi_pwd + wifiName;
            if (BRIRERELPlayerPrefs.HasKey(key))
            {
                return BRIRERELPlayerPrefs.GetString(key);
            }
            return null;
        }

        void OpenSettingView()
        {
            BRIRERELControllerManager.Instance().GetNativeController().OpenSettingsView(BRIRERELOpenAppSettingPage.Wifi);
        }

        /// <summary>
        /// 根据信息生成二维码
        /// </summary>
        /// <param name="message"></param>
        void UpdateQRCode(string message)
        {
            // Set before the early returns, so even a build that stops early marks the password
            // for saving.
            isNeedUpdateSavedPassword = true;

            Debuger.Log(TAG, "UpdateQRCode");

            if (QRCodeImage == null) {
                return;
            }

            if (String.IsNullOrEmpty(message))
            {
                Debuger.Error(TAG, "UpdateQRCode message is empty");
                return;
            }
            // The code is generated at the image's on-screen size, truncated to whole pixels.
            Rect rect = QRCodeImage.rectTransform.rect;
            int width = (int)rect.width;
            int height = (int)rect.height;

            BitMatrix bitMatrix = new MultiFormatWriter().encode(message, BarcodeFormat.QR_CODE, width, height);
            Color32[] color32 = new Color32[width * height];
            Color32 whiteColor = new Color32(0xff, 0xff, 0xff, 0xff);
            Color32 blackColor = new Color32(0x00, 0x00, 0x00, 0xff);
            
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Set bits become black pixels and clear bits white, stored row by row. With a
                    // width of 200, pixel (3, 2) lands at index 403.
                    if (bitMatrix[x, y])
                    {
                        color32[y * width + x] = blackColor;
                    }
                    else
                    {
                        color32[y * width + x] = whiteColor;
                    }
                }
            }

            Texture2D texture2D = new Texture2D(width, height);
            texture2D.SetPixels32(color32);
            // Apply uploads the pixel array to the GPU. Without it, the new pixels would not
            // appear in the sprite.
            texture2D.Apply();

            // The same sprite is shared with the enlarged image in the QR panel.
            QRCodeImage.sprite = Sprite.Create(texture2D, new Rect(0, 0, width, height), new Vector2(0, 0));
            transform.Find("ModePage/StationPanel/QRImagePanel/QRCodeImage").GetComponent<Image>().sprite = QRCodeImage.sprite;

            // Both images get the same opacity, so the small and the enlarged codes always match.
            if (message.Equals(FakeWiFiInfoText))
            {
                QRCodeImage.GetComponent<CanvasGroup>().alpha = 0.1f;
                transform.Find("ModePage/StationPanel/QRImagePanel/QRCodeImage").GetComponent<CanvasGroup>().alpha = 0.1f;
            }
            else
            {
                QRCodeImage.GetComponent<CanvasGroup>().alpha = 1f;
                transform.Find("ModePage/StationPanel/QRImagePanel/QRCodeImage").GetComponent<CanvasGroup>().alpha = 1f;
            }
        }
    }
}

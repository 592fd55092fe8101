/*
 * Shows a robot status badge: a connected or disconnected panel, the robot's battery, whether a
 * gamepad is present and its battery, and a Wi-Fi signal icon for AP or Station mode. Awake picks
 * the simulated or real controller, caches the child UI, and subscribes handlers to controller
 * keys. OnDestroy removes the same subscriptions and the language hook. Connection and Wi-Fi mode
 * events can arrive in either order. The last mode is therefore kept in mWiFiMode and is only
 * applied to the panels once the robot is connected. Clicking the badge asks for the RMConnection
 * module view to open.
 */
using UnityEngine;
using COMMON;
using Base.CONTROL;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using BRIREREL;

using UnityEngine.UI;
using static COMMON.EventMachine;

namespace Module.RMConnection.View
{
    public class RobotInfo : MonoBehaviour 
    {
        IControl mControl;
        Image mRMConnectBackground;
        GameObject mRMConnected;
        GameObject mRMDisconnected;
        Image mRobotBatteryImage;
        Text mRobotBatteryText;
        
        GameObject mGamePad;
        Image mGamePadBatteryImage;

        Image mAPSignalImage;
        Image mStationSignalImage;

        bool IsRobotConnect = false;
        bool IsGamePadConnect = false;

        /// <summary>
        /// Last Wi-Fi link mode reported by the controller. It is reset to None on disconnect, so
        /// an old mode is not shown after reconnecting until a new mode event arrives.
        /// </summary>
        RMWifiMode mWiFiMode = RMWifiMode.None;

        /// <summary>
        /// Normal colour (opaque white), used for battery levels of 20% and above.
        /// </summary>
        Color batteryColor3 = new Color(1f, 1f, 1f, 1f);
        /// <summary>
        /// Warning colour for low battery. It is applied to both the robot and the gamepad
        /// indicators.
        /// </summary>
        Color batteryColor1 = new Color(0.90588236f, 0.003921569f, 0.007843138f, 1f);

        void Awake()
        {
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);

            mRMConnected = transform.Find("Connecting").gameObject;
            mRMDisconnected = transform.Find("Disconnected").gameObject;

            mRobotBatteryImage = transform.Find("Connecting/Battery/BatteryBg/BatteryImage").GetComponent<Image>();
            mRobotBatteryText = transform.Find("Connecting/Battery/Text").GetComponent<Text>();
            
            mGamePad = transform.Find("Connecting/GamePad").gameObject;
            mGamePadBatteryImage = transform.Find("Connecting/GamePad/BatteryBg/BatteryImage").GetComponent<Image>();

            mAPSignalImage = transform.Find("Connecting/Signal/APSignal").GetComponent<Image>();
            mStationSignalImage = transform.Find("Connecting/Signal/StationSignal").GetComponent<Image>();

            // Seeds the battery display with 0 before any controller event. The text reads "0%"
            // with low-battery styling until a real percentage arrives.
            OnBatteryPowerPercentChange(0);

            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnIsConnectChange, this);
            // The current connection state is applied at once, because the listener only fires on
            // later changes.
            OnIsConnectChange(mControl.IsConnect());
            
            mControl.AddListener(BRIRERELKeys.BRIRERELAirLinkSignalQuality, OnSignalQualityChange, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELWiFiLinkMode, OnWiFiModeChange, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, OnBatteryPowerPercentChange, this);
            
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, OnGamePadConnect, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryPercent, OnGamePadBattery, this);

            GetComponent<Button>().onClick.AddListener(OnConnectionInfoButtonClick);
            // A language switch can change text widths, so both panel layouts are rebuilt on every
            // switch.
            Languages.mListener += UpdateLayout;
        }

        void OnDestroy()
        {
            // Each removal mirrors a registration in Awake, using the same key, handler and owner.
            // A handler left registered would still be called after this component is destroyed.
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnIsConnectChange, this);

            mControl.RemoveListener(BRIRERELKeys.BRIRERELAirLinkSignalQuality, OnSignalQualityChange, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELWiFiLinkMode, OnWiFiModeChange, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, OnBatteryPowerPercentChange, this);

            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, OnGamePadConnect, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryPercent, OnGamePadBattery, this);

            Languages.mListener -= UpdateLayout;
        }

        #region listener
        //连接状态监听
        void OnIsConnectChange(params object[] args)
        {
            // The first argument must box a bool. Unboxing any other type throws
            // InvalidCastException.
            bool isconnect = (bool)args[0]; 
            // Unity's == treats destroyed objects as null. Events that reach a component whose UI
            // is already gone return here.
            if (mRMConnected == null)
            {
                return;
            }
            Debuger.Log("log_ver1.0", "robotinfo-----> Update isConnect:" + isconnect.ToString());
            if (!isconnect)
            {
                mRMConnected.SetActive(false);
                mRMDisconnected.SetActive(true);
                mWiFiMode = RMWifiMode.None;
                // On disconnect the battery readout is reset to 100. That shows a full white bar
                // and turns the low-battery Animator off.
                UpdateBattery(100);
            }
            else
            {
                // The connected panel is only shown through UpdateWifiModeUI. While the mode is
                // still None, the badge keeps its current panel until OnWiFiModeChange supplies a
                // mode.
                if (mWiFiMode != RMWifiMode.None)
                {
                    UpdateWifiModeUI(mWiFiMode);
                }
            }
            IsRobotConnect = isconnect;
            // Connection changes switch which panel is visible, so the layouts are rebuilt right
            // away.
            UpdateLayout();
        }

        //遥控器连接状态监听
        void OnGamePadConnect(params object[] args)
        {
            if (mRMConnected == null)
            {
                return;
            }
            // The gamepad node's visibility follows the connection flag directly.
            bool isconnect = (bool)args[0];
            Debuger.Log("log_ver1.0", "robotinfo-----> OnGamePadConnect:" + isconnect.ToString());
            if (isconnect)
            {
                mGamePad.SetActive(true);
            }
            else
            {
                mGamePad.SetActive(false);
            }
            IsGamePadConnect = isconnect;
        }

        //遥控器电量监听
        void OnGamePadBattery(params object[] args)
        {
            if (mRMConnected == null)
            {
                return;
            }
            // The value must box a long here. The robot battery handler, by contrast, unboxes an
            // int.
            long useValue = (long)args[0];
            Debuger.Log("log_ver1.0", "robotinfo-----> OnGamePadBattery:" + useValue);
            // Example: 65 gives a fill of 0.65 in white, 8 gives the fixed minimum fill of 0.2 in
            // the warning colour, and 0 or below draws a full white bar.
            if (useValue >= 20)
            {
                mGamePadBatteryImage.fillAmount = useValue / 100f;
                mGamePadBatteryImage.color = batteryColor3;
            }
            else if (useValue > 0)
            {
                mGamePadBatteryImage.fillAmount = 0.2f;
                mGamePadBatteryImage.color = batteryColor1;
            }
            else
            {
                mGamePadBatteryImage.fillAmount = 1f;
                mGamePadBatteryImage.color = batteryColor3;
            }      
        }

        //WiFi信号监听
        void OnSignalQualityChange(params object[] args)
        {
            // The value arrives as a boxed int. How it maps to a level depends on the currently
            // stored Wi-Fi mode.
            UpdateSignalQuality((int)args[0]);
        }

        //robot电量监听
        void OnBatteryPowerPercentChange(params object[] args)
        {
            // Unboxes an int, so the controller must report this key as a boxed int.
            UpdateBattery((int)args[0]);
        }

        //WiFi模式监听
        void OnWiFiModeChange(params object[] args)
        {
            if (mRMConnected == null)
            {
                return;
            }
            RMWifiMode mode = (RMWifiMode)args[0];
            Debuger.Log("log_ver1.0", "robotinfo-----> Update Wifimode:" + mode);
            // The mode is stored before the connection check, so a later connect event can still
            // apply it.
            mWiFiMode = mode;
            // The mode may arrive before the connection event. In that case the panels stay
            // unchanged until OnIsConnectChange picks up the stored mode.
            if (!IsRobotConnect) 
            {
                Debuger.Log("log_ver1.0", "robotinfo-----> wifimode:" + mode + "  isConnect:" + IsRobotConnect + ",顺序无法保证");
                return;
            }
            UpdateWifiModeUI(mode);
        }
        #endregion

        #region update UI
        //设置信号显示
        void UpdateSignalQuality(int quality)
        {
            // In Station mode the raw quality maps to levels 0–3 and the station icon is shown. In
            // AP mode it maps to levels 0–4 and the AP icon is shown. With mode None nothing
            // changes. The sprite is loaded from Resources by a path ending in the level number.
            if (mWiFiMode == RMWifiMode.Station)
            {
                int level = GetWiFiSignalQualityLevelStation(quality);
                mAPSignalImage.gameObject.SetActive(false);
                mStationSignalImage.gameObject.SetActive(true);
                Sprite sprite = Resources.Load<Sprite>(string.Format("UIs/Common/Status/newUI/ic-topbar-statebar-wifi-level{0}", level));
                mStationSignalImage.sprite = sprite;
            }
            else if (mWiFiMode == RMWifiMode.AP)
            {
                int level = GetWiFiSignalQualityLevelAP(quality);
                mAPSignalImage.gameObject.SetActive(true);
                mStationSignalImage.gameObject.SetActive(false);
                Sprite sprite = Resources.Load<Sprite>(string.Format("UIs/Common/Status/newUI/ic-topbar-statebar-phone-level{0}", level));
                mAPSignalImage.sprite = sprite;
            }
        }

        /// <summary>
        /// Example: 15 gives 0, 25 gives 1, 35 gives 2, and 40 or more gives 3.
        /// </summary>
        int GetWiFiSignalQualityLevelStation(int value)
        {
            if (value < 20)
            {
                return 0;
            }
            else if (value < 30)
            {
                return 1;
            }
            else if (value < 40)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        /// <summary>
        /// Example: -5 gives 0, -1 or 10 gives 1, 25 gives 2, 35 gives 3, and 40 or more gives 4.
        /// </summary>
        int GetWiFiSignalQualityLevelAP(int value)
        {
            if (value < -1)
            {
                return 0;
            }
            else if (value < 20)
            {
                return 1;
            }
            else if (value < 30)
            {
                return 2;
            }
            else if (value < 40)
            {
                return 3;
            }
            else
            {
                return 4;
            }
        }

        /// <summary>
        /// Below 20 is level 1, the only level that switches to the warning colour. 20–39 is level
        /// 2 and 40 upward is level 3.
        /// </summary>
        int GetBatteryLevel(int value)
        {
            if (value < 20)
            {
                return 1;
            }
            else if (value < 40)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        //更新robot电量
        void UpdateBattery(int value)
        {
            Debuger.Log("log_ver1.0", "robotinfo-----> Update Battery:" + value);
            mRobotBatteryText.text = value + "%";
            if (GetBatteryLevel(value) == 1)
            {
                mRobotBatteryImage.color = batteryColor1;
                mRobotBatteryText.color = batteryColor1;
            }
            else
            {
                mRobotBatteryImage.color = batteryColor3;
                mRobotBatteryText.color = batteryColor3;
            }
            // Example: 55 fills 55% of the bar in white and disables the Animator, while 12 fills
            // a fixed 20% in the warning colour and enables it. The Animator is optional and is
            // skipped if absent.
            if (value >= 20)
            {
                mRobotBatteryImage.fillAmount = value / 100f;
                Animator anim = GetComponent<Animator>();
                if (anim != null)
                {
                    anim.enabled = false;
                }
            }
            else
            {
                mRobotBatteryImage.fillAmount = 0.2f;
                Animator anim = GetComponent<Animator>();
                if (anim != null)
                {
                    anim.enabled = true;
                }
            }
        }

        /// <summary>
        /// Both known modes show the connected panel and pick the matching signal icon. None only
        /// logs and leaves the panels untouched.
        /// </summary>
        void UpdateWifiModeUI(RMWifiMode mode)
        {
            if (mode == RMWifiMode.AP)
            {
                mRMConnected.SetActive(true);
                mRMDisconnected.SetActive(false);
                mAPSignalImage.gameObject.SetActive(true);
                mStationSignalImage.gameObject.SetActive(false);
            }
            else if(mode == RMWifiMode.Station)
            {
                mRMConnected.SetActive(true);
                mRMDisconnected.SetActive(false);
                mAPSignalImage.gameObject.SetActive(false);
                mStationSignalImage.gameObject.SetActive(true);
            }
            else {
                Debuger.Log("log_ver1.0", "robotinfo update wifimode:" + mode);
            }
        }

        // 刷新Layout的方法
        private void UpdateLayout()
        {
            // ForceRebuildLayoutImmediate recalculates layout groups in this frame instead of
            // waiting for the next canvas update. Both the disconnected and the connected subtrees
            // are rebuilt, since either may be visible.
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(transform.Find("Disconnected/UnConnecting").GetComponent<RectTransform>());
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(transform.Find("Connecting").GetComponent<RectTransform>());
        }

        #endregion

        void OnConnectionInfoButtonClick()
        {
            // Opens the RMConnection module view through the global event bus.
            SendEvent(COMMON.CommonEventID.Event_UIView_Open, ModuleType.MT_RMConnection);
        }
    }
}

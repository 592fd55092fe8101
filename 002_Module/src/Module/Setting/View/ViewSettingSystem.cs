/*
 * Drives the system settings panel. It fills the controls from stored settings and from the robot,
 * sends the user's changes back to the robot or to SettingManager, and reports setting values and
 * usage to analytics. Awake picks an IControl, registers robot key listeners, EventMachine
 * handlers and a product-change handler, then runs the connection and product handlers once by
 * hand. Start then asks for the gamepad firmware version, whose reply arrives through a handler
 * that Awake registered. Robot callbacks cache the arm, SD card, recording, battery and low-power
 * state in fields, and the button handlers check those fields before acting. OnDestroy removes
 * every registration that Awake made.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using COMMON;
using System.Collections.Generic;
using Base.CONTROL;
using BRIREREL.Foundations;
using BRIREREL.Base.Service;
using BRIREREL;
using Module.FirmwareUpgrade;

namespace Module.Setting.View
{
    //UI--界面，保存注册的各个组件
    public class ViewSettingSystem : MonoBehaviour
    {
        /// <summary>
        /// Set once in Awake from ControllerFactory. Every robot listener, pull and command in this
        /// class goes through it.
        /// </summary>
        IControl mControl;
        /// <summary>
        /// Low-power timeout in seconds, 300 by default. OnLowPowerConsumption overwrites it with
        /// the robot's value, and OnSetPowerMode resends it whenever the switch is toggled, so the
        /// timeout is kept.
        /// </summary>
        int lowPowerTime = 300;
        /// <summary>
        /// Last battery percentage from the robot listener. It stays 0 until a value arrives, and
        /// the shutdown prompt then shows "0%" and the recharge wording.
        /// </summary>
        int mBatteryPercent = 0;
        /// <summary>
        /// Set by the arm connection listener. Uninstall and calibrate refuse to run while it is
        /// false.
        /// </summary>
        bool IsRoboticArmConnect = false;
        /// <summary>
        /// Firmware path from the last gamepad version event. OnUpgradeGamePad hands it to the
        /// upgrade service, so it is null until that event has arrived.
        /// </summary>
        string mGamePadeFirmwarePath;
        /// <summary>
        /// Both flags are filled by robot listeners and checked in OnSDCardFormat before a format
        /// is offered.
        /// </summary>
        bool isSDCardInsert = false;
        bool isRobotRecording = false;
        /// <summary>
        /// When true, the next OnSetPowerMode call clears it and returns without doing anything.
        /// </summary>
        bool isForceSetValue = false;
        /// <summary>
        /// Holds the speaker language as an enum value, not as a picker index;
        /// OnSpeakerLanguageType converts between the two. It is 1 until the robot reports a value
        /// or the user picks one.
        /// </summary>
        private int CurrentSystemSpeakerLanguageID = 1;
        #region MonoBehaviour函数

        /// <summary>
        /// 初始化
        /// </summary>
        void Awake()
        {
            // All later lookups in this class are relative to this content node, so renaming a
            // child path in the prefab breaks the matching Find with a null reference.
            Transform content = transform.Find("Viewport/Content");
            // Shows the application version string as it is.
            content.Find("AppVersionNode/Text").GetComponent<Text>().text = Application.version;

            //设置菜单--语言
            content.Find("LanguageNode/CurrentLan").GetComponent<Text>().text = Languages.GetTextByKey("setting_language_type_" + Languages.CurrentLanguageType.ToString());

            //GPS
            bool isOnGPS = SettingManager.GetValue<bool>("System", "GPS");
            // The GPS and robot-info values are kept in locals because they are also sent to
            // analytics below.
            content.Find("GPSNode/SwitchButton").GetComponent<Toggle>().isOn = isOnGPS;

            //机器人信息
            bool isOnBRIRERELRobotInfo = SettingManager.GetValue<bool>("System", "BRIRERELRobotInfo");
            content.Find("BRIRERELRobotInfoNode/SwitchButton").GetComponent<Toggle>().isOn = isOnBRIRERELRobotInfo;

            //Print LOG
            content.Find("PrintLogNode/SwitchButton").GetComponent<Toggle>().isOn = SettingManager.GetValue<bool>("System", "PrintLog");

            //会籍功能
            content.Find("ProductImproveNode/SwitchButton").GetComponent<Toggle>().isOn = SettingManager.GetValue<bool>("System", "ProductImprove");

            //功法跟踪功能
            content.Find("MasteryTrackerNode/SwitchButton").GetComponent<Toggle>().isOn = SettingManager.GetValue<bool>("System", "MasteryTracker");

            // Sends one analytics event for each of the language, GPS and robot-info values at
            // start. A new dictionary is built for each event rather than one being cleared and
            // reused.
            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("type", "system_language");
            datas.Add("value", ((int)Languages.CurrentLanguageType).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", datas);
            datas = new Dictionary<string, string>();
            datas.Add("type", "system_gps_info");
            datas.Add("value", (isOnGPS ? 1 : 0).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", datas);
            datas = new Dictionary<string, string>();
            datas.Add("type", "system_device_info");
            datas.Add("value", (isOnBRIRERELRobotInfo ? 1 : 0).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", datas);

            // Uses the simulated connection when GlobeValue.IsSimulator is set, otherwise the real
            // one.
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);

            //监听
            //监听连接
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobomasterConnection, this);
            // Each listener is registered with this component as owner, and OnDestroy removes the
            // same key, handler and owner. A key added here without a matching removal there would
            // keep calling into a destroyed object.
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterArmConnection, OnRoboticArmConnection, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemFirmwareVersion, OnFirmwareVersion, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELCameraSDCardRemaingSpaceInMB, OnGetCameraSDCardRemaingSpaceInMB, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELCameraSDCardIsFormatting, OnCameraSDCardIsFormatting, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELCameraSDCardIsInserted, OnIsSDCardInsert, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELCameraIsRecording, OnIsRobotRecording, this);
            //低功耗
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption, OnLowPowerConsumption, this);
            //充电信息
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, OnBatteryPowerPercent, this);


            // These app-level events are registered here rather than in Start, so the version
            // reply asked for in Start already has a handler.
            EventMachine.Register(FUEventID.Event_GamePadAppFrimVersionInfo, OnUpdateGamePadVersionInfo);
            EventMachine.Register(CommonEventID.Event_GamePadIsConnect, OnGamePadConnect);

            // Unsubscribed in OnDestroy, because the manager outlives this panel.
            ProductIdentifyManager.defaultManager().OnProductChangedAction += OnProductTypeChanged;

            // Runs both handlers once by hand, so the speaker values are pulled and the product
            // rows are set up without waiting for the first connection or product change.
            OnRobomasterConnection(mControl.IsConnect());
            OnProductTypeChanged(ProductIdentifyManager.defaultManager().Category, ProductIdentifyManager.defaultManager().ProductType);
        }

        /// <summary>
        /// Runs after Awake, so the gamepad version request here is answered through
        /// OnUpdateGamePadVersionInfo.
        /// </summary>
        void Start()
        {
            //请求遥控器固件版本
            EventMachine.SendEvent(FUEventID.Event_UIGetGamePadAppFirmVersion);

            // Passing true also reaches scroll views on inactive children, so views that are shown
            // later get the same sensitivity.
            foreach (var item in GetComponentsInChildren<ScrollRect>(true))
            {
                item.scrollSensitivity = GlobeValue.DefaultScrollSensitivity;
            }

            Transform content = transform.Find("Viewport/Content");
            // The firmware version row is shown only in the ground and airborne app states and
            // hidden in every other state.
            BRIRERELAppPage currstate = mControl.GetCurrState();
            if (currstate == BRIRERELAppPage.OnTheGroundApp || currstate == BRIRERELAppPage.AirboneApp)
            {
                content.Find("FirmwareVersionNode").gameObject.SetActive(true);
            }
            else
            {
                content.Find("FirmwareVersionNode").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Mirrors every registration made in Awake, one for one.
        /// </summary>
        void OnDestroy()
        {
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobomasterConnection, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterArmConnection, OnRoboticArmConnection, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemFirmwareVersion, OnFirmwareVersion, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELCameraSDCardRemaingSpaceInMB, OnGetCameraSDCardRemaingSpaceInMB, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELCameraSDCardIsFormatting, OnCameraSDCardIsFormatting, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELCameraSDCardIsInserted, OnIsSDCardInsert, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELCameraIsRecording, OnIsRobotRecording, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, OnBatteryPowerPercent, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption, OnLowPowerConsumption, this);
            EventMachine.Unregister(FUEventID.Event_GamePadAppFrimVersionInfo, OnUpdateGamePadVersionInfo);
            EventMachine.Unregister(CommonEventID.Event_GamePadIsConnect, OnGamePadConnect);

            ProductIdentifyManager.defaultManager().OnProductChangedAction -= OnProductTypeChanged;
        }
        #endregion

        /// <summary>
        /// Ignores its arguments and asks mControl for the connection state instead. When
        /// connected, it pulls the speaker language and volume, whose results arrive later in
        /// SystemSpeakerLanguage and SystemSpeakerVolumn.
        /// </summary>
        private void OnRobomasterConnection(params object[] args)
        {
            if (mControl.IsConnect())
            {
                mControl.PullValue(BRIRERELKeys.BRIRERELRobomasterSystemSpeakerLanguage, SystemSpeakerLanguage);
                mControl.PullValue(BRIRERELKeys.BRIRERELRobomasterSystemSpeakerVolumn, SystemSpeakerVolumn);
            }
            //版本信息
            Debuger.Log("log_ver1.0", "ViewSettingSystem OnRobomasterConnection");
            //各产品类型特有设置的展示控制在OnProductTypeChanged中处理
        }

        /// <summary>
        /// args[0] is expected to be a bool. Any other type throws an invalid cast exception.
        /// </summary>
        private void OnRoboticArmConnection(params object[] args)
        {
            bool state = (bool)args[0];
            IsRoboticArmConnect = state;
        }

        /// <summary>
        /// For the three product types listed, hides the servo, TOF, sensor adapter, robotic arm
        /// and EDU rows. Any other product type leaves those rows as they were, so their visibility
        /// then depends on the prefab or on earlier calls.
        /// </summary>
        private void OnProductTypeChanged(BRIRERELProductCategory category, BRIRERELProductType productType)
        {
            Transform content = transform.Find("Viewport/Content");
            switch (productType)
            {
                case BRIRERELProductType.RoboMaster_EP:
                case BRIRERELProductType.RoboMaster_S1:
                    //内部的选项都不显示
                    content.Find("ServoAddressNode").gameObject.SetActive(false);
                    content.Find("TOFAddressNode").gameObject.SetActive(false);
                    content.Find("SensorAdapterAddressNode").gameObject.SetActive(false);
                    content.Find("RoboticArmInstallNode").gameObject.SetActive(false);
                    content.Find("RoboticArmUnInstallNode").gameObject.SetActive(false);
                    content.Find("RoboticArmCalibrateNode").gameObject.SetActive(false);
                    content.Find("EDUEmptyNode").gameObject.SetActive(false);
                    break;
                case BRIRERELProductType.RoboMaster_3DE:
                    //内部的选项都不显示
                    content.Find("ServoAddressNode").gameObject.SetActive(false);
                    content.Find("TOFAddressNode").gameObject.SetActive(false);
                    content.Find("SensorAdapterAddressNode").gameObject.SetActive(false);
                    content.Find("RoboticArmInstallNode").gameObject.SetActive(false);
                    content.Find("RoboticArmUnInstallNode").gameObject.SetActive(false);
                    content.Find("RoboticArmCalibrateNode").gameObject.SetActive(false);
                    content.Find("EDUEmptyNode").gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// The robot reports whether low power is on (args[0], bool) and its timeout in seconds
        /// (args[1], int). The panel grows to 370 high and fades in the timeout row when it is on,
        /// and shrinks to 250 and fades the row out when it is off, both over 0.2 s. The toggle is
        /// set without checking isForceSetValue.
        /// </summary>
        private void OnLowPowerConsumption(params object[] args)
        {
            bool isOn = (bool)args[0];
            int time = (int)args[1];
            lowPowerTime = time;

            Transform content = transform.Find("Viewport/Content");
            content.Find("PowerModeNode/SwitchButton").GetComponent<Toggle>().isOn = isOn;
            if (isOn)
            {
                content.Find("PowerModeNode").GetComponent<RectTransform>().DOSizeDelta(new Vector2(1400, 370), 0.2f).SetEase(Ease.OutSine);
                content.Find("PowerModeNode/PowerModeOnTimeNode").GetComponent<CanvasGroup>().DOFade(1, 0.2f).SetEase(Ease.OutSine);

                Dictionary<string, string> datas = new Dictionary<string, string>();
                datas.Add("type", "system_lowpower");
                datas.Add("value", "1");
                EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", datas);
            }
            else
            {
                content.Find("PowerModeNode").GetComponent<RectTransform>().DOSizeDelta(new Vector2(1400, 250), 0.2f).SetEase(Ease.OutSine);
                content.Find("PowerModeNode/PowerModeOnTimeNode").GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetEase(Ease.OutSine);

                Dictionary<string, string> datas = new Dictionary<string, string>();
                datas.Add("type", "system_lowpower");
                datas.Add("value", "0");
                EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", datas);
            }

            // Maps the seconds to a tab index. Up to 30 gives 0, up to 60 gives 1, up to 180 gives
            // 2, and anything larger gives 3. For example, 120 gives 2 and 600 gives 3.
            // OnSetPowerModeOnTime uses the reverse table.
            int type = 0;
            if (time <= 30)
                type = 0;
            else if (time <= 60)
                type = 1;
            else if (time <= 180)
                type = 2;
            else if (time <= 300)
                type = 3;
            else
                type = 3;
            // Uses a full path from this transform rather than the local content variable, which
            // points to the same node.
            transform.Find("Viewport/Content/PowerModeNode/PowerModeOnTimeNode/TapToggle").GetComponent<TapToggle>().SetType(type);
            // The timeout analytics event is sent only when low power is on.
            if (isOn)
            {
                Dictionary<string, string> datas = new Dictionary<string, string>();
                datas.Add("type", "system_lowpower_time");
                datas.Add("value", type.ToString());
                EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", datas);
            }
        }

        /// <summary>
        /// Argument order: force update flag, force-or-can-update flag, version string, update
        /// status int, firmware path. A wrong type at any position throws an invalid cast
        /// exception.
        /// </summary>
        private void OnUpdateGamePadVersionInfo(params object[] args)
        {
            bool bForceUpdate = (bool)args[0];
            bool bForceUpdateOrCanUpdate = (bool)args[1];
            string GamePadVersion = (string)args[2];
            int updateStatus = (int)args[3];
            string path = (string)args[4];
            Debuger.Log("log_ver1.0", "OnUpdateGamePadVersionInfo----->" + bForceUpdate.ToString() + " " + bForceUpdateOrCanUpdate.ToString() + " " + GamePadVersion + " " + updateStatus + " " + path);
            // Stored before any branch, so the path is kept even when the rows end up hidden.
            mGamePadeFirmwarePath = path;
            Transform content = transform.Find("Viewport/Content");
            //强制升级
            if (bForceUpdate)
            {
                content.Find("FirmwareGamePadNode").gameObject.SetActive(true);
                content.Find("GamePadEmptyNode").gameObject.SetActive(true);
                // Registers a callback on the TextLanguages component that rewrites the name with
                // the version in place of XXX, instead of setting the text once.
                content.Find("FirmwareGamePadNode/Name").GetComponent<TextLanguages>().SetChangeCallback(() =>
                {
                    content.Find("FirmwareGamePadNode/Name").GetComponent<Text>().text = Languages.GetTextByKey("setting_system_gamepad_firmware_desc").Replace("XXX", GamePadVersion);
                });
                // In the forced case the status row is always replaced by the "upgrading" text,
                // whatever updateStatus says.
                content.Find("FirmwareGamePadNode/Status").gameObject.SetActive(false);
                content.Find("FirmwareGamePadNode/newStatus").gameObject.SetActive(true);
                content.Find("FirmwareGamePadNode/newStatus").GetComponent<TextLanguages>().Key = "setting_system_gamepad_firmware_upgradding";
            }
            else if (bForceUpdateOrCanUpdate)
            {
                content.Find("FirmwareGamePadNode").gameObject.SetActive(true);
                content.Find("GamePadEmptyNode").gameObject.SetActive(true);
                content.Find("FirmwareGamePadNode/Name").GetComponent<TextLanguages>().SetChangeCallback(() =>
                {
                    content.Find("FirmwareGamePadNode/Name").GetComponent<Text>().text = Languages.GetTextByKey("setting_system_gamepad_firmware_desc").Replace("XXX", GamePadVersion);
                });
                // Status 1 shows the Status child. Any other status shows newStatus with the
                // latest-version text.
                if (updateStatus == 1)
                {
                    content.Find("FirmwareGamePadNode/Status").gameObject.SetActive(true);
                    content.Find("FirmwareGamePadNode/newStatus").gameObject.SetActive(false);
                }
                else
                {
                    content.Find("FirmwareGamePadNode/Status").gameObject.SetActive(false);
                    content.Find("FirmwareGamePadNode/newStatus").gameObject.SetActive(true);
                    content.Find("FirmwareGamePadNode/newStatus").GetComponent<TextLanguages>().Key = "setting_system_gamepad_firmware_lastvesion";
                }
            }
            else
            {
                // With neither flag set, the gamepad row and its spacer row are both hidden.
                content.Find("FirmwareGamePadNode").gameObject.SetActive(false);
                content.Find("GamePadEmptyNode").gameObject.SetActive(false);
            }
        }

        private void OnGamePadConnect(params object[] args)
        {

        }

        private void OnFirmwareVersion(params object[] args)
        {

        }
        private void OnIsNeedFirmwareUpgrade(params object[] args)
        {

        }

        private void OnGetCameraSDCardRemaingSpaceInMB(params object[] args)
        {
            // args[0] is printed through ToString with " MB" added, so any type the listener sends
            // is shown as it is.
            transform.Find("Viewport/Content/SDCardNode/Text").GetComponent<Text>().text = args[0].ToString() + " MB";
        }

        private void OnCameraSDCardIsFormatting(params object[] args)
        {
            // A true value opens the waiting overlay and false closes it. The overlay for a format
            // started in OnSDCardFormat depends entirely on this listener.
            if ((bool)args[0])
            {
                COMMON.Waitting.ShowWaitting(Languages.GetTextByKey("setting_system_sdcardreseting_toast"));
            }
            else
            {
                COMMON.Waitting.CloseWitting();
            }
        }

        private void OnIsSDCardInsert(params object[] args)
        {
            // Cached for the checks in OnSDCardFormat. The log line records every change.
            isSDCardInsert = (bool)args[0];
            Debuger.Log("log_ver1.0", "ViewSettingSystem------>OnIsSDCardInsert:" + isSDCardInsert.ToString());
        }

        private void OnIsRobotRecording(params object[] args)
        {
            // Cached so OnSDCardFormat can refuse to format while recording.
            isRobotRecording = (bool)args[0];
        }

        /// <summary>
        /// 获取音箱支持语言类型
        /// </summary>
        /// <param name="args"></param>
        private void SystemSpeakerLanguage(params object[] args)
        {
            // args[0] is a BRIRERELResult whose long value is cast to the robot's language enum.
            // It is then converted to the app's language type, and the converted value is stored,
            // shown and reported.
            long tag = ((BRIRERELResult)args[0]).Value.LongValue;
            BRIRERELLanguageType type = (BRIRERELLanguageType)(int)tag;
            type = Languages.RobotLanguageType2AppLanguageType(type);
            tag = (int)type;
            Debuger.Log("log_ver1.0", "ViewSettingSystem SystemSpeakerLanguage:" + tag);

            CurrentSystemSpeakerLanguageID = (int)tag;
            Transform content = transform.Find("Viewport/Content");
            // zh uses its own label key, and every other language uses the
            // "setting_language_type_" key plus the enum name, the same as the picker list.
            if (type == BRIRERELLanguageType.zh)
            {
                content.Find("DeviceLanguageNode/CurrentLan").GetComponent<Text>().text = Languages.GetTextByKey("setting_system_voice_cn_btn");
            }
            else
            {
                content.Find("DeviceLanguageNode/CurrentLan").GetComponent<Text>().text = Languages.GetTextByKey("setting_language_type_" + type.ToString());
            }

            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("type", "system_voice_language");
            datas.Add("value", tag.ToString() );
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", datas);
        }

        private void SystemSpeakerVolumn(params object[] args)
        {
            // The pulled value is passed unchanged to the slider and to analytics.
            long volumen = ((BRIRERELResult)args[0]).Value.LongValue;
            Debuger.Log("log_ver1.0", "ViewSettingSystem SystemSpeakerVolumn:" + volumen);

            transform.Find("Viewport/Content").Find("DeviceAudioNode/Slider").GetComponent<UICustomSlider>().SetValue(volumen);

            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("type", "system_robot_volume");
            datas.Add("value", volumen.ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", datas);
        }
        /// <summary>
        /// args[0] must be a boxed int. A boxed long or float throws an invalid cast exception.
        /// </summary>
        private void OnBatteryPowerPercent(params object[] args)
        {
            mBatteryPercent = (int)args[0];
        }

        /// <summary>
        /// 关机
        /// </summary>
        public void OnRobotShutDown()
        {
            // Shows a prompt and stops when not connected, so nothing is sent to the robot.
            if (!mControl.IsConnect())
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("setting_connect_notconnect_desc"), null, Languages.GetTextByKey("common_popup_normal"));
                return;
            }
            string strPromptContent;
            // At 20 or below the recharge wording is used. For example, a battery of 15 puts "15%"
            // in place of XXX in that text, while 21 uses the normal text.
            if (mBatteryPercent <= 20)
            {
                strPromptContent = Languages.GetTextByKey("setting_system_poweroff_popup_recharge_subtitle").Replace("XXX", mBatteryPercent + "%");
            }
            else
            {
                strPromptContent = Languages.GetTextByKey("setting_system_poweroff_popup_normal_subtitle").Replace("XXX", mBatteryPercent + "%");
            }
            // The shutdown command is sent only when the user confirms. The waiting overlay stays
            // up until the shutdown callback runs, whatever its result.
            InfoShow.ShowSelectPrompt(strPromptContent, () =>
            {
                Debuger.Log("log_ver1.0", "发送关机命令");
                COMMON.Waitting.Value = true;
                mControl.SendRobotShutdown((bool b) =>
                {
                    COMMON.Waitting.Value = false;
                });
            }, null, Languages.GetTextByKey("setting_system_poweroff_popup_title"));
        }

        /// <summary>
        /// Bound to the power-mode switch. When not connected it only animates the panel locally.
        /// When connected it sends the request with the cached lowPowerTime and does not resize the
        /// panel here. The resizing then follows the OnLowPowerConsumption listener when the
        /// robot's value arrives.
        /// </summary>
        public void OnSetPowerMode(bool value)
        {
            // Consumes one call when the flag is set and clears it, so the next toggle change is
            // handled normally.
            if (isForceSetValue)
            {
                isForceSetValue = false;
                return;
            }

            Transform content = transform.Find("Viewport/Content/PowerModeNode");
            if (!mControl.IsConnect())//不连接产品
            {
                if (value)
                {
                    content.GetComponent<RectTransform>().DOSizeDelta(new Vector2(1400, 370), 0.2f).SetEase(Ease.OutSine);
                    content.Find("PowerModeOnTimeNode").GetComponent<CanvasGroup>().DOFade(1, 0.2f).SetEase(Ease.OutSine);
                }
                else
                {
                    content.GetComponent<RectTransform>().DOSizeDelta(new Vector2(1400, 250), 0.2f).SetEase(Ease.OutSine);
                    content.Find("PowerModeOnTimeNode").GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetEase(Ease.OutSine);
                }
            }
            else
            {
                if(value)
                {
                    mControl.SetLowPowerConsumption(true, lowPowerTime);
                }
                else
                {
                    mControl.SetLowPowerConsumption(false, lowPowerTime);
                }
            }
        }

        /// <summary>
        /// Reverse of the table in OnLowPowerConsumption: 0 gives 30 s, 1 gives 60, 2 gives 180, 3
        /// gives 300, and any other index keeps the default 300. Picking a time always sends low
        /// power as on.
        /// </summary>
        public void OnSetPowerModeOnTime(int type)
        {
            //前端MODE
            int time = 5 * 60;
            if (type == 0)
                time = 30;
            else if (type == 1)
                time = 60;
            else if (type == 2)
                time = 180;
            else if (type == 3)
                time = 300;
            mControl.SetLowPowerConsumption(true, time);
        }

        /// <summary>
        /// 设置语言
        /// </summary>
        public void OnChangeLanguage()
        {
            // The list follows the order of Enum.GetValues, and the chosen index is cast straight
            // to the enum. The preselected index is also the current enum value cast to int, so
            // both directions rely on list position matching the enum value.
            List<string> multiSelectContentList = new List<string>();
            foreach (BRIRERELLanguageType type in global::System.Enum.GetValues(typeof(BRIRERELLanguageType)))
            {
                multiSelectContentList.Add(Languages.GetTextByKey("setting_language_type_" + type.ToString()));
            }
            global::System.Action<int> multiCallback = (int type) =>
            {
                // Changes the app language, stores its name under System/Language, updates the
                // label and reports the chosen index.
                Languages.SetCurrentLanguageType((BRIRERELLanguageType)type);

                //更改设置信息
                SettingManager.SetValue(Languages.CurrentLanguageType.ToString(), "System", "Language");

                transform.Find("Viewport/Content").Find("LanguageNode/CurrentLan").GetComponent<Text>().text = Languages.GetTextByKey("setting_language_type_" + Languages.CurrentLanguageType.ToString());

                Dictionary<string, string> datas = new Dictionary<string, string>();
                datas.Add("type", "system_language");
                datas.Add("value", type.ToString());
                EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", datas);
            };
            InfoShow.ShowMultiSelectPrompt(multiSelectContentList, (int)Languages.CurrentLanguageType, multiCallback, null, Languages.GetTextByKey("setting_system_language_popup_title"));
        }
        /// <summary>
        /// 扬声器语言类型
        /// </summary>
        public void OnSpeakerLanguageType()
        {
            // Builds the speaker picker from every enum value except zhHant. zh uses its own label
            // key, as in SystemSpeakerLanguage.
            List<string> multiSelectContentList = new List<string>();
            foreach (BRIRERELLanguageType type in global::System.Enum.GetValues(typeof(BRIRERELLanguageType)))
            {
                if (type == BRIRERELLanguageType.zhHant)
                {

                }
                else if (type == BRIRERELLanguageType.zh)
                {
                    multiSelectContentList.Add(Languages.GetTextByKey("setting_system_voice_cn_btn"));
                }
                else
                {
                    multiSelectContentList.Add(Languages.GetTextByKey("setting_language_type_" + type.ToString()));
                }
            }

            global::System.Action<int> multiCallback = (int type) =>
            {
                // The picker returns a list index. Because the list leaves one enum value out,
                // indices of 3 and above are raised by one, so index 3 becomes enum value 4 while
                // indices 0 to 2 pass unchanged.
                if (type >= 3)
                    type++;
                BRIRERELLanguageType LanguageType = (BRIRERELLanguageType)type;
                mControl.SendDeviceSpeakerLanguage(LanguageType);
                // The stored value is the enum value, not the picker index, matching what
                // SystemSpeakerLanguage stores.
                CurrentSystemSpeakerLanguageID = type;

                Transform content = transform.Find("Viewport/Content");
                if (LanguageType == BRIRERELLanguageType.zh)
                {
                    content.Find("DeviceLanguageNode/CurrentLan").GetComponent<Text>().text = Languages.GetTextByKey("setting_system_voice_cn_btn");
                }
                else
                {
                    content.Find("DeviceLanguageNode/CurrentLan").GetComponent<Text>().text = Languages.GetTextByKey("setting_language_type_" + LanguageType.ToString());
                }
            };
            
            // Converts the stored enum value back to a picker index for preselection. A stored 4
            // gives index 3, and a stored 1 stays 1.
            int CurrentSystemSpeakerLanguageIDTag = CurrentSystemSpeakerLanguageID;
            if (CurrentSystemSpeakerLanguageIDTag >= 3)
                CurrentSystemSpeakerLanguageIDTag--;
            InfoShow.ShowMultiSelectPrompt(multiSelectContentList, CurrentSystemSpeakerLanguageIDTag, multiCallback, null, Languages.GetTextByKey("setting_system_voice_popup_title"));
        }

        public void OnSpeakerVolume(float value)
        {
            Debuger.Log("log_ver1.0", "OnSpeakerVolume:" + value);
            // The cast truncates the slider value, so 49.8 is sent as 49.
            mControl.SendDeviceSpeakerVolumn((long)value);
        }

        /// <summary>
        /// 固件升级界面
        /// </summary>
        public void OnFirmwareUpgrade()
        {
            // Only raises the firmware upgrade event with true. The upgrade view itself is handled
            // by whatever receives that event.
            EventMachine.SendEvent(CommonEventID.Event_Logic_FirmwareUpgrade, true);
        }
        /// <summary>
        /// 电机地址子模块
        /// </summary>
        public void OnMotorAddress()
        {
            // Each sub-module opener here checks the connection first, then opens its module view,
            // then sends one usage event. Several of them share the same "not connected" prompt
            // text.
            if (!mControl.IsConnect())
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("motor_address_toast_connect_tip"), null, Languages.GetTextByKey("common_popup_normal"));
                return;
            }
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_MotorAddress);
            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("type", "motor_address");
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_usage", datas);
        }
        /// <summary>
        /// 装甲板地址子模块
        /// </summary>
        public void OnArmorAddress()
        {
            if (!mControl.IsConnect())
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("popup_armor_info2_desc"), null, Languages.GetTextByKey("common_popup_normal"));
                return;
            }
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_ArmorAddress);
            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("type", "armor_address");
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_usage", datas);
        }
        /// <summary>
        /// Gimbal 底盘 机械臂校准模块
        /// </summary>
        public void OnGimbalChassisCalibrate()
        {
            if (!mControl.IsConnect())
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_popup_calibrate_connect_tip"), null, Languages.GetTextByKey("common_popup_normal"));
                return;
            }
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_GimbalChassisCalibrate);
            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("type", "gimbal_chassis_calibrate");
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_usage", datas);
        }

        /// <summary>
        /// 伺服地址子模块
        /// </summary>
        public void OnServoAddress()
        {
            if (!mControl.IsConnect())
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("popup_armor_info2_desc"), null, Languages.GetTextByKey("common_popup_normal"));
                return;
            }
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_ServoAddress);
            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("type", "servo_address");
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_usage", datas);
        }
        /// <summary>
        /// TOF地址子模块
        /// </summary>
        public void OnTOFAddress()
        {
            if (!mControl.IsConnect())
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("popup_armor_info2_desc"), null, Languages.GetTextByKey("common_popup_normal"));
                return;
            }
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_TOFAddress);
            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("type", "tof_address");
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_usage", datas);
        }

        /// <summary>
        /// 传感器适配器模块
        /// </summary>
        public void OnSensorAdapterAddress()
        {
            if (!mControl.IsConnect())
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("popup_armor_info2_desc"), null, Languages.GetTextByKey("common_popup_normal"));
                return;
            }
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_SensorAdapterAddress);
            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("type", "sensorAdapter_address");
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_usage", datas);
        }
        /// <summary>
        /// 机械臂安装模块
        /// </summary>
        public void OnRoboticArmInstall()
        {
            if (!mControl.IsConnect())
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("popup_armor_info2_desc"), null, Languages.GetTextByKey("common_popup_normal"));
                return;
            }
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_RoboticArmInstall);

            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("type", "roboticArm_install");
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_usage", datas);
        }
        /// <summary>
        /// 机械臂卸载模块
        /// </summary>
        public void OnRoboticArmUnInstall()
        {
            if (!mControl.IsConnect())
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("popup_armor_info2_desc"), null, Languages.GetTextByKey("common_popup_normal"));
                return;
            }
            // Uninstall and calibrate also need the arm link reported by OnRoboticArmConnection.
            // Calibrate opens its module only after both checks pass.
            if (!IsRoboticArmConnect)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_uninstall_arm_offline"), null, Languages.GetTextByKey("common_popup_normal"));
                return;
            }

            // The waiting overlay stays up until the uninstall callback runs, and a success or
            // failure prompt follows. The usage event below is sent as soon as this prompt opens,
            // whether or not the user confirms.
            InfoShow.ShowSelectPrompt(Languages.GetTextByKey("setting_system_robotic_arm_uninstall_desc1"), () =>
            {
                COMMON.Waitting.Value = true;
                mControl.SendRoboticArmUnInstall((res) =>
                {
                    COMMON.Waitting.Value = false;
                    if (res)
                    {
                        InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_unintsall_arm_sucess"), () => { });
                    }
                    else
                    {
                        InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_uninstall_arm_fail"), null);
                    }
                });
            }, null, null);

            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("type", "roboticArm_uninstall");
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_usage", datas);
        }
        /// <summary>
        /// 机械臂校准模块
        /// </summary>
        public void OnRoboticArmCalibrate()
        {
            if (!mControl.IsConnect())
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("popup_armor_info2_desc"), null, Languages.GetTextByKey("common_popup_normal"));
                return;
            }
            if (!IsRoboticArmConnect)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_uninstall_arm_offline"), null, Languages.GetTextByKey("common_popup_normal"));
                return;
            }

            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_RoboticArmCalibrate);

            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("type", "roboticArm_calibrate");
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_usage", datas);
        }
        /// <summary>
        /// 格式化SD卡
        /// </summary>
        public void OnSDCardFormat()
        {
            // The checks run in this order: connection, card inserted, not recording. Only the
            // first failing check shows its prompt.
            if (!mControl.IsConnect())
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_popup_cardreset_connect_tip"), null, Languages.GetTextByKey("common_popup_normal"));
                return;
            }

            if (!isSDCardInsert)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_sdcard_not_insert"), null, Languages.GetTextByKey("common_popup_normal"));
                return;
            }

            if (isRobotRecording)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_sdcardreset_recording"), null, Languages.GetTextByKey("common_popup_normal"));
                return;
            }

            InfoShow.ShowSelectPrompt(Languages.GetTextByKey("popup_sdformatt_desc"), () => {
                // No waiting overlay is opened here. The OnCameraSDCardIsFormatting listener shows
                // and closes it.
                mControl.SendSDCardFormat();
            }, null, Languages.GetTextByKey("setting_system_sdcardreset_btn"));
        }
        public void OnUpgradeGamePad()
        {
            InfoShow.ShowSelectPrompt(Languages.GetTextByKey("setting_system_gamepad_upgrade_popup"),
                () =>
                {
                    // Uses the path from the last version event, then switches the row to the
                    // "upgrading" text and shows a start toast without waiting for any result.
                    BRIRERELServiceManager.Instance.FirmwareUpgrade.SendStartGamePadFirmwareUpgrade(mGamePadeFirmwarePath);
                    Transform content = transform.Find("Viewport/Content");
                    content.Find("FirmwareGamePadNode/Status").gameObject.SetActive(false);
                    content.Find("FirmwareGamePadNode/newStatus").gameObject.SetActive(true);
                    content.Find("FirmwareGamePadNode/newStatus").GetComponent<TextLanguages>().Key = "setting_system_gamepad_firmware_upgradding";
                    Toast.MakeMessage(Languages.GetTextByKey("setting_system_gamepad_upgrade_start_toast"), ToastSheme.Sucess);
                }
                , null
                , Languages.GetTextByKey("setting_system_gamepad_upgrade_popup_title")
                , Languages.GetTextByKey("setting_system_gamepad_upgrade_popup_cancel_btn")
                , Languages.GetTextByKey("setting_system_gamepad_upgrade_popup_upgrade_btn"));
        }

        /// <summary>
        /// 重置新手教程
        /// </summary>
        public void OnResetTutorial()
        {
            // Raises the reset event and sets both tutorial statistics to 1 after showing the
            // success toast. No result is checked before the toast.
            EventMachine.SendEvent(CommonEventID.Event_ResetTutorial);
            Toast.MakeMessage(Languages.GetTextByKey("setting_system_reset_tutorial_sucess"), ToastSheme.Sucess);
            StatisticManager.Set(StatisticType.ResetNoviceGuide, 1);
            StatisticManager.Set(StatisticType.ResetNoviceProgram, 1);
        }

        /// <summary>
        /// 重置APPID
        /// </summary>
        public void OnResetAPPID()
        {
            // The success toast is shown right after the call, without checking any result.
            BRIRERELServiceManager.Instance.Connection.ResetAppID();
            Toast.MakeMessage(Languages.GetTextByKey("setting_system_reset_appid_sucess"), ToastSheme.Sucess);
        }

        public void OnGPS(bool value)
        {
            // Stores the value but, unlike the three toggles below, does not call
            // SaveSettingToXML. It then reports the value to analytics as 1 or 0.
            SettingManager.SetValue(value, "System", "GPS");

            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("type", "system_gps_info");
            datas.Add("value", (value ? 1 : 0).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", datas);
        }

        public void OnBRIRERELRobotInfo(bool value)
        {
            SettingManager.SetValue(value, "System", "BRIRERELRobotInfo");

            Dictionary<string, string> datas = new Dictionary<string, string>();
            datas.Add("type", "system_device_info");
            datas.Add("value", (value ? 1 : 0).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", datas);
        }

        public void OnPrintLog(bool value)
        {
            // Each of these three toggles stores its value and saves the settings file at once.
            SettingManager.SetValue(value, "System", "PrintLog");
            SettingManager.SaveSettingToXML();
        }

        public void OnProductImprove(bool value)
        {
            SettingManager.SetValue(value, "System", "ProductImprove");
            SettingManager.SaveSettingToXML();
        }

        public void OnMasteryTracker(bool value)
        {
            SettingManager.SetValue(value, "System", "MasteryTracker");
            SettingManager.SaveSettingToXML();
        }

        public void OnPrivacyTerms()
        {
            // The app language enum is cast straight to the server language enum. If no URL comes
            // back for that language, the English URL is used instead.
            string urlStr = BRIRERELServerURLManager.defaultManager().GetURLStringWithLanguage(BRIRERELServerURL.UserCenterPrivacyPolicy, (BRIRERELServerLanguage)Languages.CurrentLanguageType);
            if(string.IsNullOrEmpty(urlStr))
            {
                //因为语言被替换所以英文也有缺，需要回退到英文
                urlStr = BRIRERELServerURLManager.defaultManager().GetURLStringWithLanguage(BRIRERELServerURL.UserCenterPrivacyPolicy, (BRIRERELServerLanguage)BRIRERELLanguageType.en);
            }
            // Opens whatever string came back, including the English fallback.
            Application.OpenURL(urlStr);
        }
    }
}

/*
 * Drives a Unity settings page for controlling a robot: it mirrors stored preferences and robot
 * state onto toggles, sliders and collapsible panels, and writes user changes back to storage and
 * to the connected robot. Awake runs Init, which caches nodes, picks a real or simulated control,
 * subscribes to connection events and asks for the current connection state before the first
 * RefreshUI. RefreshUI only reads SettingManager, ConfigurationManager and the control's device
 * list and shows or hides nodes, so every handler that changes several values saves them first and
 * then calls it. Chassis values flow both ways: a connection event pulls allowed ranges and the
 * speed level from the robot into storage and sliders, and the speed handlers push stored or
 * slider values back out. Sensitivity keys carry the controller type as a suffix, so each
 * controller type keeps its own set.
 */
#define SHOW_LOG

using COMMON;
using UnityEngine;
using Base.CONTROL;
using BRIREREL;
using System.Collections.Generic;
using BRIREREL.Foundations;
using DG.Tweening;
using static BRIREREL.Foundations.BaseEventMachine;
using System;
using UnityEngine.UI;

namespace Module.Setting.View
{
    public class ViewSettingControl : MonoBehaviour
    {
        /// <summary>
        /// Chosen once in Init, either the real or the simulated control depending on
        /// GlobeValue.IsSimulator; used for connection checks, the device list, pulling values and
        /// sending chassis and gamepad parameters.
        /// </summary>
        IControl mControl;

        /// <summary>
        /// Stored controller type from the "Control"/"Controller" setting, 0 to 3. It is appended
        /// to every sensitivity key, e.g. "MoveFBSensitivity3" for type 3, so it must be current
        /// before any sensitivity value is read or written; only type 3 lets UpdateGamePadParme
        /// forward values.
        /// </summary>
        int mControltype;

        /// <summary>
        /// Last fire-mode payload passed to GunWaterGunFireMode; only that method reads it.
        /// </summary>
        BRIRERELWaterGunFireModeParamValue mCurrentGunFireModeParamValue;

        #region 传感器

        /// <summary>
        /// Cached in Init because RefreshUI and OnGyro switch them on and off for each controller
        /// type.
        /// </summary>
        GameObject mGyroNode;
        GameObject mGyroSensitivityNode;
        GameObject mForceTouchNode;
        GameObject mForceTouchSensitivityNode;
        GameObject mHandheldVibrateNode;

        #endregion

        #region MC参数

        /// <summary>
        /// 灵敏度系数 用户界面100，机器界面1
        /// </summary>
        const int mSensitivityFactor = 1;

        /// <summary>
        /// 云台灵敏度系数 用户界面100，机器界面2
        /// </summary>
        const int mGimbalSensitivityFactor = 2;

        /// <summary>
        /// 底盘
        /// </summary>
        float[] mChassisSpeedDefault = { 1.5f, 1.5f, 50, 50, 1.5f, 50, 50 };

        /// <summary>
        /// Index-aligned with mChassisSpeedDefault and with the parameter order of SetChassisParae:
        /// 0 forward, 1 backward, 2 forward acceleration, 3 forward braking, 4 lateral speed, 5
        /// lateral acceleration, 6 lateral braking. The range callback overwrites the defaults with
        /// half of each reported maximum, e.g. a maximum of 3.0 gives a default of 1.5.
        /// </summary>
        string[] mChassisSpeedDefaultString = { "ChassisMoveFSpeed", "ChassisMoveBSpeed", "ChassisMoveACCSpeed", "ChassisMoveBrakeACCSpeed", "ChassisLandMoveSpeed", "ChassisLandMoveACCSpeed", "ChassisLandMoveBrakeACCSpeed" };

        #endregion

        #region 移动速度预设参数

        /// <summary>
        /// Each of the three preset tables has MoveSpeedParamsNumber (9) entries and OnMoveSpeed
        /// reads index i of one table as the value for position i; the order of entries must
        /// therefore stay the same across all three.
        /// </summary>
        float[] fastSpeeds = new float[]{
            2.5084f,            //底盘最大前向速度
            2.9249f,            //底盘最大后向速度
            632.7f,             //底盘永许最大前进加速度
            36.5350f,           //底盘永许最大刹车减速度
            35.9770f,           //底盘横向位置控制最大速度
            542.3000f,          //底盘横向位置控制许最大加速度
            69.2710f,           //底盘横向位置控制许最大刹车减速度
            86.192f,            //底盘平移最大速度
            1000            //底盘永许最大前进加速度
        };

        /// <summary>
        /// Middle preset, read by OnMoveSpeed when type is 1.
        /// </summary>
        float[] middleSpeeds = new float[]{
            1.5789f,            //底盘最大前向速度
            1.7592f,            //底盘最大后向速度
            632.7f,             //底盘永许最大前进加速度
            16.0550f,           //底盘永许最大刹车减速度
            18.1470f,           //底盘横向位置控制最大速度
            800f,          //底盘横向位置控制许最大加速度
            59.6100f,           //底盘横向位置控制许最大刹车减速度
            58.791f,            //底盘平移最大速度
            1000            //底盘永许最大前进加速度
        };

        /// <summary>
        /// Slow preset, read by OnMoveSpeed for any type other than 0 or 1.
        /// </summary>
        float[] slowSpeeds = new float[]{
            0.8764f,            //底盘最大前向速度
            1.2277f,            //底盘最大后向速度
            632.7f,             //底盘永许最大前进加速度
            38.0690f,           //底盘永许最大刹车减速度
            39.0700f,           //底盘横向位置控制最大速度
            800f,          //底盘横向位置控制许最大加速度
            54.9400f,           //底盘横向位置控制许最大刹车减速度
            54.626f,            //底盘平移最大速度
            1000            //底盘永许最大前进加速度
        };

        /// <summary>
        /// Upper bounds used by UpdateMoveSpeed to turn a speed into a dropdown index; a speed
        /// below 0.9 counts as slow, below 1.6 as middle, anything else as fast.
        /// </summary>
        const float slowSpeedMax = 0.9f;

        const float middleSpeedMax = 1.6f;

        const float fastSpeedMax = 2.6f;

        Enum[] moveSpeedKeys = new Enum[0];



        //设置移动速度参数数量

        const int MoveSpeedParamsNumber = 9;

        #endregion

        /// <summary>
        /// Running Init in Awake ensures the cached nodes and mControl exist before Start and
        /// before any UI callback or event handler can use them.
        /// </summary>
        private void Awake()
        {
            Init();
        }


        void Start()
        {
            // Passing true also includes inactive children, so scroll views inside panels that are
            // currently hidden get the shared sensitivity too.
            ScrollRect[] scrollRects = transform.GetComponentsInChildren<ScrollRect>(true);
            foreach (ScrollRect scrollRect in scrollRects)
            {
                scrollRect.scrollSensitivity = GlobeValue.DefaultScrollSensitivity;
            }
        }

        private void OnDestroy()
        {
            // Must remove exactly the two handlers Init registered; a handler left registered
            // would keep being called after this component is destroyed.
            EventMachine.Unregister(CommonEventID.Event_RobotIsConnect, OnRobomasterConnection);
            EventMachine.Unregister(CommonEventID.Event_GamePadIsConnect, OnGamePadConnect);
        }

        private void Init()
        {
            // Every later Find below is relative to this content node, so the node names must
            // match the prefab hierarchy.
            Transform content = transform.Find("Viewport/Content");

            mGyroNode = content.Find("GyroNode").gameObject;
            mGyroSensitivityNode = content.Find("GyroSensitivityNode").gameObject;
            mForceTouchNode = content.Find("ForceTouchNode").gameObject;
            mForceTouchSensitivityNode = content.Find("ForceTouchSensitivityNode").gameObject;
            mHandheldVibrateNode = content.Find("HandheldVibrateNode").gameObject;

            // Simulator mode selects the UnReal connection and anything else the Real one; all
            // later robot calls go through this single instance.
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);

            // Registering before the request below means a connection reply sent in answer to it
            // can reach OnRobomasterConnection and OnGamePadConnect.
            EventMachine.Register(CommonEventID.Event_RobotIsConnect, OnRobomasterConnection);
            EventMachine.Register(CommonEventID.Event_GamePadIsConnect, OnGamePadConnect);

            // Asks for the current connection state; when OnRobomasterConnection finds the robot
            // connected it starts pulling chassis ranges and the speed level.
            EventMachine.SendEvent(CommonEventID.Event_GetRobotIsConnect);

            // The first refresh uses only stored values and the current device list; robot-side
            // chassis values arrive later through the pull callbacks.
            RefreshUI();
        }

        /// <summary>
        /// 不做数据处理。仅刷新界面
        /// </summary>
        private void RefreshUI()
        {
            // Called again after most changes, so each step here must leave the page in a
            // consistent state on its own; every call also sends the analytics events again with
            // the current values.
            Transform content = transform.Find("Viewport/Content");

            //武器模式
            int type = ConfigurationManager.GetValue<int>("SinglePlayerConfigurationData", "JudgeConfiguration", "Gun", "value");
            // The stored Gun value and the toggle index are opposites: Gun 0 shows toggle 1 and
            // Gun 1 shows toggle 0, matching OnGunFireType, which stores Gun 1 for toggle 0.
            content.Find("WaterGunModeNode/TapToggle").GetComponent<TapToggle>().SetType(type == 0 ? 1 : 0);
            // Gun 0 animates the node to a height of 340 and Gun 1 to 166, over 0.2 seconds with
            // an InOutSine ease.
            content.Find("WaterGunModeNode").GetComponent<RectTransform>().DOSizeDelta(new Vector2(1400, (type == 0 ? 340 : 166)), 0.2f).SetEase(Ease.InOutSine);
            Dictionary<string, string> analyticsParams = new Dictionary<string, string>();
            analyticsParams.Add("type", "control_firing_mode");
            analyticsParams.Add("value", ((type == 0 ? 1 : 0)).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", analyticsParams);

            //水枪安全模式
            bool safeMode = SettingManager.GetValue<bool>("Control", "SafeMode");
            // The toggle always shows the stored safe mode, but its analytics event is sent only
            // when the stored Gun value is 1.
            var safeModeToggle = content.Find("WaterGunModeNode/SafeModeNode/SwitchButton").GetComponent<Toggle>();
            safeModeToggle.isOn = safeMode;
            if (type == 1)
            {
                analyticsParams = new Dictionary<string, string>();
                analyticsParams.Add("type", "control_safemode");
                analyticsParams.Add("value", ((safeMode ? 1 : 0)).ToString());
                EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", analyticsParams);
            }


            //陀螺仪
            bool gyro = SettingManager.GetValue<bool>("Control", "Gyro");
            // The gyro flag read here also decides, in the controller switch below, whether the
            // gyro sensitivity node is visible.
            content.Find("GyroNode/SwitchButton").GetComponent<Toggle>().isOn = gyro;

            //陀螺仪灵敏度
            int gyroSensitivity = SettingManager.GetValue<int>("Control", "GyroSensitivity");
            content.Find("GyroSensitivityNode/Slider").GetComponent<Slider>().value = gyroSensitivity;

            //压感设备
            bool forceTouch = SettingManager.GetValue<bool>("Control", "ForceTouch");
            content.Find("ForceTouchNode/SwitchButton").GetComponent<Toggle>().isOn = forceTouch;

            //压感灵敏度
            int forceTouchSensitivity = SettingManager.GetValue<int>("Control", "ForceTouchSensitivity");
            content.Find("ForceTouchSensitivityNode/Slider").GetComponent<Slider>().value = forceTouchSensitivity;

            // Starts at 0, so a stored reticle type other than 0 or 1 turns on neither toggle and
            // is reported as 0.
            int reticleType = 0;
            //准心类型
            if (SettingManager.GetValue<int>("Display", "ReticleType") == 0)
            {
                content.Find("ReticleTypeNode/TypeA").GetComponent<Toggle>().isOn = true;
                reticleType = 0;
            }
            else if (SettingManager.GetValue<int>("Display", "ReticleType") == 1)
            {
                content.Find("ReticleTypeNode/TypeB").GetComponent<Toggle>().isOn = true;
                reticleType = 1;
            }
            analyticsParams = new Dictionary<string, string>();
            analyticsParams.Add("type", "control_sight_type");
            analyticsParams.Add("value", reticleType.ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", analyticsParams);

            //航行速度节点
            var page = mControl.GetCurrState();
            // Only the two flight pages show the speed node here, but the device check further
            // down sets the same node's visibility again, and that later result is what stays on
            // screen.
            if (page == BRIRERELAppPage.FLIGHT_MODE || page == BRIRERELAppPage.FLIGHT_ARMOR_MODE)
            {
                content.Find("MoveSpeedNode").gameObject.SetActive(true);
            }
            else
            {
                content.Find("MoveSpeedNode").gameObject.SetActive(false);
            }

            // Maps the stored type to a toggle index: 0 to 0, 1 to 3, 2 to 2 and 3 to 1.
            // OnControllerType applies the same swap in reverse, so for example toggle 1 is saved
            // as type 3.
            mControltype = SettingManager.GetValue<int>("Control", "Controller");
            switch (mControltype)
            {
                // Types 0, 1 and 3 show the same sensor, spacer and movement-sensitivity nodes and
                // differ only in the toggle index.
                case 0:
                    content.Find("ControllerNode/TapToggle").GetComponent<TapToggle>().SetType(0);
                    mGyroNode.SetActive(true);
                    mGyroSensitivityNode.SetActive(gyro);
                    mForceTouchNode.SetActive(true);
                    mForceTouchSensitivityNode.SetActive(true);
                    mHandheldVibrateNode.SetActive(true);
                    content.Find("EmptyNode4").gameObject.SetActive(true);
                    content.Find("EmptyNode5").gameObject.SetActive(true);
                    content.Find("SensitivityNode/MoveNode/MoveLRNode").gameObject.SetActive(true);
                    content.Find("SensitivityNode/MoveNode/MoveFBNode").gameObject.SetActive(true);
                    break;
                case 1:
                    content.Find("ControllerNode/TapToggle").GetComponent<TapToggle>().SetType(3);
                    mGyroNode.SetActive(true);
                    mGyroSensitivityNode.SetActive(gyro);
                    mForceTouchNode.SetActive(true);
                    mForceTouchSensitivityNode.SetActive(true);
                    mHandheldVibrateNode.SetActive(true);
                    content.Find("EmptyNode4").gameObject.SetActive(true);
                    content.Find("EmptyNode5").gameObject.SetActive(true);
                    content.Find("SensitivityNode/MoveNode/MoveLRNode").gameObject.SetActive(true);
                    content.Find("SensitivityNode/MoveNode/MoveFBNode").gameObject.SetActive(true);
                    break;
                // Type 2 hides the gyro, force-touch, vibration, spacer and movement-sensitivity
                // nodes; the gyro sensitivity node still follows the gyro flag even though its
                // switch is hidden.
                case 2:
                    content.Find("ControllerNode/TapToggle").GetComponent<TapToggle>().SetType(2);
                    mGyroNode.SetActive(false);
                    mGyroSensitivityNode.SetActive(gyro);
                    mForceTouchNode.SetActive(false);
                    mForceTouchSensitivityNode.SetActive(false);
                    mHandheldVibrateNode.SetActive(false);
                    content.Find("EmptyNode4").gameObject.SetActive(false);
                    content.Find("EmptyNode5").gameObject.SetActive(false);
                    content.Find("SensitivityNode/MoveNode/MoveLRNode").gameObject.SetActive(false);
                    content.Find("SensitivityNode/MoveNode/MoveFBNode").gameObject.SetActive(false);
                    break;
                case 3:
                    content.Find("ControllerNode/TapToggle").GetComponent<TapToggle>().SetType(1);
                    mGyroNode.SetActive(true);
                    mGyroSensitivityNode.SetActive(gyro);
                    mForceTouchNode.SetActive(true);
                    mForceTouchSensitivityNode.SetActive(true);
                    mHandheldVibrateNode.SetActive(true);
                    content.Find("EmptyNode4").gameObject.SetActive(true);
                    content.Find("EmptyNode5").gameObject.SetActive(true);
                    content.Find("SensitivityNode/MoveNode/MoveLRNode").gameObject.SetActive(true);
                    content.Find("SensitivityNode/MoveNode/MoveFBNode").gameObject.SetActive(true);
                    break;

                // An unknown stored type leaves the toggle and node visibility as they were.
                default:
                    break;
            }


            analyticsParams = new Dictionary<string, string>();
            analyticsParams.Add("type", "control_control_mode");
            analyticsParams.Add("value", mControltype.ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", analyticsParams);

            //灵敏度
            content.Find("SensitivityNode/TapToggle").GetComponent<TapToggle>().SetType(SettingManager.GetValue<int>("Control", "SensitivityMode" + mControltype));
            // Sensitivity mode 0 collapses the panel to a height of 138 and makes the slider table
            // transparent; any other value opens it to 688 and makes it opaque, set at once
            // without a tween because this is a refresh.
            var sensitivityNode = content.Find("SensitivityNode").GetComponent<RectTransform>();
            var sensitivityTable = content.Find("SensitivityNode/MoveNode").GetComponent<CanvasGroup>();
            int type2 = 0;
            if (SettingManager.GetValue<int>("Control", "SensitivityMode" + mControltype) == 0)
            {
                sensitivityNode.sizeDelta = new Vector2(1400, 138);
                sensitivityTable.alpha = 0;
                type2 = 0;
            }
            else
            {
                sensitivityNode.sizeDelta = new Vector2(1400, 688);
                sensitivityTable.alpha = 1;
                type2 = 1;
            }


            //灵敏度参数

            analyticsParams = new Dictionary<string, string>();
            analyticsParams.Add("type", "control_sensitivity");
            analyticsParams.Add("value", type2.ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", analyticsParams);

            // Sliders show the active values for the current controller type, which
            // OnSensitivityMode keeps at 50 in mode 0 and equal to the custom values in mode 1.
            content.Find("SensitivityNode/MoveNode/MoveFBNode/Slider").GetComponent<Slider>().value = SettingManager.GetValue<int>("Control", "MoveFBSensitivity" + mControltype);
            content.Find("SensitivityNode/MoveNode/MoveLRNode/Slider").GetComponent<Slider>().value = SettingManager.GetValue<int>("Control", "MoveLRSensitivity" + mControltype);
            content.Find("SensitivityNode/MoveNode/GimbalYawNode/Slider").GetComponent<Slider>().value = SettingManager.GetValue<int>("Control", "GimbalYawSensitivity" + mControltype);
            content.Find("SensitivityNode/MoveNode/GimbalPitchNode/Slider").GetComponent<Slider>().value = SettingManager.GetValue<int>("Control", "GimbalPitchSensitivity" + mControltype);

            // Force-touch visibility set by the controller switch above is replaced here: on
            // iPhone models it follows whether the device reports touch pressure, and everywhere
            // else both nodes are hidden.
            if (SystemInfo.deviceModel.ToLower().StartsWith("iphone"))
            {
                content.Find("ForceTouchNode").gameObject.SetActive(Input.touchPressureSupported);
                content.Find("ForceTouchSensitivityNode").gameObject.SetActive(Input.touchPressureSupported);

                analyticsParams = new Dictionary<string, string>();
                analyticsParams.Add("type", "control_3d_touch");
                analyticsParams.Add("value", ((forceTouch ? 1 : 0)).ToString());
                EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", analyticsParams);
            }
            else
            {
                content.Find("ForceTouchNode").gameObject.SetActive(false);
                content.Find("ForceTouchSensitivityNode").gameObject.SetActive(false);
            }

            //手持振动
            bool handheldVibrate = SettingManager.GetValue<bool>("Control", "HandheldVibrate");
            content.Find("HandheldVibrateNode/SwitchButton").GetComponent<Toggle>().isOn = handheldVibrate;

            // One device list drives the next three checks; while nothing is connected, the water
            // gun and gimbal checks fall through to their branches that show the nodes.
            var deviceIDList = mControl.GetWorkingDeviceIDList();

            //判断是否是电竞版本
            if (deviceIDList.Contains(BRIRERELRobotDeviceType.RMADD_DELUXE_CAST_DEVICE) || deviceIDList.Contains(BRIRERELRobotDeviceType.RMADD_DELUXE_DEVICE))
            {
                // Either deluxe device hides the speed node and any other device list shows it,
                // replacing the page-based visibility set earlier in this method.
                transform.Find("Viewport/Content/MoveSpeedNode").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("Viewport/Content/MoveSpeedNode").gameObject.SetActive(true);
            }

            //判断是否存在水弹枪
            if (mControl.IsConnect() && !deviceIDList.Contains(BRIRERELRobotDeviceType.WATER_GUN))
            {
                // A connected robot without this device hides the gun mode, reticle type and
                // reticle offset nodes and hides force touch again after the iPhone check.
                transform.Find("Viewport/Content/WaterGunModeNode").gameObject.SetActive(false);
                transform.Find("Viewport/Content/ReticleTypeNode").gameObject.SetActive(false);
                transform.Find("Viewport/Content/ReticleOffsetNode").gameObject.SetActive(false);
                content.Find("ForceTouchNode").gameObject.SetActive(false);
                content.Find("ForceTouchSensitivityNode").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("Viewport/Content/WaterGunModeNode").gameObject.SetActive(true);
                transform.Find("Viewport/Content/ReticleTypeNode").gameObject.SetActive(true);
                transform.Find("Viewport/Content/ReticleOffsetNode").gameObject.SetActive(true);
            }

            //判断是否存在机甲云台
            if (mControl.IsConnect() && !deviceIDList.Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL))
            {
                // Pitch sensitivity is hidden only when a robot is connected and reports no
                // gimbal; yaw sensitivity is never hidden by this check.
                transform.Find("Viewport/Content/SensitivityNode/MoveNode/GimbalPitchNode").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("Viewport/Content/SensitivityNode/MoveNode/GimbalPitchNode").gameObject.SetActive(true);
            }

        }

        private void GetChassisParam()
        {
            // The speed level goes to SystemChassisSpeedLevel, and each of the seven Config keys
            // goes to the range callback, which clamps the stored value and sets that slider's
            // limits.
            mControl.PullValue(BRIRERELKeys.BRIRERELRobomasterSystemChassisSpeedLevel, SystemChassisSpeedLevel);                       //底盘速度等级
            mControl.PullValue(BRIRERELKeys.BRIRERELMainControllerMaxSpeedForwardConfig, OnGetDJIMCConfigParamValue);                      //底盘最大前进速度
            mControl.PullValue(BRIRERELKeys.BRIRERELMainControllerMaxSpeedBackwardConfig, OnGetDJIMCConfigParamValue);                      //底盘最大后退速度
            mControl.PullValue(BRIRERELKeys.BRIRERELMainControllerMaxSpeedLateralConfig, OnGetDJIMCConfigParamValue);                  //底盘平移最大速度
            mControl.PullValue(BRIRERELKeys.BRIRERELMainControllerSlopSpeedYConfig, OnGetDJIMCConfigParamValue);                     //底盘永许最大速度
            mControl.PullValue(BRIRERELKeys.BRIRERELMainControllerSlopSpeedXConfig, OnGetDJIMCConfigParamValue);                  //底盘横向位置控制最大加速度
            mControl.PullValue(BRIRERELKeys.BRIRERELMainControllerSlopBreakYConfig, OnGetDJIMCConfigParamValue);                   //底盘永许最大刹车减速度
            mControl.PullValue(BRIRERELKeys.BRIRERELMainControllerSlopBreakXConfig, OnGetDJIMCConfigParamValue);                //底盘横向位置控制最大刹车减速度
        }

        /// <summary>
        /// 水弹枪模式
        /// </summary>
        public void OnGunFireType(int type)
        {
            // Toggle 0 stores ArmorEnable 0 and Gun 1 directly; toggle 1 needs confirmation and a
            // device check first.
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "OnGunFireType:" + type);

            if (type == 0)
            {
                ConfigurationManager.SetValue(0, "SinglePlayerConfigurationData", "JudgeConfiguration", "ArmorEnable", "value");
                ConfigurationManager.SetValue(1, "SinglePlayerConfigurationData", "JudgeConfiguration", "Gun", "value");
                RefreshUI();
            }
            else if (type == 1)
            {
                // Whether the confirmation or only an information prompt is shown depends on the
                // device list at the moment of the tap, not on the connection state.
                if (mControl.GetWorkingDeviceIDList().Contains(BRIRERELRobotDeviceType.WATER_GUN))
                {
                    // The first callback runs on confirm and the second on cancel; on cancel the
                    // toggle is put back to 0 and the page refreshed, so the stored Gun value is
                    // unchanged.
                    InfoShow.ShowSelectPrompt(Languages.GetTextByKey("popup_guntype_watergun_warring_desc"), () => {
                        //关闭装甲检测
                        if (ConfigurationManager.GetValue<int>("SinglePlayerConfigurationData", "JudgeConfiguration", "BloodCalcEnable", "value") == 1)
                        {
                            // ArmorEnable is switched to 1 only when BloodCalcEnable is already 1;
                            // otherwise it keeps whatever value it had.
                            ConfigurationManager.SetValue(1, "SinglePlayerConfigurationData", "JudgeConfiguration", "ArmorEnable", "value");
                        }
                        ConfigurationManager.SetValue(0, "SinglePlayerConfigurationData", "JudgeConfiguration", "Gun", "value");
                        RefreshUI();
                    }, () =>
                    {
                        // Resets the toggle before refreshing, so the page keeps showing the
                        // previous mode.
                        transform.Find("Viewport/Content").Find("WaterGunModeNode/TapToggle").GetComponent<TapToggle>().SetType(0);
                        RefreshUI();
                    }, Languages.GetTextByKey("popup_guntype_watergun_warring_title"), Languages.GetTextByKey("popup_guntype_watergun_warring_cancel_btn"), Languages.GetTextByKey("popup_guntype_watergun_warring_ok_btn"));
                }
                else
                {
                    // Without the device, only the prompt's close callback resets the toggle;
                    // nothing is written to configuration in this branch.
                    InfoShow.ShowPrompt(Languages.GetTextByKey("popup_guntype_noconect_desc"), () => {
                        transform.Find("Viewport/Content").Find("WaterGunModeNode/TapToggle").GetComponent<TapToggle>().SetType(0);
                    }, Languages.GetTextByKey("popup_guntype_noconect_title"), "");
                    // Runs as soon as the prompt is shown, not after it closes; the stored Gun
                    // value has not changed, so the toggle is redrawn from the old value.
                    RefreshUI();
                }
            }
            // Runs for every type, so safe mode is turned back on whenever the fire type is
            // chosen, even while a confirmation is still open.
            SettingManager.SetValue(true, "Control", "SafeMode");

        }

        /// <summary>
        /// 水枪安全模式
        /// </summary>
        public void OnGunFireSafeMode(bool value)
        {
            // Only storage and analytics are updated here; the toggle already shows the value the
            // user chose.
            SettingManager.SetValue(value, "Control", "SafeMode");

            Dictionary<string, string> analyticsParams = new Dictionary<string, string>();
            analyticsParams.Add("type", "control_safemode");
            analyticsParams.Add("value", ((value ? 1 : 0)).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", analyticsParams);
        }


        /// <summary>
        /// 准星类型
        /// </summary>
        public void OnReticleType(int type)
        {
            // Stored as the raw toggle index; RefreshUI recognises only 0 and 1.
            SettingManager.SetValue(type, "Display", "ReticleType");

            Dictionary<string, string> analyticsParams = new Dictionary<string, string>();
            analyticsParams.Add("type", "control_sight_type");
            analyticsParams.Add("value", type.ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", analyticsParams);
        }

        public void OnOpenReticleSettingView()
        {
            // The reticle view can be opened only while a robot is connected; otherwise a prompt
            // explains this and nothing else happens.
            if (!mControl.IsConnect())
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("setting_display_coordinate_desc_connect_tip"), null, Languages.GetTextByKey("common_popup_normal"), "");
                return;
            }

            // The reticle view is looked up as a child of this page's grandparent, so it relies on
            // that hierarchy in the prefab.
            var view = transform.parent.parent.Find("ReticleSettingView").gameObject;
            if (view != null)
            {
                view.SetActive(true);
            }
        }



        public void OnChassisSpeedDefault()
        {
            // Each default is written under the name at the same index in
            // mChassisSpeedDefaultString; both arrays have seven entries.
            for (int i = 0; i < mChassisSpeedDefault.Length; i++)
            {
                SettingManager.SetValue(mChassisSpeedDefault[i], "Control", mChassisSpeedDefaultString[i]);
            }

            // Also sends the same seven values to the robot and moves the sliders, in the order
            // SetChassisParae expects.
            SetChassisParae(mChassisSpeedDefault);
        }

        public void OnSpeedType(int type)
        {
            Transform content = transform.Find("Viewport/Content");
            //航行速度节点的RectTransform
            var moveSpeedNode = content.Find("MoveSpeedNode").GetComponent<RectTransform>();
            //航行速度参数表的CanvasGroup
            var canvasGroup = content.Find("MoveSpeedNode/MoveNode").GetComponent<CanvasGroup>();


            // Toggles 0 to 2 are fixed presets and collapse the panel to 138; toggle 3 is the
            // custom level and opens it to 976 with the slider table faded in.
            switch (type)
            {
                case 0:
                    moveSpeedNode.DOSizeDelta(new Vector2(1400, 138), 0.2f).SetEase(Ease.InOutSine);
                    canvasGroup.DOFade(0, 0.2f).SetEase(Ease.InOutSine);
                    canvasGroup.transform.DOLocalMoveY(-100, 0.2f).SetEase(Ease.InOutSine);
                    break;
                case 1:
                    moveSpeedNode.DOSizeDelta(new Vector2(1400, 138), 0.2f).SetEase(Ease.InOutSine);
                    canvasGroup.DOFade(0, 0.2f).SetEase(Ease.InOutSine);
                    canvasGroup.transform.DOLocalMoveY(-100, 0.2f).SetEase(Ease.InOutSine);
                    break;
                case 2:
                    moveSpeedNode.DOSizeDelta(new Vector2(1400, 138), 0.2f).SetEase(Ease.InOutSine);
                    canvasGroup.DOFade(0, 0.2f).SetEase(Ease.InOutSine);
                    canvasGroup.transform.DOLocalMoveY(-100, 0.2f).SetEase(Ease.InOutSine);
                    break;
                case 3:
                    // The table also slides from a local Y of -100 to -150 while it fades in; the
                    // three preset cases move it back to -100.
                    moveSpeedNode.DOSizeDelta(new Vector2(1400, 976), 0.2f).SetEase(Ease.InOutSine);
                    canvasGroup.DOFade(1, 0.2f).SetEase(Ease.InOutSine);
                    canvasGroup.transform.DOLocalMoveY(-150, 0.2f).SetEase(Ease.InOutSine);
                    break;
            }

            // The robot counts levels from 1, so toggle index 0 becomes level 1 and toggle 3
            // becomes level 4; SystemChassisSpeedLevel subtracts 1 on the way back.
            mControl.SendSystemChassisSpeedLevel(type + 1);

            //发送最大速度到机甲大师
            if (type == 3)
            {
                //底盘最大前进速度
                float ChassisMoveFSpeed = SettingManager.GetValue<float>("Control", "ChassisMoveFSpeed");
                //底盘最大后退速度
                float ChassisMoveBSpeed = SettingManager.GetValue<float>("Control", "ChassisMoveBSpeed");
                //底盘永许最大前进加速度
                float ChassisMoveACCSpeed = SettingManager.GetValue<float>("Control", "ChassisMoveACCSpeed");
                //底盘永许最大刹车减速度
                float ChassisMoveBrakeACCSpeed = SettingManager.GetValue<float>("Control", "ChassisMoveBrakeACCSpeed");
                //底盘横向位置控制最大速度
                float ChassisLandMoveSpeed = SettingManager.GetValue<float>("Control", "ChassisLandMoveSpeed");
                //底盘横向位置控制最大加速度
                float ChassisLandMoveACCSpeed = SettingManager.GetValue<float>("Control", "ChassisLandMoveACCSpeed");
                //底盘横向位置控制最大刹车减速度
                float ChassisLandMoveBrakeACCSpeed = SettingManager.GetValue<float>("Control", "ChassisLandMoveBrakeACCSpeed");
                // For the custom level the stored values are sent after the level, in the order
                // SetChassisParae expects; the three presets send only the level.
                SetChassisParae(new float[] { ChassisMoveFSpeed, ChassisMoveBSpeed, ChassisMoveACCSpeed, ChassisMoveBrakeACCSpeed, ChassisLandMoveSpeed, ChassisLandMoveACCSpeed, ChassisLandMoveBrakeACCSpeed });
            }


            Dictionary<string, string> analyticsParams = new Dictionary<string, string>();
            analyticsParams.Add("type", "control_move_speed");
            analyticsParams.Add("value", type.ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", analyticsParams);
        }

        /// <summary>
        /// Expects at least seven values in the fixed order shown; all seven are sent to the robot
        /// first and then the seven custom-speed sliders are moved to match.
        /// </summary>
        private void SetChassisParae(float[] pParams)
        {
            //底盘最大前进速度
            mControl.SendSystemChassisParam(BRIRERELKeys.BRIRERELMainControllerMaxSpeedForward, pParams[0]);
            //底盘最大后退速度
            mControl.SendSystemChassisParam(BRIRERELKeys.BRIRERELMainControllerMaxSpeedBackward, pParams[1]);
            //底盘永许最大前进加速度
            mControl.SendSystemChassisParam(BRIRERELKeys.BRIRERELMainControllerSlopeY, pParams[2]);
            //底盘永许最大刹车减速度
            mControl.SendSystemChassisParam(BRIRERELKeys.BRIRERELMainControllerSlopeBreakY, pParams[3]);
            //底盘横向位置控制最大速度
            mControl.SendSystemChassisParam(BRIRERELKeys.BRIRERELMainControllerMaxSpeedLateral, pParams[4]);
            //底盘横向位置控制最大加速度
            mControl.SendSystemChassisParam(BRIRERELKeys.BRIRERELMainControllerSlopeX, pParams[5]);
            //底盘横向位置控制最大刹车减速度
            mControl.SendSystemChassisParam(BRIRERELKeys.BRIRERELMainControllerSlopeBreakX, pParams[6]);

            // The sliders are updated after sending, so the page shows the values that were just
            // sent.
            Transform content = transform.Find("Viewport/Content");

            //移速设置
            //底盘最大前进速度
            content.Find("MoveSpeedNode/MoveNode/MoveFNode/Slider").GetComponent<UICustomSlider>().SetValue(pParams[0]);
            //底盘最大后退速度
            content.Find("MoveSpeedNode/MoveNode/MoveBNode/Slider").GetComponent<UICustomSlider>().SetValue(pParams[1]);
            //底盘永许最大前进加速度
            content.Find("MoveSpeedNode/MoveNode/AccNode/Slider").GetComponent<UICustomSlider>().SetValue(pParams[2]);
            //底盘永许最大刹车减速度
            content.Find("MoveSpeedNode/MoveNode/BrakeAccNode/Slider").GetComponent<UICustomSlider>().SetValue(pParams[3]);
            //底盘横向位置控制最大速度
            content.Find("MoveSpeedNode/MoveNode/MoveLandspaceNode/Slider").GetComponent<UICustomSlider>().SetValue(pParams[4]);
            //底盘横向位置控制最大加速度
            content.Find("MoveSpeedNode/MoveNode/LandAccNode/Slider").GetComponent<UICustomSlider>().SetValue(pParams[5]);
            //底盘横向位置控制最大刹车度
            content.Find("MoveSpeedNode/MoveNode/LandBrakeAccNode/Slider").GetComponent<UICustomSlider>().SetValue(pParams[6]);
        }

        /// <summary>
        /// 底盘最大前进速度
        /// </summary>
        public void OnChassisMoveFrontSpeed(float value)
        {
            // Each single-value handler below sends its value to the robot at once and then stores
            // it under the same name that SetChassisParae and the value callback use.
            mControl.SendSystemChassisParam(BRIRERELKeys.BRIRERELMainControllerMaxSpeedForward, value);
            SettingManager.SetValue(value, "Control", "ChassisMoveFSpeed");
        }

        /// <summary>
        /// 底盘最大后退速度
        /// </summary>
        public void OnChassisMoveBackSpeed(float value)
        {
            mControl.SendSystemChassisParam(BRIRERELKeys.BRIRERELMainControllerMaxSpeedBackward, value);
            SettingManager.SetValue(value, "Control", "ChassisMoveBSpeed");
        }

        /// <summary>
        /// 底盘永许最大前进加速度
        /// </summary>
        public void OnChassisMoveACCSpeed(float value)
        {
            mControl.SendSystemChassisParam(BRIRERELKeys.BRIRERELMainControllerSlopeY, value);
            SettingManager.SetValue(value, "Control", "ChassisMoveACCSpeed");
        }

        /// <summary>
        /// 底盘永许最大刹车减速度
        /// </summary>
        public void OnChassisMoveBrakeACCSpeed(float value)
        {
            mControl.SendSystemChassisParam(BRIRERELKeys.BRIRERELMainControllerSlopeBreakY, value);
            SettingManager.SetValue(value, "Control", "ChassisMoveBrakeACCSpeed");
        }

        /// <summary>
        /// 底盘横向位置控制最大速度
        /// </summary>
        public void OnChassisLandSpaceSpeed(float value)
        {
            mControl.SendSystemChassisParam(BRIRERELKeys.BRIRERELMainControllerMaxSpeedLateral, value);
            SettingManager.SetValue(value, "Control", "ChassisLandMoveSpeed");
        }

        /// <summary>
        /// 底盘横向位置控制最大加速度
        /// </summary>
        public void OnChassisLandSpaceACCSpeed(float value)
        {
            mControl.SendSystemChassisParam(BRIRERELKeys.BRIRERELMainControllerSlopeX, value);
            SettingManager.SetValue(value, "Control", "ChassisLandMoveACCSpeed");
        }

        /// <summary>
        /// 底盘横向位置控制最大刹车减速度
        /// </summary>
        public void OnChassisLandSpaceBrakeACCSpeed(float value)
        {
            mControl.SendSystemChassisParam(BRIRERELKeys.BRIRERELMainControllerSlopeBreakX, value);
            SettingManager.SetValue(value, "Control", "ChassisLandMoveBrakeACCSpeed");
        }


        //控制模式

        public void OnControllerType(int type)
        {
            // Any type outside 0 to 3 is saved as controller type 0.
            mControltype = 0;
            if (type == 0)
            {
                mControltype = 0;
            }
            else if (type == 1)
            {
                // Toggle 1 becomes stored type 3 and toggle 3 becomes stored type 1; RefreshUI
                // swaps them back when choosing the toggle index.
                mControltype = 3;
            }
            else if (type == 2)
            {
                mControltype = 2;
            }
            else if (type == 3)
            {
                mControltype = 1;
            }

            // Must be stored before RefreshUI, which reads the controller type from storage and
            // rebuilds the sensitivity keys from it.
            SettingManager.SetValue(mControltype, "Control", "Controller");

            RefreshUI();

        }

        public void OnSensitivityMode(int type)
        {
            Transform content = transform.Find("Viewport/Content");
            //灵敏度参数表的RectTransform
            var sensitivityNode = content.Find("SensitivityNode").GetComponent<RectTransform>();
            //灵敏度参数表的CanvasGroup
            var sensitivityTable = content.Find("SensitivityNode/MoveNode").GetComponent<CanvasGroup>();

            // Mode 0 resets the active values of the current controller type to 50 but leaves the
            // Custom keys alone, so switching back to mode 1 restores the user's last custom
            // values.
            if (type == 0)
            {
                SettingManager.SetValue(0, "Control", "SensitivityMode" + mControltype);
                SettingManager.SetValue(50, "Control", "MoveFBSensitivity" + mControltype);
                SettingManager.SetValue(50, "Control", "MoveLRSensitivity" + mControltype);
                SettingManager.SetValue(50, "Control", "GimbalYawSensitivity" + mControltype);
                SettingManager.SetValue(50, "Control", "GimbalPitchSensitivity" + mControltype);

                // With 50 as the value, the scaling used for custom values gives 50 / 100 × 2 =
                // 1.0, which is the value sent here; it is forwarded only when mControltype is 3.
                UpdateGamePadParme(BRIRERELKeys.BRIRERELRobomasterGamePadCtrlSensitivityYaw, new BRIRERELFloatParamValue(1.0f));
                UpdateGamePadParme(BRIRERELKeys.BRIRERELRobomasterGamePadCtrlSensitivityPitch, new BRIRERELFloatParamValue(1.0f));

                sensitivityNode.DOSizeDelta(new Vector2(1400, 138), 0.2f).SetEase(Ease.InOutSine);
                sensitivityTable.DOFade(0, 0.2f).SetEase(Ease.InOutSine);
                sensitivityTable.transform.DOLocalMoveY(-100, 0.2f).SetEase(Ease.InOutSine);
            }
            else if (type == 1)
            {
                // Mode 1 copies each Custom value into its active key, then shows the active
                // values on the sliders.
                SettingManager.SetValue(1, "Control", "SensitivityMode" + mControltype);

                var MoveFBSensitivityCustom = SettingManager.GetValue<int>("Control", "MoveFBSensitivityCustom" + mControltype);
                var MoveLRSensitivityCustom = SettingManager.GetValue<int>("Control", "MoveLRSensitivityCustom" + mControltype);
                var GimbalYawSensitivityCustom = SettingManager.GetValue<int>("Control", "GimbalYawSensitivityCustom" + mControltype);
                var GimbalPitchSensitivityCustom = SettingManager.GetValue<int>("Control", "GimbalPitchSensitivityCustom" + mControltype);

                SettingManager.SetValue(MoveFBSensitivityCustom, "Control", "MoveFBSensitivity" + mControltype);
                SettingManager.SetValue(MoveLRSensitivityCustom, "Control", "MoveLRSensitivity" + mControltype);
                SettingManager.SetValue(GimbalYawSensitivityCustom, "Control", "GimbalYawSensitivity" + mControltype);
                SettingManager.SetValue(GimbalPitchSensitivityCustom, "Control", "GimbalPitchSensitivity" + mControltype);

                content.Find("SensitivityNode/MoveNode/MoveFBNode/Slider").GetComponent<Slider>().value = SettingManager.GetValue<int>("Control", "MoveFBSensitivity" + mControltype);
                content.Find("SensitivityNode/MoveNode/MoveLRNode/Slider").GetComponent<Slider>().value = SettingManager.GetValue<int>("Control", "MoveLRSensitivity" + mControltype);
                content.Find("SensitivityNode/MoveNode/GimbalYawNode/Slider").GetComponent<Slider>().value = SettingManager.GetValue<int>("Control", "GimbalYawSensitivity" + mControltype);
                content.Find("SensitivityNode/MoveNode/GimbalPitchNode/Slider").GetComponent<Slider>().value = SettingManager.GetValue<int>("Control", "GimbalPitchSensitivity" + mControltype);

                // Values from 0 to 100 are scaled by mGimbalSensitivityFactor, e.g. a custom yaw
                // of 40 gives 40 / 100 × 2 = 0.8.
                UpdateGamePadParme(BRIRERELKeys.BRIRERELRobomasterGamePadCtrlSensitivityYaw, new BRIRERELFloatParamValue(GimbalYawSensitivityCustom / 100.0f * mGimbalSensitivityFactor));
                UpdateGamePadParme(BRIRERELKeys.BRIRERELRobomasterGamePadCtrlSensitivityPitch, new BRIRERELFloatParamValue(GimbalPitchSensitivityCustom / 100.0f * mGimbalSensitivityFactor));

                // Opens the panel to 688 and fades the table in over 0.2 seconds, the reverse of
                // mode 0.
                sensitivityNode.DOSizeDelta(new Vector2(1400, 688), 0.2f).SetEase(Ease.InOutSine);
                sensitivityTable.DOFade(1, 0.2f).SetEase(Ease.InOutSine);
                sensitivityTable.transform.DOLocalMoveY(-150, 0.2f).SetEase(Ease.InOutSine);
            }
        }

        public void OnSensitivityDefault()
        {
            // Writes both the Custom and the active keys so that RefreshUI and a later switch to
            // mode 1 show the same defaults of 35, 35, 50 and 40.
            SettingManager.SetValue(35, "Control", "MoveFBSensitivityCustom" + mControltype);
            SettingManager.SetValue(35, "Control", "MoveLRSensitivityCustom" + mControltype);
            SettingManager.SetValue(50, "Control", "GimbalYawSensitivityCustom" + mControltype);
            SettingManager.SetValue(40, "Control", "GimbalPitchSensitivityCustom" + mControltype);

            SettingManager.SetValue(35, "Control", "MoveFBSensitivity" + mControltype);
            SettingManager.SetValue(35, "Control", "MoveLRSensitivity" + mControltype);
            SettingManager.SetValue(50, "Control", "GimbalYawSensitivity" + mControltype);
            SettingManager.SetValue(40, "Control", "GimbalPitchSensitivity" + mControltype);

            // Refreshes before the gamepad update, so the sliders show the new defaults even when
            // nothing is forwarded.
            RefreshUI();

            // Sends 1.0 for both axes whatever the stored defaults are; as with every
            // UpdateGamePadParme call, this only reaches the robot for controller type 3.
            UpdateGamePadParme(BRIRERELKeys.BRIRERELRobomasterGamePadCtrlSensitivityYaw, new BRIRERELFloatParamValue(1.0f));
            UpdateGamePadParme(BRIRERELKeys.BRIRERELRobomasterGamePadCtrlSensitivityPitch, new BRIRERELFloatParamValue(1.0f));
        }

        public void OnMoveFrontBackSensitivity(float value)
        {
            // The cast drops the fraction, e.g. 42.7 is stored as 42; the value is stored both as
            // active and as Custom so that mode 1 restores it later.
            SettingManager.SetValue((int)value, "Control", "MoveFBSensitivity" + mControltype);
            SettingManager.SetValue((int)value, "Control", "MoveFBSensitivityCustom" + mControltype);
        }

        public void OnMoveLeftRightSensitivity(float value)
        {
            SettingManager.SetValue((int)value, "Control", "MoveLRSensitivity" + mControltype);
            SettingManager.SetValue((int)value, "Control", "MoveLRSensitivityCustom" + mControltype);
        }

        public void OnGimbalYawSensitivity(float value)
        {
            SettingManager.SetValue((int)value, "Control", "GimbalYawSensitivity" + mControltype);
            SettingManager.SetValue((int)value, "Control", "GimbalYawSensitivityCustom" + mControltype);

            // Sends the float slider value without truncation, scaled to the robot range, e.g. 75
            // becomes 1.5.
            UpdateGamePadParme(BRIRERELKeys.BRIRERELRobomasterGamePadCtrlSensitivityYaw, new BRIRERELFloatParamValue(value / 100.0f * mGimbalSensitivityFactor));
        }

        public void OnGimbalPitchSensitivity(float value)
        {
            SettingManager.SetValue((int)value, "Control", "GimbalPitchSensitivity" + mControltype);
            SettingManager.SetValue((int)value, "Control", "GimbalPitchSensitivityCustom" + mControltype);

            UpdateGamePadParme(BRIRERELKeys.BRIRERELRobomasterGamePadCtrlSensitivityPitch, new BRIRERELFloatParamValue(value / 100.0f * mGimbalSensitivityFactor));
        }

        public void OnGimbalReverseDefault()
        {
            RefreshUI();
        }

        public void OnGyro(bool value)
        {
            SettingManager.SetValue(value, "Control", "Gyro");
            // Shows or hides the gyro sensitivity node at once, without a full refresh.
            mGyroSensitivityNode.SetActive(value);
        }

        public void OnGyroSensitivity(float value)
        {
            // Stored as an int, so the fractional part of the slider value is dropped.
            SettingManager.SetValue((int)value, "Control", "GyroSensitivity");
        }

        public void OnForceTouch(bool value)
        {
            SettingManager.SetValue(value, "Control", "ForceTouch");
            Dictionary<string, string> analyticsParams = new Dictionary<string, string>();
            analyticsParams.Add("type", "control_3d_touch");
            analyticsParams.Add("value", ((value ? 1 : 0)).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", analyticsParams);
        }

        public void OnForceTouchSensitivity(float value)
        {
            // Same truncation as the gyro sensitivity; only storage changes, and nothing is sent
            // to the robot from here.
            SettingManager.SetValue((int)value, "Control", "ForceTouchSensitivity");
        }

        public void OnHandheldVibrate(bool value)
        {
            SettingManager.SetValue(value, "Control", "HandheldVibrate");
        }

        ///////---------机甲云台连接状态监听-------------

        private void OnRobomasterConnection(params object[] args)
        {
            // The event payload is ignored; the control is asked directly, and chassis values are
            // pulled only while it reports a connection.
            if (mControl.IsConnect())
            {
                GetChassisParam();
            }
        }

        private void OnGamePadConnect(params object[] args)
        {
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "ViewSettingControl OnGamePadConnect");
            // A gamepad change can affect the device list and the sensitivity layout, so the whole
            // page is redrawn from storage.
            RefreshUI();
        }

        /// <summary>
        /// 水弹枪模式
        /// </summary>
        private void GunWaterGunFireMode(params object[] args)
        {
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "ViewSettingControl GunWaterGunFireMode:" + args[0]);
            // args[0] must be a BRIRERELWaterGunFireModeParamValue; a water gun maps to toggle 0
            // and a normal bullet to toggle 1.
            mCurrentGunFireModeParamValue = (BRIRERELWaterGunFireModeParamValue)args[0];
            // A type that is neither WaterGun nor NormalBullet leaves the toggle unchanged.
            if (mCurrentGunFireModeParamValue.type == BRIRERELGunType.WaterGun)
            {
                transform.Find("Viewport/Content").Find("WaterGunModeNode/TapToggle").GetComponent<TapToggle>().SetType(0);
            }
            else if (mCurrentGunFireModeParamValue.type == BRIRERELGunType.NormalBullet)
            {
                transform.Find("Viewport/Content").Find("WaterGunModeNode/TapToggle").GetComponent<TapToggle>().SetType(1);
            }
        }

        /// <summary>
        /// 底盘速度等级
        /// </summary>
        private void SystemChassisSpeedLevel(params object[] args)
        {
            // The reply carries the level as a long; levels 1 to 4 map to toggle indexes 0 to 3.
            BRIRERELResult result = (BRIRERELResult)args[0];
            long value = result.Value.LongValue;

            Transform content = transform.Find("Viewport/Content");

            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "ViewSettingControl SystemChassisSpeedLevel:" + value);

            //航行速度参数表的CanvasGroup
            var canvasGroup1 = content.Find("MoveSpeedNode/MoveNode").GetComponent<CanvasGroup>();
            var moveSpeedNode = content.Find("MoveSpeedNode").GetComponent<RectTransform>();

            // Level 0 or anything above 4 still produces an out-of-range toggle index, but none of
            // the branches below match it, so the panel layout is left as it was.
            content.Find("MoveSpeedNode/TapToggle").GetComponent<TapToggle>().SetType((int)(value - 1));
            if (value == 1)
            {
                moveSpeedNode.sizeDelta = new Vector2(1400, 138);
                canvasGroup1.alpha = 0;
            }
            else if (value == 2)
            {
                moveSpeedNode.sizeDelta = new Vector2(1400, 138);
                canvasGroup1.alpha = 0;
            }
            else if (value == 3)
            {
                moveSpeedNode.sizeDelta = new Vector2(1400, 138);
                canvasGroup1.alpha = 0;
            }
            else if (value == 4)
            {
                // Level 4 is the custom level: the panel opens at once, without a tween, and the
                // seven current chassis values are pulled into the value callback.
                moveSpeedNode.sizeDelta = new Vector2(1400, 976);
                canvasGroup1.alpha = 1;
                mControl.PullValue(BRIRERELKeys.BRIRERELMainControllerMaxSpeedForward, OnGetDJIMCParamValue);                            //底盘最大前进速度
                mControl.PullValue(BRIRERELKeys.BRIRERELMainControllerMaxSpeedBackward, OnGetDJIMCParamValue);                            //底盘最大后退速度
                mControl.PullValue(BRIRERELKeys.BRIRERELMainControllerMaxSpeedLateral, OnGetDJIMCParamValue);                        //底盘平移最大速度
                mControl.PullValue(BRIRERELKeys.BRIRERELMainControllerSlopeY, OnGetDJIMCParamValue);                           //底盘永许最大速度
                mControl.PullValue(BRIRERELKeys.BRIRERELMainControllerSlopeX, OnGetDJIMCParamValue);                        //底盘横向位置控制最大加速度
                mControl.PullValue(BRIRERELKeys.BRIRERELMainControllerSlopeBreakY, OnGetDJIMCParamValue);                         //底盘永许最大刹车减速度
                mControl.PullValue(BRIRERELKeys.BRIRERELMainControllerSlopeBreakX, OnGetDJIMCParamValue);                      //底盘横向位置控制最大刹车减速度
            }

            Dictionary<string, string> analyticsParams = new Dictionary<string, string>();
            analyticsParams.Add("type", "control_move_speed");
            // Reports the toggle index, so a robot level of 4 is sent as 3.
            analyticsParams.Add("value", ((int)(value - 1)).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", analyticsParams);
        }

        private void OnGetDJIMCParamValue(params object[] args)
        {
            // Unity's overloaded comparison is true once this component has been destroyed, so a
            // reply arriving after that returns before touching the transform.
            if (this == null)
            {
                return;
            }

            // Replies are ignored while the page object is inactive, so storage is not updated
            // from robot values while the page is hidden.
            if (!gameObject.activeSelf)
            {
                return;
            }
            Transform content = transform.Find("Viewport/Content");
            BRIRERELResult results = (BRIRERELResult)args[0];
            Debuger.Log("log_ver1.0", "OnGetDJIMCParamValue:" + results.Key + " V:" + results.Value.FloatValue);

            // Each known key stores the robot's current value under its setting name and moves the
            // matching slider; keys not listed here are ignored.
            if (results.Key == BRIRERELKeys.BRIRERELMainControllerMaxSpeedForward)
            {
                //底盘最大前进速度
                float value = results.Value.FloatValue;
                SettingManager.SetValue(value, "Control", "ChassisMoveFSpeed");
                content.Find("MoveSpeedNode/MoveNode/MoveFNode/Slider").GetComponent<UICustomSlider>().SetValue(value);
            }
            else if (results.Key == BRIRERELKeys.BRIRERELMainControllerMaxSpeedBackward)
            {
                float value = results.Value.FloatValue;
                SettingManager.SetValue(value, "Control", "ChassisMoveBSpeed");
                content.Find("MoveSpeedNode/MoveNode/MoveBNode/Slider").GetComponent<UICustomSlider>().SetValue(value);
            }
            else if (results.Key == BRIRERELKeys.BRIRERELMainControllerMaxSpeedLateral)
            {
                float value = results.Value.FloatValue;
                SettingManager.SetValue(value, "Control", "ChassisLandMoveSpeed");
                content.Find("MoveSpeedNode/MoveNode/MoveLandspaceNode/Slider").GetComponent<UICustomSlider>().SetValue(value);
            }
            else if (results.Key == BRIRERELKeys.BRIRERELMainControllerSlopeY)
            {
                float value = results.Value.FloatValue;
                SettingManager.SetValue(value, "Control", "ChassisMoveACCSpeed");
                content.Find("MoveSpeedNode/MoveNode/AccNode/Slider").GetComponent<UICustomSlider>().SetValue(value);
            }
            else if (results.Key == BRIRERELKeys.BRIRERELMainControllerSlopeX)
            {
                float value = results.Value.FloatValue;
                SettingManager.SetValue(value, "Control", "ChassisLandMoveACCSpeed");
                content.Find("MoveSpeedNode/MoveNode/LandAccNode/Slider").GetComponent<UICustomSlider>().SetValue(value);
            }
            else if (results.Key == BRIRERELKeys.BRIRERELMainControllerSlopeBreakY)
            {
                float value = results.Value.FloatValue;
                SettingManager.SetValue(value, "Control", "ChassisMoveBrakeACCSpeed");
                content.Find("MoveSpeedNode/MoveNode/BrakeAccNode/Slider").GetComponent<UICustomSlider>().SetValue(value);
            }
            else if (results.Key == BRIRERELKeys.BRIRERELMainControllerSlopeBreakX)
            {
                float value = results.Value.FloatValue;
                SettingManager.SetValue(value, "Control", "ChassisLandMoveBrakeACCSpeed");
                content.Find("MoveSpeedNode/MoveNode/LandBrakeAccNode/Slider").GetComponent<UICustomSlider>().SetValue(value);
            }
        }

        private void OnGetDJIMCConfigParamValue(params object[] args)
        {
            // The same guards as the value callback protect against replies that arrive after
            // destruction or while the page is hidden.
            if (this == null)
            {
                return;
            }

            if (!gameObject.activeSelf)
            {
                return;
            }

            var content = transform.Find("Viewport/Content");

            // Every branch below casts the payload to the range type and expects minValue and
            // maxValue on it.
            BRIRERELResult results = (BRIRERELResult)args[0];
            Debuger.Log("log_ver1.0", "OnGetDJIMCConfigParamValue:" + results.Key + " V:" + results.Value);

            if (results.Key == BRIRERELKeys.BRIRERELMainControllerMaxSpeedForwardConfig)
            {
                // Only the stored value is clamped, e.g. a stored 3.5 with a range of 0.5 to 2.5
                // becomes 2.5; the slider's own value is not set here.
                DJIMCConfigParamValue value = (DJIMCConfigParamValue)results.Value;
                //底盘最大前进速度范围限制
                SettingManager.SetValue(Mathf.Clamp(SettingManager.GetValue<float>("Control", "ChassisMoveFSpeed"), value.minValue, value.maxValue), "Control", "ChassisMoveFSpeed");
                var slider = content.Find("MoveSpeedNode/MoveNode/MoveFNode/Slider").GetComponent<UICustomSlider>();
                slider.maxValue = value.maxValue;
                slider.minValue = value.minValue;
                // The default used by OnChassisSpeedDefault becomes half of the reported maximum,
                // e.g. a maximum of 2.5 gives 1.25.
                mChassisSpeedDefault[0] = value.maxValue / 2.0f;
                // A range wider than 10 makes the slider use whole numbers, e.g. 0 to 50, while a
                // narrow range such as 0.5 to 3.0 keeps fractional steps; a width of exactly 10
                // counts as narrow.
                if (value.maxValue - value.minValue > 10)
                {
                    slider.wholeNumbers = true;
                }
                else
                {
                    slider.wholeNumbers = false;
                }
            }
            else if (results.Key == BRIRERELKeys.BRIRERELMainControllerMaxSpeedBackwardConfig)
            {
                DJIMCConfigParamValue value = (DJIMCConfigParamValue)results.Value;
                //底盘最大后退速度范围限制
                SettingManager.SetValue(Mathf.Clamp(SettingManager.GetValue<float>("Control", "ChassisMoveBSpeed"), value.minValue, value.maxValue), "Control", "ChassisMoveBSpeed");
                var slider = content.Find("MoveSpeedNode/MoveNode/MoveBNode/Slider").GetComponent<UICustomSlider>();
                slider.maxValue = value.maxValue;
                slider.minValue = value.minValue;
                mChassisSpeedDefault[1] = value.maxValue / 2.0f;
                if (value.maxValue - value.minValue > 10)
                {
                    slider.wholeNumbers = true;
                }
                else
                {
                    slider.wholeNumbers = false;
                }
            }
            else if (results.Key == BRIRERELKeys.BRIRERELMainControllerMaxSpeedLateralConfig)
            {
                DJIMCConfigParamValue value = (DJIMCConfigParamValue)results.Value;
                //底盘平移最大速度范围限制
                SettingManager.SetValue(Mathf.Clamp(SettingManager.GetValue<float>("Control", "ChassisLandMoveSpeed"), value.minValue, value.maxValue), "Control", "ChassisLandMoveSpeed");
                var slider = content.Find("MoveSpeedNode/MoveNode/MoveLandspaceNode/Slider").GetComponent<UICustomSlider>();
                slider.maxValue = value.maxValue;
                slider.minValue = value.minValue;
                // The lateral speed default sits at index 4, following the order of
                // mChassisSpeedDefaultString, not the order in which the keys are pulled.
                mChassisSpeedDefault[4] = value.maxValue / 2.0f;
                if (value.maxValue - value.minValue > 10)
                {
                    slider.wholeNumbers = true;
                }
                else
                {
                    slider.wholeNumbers = false;
                }
            }
            else if (results.Key == BRIRERELKeys.BRIRERELMainControllerSlopSpeedYConfig)
            {
                DJIMCConfigParamValue value = (DJIMCConfigParamValue)results.Value;
                //底盘最大前进加速度范围限制
                SettingManager.SetValue(Mathf.Clamp(SettingManager.GetValue<float>("Control", "ChassisMoveACCSpeed"), value.minValue, value.maxValue), "Control", "ChassisMoveACCSpeed");
                var slider = content.Find("MoveSpeedNode/MoveNode/AccNode/Slider").GetComponent<UICustomSlider>();
                slider.maxValue = value.maxValue;
                slider.minValue = value.minValue;
                // The forward acceleration range fills index 2 and the forward braking range below
                // fills index 3, matching the names array.
                mChassisSpeedDefault[2] = value.maxValue / 2.0f;
                if (value.maxValue - value.minValue > 10)
                {
                    slider.wholeNumbers = true;
                }
                else
                {
                    slider.wholeNumbers = false;
                }
            }
            else if (results.Key == BRIRERELKeys.BRIRERELMainControllerSlopSpeedXConfig)
            {
                DJIMCConfigParamValue value = (DJIMCConfigParamValue)results.Value;
                //底盘横向位置控制最大加速度范围限制
                SettingManager.SetValue(Mathf.Clamp(SettingManager.GetValue<float>("Control", "ChassisLandMoveACCSpeed"), value.minValue, value.maxValue), "Control", "ChassisLandMoveACCSpeed");
                var slider = content.Find("MoveSpeedNode/MoveNode/LandAccNode/Slider").GetComponent<UICustomSlider>();
                slider.maxValue = value.maxValue;
                slider.minValue = value.minValue;
                // The lateral acceleration range fills index 5 and the lateral braking range
                // further down fills index 6.
                mChassisSpeedDefault[5] = value.maxValue / 2.0f;
                if (value.maxValue - value.minValue > 10)
                {
                    slider.wholeNumbers = true;
                }
                else
                {
                    slider.wholeNumbers = false;
                }
            }
            else if (results.Key == BRIRERELKeys.BRIRERELMainControllerSlopBreakYConfig)
            {
                DJIMCConfigParamValue value = (DJIMCConfigParamValue)results.Value;
                //底盘永许最大刹车减速度范围限制
                SettingManager.SetValue(Mathf.Clamp(SettingManager.GetValue<float>("Control", "ChassisMoveBrakeACCSpeed"), value.minValue, value.maxValue), "Control", "ChassisMoveBrakeACCSpeed");
                var slider = content.Find("MoveSpeedNode/MoveNode/BrakeAccNode/Slider").GetComponent<UICustomSlider>();
                slider.maxValue = value.maxValue;
                slider.minValue = value.minValue;
                mChassisSpeedDefault[3] = value.maxValue / 2.0f;
                if (value.maxValue - value.minValue > 10)
                {
                    slider.wholeNumbers = true;
                }
                else
                {
                    slider.wholeNumbers = false;
                }
            }
            else if (results.Key == BRIRERELKeys.BRIRERELMainControllerSlopBreakXConfig)
            {
                DJIMCConfigParamValue value = (DJIMCConfigParamValue)results.Value;
                //底盘横向位置控制最大刹车减速度范围限制
                SettingManager.SetValue(Mathf.Clamp(SettingManager.GetValue<float>("Control", "ChassisLandMoveBrakeACCSpeed"), value.minValue, value.maxValue), "Control", "ChassisLandMoveBrakeACCSpeed");
                var slider = content.Find("MoveSpeedNode/MoveNode/LandBrakeAccNode/Slider").GetComponent<UICustomSlider>();
                slider.maxValue = value.maxValue;
                slider.minValue = value.minValue;
                mChassisSpeedDefault[6] = value.maxValue / 2.0f;
                if (value.maxValue - value.minValue > 10)
                {
                    slider.wholeNumbers = true;
                }
                else
                {
                    slider.wholeNumbers = false;
                }
            }

        }

        private void UpdateGamePadParme(BRIRERELKeys key, BRIRERELParamValue value)
        {
            // Only stored controller type 3, chosen with toggle index 1, sends gamepad parameters
            // to the robot; for every other type the callers only change stored values.
            if (mControltype == 3)
            {
                mControl.SendGamePadParameter(key, value);
            }
        }

        private void UpdateMoveSpeed(params object[] args)
        {
            // Expects a boxed float in args[0]; the index chosen below is written straight into
            // the speed dropdown.
            float speed = (float)args[0];
            int speedLevel = 1;
            // A lower speed gives a higher index: 0.5 gives 2, 1.2 gives 1, and 1.6 or more gives
            // 0, because the middle bound is exclusive.
            if (speed < slowSpeedMax)
            {
                speedLevel = 2;
            }
            else if (speed < middleSpeedMax)
            {
                speedLevel = 1;
            }
            else
            {
                speedLevel = 0;
            }
            transform.Find("Viewport/Content/MoveSpeedNode/Dropdown").GetComponent<Dropdown>().value = speedLevel;
        }

        public void OnMoveSpeed(int type)
        {
            // Type 0 uses the fast table and returns early; type 1 uses the middle table, and
            // every other value falls through to the slow table.
            if (type == 0)
            {
                // Each value is wrapped as a float parameter and sent through the shared service
                // command, passing null as the third argument.
                for (int i = 0; i < MoveSpeedParamsNumber; i++)
                {
                    BRIRERELFloatParamValue paramValue = new BRIRERELFloatParamValue(fastSpeeds[i]);
                    BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey((BRIRERELKeys)moveSpeedKeys[i], paramValue, null);
                }
                return;
            }

            // Only the table chosen differs between this loop and the slow-preset loop below.
            if (type == 1)
            {
                for (int i = 0; i < MoveSpeedParamsNumber; i++)
                {
                    BRIRERELFloatParamValue paramValue = new BRIRERELFloatParamValue(middleSpeeds[i]);
                    BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey((BRIRERELKeys)moveSpeedKeys[i], paramValue, null);
                }
            }
            else
            {
                // Covers type 2 and any other unexpected value, so an unknown type sends the slow
                // preset.
                for (int i = 0; i < MoveSpeedParamsNumber; i++)
                {
                    BRIRERELFloatParamValue paramValue = new BRIRERELFloatParamValue(slowSpeeds[i]);
                    BRIREREL.Foundations.Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey((BRIRERELKeys)moveSpeedKeys[i], paramValue, null);
                }
            }
        }

        /// <summary>
        /// 显示配置教程面板
        /// </summary>
        public void OnControlNodeMobile()
        {
            //显示对应的教程引导界面.
            EventMachine.SendEvent(SettingEventID.ShowTutorialPanel, 1);
        }

        /// <summary>
        /// 显示配置教程面板
        /// </summary>
        public void OnControlNodeGamePad()
        {
            //显示对应的教程引导界面.
            EventMachine.SendEvent(SettingEventID.ShowTutorialPanel, 2);
        }

        /// <summary>
        /// 显示配置教程面板
        /// </summary>
        public void OnControlNodePC()
        {
            //显示对应的教程引导界面.
            EventMachine.SendEvent(SettingEventID.ShowTutorialPanel, 3);
        }

    }
}

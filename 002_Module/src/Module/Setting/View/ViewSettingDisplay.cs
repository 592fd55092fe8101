/*
 * Drives a settings page for display options, keeping its toggles, sliders and tap selectors in
 * step with the robot, the local settings store and the single-player configuration. Awake picks a
 * control connection, pulls the current camera, color and headlight values from the robot through
 * callbacks, and fills the rest of the page from stored settings. It also shows or hides nodes by
 * platform, app page and connected devices, and reports each initial value as an analytics event.
 * The public On* handlers are driven by the UI: each one pushes a change to the robot or the
 * stores and usually reports it to analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using Base.CONTROL;

namespace Module.Setting.View
{
    /// <summary>
    /// Finds every UI element by a fixed path under "Viewport/Content", so renaming or moving a
    /// node in the hierarchy breaks the matching lookup.
    /// </summary>
    public class ViewSettingDisplay : MonoBehaviour
    {
        /// <summary>
        /// Preset robot colors whose index is the selector index used by OnColorTap and
        /// UpdateRobotColor. Entries 10 and 11 are white and black, which have equal components.
        /// </summary>
        private Color[] mColorArray = new Color[]
        {
            new Color(200.0f/255, 0.0f/255, 0.0f/255),
            new Color(255.0f/255, 15.0f/255, 80.0f/255),
            new Color(190.0f/255, 0.0f/255, 255.0f/255),
            new Color(0.0f/255, 0.0f/255, 255.0f/255),
            new Color(50.0f/255, 200.0f/255, 255.0f/255),
            new Color(0.0f/255, 238.0f/255, 139.0f/255),
            new Color(40.0f/255, 140.0f/255, 0.0f/255),
            new Color(170.0f/255, 189.0f/255, 50.0f/255),
            new Color(255.0f/255, 30.0f/255, 0.0f/255),
            new Color(255.0f/255, 95.0f/255, 0.0f/255),
            new Color(255.0f/255, 255.0f/255, 255.0f/255),
            new Color(0.0f/255, 0.0f/255, 0.0f/255),
        };
        /// <summary>
        /// Set in Awake and used by every handler and in OnDestroy, so no handler may run before
        /// Awake.
        /// </summary>
        private Base.CONTROL.IControl mControl;

        private void Awake()
        {
            var content = transform.Find("Viewport/Content");

            // In the simulator the UnReal connection mode is used; otherwise the Real one is used.
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real); 
            // A lasting listener for the video format, passed this as owner; OnDestroy removes it
            // with the same arguments.
            mControl.AddListener(BRIRERELKeys.BRIRERELCameraVideoFormat, OnVideoResolutionCallback, this);
            // These three values are only pulled, and each result goes to the matching callback
            // below.
            mControl.PullValue(BRIRERELKeys.BRIRERELCameraAntiFlicker, OnAntiFlickerCallback);
            mControl.PullValue(BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig, UpdateRobotColor);
            mControl.PullValue(BRIRERELKeys.BRIRERELRobomasterSystemLeftHeadlightBrightness, UpdateRobotHeadLightBrightness);

            // Window-mode nodes appear only on desktop platforms. The mode is seeded from the
            // current screen state, so not full screen means window mode is on.
            if (BRIRERELPlatform.Windows || BRIRERELPlatform.MacOS)
            {
                transform.Find("Viewport/Content/WindowModeNode").gameObject.SetActive(true);
                transform.Find("Viewport/Content/EmptyNode_WindowMode").gameObject.SetActive(true);
                bool value = !Screen.fullScreen;
                SettingManager.SetValue(value, "Display", "WindowMode");
                transform.Find("Viewport/Content/WindowModeNode/SwitchButton").GetComponent<Toggle>().isOn = value;
                WindowModeSetting.SetWindowMode(value);
                // In window mode, the current size is saved in the same "W * H" form that
                // OnWindowMode and OnClickWindowSize read back. The node then grows to its
                // expanded height.
                if (value)
                {
                    string res = $"{Screen.width} * {Screen.height}";
                    SettingManager.SetValue(res, "Display", "WindowSize");
                    // The height of 300 matches the expanded layout in OnWindowMode, and 140 there
                    // is the collapsed one. Each tween takes 0.2 seconds.
                    transform.Find("Viewport/Content/WindowModeNode").GetComponent<RectTransform>().DOSizeDelta(new Vector2(1400, 300), 0.2f, false).SetEase(Ease.Linear);
                    transform.Find("Viewport/Content/WindowModeNode/WindowSizeNode").GetComponent<CanvasGroup>().DOFade(1.0f, 0.2f).SetEase(Ease.Linear);
                    transform.Find("Viewport/Content/WindowModeNode/WindowSizeNode/WindowSize").GetComponent<Text>().text = res;
                    WindowModeSetting.SetWindowModeResolution(res);
                }
            }



            // This local holds the BloodCalcEnable config value. The toggle is on only when the
            // value is 1, and the raw number is also the analytics value sent below.
            int videoResolution = ConfigurationManager.GetValue<int>("SinglePlayerConfigurationData", "JudgeConfiguration", "BloodCalcEnable", "value");
            transform.Find("Viewport/Content/FPVBloodNode/SwitchButton").GetComponent<Toggle>().isOn = videoResolution == 1 ? true : false;

            bool value_FPVFullDisplay = SettingManager.GetValue<bool>("Display", "FPVFullDisplay");
            transform.Find("Viewport/Content/FPVFullDisplayNode/SwitchButton").GetComponent<Toggle>().isOn = value_FPVFullDisplay;

            bool value_FPVGimbalScaleEnable = SettingManager.GetValue<bool>("Display", "FPVGimbalScaleEnable");
            transform.Find("Viewport/Content/FPVGimbalScaleNode/SwitchButton").GetComponent<Toggle>().isOn = value_FPVGimbalScaleEnable;
            bool value_FPVRoboticArmStatus = SettingManager.GetValue<bool>("Display", "FPVRoboticArmStatus");
            transform.Find("Viewport/Content/FPVRoboticArmStatusNode/SwitchButton").GetComponent<Toggle>().isOn = value_FPVRoboticArmStatus;

            // The robot color node is shown only on the Prepare or Classroom page. The
            // auto-rotation node is always hidden.
            var currPage = mControl.GetCurrState();
            if (currPage == BRIRERELAppPage.App_Prepare || currPage == BRIRERELAppPage.App_Classroom)
            {
                content.Find("RobotColorNode").gameObject.SetActive(true);
            }
            else
            {
                content.Find("RobotColorNode").gameObject.SetActive(false);
            }
            content.Find("AutoRotationNode").gameObject.SetActive(false);

            // The stored quality index is used directly as the selector index, and
            // OnChangeAPPQuality writes it back under the same key.
            int appQuality = SettingManager.GetValue<int>("Display", "APPQuatily");
            content.Find("APPQualityNode/TapToggle").GetComponent<TapToggle>().SetType(appQuality);

            // Each initial value is sent as its own event, using a new dictionary with "type" and
            // "value" keys under one shared event name. The handlers below reuse the same type
            // strings.
            var info = new Dictionary<string, string>();

            info.Add("type", "display_FPV_hp_bar");
            info.Add("value", videoResolution.ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", info);

            info = new Dictionary<string, string>();
            info.Add("type", "display_FPV_screen_adaptation");
            info.Add("value", (value_FPVFullDisplay?1:0).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", info);

            info = new Dictionary<string, string>();
            info.Add("type", "display_FPV_gimbal_angle_readout");
            info.Add("value", (value_FPVGimbalScaleEnable ? 1 : 0).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", info);

            info = new Dictionary<string, string>();
            info.Add("type", "display_3d_quality");
            info.Add("value", appQuality.ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", info);

            // Devices are checked only while connected.
            var workindList = mControl.GetWorkingDeviceIDList();
            // The arm status node shows only when the arm is in the working list.
            if (mControl.IsConnect() && workindList.Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_ARM))
            {
                transform.Find("Viewport/Content/FPVRoboticArmStatusNode").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("Viewport/Content/FPVRoboticArmStatusNode").gameObject.SetActive(false);
            }
            // The gimbal scale node hides only when connected without a gimbal, so it stays
            // visible while disconnected.
            if (mControl.IsConnect() && !workindList.Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL))
            {
                transform.Find("Viewport/Content/FPVGimbalScaleNode").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("Viewport/Content/FPVGimbalScaleNode").gameObject.SetActive(true);
            }
        }
        // Start is called before the first frame update
        void Start()
        {
            // Passing true also covers scroll rects on inactive children, so nodes that are shown
            // later also get the default sensitivity.
            var scroll_rects = GetComponentsInChildren<ScrollRect>(true);
            foreach (var sc in scroll_rects)
            {
                sc.scrollSensitivity = GlobeValue.DefaultScrollSensitivity;
            }
        }

        private void OnDestroy()
        {
            // This must match the AddListener call in Awake, delegate and owner included, to
            // remove that listener.
            mControl.RemoveListener(BRIRERELKeys.BRIRERELCameraVideoFormat, OnVideoResolutionCallback, this);
        }

        void OnVideoResolutionCallback(params object[] args)
        {
            
            // args[0] is cast straight to int and used as the selector index; the same number is
            // sent to analytics.
            transform.Find("Viewport/Content/VideoResolutionNode/TapToggle").GetComponent<TapToggle>().SetType((int)args[0]);
            var info = new Dictionary<string, string>();
            info.Add("type", "display_video_resolution");
            info.Add("value", ((int)args[0]).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", info);
        }

        void OnAntiFlickerCallback(params object[] args)
        {
            // The device value is one higher than the selector index; for example, device value 1
            // selects index 0. OnAntiFlicker adds the 1 back when sending.
            transform.Find("Viewport/Content/AntiFlickerNode/TapToggle").GetComponent<TapToggle>().SetType((int)args[0] - 1);
            var info = new Dictionary<string, string>();
            info.Add("type", "display_anti_flickering");
            info.Add("value", ((int)args[0] - 1).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", info);
        }

        void OnAudioCallback(params object[] args)
        {
            bool value = (bool)args[0];
            transform.Find("Viewport/Content/AudioNode/SwitchButton").GetComponent<ButtonSwitch>().isOn = value;
        }

        /// <summary>
        /// Returns hue in degrees from components in 0..1, or 0 when all three are equal. Worked
        /// examples: (0,1,0) has max 1 and min 0 with G&gt;=B, so (1+1+0)/1*60 = 120. (0,0,1) has
        /// G&lt;B, so 360-(1+0+1)*60 = 240.
        /// </summary>
        float GetH(float R, float G, float B)
        {
            float max = (R > G ? R : G) > B ? (R > G ? R : G) : B; //最大值
            float min = (R > G ? G : R) > B ? B : (R > G ? G : R); //最小值

            // Grays, including white and black, return 0 here, which avoids dividing by max-min =
            // 0.
            if (max == min)
            {
                return 0;
            }
            else
            {
                // With B above G the hue lies past 180 and is mirrored from 360; for example,
                // (1,0,1) gives 360-(0+0+1)*60 = 300.
                if (G >= B)
                {
                    return (((max - R) + (G - min) + (B - min)) / (max - min) * 60);
                }
                else
                {
                    return 360 - (((max - R) + (G - min) + (B - min)) / (max - min) * 60);
                }
            }
        }

        /// <summary>
        /// Picks the preset nearest to the reported color and shows it in the color selector. If
        /// the reported hue is non-zero, the nearest hue is used; otherwise, brightness is compared
        /// across all presets.
        /// </summary>
        void UpdateRobotColor(params object[] args)
        {
            Color value = ((Color)args[0]);
            Debuger.Log("log_ver1.0", "UpdateRobotColor:r:" + value.r + " g:" + value.g + " b:" + value.b);

            float colorH = GetH(value.r, value.g, value.b);
            Debuger.Log("log_ver1.0", "colorH: H:" + colorH);
            // The default index is 11, but each branch replaces it: wrapped hue distances never
            // exceed 180 and brightness distances stay within 0..1, so both stay below the
            // starting 181.
            int selectedType = 11;
            float minDelta = 181;
            // The loop runs from the last index down, and the comparison is strict, so on a tie
            // the higher index is kept.
            for (int i = mColorArray.Length - 1; i >= 0; i--)
            {
                // This checks the reported color's hue. If it is non-zero, every preset except
                // white and black, which have no hue, is compared by hue.
                if (colorH != 0)
                {
                    float tempDelta = Mathf.Abs(colorH - GetH(mColorArray[i].r, mColorArray[i].g, mColorArray[i].b));
                    // Hue distances above 180 are wrapped around the circle, so hues just below
                    // 360 count as close to 0.
                    if (tempDelta > 180)
                    {
                        tempDelta = 360f - tempDelta;
                    }
                    Debuger.Log("log_ver1.0", "minDelta:" + minDelta + " tempDelta:" + tempDelta);
                    // Presets with equal components are skipped, so a colored input is matched
                    // only against the ten colored presets.
                    if (minDelta > tempDelta && !(mColorArray[i].r == mColorArray[i].g && mColorArray[i].g == mColorArray[i].b))
                    {
                        selectedType = i;
                        minDelta = tempDelta;
                    }
                }
                else
                {
                    // Weighted brightness uses the weights 0.3, 0.6 and 0.1. For example, the
                    // white preset scores 1.0 and the black preset 0, so a pure white input picks
                    // index 10.
                    float tempDelta = Mathf.Abs((value.r * 0.3f + value.g * 0.6f + value.b * 0.1f) - (mColorArray[i].r * 0.3f + mColorArray[i].g * 0.6f + mColorArray[i].b * 0.1f));
                    if (minDelta > tempDelta)
                    {
                        selectedType = i;
                        minDelta = tempDelta;
                    }
                }

                Debuger.Log("log_ver1.0", "aaaa:" + i + " H:" + GetH(mColorArray[i].r, mColorArray[i].g, mColorArray[i].b));
            }
            Debuger.Log("log_ver1.0", "ViewSettingDisplay Color Type:" + selectedType);
            // The chosen index is also the value sent to analytics just below.
            transform.Find("Viewport/Content").Find("RobotColorNode/TapToggle").GetComponent<TapToggle>().SetType(selectedType);

            var info = new Dictionary<string, string>();
            info.Add("type", "display_led_color");
            info.Add("value", selectedType.ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", info);
        }

        void UpdateRobotHeadLightBrightness(params object[] args)
        {
            // The value is unboxed as long, so the pulled value must be a boxed long; it is then
            // stored as the slider's float value.
            long value = (long)args[0];
            transform.Find("Viewport/Content/HeadLightNode/Slider").GetComponent<Slider>().value = value;
        }

        public void OnReticleType(int type)
        {
            SettingManager.SetValue(type, "Display", "ReticleType");
        }

        public void OnVideoResolution(int type)
        {
            mControl.SendVideoResolution(type);
        }

        public void OnAntiFlicker(int type)
        {
            // Turns the selector index back into the device value by adding 1, the reverse of
            // OnAntiFlickerCallback.
            mControl.SendAntiFlicker(type + 1);
        }

        public void OnAudio(bool value)
        {
            mControl.SendAudio(value);
            EventMachine.SendEvent(CommonEventID.Event_RobotVoice, false);
            SettingManager.SetValue(value, "Display", "Audio");
        }

        public void OnBloodCalcEnable(bool value)
        {
            // Enabling HP calculation turns ArmorEnable on only when the Gun value is 0. Disabling
            // it always turns ArmorEnable off.
            if (value)
            {
                int valueArmor = ConfigurationManager.GetValue<int>("SinglePlayerConfigurationData", "JudgeConfiguration", "Gun", "value");
                if (valueArmor == 0)
                {
                    ConfigurationManager.SetValue(1, "SinglePlayerConfigurationData", "JudgeConfiguration", "ArmorEnable", "value");
                }
            }
            else
            {
                ConfigurationManager.SetValue(0, "SinglePlayerConfigurationData", "JudgeConfiguration", "ArmorEnable", "value");
            }
            // This is written after ArmorEnable and holds 1 or 0, the same encoding that Awake
            // reads to set the toggle.
            ConfigurationManager.SetValue(value ? 1 : 0, "SinglePlayerConfigurationData", "JudgeConfiguration", "BloodCalcEnable", "value");

            var info = new Dictionary<string, string>();
            info.Add("type", "display_FPV_hp_bar");
            info.Add("value", (value?1:0).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", info);
        }

        public void OnFPVFullDisplay(bool value)
        {
            SettingManager.SetValue(value, "Display", "FPVFullDisplay");

            var info = new Dictionary<string, string>();
            info.Add("type", "display_FPV_screen_adaptation");
            info.Add("value", (value ? 1 : 0).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", info);
        }

        public void OnFPVGimbalScaleEnable(bool value)
        {
            Debuger.Log("log_ver1.0", "OnFPVGimbalScaleEnable:" + value.ToString());
            SettingManager.SetValue(value, "Display", "FPVGimbalScaleEnable");

            var info = new Dictionary<string, string>();
            info.Add("type", "display_FPV_gimbal_angle_readout");
            info.Add("value", (value?1:0).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", info);
        }
        public void OnFPVRoboticArmStatus(bool value)
        {
            Debuger.Log("log_ver1.0", "OnFPVRoboticArmStatus:" + value.ToString());
            SettingManager.SetValue(value, "Display", "FPVRoboticArmStatus");

            var info = new Dictionary<string, string>();
            info.Add("type", "display_FPV_robotic_arm_status");
            info.Add("value", (value ? 1 : 0).ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", info);
        }

        public void OnAssistedDrivingEnable(bool value)
        {
            SettingManager.SetValue(value, "Display", "AssistedDriving");
        }

        public void OnAutoRotationEnable(bool value)
        {
            Debuger.Log("log_ver1.0", "OnAutoRotationEnable:" + value.ToString());
            SettingManager.SetValue(value, "Display", "AutoRotationEnable");
            SettingManager.SetScreenAutoRotation(value);
        }

        /// <summary>
        /// Each channel handler reads the other two sliders and sends all three divided by 255; for
        /// example, a slider at 255 becomes 1.0.
        /// </summary>
        public void OnRobotColorR(float value)
        {
            float valueG = transform.Find("Viewport/Content/RobotColorNode/SliderG").GetComponent<Slider>().value;
            float valueB = transform.Find("Viewport/Content/RobotColorNode/SliderB").GetComponent<Slider>().value;

            mControl.SendRobotColor(new Color(value / 255.0f, valueG / 255.0f, valueB / 255.0f));
        }

        public void OnRobotColorG(float value)
        {
            float valueR = transform.Find("Viewport/Content/RobotColorNode/SliderR").GetComponent<Slider>().value;
            float valueB = transform.Find("Viewport/Content/RobotColorNode/SliderB").GetComponent<Slider>().value;

            mControl.SendRobotColor(new Color(valueR / 255.0f, value / 255.0f, valueB / 255.0f));
        }

        public void OnRobotColorB(float value)
        {
            float valueR = transform.Find("Viewport/Content/RobotColorNode/SliderR").GetComponent<Slider>().value;
            float valueG = transform.Find("Viewport/Content/RobotColorNode/SliderG").GetComponent<Slider>().value;

            mControl.SendRobotColor(new Color(valueR / 255.0f, valueG / 255.0f, value / 255.0f));
        }

        public void OnHeadLightBrightness(float value)
        {
            mControl.SendRobotHeadLightBrightness(value);
        }

        public void OnColorTap(int type)
        {
            Debuger.Log("log_ver1.0", "OnColorTap" + type);
            // Only an index below the array length is sent. The stored components are in 0..1, as
            // in the preset array.
            if (type < mColorArray.Length)
            {
                mControl.SendRobotColor(mColorArray[type]);
                SettingManager.SetValue(mColorArray[type].r, "Display", "ColorR");
                SettingManager.SetValue(mColorArray[type].g, "Display", "ColorG");
                SettingManager.SetValue(mColorArray[type].b, "Display", "ColorB");
            }
        }

        public void OnChangeAPPQuality(int type)
        {
            SettingManager.SetValue(type, "Display", "APPQuatily");
            // The setting is saved before it is applied, under the same key Awake reads.
            DevicePaltform.SetAPPQuality(type);

            var info = new Dictionary<string, string>();
            info.Add("type", "display_3d_quality");
            info.Add("value", type.ToString());
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_setting_function_value", info);
        }

        public void OnWindowMode(bool value)
        {
            // Turning window mode on shows the saved size, clamps it to the screen, then saves and
            // shows the clamped value before applying it. Turning it off only collapses the node.
            SettingManager.SetValue(value, "Display", "WindowMode");

            if (value)
            {
                string res = SettingManager.GetValue<string>("Display", "WindowSize");
                transform.Find("Viewport/Content/WindowModeNode/WindowSizeNode/WindowSize").GetComponent<Text>().text = res;
                // Clamping happens after the first text update, so the label briefly holds the
                // unclamped string before it is replaced.
                res = WindowModeSetting.ClampResolutionToScreen(res);
                SettingManager.SetValue(res, "Display", "WindowSize");
                transform.Find("Viewport/Content/WindowModeNode/WindowSizeNode/WindowSize").GetComponent<Text>().text = res;
                transform.Find("Viewport/Content/WindowModeNode").GetComponent<RectTransform>().DOSizeDelta(new Vector2(1400, 300), 0.2f, false).SetEase(Ease.Linear);
                transform.Find("Viewport/Content/WindowModeNode/WindowSizeNode").GetComponent<CanvasGroup>().DOFade(1.0f, 0.2f).SetEase(Ease.Linear);
                WindowModeSetting.SetWindowModeResolution(res);
            }
            else
            {
                transform.Find("Viewport/Content/WindowModeNode").GetComponent<RectTransform>().DOSizeDelta(new Vector2(1400, 140), 0.2f, false).SetEase(Ease.Linear);
                transform.Find("Viewport/Content/WindowModeNode/WindowSizeNode").GetComponent<CanvasGroup>().DOFade(0.0f, 0.2f).SetEase(Ease.Linear);
            }

            // Switching the mode comes after any resolution change above.
            WindowModeSetting.SetWindowMode(value);
        }
        public void OnClickWindowSize()
        {
            // The callback's index is taken as a position in this same list, so a chosen item maps
            // straight to its size string.
            var resolutions = WindowModeSetting.GetAvailableWindowSize();

            // Applies the chosen size to the window, the store and the label, in that order.
            global::System.Action<int> callback = (type) => {

                var itemValue = resolutions[type];
                WindowModeSetting.SetWindowModeResolution(itemValue);
                SettingManager.SetValue(itemValue, "Display", "WindowSize");
                transform.Find("Viewport/Content/WindowModeNode/WindowSizeNode/WindowSize").GetComponent<Text>().text = itemValue;
            };
            string value = SettingManager.GetValue<string>("Display", "WindowSize");
            // If the saved size is not in the list, IndexOf returns -1, which is then passed as
            // the preselected entry.
            int selected = resolutions.IndexOf(value);
            InfoShow.ShowMultiSelectPrompt(resolutions, selected, callback, title : Languages.GetTextByKey("setting_display_window_resolution"));
        }
    }
}

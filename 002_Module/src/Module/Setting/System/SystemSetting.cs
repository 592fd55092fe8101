/*
 * Loads the saved settings and configuration at startup, then applies the saved language and the
 * two gimbal sensitivities to the controller. It also wires handlers for gamepad connection,
 * camera time sync, privacy consent, logout and the analytics opt-in setting. stop removes the
 * same controller listeners and event registrations through the controller that start obtains, so
 * start must run first. The opt-in node is hooked inside a ClockMachine callback rather than
 * directly in start. OnEnableAnalytic keeps its own last-seen value, so only a change to true
 * emits the join event. OnPrivacyRequest records the user's answer in player prefs so it is not
 * asked again.
 */
using System;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using LOGIC;
using LOGIC;
using Base.Analytic;
using Base.CONTROL;
using Base.TOOL;

namespace Module.Setting.System
{
    public class SystemSetting : ISystem
    {
        /// <summary>
        /// Real or simulated controller chosen by GlobeValue.IsSimulator and assigned in start;
        /// stop dereferences it, so start must have run before stop.
        /// </summary>
        private IControl mControl                      = null;
        /// <summary>
        /// Last opt-in value seen by OnEnableAnalytic; isInitEnableAnalytic marks whether it has
        /// been seeded from the first notification.
        /// </summary>
        private bool     isEnableAnalytic         = false;
        private bool     isInitEnableAnalytic    =    false;
        public void start()
        {
            // Both loads come first because every read that follows goes through SettingManager or
            // ConfigurationManager.
            SettingManager.LoadSettingFormXML();
            ConfigurationManager.LoadConfigurationFormXml();
            //Settings Language
            var language = SettingManager.GetValue<string>(new[] { "System", "Language" });
            if (!string.IsNullOrEmpty(language))
            {
                var        languageType = BRIRERELLanguageType.en;
                // A stored value that parses case-insensitively as an enum name is used as is;
                // otherwise "cn" maps to zh and "jp" to ja, both matched case-sensitively. Any
                // other unparsed string keeps the value TryParse leaves on failure, which is the
                // enum's default. For example, "ZH" parses to zh and "cn" fails parsing and
                // becomes zh.
                if (!Enum.TryParse(language, true, out languageType))
                {
                    if (language.Equals("cn"))
                    {
                        languageType = BRIRERELLanguageType.zh;
                    }
                    else if (language.Equals("jp"))
                    {
                        languageType = BRIRERELLanguageType.ja;
                    }
                }

                Languages.SetCurrentLanguageType(languageType);
            }
            else
            {
                // An empty or missing language setting falls back to English.
                Languages.SetCurrentLanguageType(BRIRERELLanguageType.en);
            }
            Languages.LoadLanguageFile();

            mControl = Base.CONTROL.ControllerFactory.GetControl(COMMON.GlobeValue.IsSimulator ? Base.CONTROL.ConnectMode.UnReal : Base.CONTROL.ConnectMode.Real);

            //Settings Control Sensitivity
            var controllerType = 2;
            // Controller type 2 is written to the settings and is also used as the multiplier for
            // both sensitivities below.
            SettingManager.SetValue(controllerType, new[] { "Control", "Controller" });

            // The key read is "GimbalYawSensitivity3" (string plus int). The stored integer is
            // scaled, so a saved 50 is sent as 50 / 100.0 * 2 = 1.0; pitch below uses the same
            // formula.
            var yawValue = SettingManager.GetValue<int>(new[] { "Control", "GimbalYawSensitivity" + 3 });
            mControl.SendGamePadParameter(BRIRERELKeys.BRIRERELRobomasterGamePadCtrlSensitivityYaw, new BRIRERELFloatParamValue(yawValue/ 100.0f * controllerType));

            var pitchValue = SettingManager.GetValue<int>(new[] { "Control", "GimbalPitchSensitivity" + 3 });
            mControl.SendGamePadParameter(BRIRERELKeys.BRIRERELRobomasterGamePadCtrlSensitivityPitch, new BRIRERELFloatParamValue(pitchValue/100.0f * controllerType));

            // Each listener is registered with this as owner and removed in stop with the same
            // key, handler and owner.
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, OnGamePadConnect , this);
            mControl.AddListener(BRIRERELKeys.BRIRERELCameraIsTimeSynced, OnCameraIsTimeSynced , this);


            EventMachine.Register(CommonEventID.Event_PrivicayRequest, OnPrivacyRequest);

            EventMachine.Register(CommonEventID.Event_Logic_Logout, OnUserLogout);
            
            // Attaches OnEnableAnalytic to the ProductImprove node, then writes the node's current
            // value back to the same path.
            Singleton<ClockMachine>.Instance.CreateClock(2, () =>
            {
                var node               = SettingManager.GetSettingData(new[] { "System", "ProductImprove" });
                node.StartListener(OnEnableAnalytic);
                var currentEnableAnalytic = node.GetValue<bool>();
                SettingManager.SetValue(currentEnableAnalytic, new[] { "System", "ProductImprove" });
            });
            
        }

        public void stop()
        {
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, OnGamePadConnect , this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELCameraIsTimeSynced, OnCameraIsTimeSynced , this);

            EventMachine.Unregister(CommonEventID.Event_PrivicayRequest, OnPrivacyRequest);

            EventMachine.Unregister(CommonEventID.Event_Logic_Logout, OnUserLogout);
        }

        public void update()
        {
        }

        private void OnUserLogout(params object[] args)
        {
            //用户退出，关闭教学模式
            SettingManager.SetValue(false, new[] { "System", "MasteryTracker" });
        }

        private void OnEnableAnalytic(object value)
        {
            // The first notification seeds the stored value as the opposite of the incoming one,
            // so it always counts as a change: true sends the join event and false sends nothing.
            // Later calls act only when the value differs from the last one, and only a switch to
            // true is reported.
            if (!isInitEnableAnalytic)
            {
                isEnableAnalytic = !(bool) value;
                isInitEnableAnalytic = true;
            }
            if ((bool) value != isEnableAnalytic)
            {
                if ((bool) value)
                {
                    var dic = new global::System.Collections.Generic.Dictionary<string, string>();
                    dic.Add("type", "Yes");
                    AnalyticTool.Event("rm_app_join_product_improve", dic);
                }

                isEnableAnalytic = (bool) value;
            }
        }

        /// <summary>
        /// args[0] is the connection flag. On connect the Controller setting becomes 3, on
        /// disconnect it is left unchanged, and in both cases the flag is forwarded as
        /// Event_GamePadIsConnect.
        /// </summary>
        private void OnGamePadConnect(params object[] args)
        {
            Debuger.Log("log_ver1.0", "SystemSetting OnGamePadConnect");
            var controllerType = SettingManager.GetValue<int>(new[] { "Control", "Controller" });
        
            if ((bool) args[0])
            {
                SettingManager.SetValue(3, new[] { "Control", "Controller" });
            }
        
            EventMachine.SendEvent(CommonEventID.Event_GamePadIsConnect, (bool) args[0]);
        }

        private void OnCameraIsTimeSynced(params object[] args)
        {
            // When the camera reports it is not time-synced, the device's local time is split into
            // fields and sent as the camera date; when it is synced, only a log line is written.
            if (!(bool) args[0])
            {
                var date = new BRIRERELCameraDateParamValue();
                date.year = DateTime.Now.Year;
                date.month = DateTime.Now.Month;
                date.day = DateTime.Now.Day;
                date.hour = DateTime.Now.Hour;
                date.minute = DateTime.Now.Minute;
                date.second = DateTime.Now.Second;
                Debuger.Log("log_ver1.0", "---------->SyncTime:" + date.year + "-" + date.month + "-" + date.day + "-" + date.hour + "-" + date.minute + "-" + date.second);
                Singleton<BRIRERELServiceManager>.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraDate, date, null);
            }
            else
            {
                Debuger.Log("log_ver1.0", "---------->SyncTime: true");
            }
        }

        private void OnPrivacyRequest(params object[] args)
        {
            // Runs only while the PrivicayRequest pref is absent. Either button sets it (1 allow,
            // 0 refuse), so once the user answers, the prompt is not shown again.
            if (!BRIRERELPlayerPrefs.HasKey("PrivicayRequest"))
            {
                //弹出条款信息的次数
                StatisticManager.Count(StatisticType.PrivacyRequest);
                InfoShow.ShowSelectPrompt(Languages.GetTextByKey("account_window_plan_content"), () =>
                {
                    //允许
                    SettingManager.SetValue(true, new[] { "System", "ProductImprove" });
                    SettingManager.SaveSettingToXML();

                    // An AnalyticManager is added to LogicRoot only when none exists in the scene,
                    // so a second one is not created.
                    if (UnityEngine.GameObject.FindObjectOfType<AnalyticManager>() == null)
                    {
                        LogicRoot.Instance.gameObject.AddComponent<AnalyticManager>();
                    }

                    BRIRERELPlayerPrefs.SetInt("PrivicayRequest", 1);
                }, () =>
                {
                    //拒绝
                    SettingManager.SetValue(false, new[] { "System", "ProductImprove" });
                    SettingManager.SaveSettingToXML();
                    BRIRERELPlayerPrefs.SetInt("PrivicayRequest", 0);
                }, Languages.GetTextByKey("account_window_plan_title"), Languages.GetTextByKey("common_cancel"), Languages.GetTextByKey("deviceActivation_infoshow1_button_action"));
            }
        }
    }
}

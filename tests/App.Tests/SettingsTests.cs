/*
 * Drives the running app through its settings view. The tests check that each page's options reach
 * the robot, are reported to analytics, and survive a restart. A test signs in with SignedInAtMenu
 * and opens a page with OpenPage. It then calls the page's handlers directly, or plays input
 * through the app's "wait", "type", "click", "toggle" and "call" commands. RobotSets plays the
 * robot's side of a key, and Robot reads what the app sent back. Restart closes the settings
 * before quitting so they are written to disk, then starts a new app and listens to its analytics
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BRIREREL;
using BRIREREL.Foundations;
using COMMON;
using Module.Menu.View;
using Module.Setting;
using Module.Setting.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The settings view opened from the menu after a signed-in start. Each test starts from the
    /// default settings and puts back the data folder's settings and player prefs as it found
    /// them. Handlers the prefab wires to its toggles, sliders and buttons are called on the page;
    /// the robot's side is played and read through its keys.
    /// </summary>
    [Collection("Engine")]
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// Scene paths used with Engine.FindPath and with the app's text commands. The page paths
        /// end in a slash so a child name can be appended directly.
        /// </summary>
        private const string kLogin = "UIViewRoot/ViewLoginAndRegister";
        private const string kSetting = "UIViewRoot/ViewSetting";
        private const string kPrompt = "UIViewRoot/ViewInfoShow";
        private const string kConnect = kSetting + "/RightBar/ConnectionScrollView/Viewport/Content/";
        private const string kDisplay = kSetting + "/RightBar/DisplayScrollView/Viewport/Content/";
        private const string kControl = kSetting + "/RightBar/ControlScrollView/Viewport/Content/";
        private const string kSystem = kSetting + "/RightBar/SystemScrollView/Viewport/Content/";
        /// <summary>
        /// The entries of the choice prompt's list are named Item0, Item1 and so on in list order.
        /// Choose and the window-size test build their paths from this prefix.
        /// </summary>
        private const string kItems = kPrompt + "/Scroll View/Viewport/Content/";
        /// <summary>
        /// This path stops at Viewport rather than Content, because the modules tests reach both
        /// Content and ModulesInfo below it.
        /// </summary>
        private const string kModules = kSetting + "/RightBar/ModulesScrollView/Viewport/";

        /// <summary>
        /// Every file a test may write. Both the constructor and Dispose walk this list, so a file
        /// missing from it is neither cleared before a test nor restored after it.
        /// </summary>
        private static readonly string[] sKeptFiles =
        {
            "Setting.xml", "SinglePlayerConfigurationData.xml", "MultiPlayerConfigurationData.xml",
            "LABConfigurationData.xml", "BattleParamConfigurationData.xml", "playerprefs.json"
        };

        private readonly string mDataPath = Application.persistentDataPath;
        /// <summary>
        /// Holds the bytes of each listed file that existed before the test, keyed by file name. A
        /// name with no entry means the file did not exist, so Dispose deletes any copy the test
        /// created.
        /// </summary>
        private readonly Dictionary<string, byte[]> mFoundFiles = new Dictionary<string, byte[]>();
        /// <summary>
        /// Collects each settings-value analytic as its dictionary of "type" and "value" strings,
        /// in arrival order. Listen fills it and Reported searches it.
        /// </summary>
        private readonly List<Dictionary<string, string>> mAnalytics = new List<Dictionary<string, string>>();

        /// <summary>
        /// Saves every listed file that exists, then deletes it so the app starts on default
        /// settings. The one exception is playerprefs.json: its bytes are saved but the file stays
        /// in place.
        /// </summary>
        public SettingsTests()
        {
            foreach (string name in sKeptFiles)
            {
                string path = Path.Combine(mDataPath, name);
                if (File.Exists(path))
                {
                    mFoundFiles[name] = File.ReadAllBytes(path);
                    if (name != "playerprefs.json")
                    {
                        File.Delete(path);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the saved bytes back over whatever the test left behind, and deletes files that
        /// did not exist before. xUnit calls Dispose after each test, whether it passed or failed,
        /// so the folder is put back either way.
        /// </summary>
        public void Dispose()
        {
            foreach (string name in sKeptFiles)
            {
                string path = Path.Combine(mDataPath, name);
                byte[] found;
                if (mFoundFiles.TryGetValue(name, out found))
                {
                    File.WriteAllBytes(path, found);
                }
                else if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
        }

        private RunningApp SignedInAtMenu()
        {
            RunningApp app = new RunningApp(RunningApp.ServerUrl);
            // The guidance statistic is set to 5 right after the app is created, before any wait
            // lets frames run.
            StatisticManager.Set(StatisticType.GuidanceStep, 5);
            app.Do("wait 2");
            app.Do("type " + kLogin + "/AccountInputField learner@example.com");
            app.Do("type " + kLogin + "/PasswordInputField Robot2024");
            app.Do("click " + kLogin + "/ButtonLogin");
            app.Do("wait 3");
            // Listening starts only after the sign-in wait, so analytics sent during start-up and
            // sign-in are not collected.
            Listen();
            return app;
        }

        /// <summary>
        /// Closes the settings, quits and starts the program again with the stored login.
        /// </summary>
        private RunningApp Restart(RunningApp app)
        {
            // Closing the view is what writes Setting.xml and the configuration files, as the
            // first test shows. Without this step, changes made on a page would not reach the
            // restarted app.
            Setting().OnCloseSetting();
            app.Do("wait 0.5");
            app.Dispose();
            app = new RunningApp(RunningApp.ServerUrl, true);
            app.Do("wait 3");
            // The new app is listened to again. mAnalytics is never cleared, though, so Reported
            // can still return a value sent before the restart if the new app sends none of that
            // type.
            Listen();
            return app;
        }

        private void Listen()
        {
            BaseEventMachine.OnEvent onAnalytic = args =>
            {
                // args[0] is the event name and args[1] is its string dictionary. Only
                // settings-value events are kept.
                if ((string)args[0] == "rm_app_setting_function_value")
                {
                    mAnalytics.Add((Dictionary<string, string>)args[1]);
                }
            };
            EventMachine.Register(CommonEventID.Event_AnalyticEventWithDict, onAnalytic);
        }

        private string Reported(string type)
        {
            // The newest entry of that type wins, so a test sees the value from its latest change.
            // The result is null when the type was never reported.
            Dictionary<string, string> last = mAnalytics.FindLast(info => info["type"] == type);
            return last == null ? null : last["value"];
        }

        private static ViewSetting Setting()
        {
            return Engine.FindPath(kSetting).GetComponent<ViewSetting>();
        }

        private static ViewSetting OpenSettings(RunningApp app)
        {
            // Calls the menu button's handler directly instead of clicking it, then waits half a
            // second for the view to build before looking it up.
            Engine.FindPath("UIViewRoot/ViewMenu").GetComponent<ViewMenu>().OnClickSettingButton();
            app.Do("wait 0.5");
            return Setting();
        }

        /// <summary>
        /// Opens the settings from the menu, then the page of the left bar's toggle.
        /// </summary>
        private static T OpenPage<T>(RunningApp app, ESettingViewType type, string page) where T : Component
        {
            // The left bar's toggle index is the enum value. The page's script is looked up before
            // the half-second wait, and the wait then lets the page's opening work run before the
            // test acts on it.
            OpenSettings(app).OnToggleChange((int)type);
            T view = Carried<T>(Engine.FindPath(kSetting + "/RightBar/" + page));
            app.Do("wait 0.5");
            return view;
        }

        /// <summary>The script a layout's prefab carries (never added here, so a prefab without it fails).</summary>
        private static T Carried<T>(GameObject holder)
        {
            // Assert.Single fails both when the holder carries none and when it carries more than
            // one, so a duplicated script is caught too.
            return Assert.Single(holder.GetComponents<T>());
        }

        private static GameObject Find(string path)
        {
            return Engine.FindPath(path);
        }

        private static string TextAt(string path)
        {
            // Expects a Text component at the path. Input fields, such as the SSID field on the
            // connect page, have to be read through InputField instead.
            return Find(path).GetComponent<Text>().text;
        }

        private static BRIRERELParamValue Robot(BRIRERELKeys key)
        {
            // Reads the value the command service holds for the key. That is either what the app
            // last sent or what RobotSets last played in.
            return BRIRERELServiceManager.Instance.Command.GetAvailableValueForKey(key).Value;
        }

        private static void RobotSets(BRIRERELKeys key, BRIRERELParamValue value)
        {
            // Plays a value into the command service as if the robot had reported it. The app
            // reacts to it over later frames, which is why tests usually wait after a call.
            BRIRERELServiceManager.Instance.Command.SetValueForKey(key, value);
        }

        private static string Prompt()
        {
            GameObject prompt = Find(kPrompt);
            // Returns null when no prompt is open. Tests use this to check that a confirm click
            // closed the prompt, or that no prompt opened at all.
            return prompt == null ? null : prompt.transform.Find("Content").GetComponent<Text>().text;
        }

        private static bool IsOn(string path)
        {
            return Find(path).GetComponent<Toggle>().isOn;
        }

        /// <summary>
        /// The ranges the robot's main controller allows the seven chassis values.
        /// </summary>
        private static void RobotReportsChassisRanges()
        {
            // The three maximum-speed keys get a range of 0.5 to 3.5, and the four slope keys get
            // 10 to 1000. The control page's forward slider takes its bounds from the forward
            // range, as the custom-speed test checks.
            BRIRERELKeys[] speeds = { BRIRERELKeys.BRIRERELMainControllerMaxSpeedForwardConfig, BRIRERELKeys.BRIRERELMainControllerMaxSpeedBackwardConfig, BRIRERELKeys.BRIRERELMainControllerMaxSpeedLateralConfig };
            BRIRERELKeys[] slopes = { BRIRERELKeys.BRIRERELMainControllerSlopSpeedYConfig, BRIRERELKeys.BRIRERELMainControllerSlopSpeedXConfig, BRIRERELKeys.BRIRERELMainControllerSlopBreakYConfig, BRIRERELKeys.BRIRERELMainControllerSlopBreakXConfig };
            foreach (BRIRERELKeys key in speeds)
            {
                DJIMCConfigParamValue range = new DJIMCConfigParamValue();
                range.minValue = 0.5f;
                range.maxValue = 3.5f;
                RobotSets(key, range);
            }
            foreach (BRIRERELKeys key in slopes)
            {
                DJIMCConfigParamValue range = new DJIMCConfigParamValue();
                range.minValue = 10f;
                range.maxValue = 1000f;
                RobotSets(key, range);
            }
        }

        private static void Choose(RunningApp app, int item)
        {
            // Item numbers count from zero in list order. The item must be toggled on before
            // confirming, because the confirm applies the item that is on.
            app.Do("toggle " + kItems + "Item" + item + " on");
            app.Do("click " + kPrompt + "/ButtonConfirm");
        }

        private static ViewSettingModules OpenModules(RunningApp app)
        {
            // Reports the main robot's product type so the Modules toggle is shown, and waits
            // briefly so the page sees it before it opens.
            RobotSets(BRIRERELKeys.BRIRERELProductType, new BRIRERELProductParamValue(BRIRERELProductCategory.BRIRERELProductCategory_Unknown, BRIRERELProductType.RoboMaster));
            app.Do("wait 0.1");
            return OpenPage<ViewSettingModules>(app, ESettingViewType.SettingView_Modules, "ModulesScrollView");
        }

        // D1
        [Fact]
        public void SettingsOpenFromTheMenuOnTheDevicePageLockTheRobotAndSaveOnClose()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                List<bool> locks = new List<bool>();
                // Each lock event carries a bool: true when the settings open and false when they
                // close. The test expects exactly one of each.
                EventMachine.Register(CommonEventID.Event_RobotLockControl, args => locks.Add((bool)args[0]));

                OpenSettings(app);
                Assert.NotNull(Find(kSetting + "/RightBar/DeviceScrollView"));
                Assert.Equal(new[] { true }, locks);
                // No settings file exists while the view is open, since the constructor removed
                // it. The files appear only once the view is closed.
                Assert.False(File.Exists(Path.Combine(mDataPath, "Setting.xml")));

                Setting().OnCloseSetting();
                app.Do("wait 0.5");

                Assert.Null(Find(kSetting));
                Assert.Equal(new[] { true, false }, locks);
                Assert.True(File.Exists(Path.Combine(mDataPath, "Setting.xml")));
                Assert.True(File.Exists(Path.Combine(mDataPath, "SinglePlayerConfigurationData.xml")));
            }
        }

        [Fact]
        public void CallPlaysTheHandlersThePrefabsWireAndReportsAMethodTheyLack()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // The misspelled method name checks that "call" answers with an "error: " reply
                // for a handler the object lacks. The next two calls use the real names, and 4 is
                // the system page's toggle index.
                Assert.StartsWith("error: ", app.Do("call UIViewRoot/ViewMenu ViewMenu.OnClickSettingsButton"));
                app.Do("call UIViewRoot/ViewMenu ViewMenu.OnClickSettingButton");
                app.Do("call " + kSetting + " ViewSetting.OnToggleChange 4");

                Assert.True(Find(kSetting + "/RightBar/SystemScrollView").activeInHierarchy);
                Assert.False(Find(kSetting + "/RightBar/DeviceScrollView").activeInHierarchy);
            }
        }

        // D1: the Modules page is offered for the main robot only.
        [Fact]
        public void ModulesToggleFollowsTheProductTheRobotReports()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                RobotSets(BRIRERELKeys.BRIRERELProductType, new BRIRERELProductParamValue(BRIRERELProductCategory.BRIRERELProductCategory_Unknown, BRIRERELProductType.RoboMaster));
                app.Do("wait 0.1");
                OpenSettings(app);
                Assert.True(Find(kSetting + "/LeftBar/Viewport/Content/ModulesToggle").activeSelf);

                // The toggle follows the product while the settings stay open. A companion
                // computer hides it with no reopen needed.
                RobotSets(BRIRERELKeys.BRIRERELProductType, new BRIRERELProductParamValue(BRIRERELProductCategory.BRIRERELProductCategory_Unknown, BRIRERELProductType.COMPANION_COMPUTER));
                app.Do("wait 0.1");
                Assert.False(Find(kSetting + "/LeftBar/Viewport/Content/ModulesToggle").activeSelf);
            }
        }

        // D2
        [Fact]
        public void ConnectPageShowsTheRobotsWifiAndItsMode()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                OpenPage<ViewSettingConnect>(app, ESettingViewType.SettingView_Connect, "ConnectionScrollView");
                // The SSID here has 20 characters. The field shows its first 16 followed by "...",
                // while the password is shown whole. Channel 149 appears as the 5.8 GHz band, and
                // signal quality appears as its plain number.
                RobotSets(BRIRERELKeys.BRIRERELWiFiLinkSSID, new BRIRERELStringParamValue("RMEP-Classroom-Robot"));
                RobotSets(BRIRERELKeys.BRIRERELWiFiLinkPassword, new BRIRERELStringParamValue("12341234"));
                RobotSets(BRIRERELKeys.BRIRERELWiFiLinkCurrentChannelNumber, new BRIRERELLongParamValue(149));
                RobotSets(BRIRERELKeys.BRIRERELAirLinkSignalQuality, new BRIRERELLongParamValue(72));
                app.Do("wait 0.1");

                Assert.True(Find(kConnect + "APPanel").activeSelf);
                Assert.Equal("RMEP-Classroom-R...", Find(kConnect + "APPanel/WifiSSID/Text").GetComponent<InputField>().text);
                Assert.Equal("12341234", Find(kConnect + "APPanel/WifiPassword/Text").GetComponent<InputField>().text);
                Assert.Equal("5.8 GHz", TextAt(kConnect + "APPanel/WifiChannel/Text"));
                Assert.Equal("72", TextAt(kConnect + "APPanel/WifiSignalQuality/Text"));

                // Switching the robot's link mode to Station hides the access-point panel and
                // shows the station panel. The station panel shortens the SSID in the same way.
                RobotSets(BRIRERELKeys.BRIRERELWiFiLinkMode, new BRIRERELLongParamValue((long)Base.CONTROL.LinkMode.Station));
                app.Do("wait 0.1");
                Assert.False(Find(kConnect + "APPanel").activeSelf);
                Assert.True(Find(kConnect + "StationPanel").activeSelf);
                Assert.Equal("RMEP-Classroom-R...", TextAt(kConnect + "StationPanel/WifiSSID/Text"));
            }
        }

        // D3
        [Fact]
        public void ManualChannelModeReachesTheRobotAndOffersARestart()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                ViewSettingConnect page = OpenPage<ViewSettingConnect>(app, ESettingViewType.SettingView_Connect, "ConnectionScrollView");

                // The manual mode goes to the robot as soon as it is chosen. The prompt that
                // follows only tells the user about a restart, and confirming it just closes it.
                page.OnSelectWifiLinkChannelSelectionMode((int)BRIRERELWiFiChannelSelectionMode.BRIRERELWiFiChannelSelectionModeManual);
                app.Do("wait 0.1");

                Assert.Equal((long)BRIRERELWiFiChannelSelectionMode.BRIRERELWiFiChannelSelectionModeManual, Robot(BRIRERELKeys.BRIRERELWiFiLinkChannelSelectionMode).LongValue);
                Assert.Equal(Languages.GetTextByKey("setting_connect_channel_change_popup_content"), Prompt());
                app.Do("click " + kPrompt + "/ButtonConfirm");
                Assert.Null(Find(kPrompt));
            }
        }

        // D3: a bar per measured channel; tapping another channel asks, then switches to it.
        [Fact]
        public void TappingAChannelBarSwitchesTheRobotToThatChannelAfterConfirming()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                OpenPage<ViewSettingConnect>(app, ESettingViewType.SettingView_Connect, "ConnectionScrollView");
                RobotSets(BRIRERELKeys.BRIRERELWiFiLinkCurrentChannelNumber, new BRIRERELLongParamValue(149));
                // Channel 36 is measured at -62 and channel 149 at -85. Each measured channel gets
                // a bar named "channel" plus its number, and the Select mark shows only on 149,
                // the current channel.
                BRIRERELWiFiSNRParamValue snr = new BRIRERELWiFiSNRParamValue();
                snr.channels.Add(new BRIRERELWiFiSNRParamValue.ChannelSNR { channel = 36, value = -62 });
                snr.channels.Add(new BRIRERELWiFiSNRParamValue.ChannelSNR { channel = 149, value = -85 });
                RobotSets(BRIRERELKeys.BRIRERELWiFiLinkSNR, snr);
                app.Do("wait 0.1");
                string bars = kConnect + "WiFiSignalQualityPanel/Form/Viewport/Content/";

                Assert.Equal("-62", TextAt(bars + "channel36/Value"));
                Assert.True(Find(bars + "channel149/Select").activeSelf);
                Assert.False(Find(bars + "channel36/Select").activeSelf);

                // Tapping the current channel opens no prompt. Tapping channel 36 asks first, and
                // 36 reaches the robot only after the confirm.
                app.Do("click " + bars + "channel149");
                Assert.Null(Find(kPrompt));

                app.Do("click " + bars + "channel36");
                Assert.Equal(Languages.GetTextByKey("setting_connect_channel_popup_content"), Prompt());
                app.Do("click " + kPrompt + "/ButtonConfirm");
                Assert.Equal(36, Robot(BRIRERELKeys.BRIRERELWiFiLinkCurrentChannelNumber).LongValue);
            }
        }

        // D4
        [Fact]
        public void ReturnHomeSwitchFollowsTheRobotAndTheWifiViewShowsItsNetwork()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                ViewSettingConnect page = OpenPage<ViewSettingConnect>(app, ESettingViewType.SettingView_Connect, "ConnectionScrollView");
                ButtonSwitch returnHome = Find(kConnect + "AutoBackDisconnectNode/SwitchButton").GetComponent<ButtonSwitch>();

                // The handler sends true, and the switch shows what the robot holds. When the
                // robot later reports false, the switch turns off and the app does not send true
                // again.
                page.OnAutoBackDisconnect(true);
                app.Do("wait 0.1");
                Assert.True(Robot(BRIRERELKeys.BRIRERELRobomasterSystemReturnEnabled).BoolValue);
                Assert.True(returnHome.isOn);
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemReturnEnabled, new BRIRERELBoolParamValue(false));
                app.Do("wait 0.1");
                Assert.False(returnHome.isOn);
                Assert.False(Robot(BRIRERELKeys.BRIRERELRobomasterSystemReturnEnabled).BoolValue);

                // The Wi-Fi view shows the robot's latest SSID and password in full, with no
                // shortening. OnShowConnectRobotInfo then swaps the view's Wi-Fi panel for its
                // channel panel.
                RobotSets(BRIRERELKeys.BRIRERELWiFiLinkSSID, new BRIRERELStringParamValue("RMEP-Lab"));
                RobotSets(BRIRERELKeys.BRIRERELWiFiLinkPassword, new BRIRERELStringParamValue("87654321"));
                app.Do("wait 0.1");
                page.OnOpenWifiView();
                Assert.Equal("RMEP-Lab", TextAt(kSetting + "/WifiInfoView/WifiPanel/SSID/Text"));
                Assert.Equal("87654321", TextAt(kSetting + "/WifiInfoView/WifiPanel/Password/Text"));
                page.OnShowConnectRobotInfo();
                Assert.True(Find(kSetting + "/WifiInfoView/ChannelPanel").activeSelf);
                Assert.False(Find(kSetting + "/WifiInfoView/WifiPanel").activeSelf);

                // Connecting to the robot leaves the settings and opens the connection view within
                // a fifth of a second.
                page.OnConnectRobot();
                app.Do("wait 0.2");
                Assert.NotNull(Find("UIViewRoot/ViewRMConnection"));
            }
        }

        // D5
        [Fact]
        public void HudOptionsAreSavedAndShownAgainAfterARestart()
        {
            // The app is not in a using block because Restart disposes the first app and returns a
            // new one. The finally block disposes whichever app is current.
            RunningApp app = SignedInAtMenu();
            try
            {
                ViewSettingDisplay page = OpenPage<ViewSettingDisplay>(app, ESettingViewType.SettingView_Display, "DisplayScrollView");
                Assert.True(IsOn(kDisplay + "FPVBloodNode/SwitchButton"));

                // The HP bar switch starts on by default. These handlers turn full-screen fitting
                // on and the HP bar and gimbal scale off, and analytics report the bools as "1"
                // and "0".
                page.OnFPVFullDisplay(true);
                page.OnBloodCalcEnable(false);
                page.OnFPVGimbalScaleEnable(false);
                Assert.Equal("1", Reported("display_FPV_screen_adaptation"));
                Assert.Equal("0", Reported("display_FPV_hp_bar"));

                app = Restart(app);
                // After the restart, all three switches show the changed values read back from the
                // saved settings.
                OpenPage<ViewSettingDisplay>(app, ESettingViewType.SettingView_Display, "DisplayScrollView");
                Assert.True(IsOn(kDisplay + "FPVFullDisplayNode/SwitchButton"));
                Assert.False(IsOn(kDisplay + "FPVBloodNode/SwitchButton"));
                Assert.False(IsOn(kDisplay + "FPVGimbalScaleNode/SwitchButton"));
            }
            finally
            {
                app.Dispose();
            }
        }

        // D6, and the robot's anti-flicker numbering (one above the tab index).
        [Fact]
        public void CameraOptionsReachTheRobot()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // The robot reports anti-flicker as 2, and the page reports tab 1. Choosing tab 0
                // sends 1 back to the robot, one above the tab.
                RobotSets(BRIRERELKeys.BRIRERELCameraAntiFlicker, new BRIRERELLongParamValue(2));
                ViewSettingDisplay page = OpenPage<ViewSettingDisplay>(app, ESettingViewType.SettingView_Display, "DisplayScrollView");
                Assert.Equal("1", Reported("display_anti_flickering"));

                // Resolution 2 goes to the robot as video format 2 unchanged, and turning audio
                // off sends false for the robot's sound.
                page.OnVideoResolution(2);
                page.OnAntiFlicker(0);
                page.OnAudio(false);
                app.Do("wait 0.1");

                Assert.Equal(2, Robot(BRIRERELKeys.BRIRERELCameraVideoFormat).LongValue);
                Assert.Equal("2", Reported("display_video_resolution"));
                Assert.Equal(1, Robot(BRIRERELKeys.BRIRERELCameraAntiFlicker).LongValue);
                Assert.False(Robot(BRIRERELKeys.BRIRERELRobomasterSystemSoundEnabled).BoolValue);
            }
        }

        // D7, and the preset the page picks for the colour the robot reports.
        [Fact]
        public void LedColourAndHeadlightReachTheRobot()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                BRIRERELGameColorConfigParamValue blue = new BRIRERELGameColorConfigParamValue();
                // Pure blue, with R and G left at 0, is reported as preset 3. Preset 10 then sends
                // white, 255 on every channel.
                blue.B = 255;
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig, blue);
                ViewSettingDisplay page = OpenPage<ViewSettingDisplay>(app, ESettingViewType.SettingView_Display, "DisplayScrollView");
                Assert.Equal("3", Reported("display_led_color"));
                // The colour row belongs to the prepare and classroom pages, not the menu.
                Assert.False(Find(kDisplay + "RobotColorNode").activeSelf);

                page.OnColorTap(10);
                app.Do("wait 0.1");
                BRIRERELGameColorConfigParamValue colour = (BRIRERELGameColorConfigParamValue)Robot(BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig);
                Assert.Equal(new[] { 255, 255, 255 }, new[] { colour.R, colour.G, colour.B });

                // The prefab's colour sliders run from 0 to 255.
                foreach (string channel in new[] { "R", "G", "B" })
                {
                    page.transform.Find("Viewport/Content/RobotColorNode/Slider" + channel).GetComponent<Slider>().maxValue = 255;
                }
                // SliderB is set to 255 and SliderG is left at its own value. OnRobotColorR(255)
                // then sends 255, 0, 255, which shows that G and B are read from the sliders
                // rather than kept from the white preset.
                page.transform.Find("Viewport/Content/RobotColorNode/SliderB").GetComponent<Slider>().value = 255;
                page.OnRobotColorR(255);
                // 60.7 reaches both headlights as 60, so the fraction is dropped rather than
                // rounded.
                page.OnHeadLightBrightness(60.7f);
                app.Do("wait 0.1");

                colour = (BRIRERELGameColorConfigParamValue)Robot(BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig);
                Assert.Equal(new[] { 255, 0, 255 }, new[] { colour.R, colour.G, colour.B });
                Assert.Equal(60, Robot(BRIRERELKeys.BRIRERELRobomasterSystemLeftHeadlightBrightness).LongValue);
                Assert.Equal(60, Robot(BRIRERELKeys.BRIRERELRobomasterSystemRightHeadlightBrightness).LongValue);
            }
        }

        // D8
        [Fact]
        public void QualityAndWindowSizeAreAppliedAndKept()
        {
            RunningApp app = SignedInAtMenu();
            try
            {
                ViewSettingDisplay page = OpenPage<ViewSettingDisplay>(app, ESettingViewType.SettingView_Display, "DisplayScrollView");
                // Quality option 0 selects graphics tier 1.
                page.OnChangeAPPQuality(0);
                Assert.Equal(UnityEngine.Rendering.GraphicsTier.Tier1, Graphics.activeTier);

                // Turning window mode on gives a 1280 by 720 window. In the size prompt, 1920 by
                // 1080 is Item0, and confirming it resizes the window while it stays windowed.
                // Turning window mode off goes back to full screen.
                page.OnWindowMode(true);
                Assert.False(Screen.fullScreen);
                Assert.Equal(1280, Screen.width);
                Assert.Equal("1280 * 720", TextAt(kDisplay + "WindowModeNode/WindowSizeNode/WindowSize"));

                page.OnClickWindowSize();
                Assert.Equal("1920 * 1080", TextAt(kPrompt + "/Scroll View/Viewport/Content/Item0/Label"));
                app.Do("toggle " + kPrompt + "/Scroll View/Viewport/Content/Item0 on");
                app.Do("click " + kPrompt + "/ButtonConfirm");
                Assert.Equal(1920, Screen.width);
                Assert.False(Screen.fullScreen);
                Assert.Equal("1920 * 1080", TextAt(kDisplay + "WindowModeNode/WindowSizeNode/WindowSize"));

                page.OnWindowMode(false);
                Assert.True(Screen.fullScreen);

                // The tier is forced to 3 before the restart. Seeing tier 1 afterwards proves the
                // saved quality was applied again at start rather than left over from before.
                Graphics.activeTier = UnityEngine.Rendering.GraphicsTier.Tier3;
                app = Restart(app);
                Assert.Equal(UnityEngine.Rendering.GraphicsTier.Tier1, Graphics.activeTier);
                page = OpenPage<ViewSettingDisplay>(app, ESettingViewType.SettingView_Display, "DisplayScrollView");
                // Window mode turned on again after the restart uses the stored 1920 by 1080 size,
                // not the 1280 default.
                page.OnWindowMode(true);
                Assert.Equal("1920 * 1080", TextAt(kDisplay + "WindowModeNode/WindowSizeNode/WindowSize"));
                Assert.Equal(1920, Screen.width);
            }
            finally
            {
                app.Dispose();
            }
        }

        // D9, and the rule that only the gamepad controller gets the gimbal factors.
        [Fact]
        public void GimbalSensitivityGoesToTheGamepadControllerAndIsSentAgainAtStart()
        {
            RunningApp app = SignedInAtMenu();
            try
            {
                ViewSettingControl page = OpenPage<ViewSettingControl>(app, ESettingViewType.SettingView_Control, "ControlScrollView");
                // With controller type 0, analytics report mode "0" and the yaw factor stays at
                // 1.0 on the robot. Type 1 is reported as "3", and the same slider value of 80
                // then reaches the robot as 1.6.
                page.OnControllerType(0);
                page.OnSensitivityMode(1);
                page.OnGimbalYawSensitivity(80);
                app.Do("wait 0.1");
                Assert.Equal("0", Reported("control_control_mode"));
                Assert.Equal(1.0f, Robot(BRIRERELKeys.BRIRERELRobomasterGamePadCtrlSensitivityYaw).FloatValue);

                page.OnControllerType(1);
                page.OnSensitivityMode(1);
                page.OnGimbalYawSensitivity(80);
                app.Do("wait 0.1");
                Assert.Equal("3", Reported("control_control_mode"));
                Assert.Equal(1.6f, Robot(BRIRERELKeys.BRIRERELRobomasterGamePadCtrlSensitivityYaw).FloatValue, 3);

                // No page is opened after the restart. The 1.6 comes from the app sending the
                // stored factor by itself at start.
                app = Restart(app);
                Assert.Equal(1.6f, Robot(BRIRERELKeys.BRIRERELRobomasterGamePadCtrlSensitivityYaw).FloatValue, 3);
            }
            finally
            {
                app.Dispose();
            }
        }

        // D10: the connected robot reports its chassis ranges, which hold the stored speeds.
        [Fact]
        public void OpeningTheControlPageKeepsTheStoredChassisSpeeds()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // The speeds are read before the page opens. The robot's default reported ranges
                // must not clamp or replace them when the page loads.
                float forward = SettingManager.GetValue<float>("Control", "ChassisMoveFSpeed");
                float acceleration = SettingManager.GetValue<float>("Control", "ChassisMoveACCSpeed");
                OpenPage<ViewSettingControl>(app, ESettingViewType.SettingView_Control, "ControlScrollView");
                app.Do("wait 0.1");

                Assert.Equal(forward, SettingManager.GetValue<float>("Control", "ChassisMoveFSpeed"));
                Assert.Equal(acceleration, SettingManager.GetValue<float>("Control", "ChassisMoveACCSpeed"));
            }
        }

        // D10
        [Fact]
        public void CustomChassisSpeedsReachTheRobotWithinItsRangesAndAreKept()
        {
            RunningApp app = SignedInAtMenu();
            try
            {
                RobotReportsChassisRanges();
                ViewSettingControl page = OpenPage<ViewSettingControl>(app, ESettingViewType.SettingView_Control, "ControlScrollView");
                UICustomSlider forward = Find(kControl + "MoveSpeedNode/MoveNode/MoveFNode/Slider").GetComponent<UICustomSlider>();
                Assert.Equal(3.5f, forward.maxValue);
                Assert.Equal(0.5f, forward.minValue);

                // Speed type 3 reaches the robot as level 4 with a forward maximum of 1.5. The
                // default button then sends 1.75 and moves the forward slider to match.
                page.OnSpeedType(3);
                app.Do("wait 0.1");
                Assert.Equal(4, Robot(BRIRERELKeys.BRIRERELRobomasterSystemChassisSpeedLevel).LongValue);
                Assert.Equal(1.5f, Robot(BRIRERELKeys.BRIRERELMainControllerMaxSpeedForward).FloatValue);

                page.OnChassisSpeedDefault();
                app.Do("wait 0.1");
                Assert.Equal(1.75f, Robot(BRIRERELKeys.BRIRERELMainControllerMaxSpeedForward).FloatValue);
                Assert.Equal(1.75f, forward.value);

                // The custom forward and backward speeds are stored and sent. After the restart,
                // choosing type 3 again sends 2.5 and 1.25 from storage.
                page.OnChassisMoveFrontSpeed(2.5f);
                page.OnChassisMoveBackSpeed(1.25f);
                app.Do("wait 0.1");
                Assert.Equal(2.5f, Robot(BRIRERELKeys.BRIRERELMainControllerMaxSpeedForward).FloatValue);

                app = Restart(app);
                // The ranges are played again for the restarted app before its control page opens.
                RobotReportsChassisRanges();
                page = OpenPage<ViewSettingControl>(app, ESettingViewType.SettingView_Control, "ControlScrollView");
                page.OnSpeedType(3);
                app.Do("wait 0.1");
                Assert.Equal(2.5f, Robot(BRIRERELKeys.BRIRERELMainControllerMaxSpeedForward).FloatValue);
                Assert.Equal(1.25f, Robot(BRIRERELKeys.BRIRERELMainControllerMaxSpeedBackward).FloatValue);
            }
            finally
            {
                app.Dispose();
            }
        }

        // D11, and the refusal without the water gun.
        [Fact]
        public void WaterGunModeNeedsTheGunAndAConfirmationAndTheFiringModeIsKept()
        {
            RunningApp app = SignedInAtMenu();
            try
            {
                // The robot reports its devices without the blaster.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, new BRIRERELListParamValue { list = new List<int> { (int)BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL } });
                ViewSettingControl page = OpenPage<ViewSettingControl>(app, ESettingViewType.SettingView_Control, "ControlScrollView");
                // The starting firing mode is reported as "1". Choosing mode 0 reports "0".
                Assert.Equal("1", Reported("control_firing_mode"));

                page.OnGunFireType(0);
                Assert.Equal("0", Reported("control_firing_mode"));
                // Without the gun in the device list, mode 1 is refused with the not-connected
                // prompt, and after confirming the reported mode stays "0".
                page.OnGunFireType(1);
                Assert.Equal(Languages.GetTextByKey("popup_guntype_noconect_desc"), Prompt());
                app.Do("click " + kPrompt + "/ButtonConfirm");
                Assert.Equal("0", Reported("control_firing_mode"));
                // Turning safe mode off is saved, and the restarted page shows both that and
                // firing mode 0.
                page.OnGunFireSafeMode(false);

                app = Restart(app);
                page = OpenPage<ViewSettingControl>(app, ESettingViewType.SettingView_Control, "ControlScrollView");
                Assert.Equal("0", Reported("control_firing_mode"));
                Assert.False(IsOn(kControl + "WaterGunModeNode/SafeModeNode/SwitchButton"));

                BRIRERELListParamValue devices = new BRIRERELListParamValue();
                devices.list = new List<int> { (int)BRIRERELRobotDeviceType.WATER_GUN };
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, devices);
                app.Do("wait 0.1");
                // With the water gun reported, mode 1 first shows the water gun warning, and only
                // confirming it reports mode "1".
                page.OnGunFireType(1);
                Assert.Equal(Languages.GetTextByKey("popup_guntype_watergun_warring_desc"), Prompt());
                app.Do("click " + kPrompt + "/ButtonConfirm");
                Assert.Equal("1", Reported("control_firing_mode"));
            }
            finally
            {
                app.Dispose();
            }
        }

        // D12
        [Fact]
        public void SensorSwitchesAreKeptAndTheControlTutorialsOpen()
        {
            RunningApp app = SignedInAtMenu();
            try
            {
                ViewSettingControl page = OpenPage<ViewSettingControl>(app, ESettingViewType.SettingView_Control, "ControlScrollView");
                // Turning the gyro on shows its sensitivity row. The vibrate change is checked
                // only after the restart.
                page.OnGyro(true);
                page.OnHandheldVibrate(false);
                Assert.True(Find(kControl + "GyroSensitivityNode").activeSelf);

                // Hidden in the prefab until asked for.
                GameObject tutorial = Setting().transform.Find("TutorialPanels/GamePadConnectTutorial/TutorialViewGamePadConnect").gameObject;
                Assert.False(tutorial.activeSelf);
                // The gamepad entry activates the tutorial panel inside the settings view.
                page.OnControlNodeGamePad();
                Assert.True(tutorial.activeSelf);

                app = Restart(app);
                OpenPage<ViewSettingControl>(app, ESettingViewType.SettingView_Control, "ControlScrollView");
                // Both sensor switches come back as set after the restart.
                Assert.True(IsOn(kControl + "GyroNode/SwitchButton"));
                Assert.False(IsOn(kControl + "HandheldVibrateNode/SwitchButton"));
            }
            finally
            {
                app.Dispose();
            }
        }

        // D13
        [Fact]
        public void CrosshairCalibrationStepsTheOffsetWithinItsLimitAndSendsItToTheRobot()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // The zoom factor is 10, and the crosshair starts centred at 5000 on both axes for
                // both zoom states.
                RobotSets(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor, new BRIRERELLongParamValue(10));
                BRIRERELSightBeadPositionParamValue centre = new BRIRERELSightBeadPositionParamValue();
                centre.zoomInSightBeadPositionX = centre.zoomInSightBeadPositionY = 5000;
                centre.zoomOutSightBeadPositionX = centre.zoomOutSightBeadPositionY = 5000;
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition, centre);
                ViewSettingControl page = OpenPage<ViewSettingControl>(app, ESettingViewType.SettingView_Control, "ControlScrollView");

                // The calibration view shows the FPV tool with its fire panel and without its
                // settings button. It also puts the robot into the safe mode that stops it moving,
                // and the X offset shows "0.00".
                page.OnOpenReticleSettingView();
                ReticleSettingView reticle = Carried<ReticleSettingView>(Find(kSetting + "/ReticleSettingView"));
                app.Do("wait 0.5");
                string fpv = kSetting + "/ReticleSettingView/FPVNode/ViewFPVTool";
                Assert.True(Find(fpv + "/FirePanel").activeSelf);
                Assert.False(Find(fpv + "/SettingButton").activeSelf);
                Assert.Equal((long)BRIRERELSystemSafeMode.CannotMove, Robot(BRIRERELKeys.BRIRERELRobomasterSystemSafeMode).LongValue);
                Assert.Equal("0.00", TextAt(kSetting + "/ReticleSettingView/bg/X"));

                // Each D press adds 0.01 to X. Fifty-one presses would give 0.51, but the offset
                // stops at the +0.50 limit. S then takes Y to -0.01.
                for (int press = 0; press < 51; press++)
                {
                    reticle.OnPressD();
                }
                reticle.OnPressS();
                Assert.Equal("+0.50", TextAt(kSetting + "/ReticleSettingView/bg/X"));
                Assert.Equal("-0.01", TextAt(kSetting + "/ReticleSettingView/bg/Y"));
                // W brings Y back to 0 before OK sends the offset. X at +0.50 reaches the robot as
                // 6250 against the 5000 centre, and Y stays at 5000.
                reticle.OnPressW();
                reticle.OnOK();
                app.Do("wait 0.1");

                BRIRERELSightBeadPositionParamValue sight = (BRIRERELSightBeadPositionParamValue)Robot(BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition);
                Assert.Equal(new[] { 6250, 5000 }, new[] { sight.zoomInSightBeadPositionX, sight.zoomInSightBeadPositionY });

                // Hiding the calibration view removes the FPV tool from the scene.
                reticle.gameObject.SetActive(false);
                app.Do("wait 0.1");
                Assert.Null(Find(fpv));
            }
        }

        // D14, and the speaker list that leaves out traditional Chinese.
        [Fact]
        public void AppLanguageIsKeptAndTheSpeakerLanguageAndVolumeReachTheRobot()
        {
            RunningApp app = SignedInAtMenu();
            try
            {
                ViewSettingSystem page = OpenPage<ViewSettingSystem>(app, ESettingViewType.SettingView_System, "SystemScrollView");
                // In the speaker list, Spanish is item 4. Choosing it updates the row's label and
                // sends the robot language that the app's Spanish maps to.
                page.OnSpeakerLanguageType();
                Assert.Equal(Languages.GetTextByKey("setting_language_type_es"), TextAt(kItems + "Item4/Label"));
                Choose(app, 4);
                // A volume of 42.9 reaches the robot as 42, so the fraction is dropped.
                page.OnSpeakerVolume(42.9f);
                app.Do("wait 0.1");
                Assert.Equal(Languages.GetTextByKey("setting_language_type_es"), TextAt(kSystem + "DeviceLanguageNode/CurrentLan"));
                Assert.Equal((long)Languages.AppLanguageType2RobotLanguageType(BRIRERELLanguageType.es), Robot(BRIRERELKeys.BRIRERELRobomasterSystemSpeakerLanguage).LongValue);
                Assert.Equal(42, Robot(BRIRERELKeys.BRIRERELRobomasterSystemSpeakerVolumn).LongValue);

                // The app language list is ordered by the language enum, so Choose takes the enum
                // value directly. The restart then shows Japanese is kept, and English is chosen
                // again at the end.
                page.OnChangeLanguage();
                Choose(app, (int)BRIRERELLanguageType.ja);
                string japanese = Languages.GetTextByKey("setting_language_type_ja");
                Assert.Equal(japanese, TextAt(kSystem + "LanguageNode/CurrentLan"));

                app = Restart(app);
                page = OpenPage<ViewSettingSystem>(app, ESettingViewType.SettingView_System, "SystemScrollView");
                Assert.Equal(BRIRERELLanguageType.ja, Languages.CurrentLanguageType);
                Assert.Equal(japanese, TextAt(kSystem + "LanguageNode/CurrentLan"));
                page.OnChangeLanguage();
                Choose(app, (int)BRIRERELLanguageType.en);
            }
            finally
            {
                app.Dispose();
            }
        }

        // D15
        [Fact]
        public void PowerSavingReachesTheRobotAndShutdownAsksWithTheBatteryLevel()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                BRIRERELLowPowerConsumptionParamValue power = new BRIRERELLowPowerConsumptionParamValue();
                // Only the time is set, so enable stays at its default of off and the switch shows
                // off. Turning it on sends enable with the robot's 180 unchanged.
                power.time = 180;
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption, power);
                ViewSettingSystem page = OpenPage<ViewSettingSystem>(app, ESettingViewType.SettingView_System, "SystemScrollView");
                Assert.False(IsOn(kSystem + "PowerModeNode/SwitchButton"));

                page.OnSetPowerMode(true);
                app.Do("wait 0.1");
                power = (BRIRERELLowPowerConsumptionParamValue)Robot(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption);
                Assert.True(power.enable);
                Assert.Equal(180, power.time);
                Assert.True(IsOn(kSystem + "PowerModeNode/SwitchButton"));

                // Time option 1 sends 60.
                page.OnSetPowerModeOnTime(1);
                app.Do("wait 0.1");
                Assert.Equal(60, ((BRIRERELLowPowerConsumptionParamValue)Robot(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption)).time);

                // The shutdown prompt puts the robot's battery level in place of "XXX", so 45
                // becomes "45%". After confirming, no waiting view is left open.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, new BRIRERELLongParamValue(45));
                app.Do("wait 0.1");
                page.OnRobotShutDown();
                Assert.Equal(Languages.GetTextByKey("setting_system_poweroff_popup_normal_subtitle").Replace("XXX", "45%"), Prompt());
                app.Do("click " + kPrompt + "/ButtonConfirm");
                app.Do("wait 0.1");
                Assert.Null(Find("UIViewRoot/ViewWaitting"));
            }
        }

        // D16
        [Fact]
        public void SdCardFormatIsRefusedWithoutACardOrWhileRecording()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // The format is refused in order. With no card, the not-inserted prompt shows;
                // with a card but while recording, the recording prompt shows. Only with a card
                // and no recording does the format confirmation appear.
                RobotSets(BRIRERELKeys.BRIRERELCameraSDCardIsInserted, new BRIRERELBoolParamValue(false));
                ViewSettingSystem page = OpenPage<ViewSettingSystem>(app, ESettingViewType.SettingView_System, "SystemScrollView");
                page.OnSDCardFormat();
                Assert.Equal(Languages.GetTextByKey("setting_system_sdcard_not_insert"), Prompt());
                app.Do("click " + kPrompt + "/ButtonConfirm");

                RobotSets(BRIRERELKeys.BRIRERELCameraSDCardIsInserted, new BRIRERELBoolParamValue(true));
                RobotSets(BRIRERELKeys.BRIRERELCameraIsRecording, new BRIRERELBoolParamValue(true));
                app.Do("wait 0.1");
                page.OnSDCardFormat();
                Assert.Equal(Languages.GetTextByKey("setting_system_sdcardreset_recording"), Prompt());
                app.Do("click " + kPrompt + "/ButtonConfirm");

                RobotSets(BRIRERELKeys.BRIRERELCameraIsRecording, new BRIRERELBoolParamValue(false));
                app.Do("wait 0.1");
                page.OnSDCardFormat();
                Assert.Equal(Languages.GetTextByKey("popup_sdformatt_desc"), Prompt());
                app.Do("click " + kPrompt + "/ButtonConfirm");
                Assert.Null(Find(kPrompt));
            }
        }

        // D17
        [Fact]
        public void PrivacySwitchesAreKeptTutorialsResetAndThePolicyOpens()
        {
            RunningApp app = SignedInAtMenu();
            try
            {
                int resets = 0;
                // Counts reset events so the test can check the reset tutorial handler raises
                // exactly one.
                EventMachine.Register(CommonEventID.Event_ResetTutorial, args => resets++);
                ViewSettingSystem page = OpenPage<ViewSettingSystem>(app, ESettingViewType.SettingView_System, "SystemScrollView");
                page.OnGPS(true);
                page.OnBRIRERELRobotInfo(true);
                page.OnMasteryTracker(true);
                page.OnResetTutorial();
                page.OnPrivacyTerms();

                // Resetting the tutorial raises the event once and adds one reset to the
                // statistics. The privacy entry opens the English policy page.
                Assert.Equal(1, resets);
                Assert.Equal(1, StatisticManager.GetStatisticValue(StatisticType.ResetNoviceGuide));
                Assert.EndsWith("privacy-policy-en.html", Application.LastOpenedURL);

                app = Restart(app);
                OpenPage<ViewSettingSystem>(app, ESettingViewType.SettingView_System, "SystemScrollView");
                // The three switches turned on are kept after the restart. The print-log switch
                // was never touched and stays off.
                Assert.True(IsOn(kSystem + "GPSNode/SwitchButton"));
                Assert.True(IsOn(kSystem + "BRIRERELRobotInfoNode/SwitchButton"));
                Assert.True(IsOn(kSystem + "MasteryTrackerNode/SwitchButton"));
                Assert.False(IsOn(kSystem + "PrintLogNode/SwitchButton"));
            }
            finally
            {
                app.Dispose();
            }
        }

        // D18, and the refusal while no robot is linked.
        [Fact]
        public void WizardEntriesOpenTheirViewsOnlyWhileTheRobotIsLinked()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                ViewSettingSystem page = OpenPage<ViewSettingSystem>(app, ESettingViewType.SettingView_System, "SystemScrollView");
                // The robot counts as linked at start, so the motor address view opens.
                page.OnMotorAddress();
                app.Do("wait 0.1");
                Assert.NotNull(Find("UIViewRoot/ViewMotorAddress"));

                // After the robot is reported unlinked, the click dismisses the prompt that
                // follows. The TOF entry is then refused with the armour prompt and opens no view.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(false));
                app.Do("wait 0.1");
                app.Do("click " + kPrompt + "/ButtonConfirm");
                page.OnTOFAddress();
                app.Do("wait 0.1");
                Assert.Equal(Languages.GetTextByKey("popup_armor_info2_desc"), Prompt());
                Assert.Null(Find("UIViewRoot/ViewTOFAddress"));
            }
        }

        // D18: the firmware entry changes the program's state, which closes the settings.
        [Fact]
        public void FirmwareEntryLeavesTheSettingsForTheUpgrade()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                ViewSettingSystem page = OpenPage<ViewSettingSystem>(app, ESettingViewType.SettingView_System, "SystemScrollView");
                // The firmware entry changes the app's state. Within a second the settings are
                // gone and the upgrade view is open.
                page.OnFirmwareUpgrade();
                app.Do("wait 1");

                Assert.Null(Find(kSetting));
                Assert.NotNull(Find("UIViewRoot/ViewFirmwareUpgrade"));
            }
        }

        // D18: removing the arm, which needs the arm linked too.
        [Fact]
        public void ArmRemovalNeedsTheArmAndClearsItsServosOnTheRobot()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                ViewSettingSystem page = OpenPage<ViewSettingSystem>(app, ESettingViewType.SettingView_System, "SystemScrollView");
                // While the arm is not linked, removal is refused with the offline prompt. Once
                // the arm is linked, confirming sets both servo IDs on the robot to the invalid ID
                // and shows the success prompt.
                page.OnRoboticArmUnInstall();
                Assert.Equal(Languages.GetTextByKey("setting_system_robotic_arm_uninstall_arm_offline"), Prompt());
                app.Do("click " + kPrompt + "/ButtonConfirm");

                RobotSets(BRIRERELKeys.BRIRERELRobomasterArmConnection, new BRIRERELBoolParamValue(true));
                app.Do("wait 0.1");
                page.OnRoboticArmUnInstall();
                Assert.Equal(Languages.GetTextByKey("setting_system_robotic_arm_uninstall_desc1"), Prompt());
                app.Do("click " + kPrompt + "/ButtonConfirm");
                app.Do("wait 0.1");

                BRIRERELArmServoIDParamValue servos = (BRIRERELArmServoIDParamValue)Robot(BRIRERELKeys.BRIRERELMainControllerArmServoID);
                Assert.Equal(BRIRERELArmServoIDParamValue.kInvalidServoID, servos.MainServoID);
                Assert.Equal(BRIRERELArmServoIDParamValue.kInvalidServoID, servos.ViceServoID);
                Assert.Equal(Languages.GetTextByKey("setting_system_robotic_arm_unintsall_arm_sucess"), Prompt());
            }
        }

        // D19
        [Fact]
        public void ModulesPageListsOnlineServosAndBlinksTheChosenOne()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // Servo 2's firmware version is set before the page opens, so the info panel can
                // show it.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterServoFirmwareVersion2, new BRIRERELStringParamValue("00.01.00.12"));
                ViewSettingModules page = OpenModules(app);
                BRIRERELListParamValue online = new BRIRERELListParamValue();
                // With servos 2 and 3 online, node 1 is hidden and node 2 is named after its
                // number.
                online.list = new List<int> { 2, 3 };
                RobotSets(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, online);
                app.Do("wait 0.1");
                Assert.False(Find(kModules + "Content/ServoNode/Content/Node1").activeSelf);
                Assert.Equal(Languages.GetTextByKey("setting_modules_servo_num").Replace("XXX", "2"), TextAt(kModules + "Content/ServoNode/Content/Node2/Name"));

                app.Do("toggle " + kModules + "Content/ServoNode/Content/Node2 on");
                // Showing servo 2 fills in its ID and version, and makes its LED flash forever.
                // About three seconds later the LED goes back to always on.
                page.OnServoShow(2);
                app.Do("wait 0.1");
                Assert.Equal(Languages.GetTextByKey("setting_modules_info_ID") + ": 2", TextAt(kModules + "ModulesInfo/ServoInfo/ID"));
                Assert.Equal(Languages.GetTextByKey("setting_modules_version") + ": 00.01.00.12", TextAt(kModules + "ModulesInfo/ServoInfo/Version"));
                DJILEDColorParamValue led = (DJILEDColorParamValue)Robot(BRIRERELKeys.BRIRERELRobomasterServoLEDColor);
                Assert.Equal(2, led.deviceID);
                Assert.Equal(DJILEDFlashMode.FlashMode_Forever, led.flashMode);

                app.Do("wait 3.1");
                Assert.Equal(DJILEDFlashMode.FlashMode_Always, ((DJILEDColorParamValue)Robot(BRIRERELKeys.BRIRERELRobomasterServoLEDColor)).flashMode);
            }
        }

        // D19: the arm's load mode, asked before it is turned on, and an add button.
        [Fact]
        public void ArmLoadModeIsConfirmedBeforeItReachesTheRobot()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                ViewSettingModules page = OpenModules(app);
                // While the arm is unloaded, the mode button offers to turn load mode on.
                // Confirming the prompt sends load mode, and the button then offers to turn it
                // off.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterArmControlMode, new BRIRERELLongParamValue((long)BRIRERELArmControlMode.AC_UNLOAD));
                app.Do("wait 0.1");
                Assert.Equal(Languages.GetTextByKey("setting_system_robotic_arm_load_mode_turn_on"), TextAt(kModules + "ModulesInfo/ArmInfo/Mode/Button/Text"));

                page.OnArmMode();
                Assert.Equal(Languages.GetTextByKey("setting_system_robotic_arm_load_mode_turn_on_tip_content"), Prompt());
                app.Do("click " + kPrompt + "/ButtonConfirm");
                app.Do("wait 0.1");
                Assert.Equal((long)BRIRERELArmControlMode.AC_LOAD, Robot(BRIRERELKeys.BRIRERELRobomasterArmControlMode).LongValue);
                Assert.Equal(Languages.GetTextByKey("setting_system_robotic_arm_load_mode_turn_off"), TextAt(kModules + "ModulesInfo/ArmInfo/Mode/Button/Text"));

                // The add-servo button opens the first servo address view.
                page.OnAddNodeNewServo();
                app.Do("wait 0.1");
                Assert.NotNull(Find("UIViewRoot/ViewServoAddress1"));
            }
        }

        // D20
        [Fact]
        public void MessageCenterSlidesInFromTheSettings()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // The message center shows its FG cover while it slides in. After 0.6 seconds
                // more, its content sits at x 0 within three decimals and the cover is hidden.
                OpenSettings(app).OnMessageCenterButtonClick();
                app.Do("wait 0.1");
                Assert.True(Find("UIViewRoot/ViewMessageCenter/FG").activeSelf);

                app.Do("wait 0.6");
                Assert.Equal(0f, Find("UIViewRoot/ViewMessageCenter/Content").transform.position.x, 3);
                Assert.False(Find("UIViewRoot/ViewMessageCenter/FG").activeSelf);
            }
        }
    }
}

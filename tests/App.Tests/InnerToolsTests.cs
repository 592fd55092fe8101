using System.Collections.Generic;
using System.IO;
using BRIREREL;
using BRIREREL.Foundations;
using COMMON;
using Module.InnerTools;
using Module.InnerTools.View;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The inner (debug) tools. Nothing in the program opens their host, so each page is made from its
    /// prefab, which carries the page's script, and its handlers (wired in the prefab) are called as its
    /// buttons would call them.
    /// </summary>
    [Collection("Engine")]
    public class InnerToolsTests
    {
        /// <summary>
        /// This instantiates the prefab and takes its component. A wrong prefab path or a missing
        /// component fails at first use.
        /// </summary>
        private static T Open<T>(string prefab) where T : Component
        {
            return Object.Instantiate(Resources.Load<GameObject>(prefab)).GetComponent<T>();
        }

        private static T OpenPage<T>() where T : UITool
        {
            // Page prefabs are named after their script class. Pages named otherwise use Open
            // directly.
            return Open<T>("InnerToolsView/" + typeof(T).Name);
        }

        private static string TextOf(Component page, string path)
        {
            // A path missing from the prefab ends in a null reference here.
            return page.transform.Find(path).GetComponent<Text>().text;
        }

        private static BRIRERELCommandController Robot
        {
            // The tests both feed robot readings into this controller and read back the values the
            // pages sent to it.
            get { return BRIRERELServiceManager.Instance.Command; }
        }

        private static BRIRERELParamValue KeptByRobot(BRIRERELKeys key)
        {
            return Robot.GetAvailableValueForKey(key).Value;
        }

        /// <summary>
        /// This is only used with apps started against the server. The waits give the login view
        /// time to appear and the server time to answer.
        /// </summary>
        private static void LogIn(RunningApp app)
        {
            app.Do("wait 2");
            app.Do("type UIViewRoot/ViewLoginAndRegister/AccountInputField learner@example.com");
            app.Do("type UIViewRoot/ViewLoginAndRegister/PasswordInputField Robot2024");
            app.Do("click UIViewRoot/ViewLoginAndRegister/ButtonLogin");
            app.Do("wait 3");
        }

        [Fact]
        public void ChassisGimbalAndCameraPagesSetTheRobot()
        {
            using (RunningApp app = new RunningApp())
            {
                // This lets the app finish starting before pages are made. The short wait after
                // opening lets each page's Start run before its handlers are called.
                app.Do("wait 2.5");
                ViewChassis chassis = OpenPage<ViewChassis>();
                ViewGimbal gimbal = OpenPage<ViewGimbal>();
                ViewCamera camera = OpenPage<ViewCamera>();
                app.Do("wait 0.2");

                Dropdown mode = chassis.transform.Find("modeScrollView/Viewport/Content/ControlCarModeNode/Dropdown").GetComponent<Dropdown>();
                // Unity's Dropdown clamps its value to the option range, so options are added
                // before value 2 can be chosen.
                mode.AddOptions(new List<string> { "0", "1", "2" });
                mode.value = 2;
                chassis.SetCarControlMode();
                gimbal.OnGimbalMode(2);
                camera.OnVideoModeButtonClicked();
                app.Do("wait 0.2");

                Assert.Equal(2, KeptByRobot(BRIRERELKeys.BRIRERELMainControllerChassisCarControlMode).IntValue);
                Assert.Equal(2, KeptByRobot(BRIRERELKeys.BRIRERELGimbalWorkMode).IntValue);
                Assert.Equal("开始录像 00:00", TextOf(camera, "Viewport/Content/CameraActionNode/Button/Text"));
                Assert.True(camera.mCameraVideoSize.activeSelf);
                Assert.False(camera.mCameraPhotoSize.activeSelf);
            }
        }

        [Fact]
        public void ChassisGunAndJudgePagesShowTheRobotsReadings()
        {
            using (RunningApp app = new RunningApp())
            {
                app.Do("wait 2.5");
                ViewChassis chassis = OpenPage<ViewChassis>();
                ViewGun gun = OpenPage<ViewGun>();
                ViewJudge judge = OpenPage<ViewJudge>();
                app.Do("wait 0.2");
                // This resets the fire count so the single fire below shows as "1".
                gun.OnResetFrequency();

                // Each reading maps to a text below: speed 120 and degree 45.5 go to motor 1, and
                // HP 800 to the judge page. Armor 3, an impact hit, and player 4 also go to the
                // judge page.
                Robot.SetValueForKey(BRIRERELKeys.DJIESCMotorInfomation1, new BRIRERELChassisEscParamValue { speed = 120, degree = 45.5f });
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire, new BRIRERELLongParamValue(1));
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, new BRIRERELFloatParamValue(800));
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELArmorUnderAttack, new BRIRERELArmorUnderAttackParamValue { index = 3, attackType = BRIRERELArmorUnderAttackType.Impact, damage = 100, playerID = 4 });
                app.Do("wait 0.2");

                Assert.Equal("120", TextOf(chassis, "electronicScrollView/Viewport/Content/motorAngular1/Text"));
                Assert.Equal("45.5", TextOf(chassis, "electronicScrollView/Viewport/Content/motorAngle1/Text"));
                Assert.Equal("1", TextOf(gun, "Viewport/Content/frequencyNode/Text"));
                Assert.Equal("当前血量: 800", TextOf(judge, "Viewport/Content/SendHPNode/currentHP"));
                Assert.Equal("碰撞", TextOf(judge, "Viewport/Content/HitTypeNode/Text"));
                Assert.Equal("ID = 3", TextOf(judge, "Viewport/Content/HitedArmorNode/Text"));
                Assert.Equal("4", TextOf(judge, "Viewport/Content/RoleID/Text"));
            }
        }

        [Fact]
        public void VisionPageShowsTheModeTheRobotRunsAndPerceptionSwitchesMarkers()
        {
            using (RunningApp app = new RunningApp())
            {
                app.Do("wait 2.5");
                ViewVrsion vision = OpenPage<ViewVrsion>();
                ViewPerception perception = OpenPage<ViewPerception>();
                app.Do("wait 0.2");

                // The first click turns auto aim on and leaves auto follow off. The second click
                // turns it off and sets the robot's detection type to none.
                vision.OnAutoAimButtonClicked();
                app.Do("wait 0.2");
                Assert.Equal("ON", TextOf(vision, "Viewport/Content/VisionAutoAimNode/Button/Text"));
                Assert.Equal("OFF", TextOf(vision, "Viewport/Content/VisionAutoFollowNode/Button/Text"));

                vision.OnAutoAimButtonClicked();
                app.Do("wait 0.2");
                Assert.Equal("OFF", TextOf(vision, "Viewport/Content/VisionAutoAimNode/Button/Text"));
                Assert.Equal(BRIRERELDetectionType.BRIRERELDetectionTypeNone, ((BRIRERELDetectionEnableParamValue)KeptByRobot(BRIRERELKeys.BRIRERELVisionDetectionEnable)).type);

                perception.OnSwitchChange(1);
                app.Do("wait 0.2");
                Assert.Equal(1, KeptByRobot(BRIRERELKeys.BRIRERELPerceptionMarkerEnable).IntValue);
            }
        }

        [Fact]
        public void LinkPagesShowTheRobotsWifiAndSdrAndSetThem()
        {
            using (RunningApp app = new RunningApp())
            {
                app.Do("wait 2.5");
                // These are set before the pages open, so the values are there when the pages
                // first read them.
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELWiFiLinkSSID, new BRIRERELStringParamValue("RoboLab"));
                Robot.SetValueForKey(BRIRERELKeys.DJISDRLinkChannelSelectionMode, (long)DJISDRChannelSelectionMode.MANUAL);
                Robot.SetValueForKey(BRIRERELKeys.DJISDRLinkIsDualFreqSupported, new BRIRERELBoolParamValue(false));
                ViewWiFi wifi = OpenPage<ViewWiFi>();
                ViewSDR sdr = OpenPage<ViewSDR>();
                ViewRDKDebug rdk = OpenPage<ViewRDKDebug>();
                ViewChip1860 chip = OpenPage<ViewChip1860>();
                app.Do("wait 0.2");

                // A signal quality of 30 is expected to show as level 3.
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELAirLinkSignalQuality, 30);
                Robot.SetValueForKey(BRIRERELKeys.DJISDRLinkCurrentFreqPoint, 1041L);
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemDebugLog, new BRIRERELStringParamValue("link ok"));
                wifi.OnWiFiLinkChannelSelectionMode(false);
                sdr.OnBandwidthChanged(false);
                rdk.OnSWDebugEnableButtonClicked();
                app.Do("wait 0.2");

                Assert.Equal("RoboLab", wifi.transform.Find("Viewport/Content/WiFiSSIDNode/InputField").GetComponent<InputField>().text);
                Assert.Equal("Quality LV.3 [30]", TextOf(wifi, "Viewport/Content/WiFiChannelModeNode/Quality"));
                Assert.Equal("Manual", TextOf(wifi, "Viewport/Content/WiFiChannelModeNode/Mode"));
                Assert.Equal(1, KeptByRobot(BRIRERELKeys.BRIRERELWiFiLinkChannelSelectionMode).IntValue);
                Assert.Equal("2440.5 MHz", TextOf(sdr, "Viewport/Content/FreqPoint/FreqPointText"));
                Assert.Equal((int)DJISDRBandwidth._10M, KeptByRobot(BRIRERELKeys.DJISDRLinkBandwidth).IntValue);
                Assert.Equal("OFF", TextOf(rdk, "Viewport/Content/SWLinkDebugSwitchNode/Button/Text"));
                // The debug log line becomes the first entry in the chip page's log list.
                Assert.Equal("link ok", chip.transform.Find("Viewport/Content/FlightControllerLogNode/ScrollView/Viewport/Content").GetChild(0).GetComponent<Text>().text);
            }
        }

        [Fact]
        public void OverviewListsTheAppAndFirmwareVersions()
        {
            using (RunningApp app = new RunningApp())
            {
                app.Do("wait 2.5");
                ViewPandect overview = OpenPage<ViewPandect>();
                // The versions are set after the page opens, so the page must pick up later
                // changes.
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELGimbalFirmwareVersion, new BRIRERELStringParamValue("01.02.0300"));
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELArmorFirmwareVersion3, new BRIRERELStringParamValue("00.04.0100"));
                app.Do("wait 0.2");

                Assert.Equal(Application.version, TextOf(overview, "Viewport/Content/AppVersionNode/Text"));
                Assert.Equal("01.02.0300", TextOf(overview, "Viewport/Content/GimbalFirmwareNode/Text"));
                // The armor version is prefixed with its armor index, here 3.
                Assert.Equal("3 - 00.04.0100", TextOf(overview, "Viewport/Content/ArmorFirmwareNode/Text3"));
            }
        }

        [Fact]
        public void UpgradeStressTestDownloadsTheReleasesFromTheFirmwareServerAndStarts()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                LogIn(app);
                // Releases downloaded by an earlier run would skip the download.
                if (Directory.Exists(Common.DataPath + "TestFirewareUpgrade"))
                {
                    // The directory is deleted recursively, because it holds the downloaded
                    // release files.
                    Directory.Delete(Common.DataPath + "TestFirewareUpgrade", true);
                }
                ViewUpgradeTestTool tool = OpenPage<ViewUpgradeTestTool>();
                app.Do("wait 3");
                // The tool goes from asking for a download, to waiting to upgrade, to upgrading.
                // Each state is checked after a fixed wait.
                Assert.Equal("请下载固件包", TextOf(tool, "Viewport/Content/InfoNode"));

                tool.OnClickDownload();
                app.Do("wait 3");
                Assert.Equal("等待升级", TextOf(tool, "Viewport/Content/InfoNode"));

                tool.OnClickUpgrade();
                app.Do("wait 2");
                Assert.StartsWith("正在升级...", TextOf(tool, "Viewport/Content/InfoNode"));
            }
        }

        [Fact]
        public void LabPageSwitchesTheEnvironmentAndEncryptsAndDecryptsDspFiles()
        {
            using (RunningApp app = new RunningApp())
            {
                app.Do("wait 2.5");
                ViewLab lab = OpenPage<ViewLab>();
                LabEnvironment before = BRIRERELLabManager.Instance.mLabEnvironment;
                // The URL field must be filled before choosing the custom environment, because
                // that choice stores the field's text.
                lab.transform.Find("Viewport/Content/LabEnvironmentUrlNode/InputField").GetComponent<InputField>().text = "http://127.0.0.1:5080/lab";
                lab.SetLabEnvironment((int)LabEnvironment.DevelopmentEnvironment_Custom);
                Assert.Equal(LabEnvironment.DevelopmentEnvironment_Custom, BRIRERELLabManager.Instance.mLabEnvironment);
                Assert.Equal("http://127.0.0.1:5080/lab", GlobeTestValue.LabCustomUrlCode);

                string projects = Common.GetPersistentDataPath + "/dsp_projects";
                string decrypted = projects + "/decrypted_project";
                Directory.CreateDirectory(decrypted);
                File.WriteAllText(decrypted + "/drive.dsp", "<dji><code>forward</code></dji>");
                // Encryption rewrites the file in place inside decrypted_project. Decryption reads
                // from dsp_projects and writes back into decrypted_project, so the encrypted text
                // is copied there first.
                lab.EncryptDsp();
                string encrypted = File.ReadAllText(decrypted + "/drive.dsp");
                Assert.NotEqual("<dji><code>forward</code></dji>", encrypted);
                File.WriteAllText(projects + "/drive.dsp", encrypted);
                lab.DecryptDsp();
                Assert.Equal("<dji><code>forward</code></dji>", File.ReadAllText(decrypted + "/drive.dsp"));
                // The working files are removed and the previous lab environment is restored,
                // because both are shared with later runs.
                Directory.Delete(projects, true);
                lab.SetLabEnvironment((int)before);
            }
        }

        [Fact]
        public void MasterBoardUpdatesTheLearnersGrowthDataOnTheServer()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                LogIn(app);
                ViewMasterBoard board = OpenPage<ViewMasterBoard>();

                board.OnTypeChange((int)Module.Account.UserGrowthDataType.DrivingMileage);
                board.transform.Find("Viewport/Content/UpdateData/InputField").GetComponent<InputField>().text = "42";
                // With this toggle on, the toast expects the value to become exactly the 42 typed.
                board.transform.Find("Viewport/Content/UpdateData/IsCoverToggle").GetComponent<Toggle>().isOn = true;
                board.OnUpdateData();
                app.Do("wait 1");
                Assert.Contains("更新成功，数据变成42", app.Do("tree UIViewRoot/ViewToast"));
            }
        }

        [Fact]
        public void GamepadServerActivationTestIsRefused()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                app.Do("wait 2.5");
                ViewGamePad pad = OpenPage<ViewGamePad>();
                app.Do("wait 0.2");

                pad.OnServerTestButtonClicked();
                app.Do("wait 2");

                // A refused activation leaves the activate time as N/A.
                Assert.EndsWith("ActivateTime: N/A", TextOf(pad, "Viewport/Content/GamePadTestNode/Text"));
            }
        }

        [Fact]
        public void FactoryPageShowsTheActivationFlags()
        {
            using (RunningApp app = new RunningApp())
            {
                app.Do("wait 2.5");
                ViewRobotFactory factory = Open<ViewRobotFactory>("InnerToolsView/0RobotFactoryScrollView");
                app.Do("wait 0.2");

                // Each toggle must mirror the current flag, whatever its value.
                Assert.Equal(Module.RobotFactory.System.FactoryGlobalValue.isCrossActivate, factory.transform.Find("Viewport/Content/CrossActivateSwitchNode/Toggle").GetComponent<Toggle>().isOn);
                Assert.Equal(BRIRERELControllerManager.Instance().GetActivationController().GetRobotActivation().GetBackgroundActivateEnabled(),
                    factory.transform.Find("Viewport/Content/ActivateEnableNode/Toggle").GetComponent<Toggle>().isOn);
            }
        }

        [Fact]
        public void DebugOverlaysShowFpsPlotsAndTheRobotsDebugRect()
        {
            using (RunningApp app = new RunningApp())
            {
                app.Do("wait 2.5");
                ViewDebugInfo info = Open<ViewDebugInfo>("ViewDebugInfo");
                ViewOscilloscope scope = Open<ViewOscilloscope>("ViewOscilloscope");
                ViewDrawRect rect = Open<ViewDrawRect>("ViewDrawRect");
                info.AddInfo(() => "Speed 1.5");
                app.Do("wait 0.2");

                EventMachine.SendEvent(InnerToolsEventID.ITEventID_Oscillosco, "speed", 12f);
                EventMachine.SendEvent(InnerToolsEventID.ITEventID_Oscillosco, "speed", 20f);
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELVisionDebugRect, new BRIRERELVisionDebugRectParamValue { X = 0.5f, Y = 0.25f, Width = 0.1f, Height = 0.1f, R = 1, A = 1 });
                app.Do("wait 0.2");

                Assert.Contains("FPS : 30.00", TextOf(info, "Text"));
                Assert.Contains("Speed 1.5", TextOf(info, "Text"));
                Vector2[] plot = scope.transform.Find("Container/speed").GetComponent<UILineRenderer>().Points;
                Assert.Equal(2, plot.Length);
                // The two samples are 12 and 20, so their plot points differ by 20 - 12 = 8.
                Assert.Equal(8f, plot[1].y - plot[0].y);
                // The rect's position is a screen fraction. X scales by width and y by negative
                // height, so (0.5, 0.25) maps to (0.5w, -0.25h).
                Assert.Equal(new Vector2(0.5f * Screen.width, -0.25f * Screen.height), rect.transform.Find("Rect").GetComponent<RectTransform>().anchoredPosition);
            }
        }

        [Fact]
        public void TestScriptsEditSettingsFromKeysAnimateDrawAndToastTheFirstException()
        {
            using (RunningApp app = new RunningApp())
            {
                app.Do("wait 2.5");
                Open<SettingTest1>("SettingTest1");
                ProgressAnim progress = Open<ProgressAnim>("ProgressAnim");
                VisionTest vision = Open<VisionTest>("VisionTest");
                ((RectTransform)vision.transform).sizeDelta = new Vector2(1920, 1080);
                vision.pos = new Vector2(0.25f, 0.5f);
                Open<CatchException>("CatchException");
                app.Do("wait 0.1");
                // The sensitivity key is suffixed with the current controller, so the controller
                // is read before the key press.
                int controller = SettingManager.GetValue<int>("Control", "Controller");

                app.Do("key Keypad1");
                app.Do("wait 0.5");
                Debug.LogException(new System.InvalidOperationException("first"));
                Debug.LogException(new System.InvalidOperationException("second"));
                app.Do("wait 1");

                Assert.Equal(100, SettingManager.GetValue<int>("Control", "MoveFBSensitivity" + controller));
                Assert.NotEqual(Vector3.zero, progress.light.transform.localPosition);
                Assert.Equal(new Vector2(0.25f * Screen.width, -0.5f * Screen.height), ((RectTransform)vision.mRect.transform).anchoredPosition);
                // Splitting on the message gives 2 parts only if it appears once, so only the
                // first exception is toasted.
                Assert.Equal(2, app.Do("tree UIViewRoot/ViewToast").Split("The app ran into an error").Length);
            }
        }
    }
}

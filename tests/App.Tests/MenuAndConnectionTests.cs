/*
 * Drives the running app through text commands given to RunningApp.Do ("wait", "type", "click",
 * "key", "tree"), finds scene objects by path with Engine.FindPath, and plays the robot by setting
 * keys in the service manager's command store, which the app's listeners then act on. Most tests
 * sign in first with SignedInAtMenu, then press menu or guide handlers and assert on the views,
 * texts, sprites and stored settings that follow. The network tests instead move the app's UDP
 * listener to a free loopback port with BroadcastListener, send it robot broadcasts built by
 * Broadcast, and poll with WaitFor, because those datagrams are handled on another thread. The
 * tests share the data folder and program statics, so each one takes back what it changes, in
 * Dispose or in finally blocks. Being in the "Engine" xUnit collection keeps them from running in
 * parallel with the other tests of that collection.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Base.CONTROL;
using BRIREREL;
using BRIREREL.Base.Service;
using BRIREREL.Base.Service.Internal;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service;
using COMMON;
using Module.FirmwareUpgrade;
using Module.Menu.View;
using Module.RMConnection.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace App.Tests
{
    /// <summary>
    /// The main menu and connecting a robot: the menu's buttons, the connection guide, the status-bar robot info,
    /// discovery and pairing, the country code pushed to the robot, the network state.
    /// The menu's buttons other than the play modes, the guide's cells and its password field are wired to their
    /// handlers in prefabs, which the engine stand-in does not have: the tests call those handlers. Components a
    /// prefab carries (the guide's PC layout, the status-bar robot info and its spawner) are attached by the tests.
    /// </summary>
    [Collection("Engine")]
    public class MenuAndConnectionTests : IDisposable
    {
        /// <summary>
        /// Scene paths of the views the tests look up; kIntro is the first step of the guide's
        /// router page, where the network fields, password field and QR image sit.
        /// </summary>
        private const string kMenu = "UIViewRoot/ViewMenu";
        private const string kLogin = "UIViewRoot/ViewLoginAndRegister";
        private const string kGuide = "UIViewRoot/ViewRMConnection/ViewRMConnectionPCNew";
        private const string kIntro = kGuide + "/ModePage/StationPanel/Step1/IntroText";

        /// <summary>
        /// Signs in through the login view against the server stand-in. A fresh data folder goes to guidance first
        /// (GuidanceStep 0, see LogicState.StateLoginAndRegister); the step is set through the program's own
        /// StatisticManager to the value a finished guidance leaves, so the sign-in lands on the menu.
        /// </summary>
        private static RunningApp SignedInAtMenu(string account = "learner@example.com", string button = "ButtonLogin")
        {
            // The app is started against the test server before the guidance step is set, so the
            // step only has to be in place by the time the sign-in is handled, a few waits later.
            RunningApp app = new RunningApp(RunningApp.ServerUrl);
            StatisticManager.Set(StatisticType.GuidanceStep, 5);
            // Clearing the per-version key makes the what's-new panel show on every sign-in, which
            // MenuShowsTheAppVersionAndTheWhatsNewPanelOncePerVersion depends on.
            BRIRERELPlayerPrefs.DeleteKey(NewVersionShowKey);
            app.Do("wait 2");
            // The button parameter lets the same path register a new account ("ButtonRegister")
            // instead of signing in; the password is the same for every account these tests use.
            app.Do("type " + kLogin + "/AccountInputField " + account);
            app.Do("type " + kLogin + "/PasswordInputField Robot2024");
            app.Do("click " + kLogin + "/" + button);
            // Three seconds of frames give the login round trip and the move to the menu time to
            // finish before the caller looks for kMenu.
            app.Do("wait 3");
            return app;
        }

        /// <summary>
        /// Built from Application.version, so the what's-new panel is tracked per app version: a
        /// new version gets a new key and shows the panel again.
        /// </summary>
        private static string NewVersionShowKey
        {
            get { return Application.version + "_newVersionShowKey"; }
        }

        /// <summary>
        /// The data folder is shared by the tests of a run: settings these tests change, which would steer other tests
        /// (guidance, the guide's stored networks, the interface type, the country-code switch), are taken back.
        /// </summary>
        public void Dispose()
        {
            // Step 0 is the fresh-folder value, so the next test that starts the app meets
            // guidance as it would on a new install.
            StatisticManager.Set(StatisticType.GuidanceStep, 0);
            // Each key listed here is set by some test in this class, through the menu, the guide,
            // the connection controller or directly, and would otherwise carry over into later
            // tests.
            foreach (string key in new[] { NewVersionShowKey, Common.FirmwareVersionKey, "WiFiCountryCodeSwitch", "kNetworkInterfaceType",
                "kWireConnectSSID", "RM_CONNECTED_DEVICE_ID_KEY", "connect_latest_wifi_name_pc_key", "connect_latest_wifi_pwd_pc_key", "connect_prefix_wifi_pwdHomeNet" })
            {
                PlayerPrefs.DeleteKey(key);
            }
            // Save writes the deletions out, so a RunningApp started afterwards reads the folder
            // without them.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Looked up again on each use because entering a module destroys the menu and returning
        /// builds a new one, so a stored reference would point at a dead view.
        /// </summary>
        private static ViewMenu Menu
        {
            get { return Engine.FindPath(kMenu).GetComponent<ViewMenu>(); }
        }

        /// <summary>Opens the connection guide from the menu; the PC layout it loads carries its view component.</summary>
        private static ViewRMConnectionPCNew OpenGuide(RunningApp app)
        {
            // Called directly because this button is wired in a prefab; the guide also takes the
            // robot's control lock here (see DirectModeGuideLocksTheRobotsControlUntilClosed).
            Menu.OnClickRMConnectionButton();
            app.Do("wait 0.1");
            // Carried asserts the PC layout brought exactly one guide component, so a wrong or
            // changed layout fails here, before any handler is called.
            ViewRMConnectionPCNew guide = Carried<ViewRMConnectionPCNew>(Engine.FindPath(kGuide));
            // A second round of frames runs after the guide is found, before the tests call its
            // handlers.
            app.Do("wait 0.1");
            return guide;
        }

        /// <summary>Plays the robot's side: sets a key's value on the robot, which pushes it to the app's listeners.</summary>
        private static void Robot(BRIRERELKeys key, BRIRERELParamValue value)
        {
            // SetValueForKey acts as the robot reporting a value, so everything subscribed to that
            // key reacts as it would to a real robot.
            BRIRERELServiceManager.Instance.Command.SetValueForKey(key, value);
        }

        private static BRIRERELParamValue RobotValue(BRIRERELKeys key)
        {
            // Reads back what the app's side last set for a key; the country-code tests use it to
            // see what the app pushed to the robot.
            return BRIRERELServiceManager.Instance.Command.GetAvailableValueForKey(key).Value;
        }

        /// <summary>The script a layout's prefab carries (never added here, so a prefab without it fails).</summary>
        private static T Carried<T>(GameObject holder)
        {
            // Assert.Single fails both when the component is absent and when more than one is
            // attached.
            return Assert.Single(holder.GetComponents<T>());
        }

        private static string Shown(string path)
        {
            // Works only for objects that carry a UI Text; for a missing path it fails, unlike
            // Active.
            return Engine.FindPath(path).GetComponent<Text>().text;
        }

        private static bool Active(string path)
        {
            GameObject found = Engine.FindPath(path);
            // A missing object counts as inactive, so tests can assert that a panel is gone or
            // hidden without telling the two apart; activeInHierarchy is also false when a parent
            // is inactive.
            return found != null && found.activeInHierarchy;
        }

        /// <summary>Runs frames until a datagram sent to the app has been handled (it arrives on another thread).</summary>
        private static void WaitFor(RunningApp app, Func<bool> done)
        {
            // At most 200 rounds: 10 ms of real time for the receiving thread plus 0.05 s of
            // frames for the main thread to handle what arrived. On timeout it returns quietly and
            // the caller's next assertion reports the failure.
            for (int i = 0; i < 200 && !done(); i++)
            {
                Thread.Sleep(10);
                app.Do("wait 0.05");
            }
        }

        /// <summary>Reads back the text a QR image encodes.</summary>
        private static string QRText(string imagePath)
        {
            Texture2D texture = Engine.FindPath(imagePath).GetComponent<Image>().sprite.texture;
            // Mip level 0 holds the full-size pixels the QR image was drawn with.
            Color[] pixels = texture.GetPixels(0);
            byte[] gray = new byte[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                // The red channel alone decides each pixel: above half intensity is white (255),
                // anything else black (0), so the luminance source gets a clean two-tone Gray8
                // buffer with one byte per pixel.
                gray[i] = pixels[i].r > 0.5f ? (byte)255 : (byte)0;
            }
            LuminanceSource source = new RGBLuminanceSource(gray, texture.width, texture.height, RGBLuminanceSource.BitmapFormat.Gray8);
            // HybridBinarizer turns the gray buffer into the bit matrix that the ZXing QR reader
            // decodes; the decoded text is then compared with the message the program builds for
            // the same network.
            return new QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(source))).Text;
        }

        /// <summary>
        /// This machine reports no Wi-Fi, and the platform stand-in has no way to report one: this raises the
        /// platform's Wi-Fi callback that the network context registered (BRIRERELNetworkContext.OnWiFiSSIDChanged).
        /// </summary>
        private static void ReportWiFi(RunningApp app, string ssid)
        {
            // The default manager keeps its network context in the private field mContext;
            // reflection reaches it and calls its non-public handler as the platform would. A
            // renamed field or method makes GetField or GetMethod return null and this throws.
            object context = typeof(BRIRERELNetworkManager).GetField("mContext", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(BRIRERELNetworkManager.DefaultManager());
            context.GetType().GetMethod("OnWiFiSSIDChanged", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(context, new object[] { ssid });
            // The guide reacts to the new SSID during frames, so a short wait runs before the
            // caller reads its text.
            app.Do("wait 0.1");
        }

        [Fact]
        public void PlayModeButtonEntersItsModule()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // "tree" returns the menu's object tree as text; the button's name in it shows the
                // play-mode list was built.
                Assert.Contains("ButtonEnterLAB", app.Do("tree " + kMenu));

                app.Do("click " + kMenu + "/Scroll View/Viewport/Content/ButtonEnterLAB");
                app.Do("wait 3");

                // Entering a module removes the menu from the scene, so kMenu no longer resolves.
                Assert.Null(Engine.FindPath(kMenu));
                Assert.NotNull(Engine.FindPath("UIViewRoot/ViewLAB"));
            }
        }

        [Fact]
        public void PlayModeButtonStaysOnTheMenuWhileFirmwareAndAppVersionsDiffer()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // The value the compatibility check (SystemVersionComparison) sets on a mismatch.
                GlobeValue.VersionComparison = 1;
                try
                {
                    app.Do("click " + kMenu + "/Scroll View/Viewport/Content/ButtonEnterSinglePlayer");
                    app.Do("wait 3");

                    // The click is handled but, with versions differing, the menu stays up and no
                    // module replaces it.
                    Assert.NotNull(Engine.FindPath(kMenu));
                }
                finally
                {
                    GlobeValue.VersionComparison = 0;
                }
            }
        }

        [Fact]
        public void AcademyButtonEntersTheAcademyAndItsBackButtonReturnsToTheMenu()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // Called directly because this button is wired in a prefab; only the play-mode
                // buttons are clicked by path.
                Menu.OnClickAcademyButton();
                app.Do("wait 3");
                Assert.Null(Engine.FindPath(kMenu));
                Assert.NotNull(Engine.FindPath("UIViewRoot/ViewDrama"));

                // The academy's back button is wired in the scene itself, so it is clicked by path
                // and its return to the menu is tested end to end.
                app.Do("click UIViewRoot/ViewDrama/ButtonBack");
                app.Do("wait 3");

                Assert.Null(Engine.FindPath("UIViewRoot/ViewDrama"));
                Assert.NotNull(Engine.FindPath(kMenu));
            }
        }

        [Fact]
        public void MediaLibraryButtonEntersTheMediaLibrary()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                Menu.OnClickMediaLibrary();
                app.Do("wait 3");

                Assert.Null(Engine.FindPath(kMenu));
                Assert.NotNull(Engine.FindPath("UIViewRoot/ViewMediaLibrary"));
            }
        }

        [Fact]
        public void SettingAndConnectionButtonsOpenTheirViews()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // Both handlers run before any frame; the test checks that opening the setting
                // view does not keep the guide from opening as well.
                Menu.OnClickSettingButton();
                Menu.OnClickRMConnectionButton();
                app.Do("wait 0.1");

                Assert.NotNull(Engine.FindPath("UIViewRoot/ViewSetting"));
                Assert.NotNull(Engine.FindPath(kGuide));
            }
        }

        [Fact]
        public void AccountButtonShowsTheSignedInUsersProfile()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // "Learner" is the nickname the test server's profile gives the default account;
                // the menu's account button shows it.
                Assert.Equal("Learner", Shown(kMenu + "/customButton/Text"));

                Menu.OnClickAccountButton();
                app.Do("wait 0.1");

                Assert.Equal("Learner", Shown("UIViewRoot/ViewAccount/NickNameText"));
            }
        }

        [Fact]
        public void NicknameChangedInTheAccountViewShowsInTheMenuAndIsWhatTheProfileGivesAtTheNextSignIn()
        {
            // A new address on each run means the registration never meets an account left by an
            // earlier run.
            string email = "nickname-" + Guid.NewGuid().ToString("N") + "@example.com";
            using (RunningApp app = SignedInAtMenu(email, "ButtonRegister"))
            {
                Menu.OnClickAccountButton();
                app.Do("wait 0.1");
                app.Do("type UIViewRoot/ViewAccount/NickNameInputField RoboFan");
                app.Do("click UIViewRoot/ViewAccount/ButtonChangeNickName");
                // The wait lets the nickname change reach the server and come back before the menu
                // text is read.
                app.Do("wait 2");

                Assert.Equal("RoboFan", Shown(kMenu + "/customButton/Text"));
            }
            // A second, separate app run signs in with the same address, so the nickname can only
            // come from the server's profile, not from the first run's memory.
            using (RunningApp app = SignedInAtMenu(email))
            {
                Assert.Equal("RoboFan", Shown(kMenu + "/customButton/Text"));
            }
        }

        [Fact]
        public void SupportButtonsOpenTheAfterSalesLinksAndTheFeedbackPage()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                Menu.OnClickFeedbackButton();
                app.Do("wait 0.1");
                app.Do("click UIViewRoot/ViewSupport/ButtonFixSupport");
                // Application.LastOpenedURL records the last URL the app asked the platform to
                // open; only the endings, with the English language tag, are checked.
                Assert.EndsWith("/repair/index/?lang=en", Application.LastOpenedURL);
                app.Do("click UIViewRoot/ViewSupport/ButtonOnlineService");
                Assert.EndsWith("/EchatRobotWeb/en/ECHATROBOT/echat?pro=robomaster", Application.LastOpenedURL);

                app.Do("click UIViewRoot/ViewSupport/ButtonFeedBack");
                app.Do("wait 0.1");

                Assert.NotNull(Engine.FindPath("UIViewRoot/ViewFeedBack"));
            }
        }

        [Fact]
        public void SupportAndTutorialButtonsOpenTheirViews()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                Menu.OnClickFeedbackButton();
                // The tutorial is opened while support is up; closing support then has to take the
                // support view down.
                Menu.OnClickTutorialButton();
                app.Do("wait 0.1");
                Assert.NotNull(Engine.FindPath("UIViewRoot/ViewTutorial"));

                app.Do("click UIViewRoot/ViewSupport/ButtonClose");
                app.Do("wait 0.1");

                Assert.Null(Engine.FindPath("UIViewRoot/ViewSupport"));
            }
        }

        [Fact]
        public void MenuShowsTheAppVersionAndTheWhatsNewPanelOncePerVersion()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                Assert.Equal(Application.version, Shown(kMenu + "/version"));
                // Active because SignedInAtMenu cleared the per-version key.
                Assert.True(Active(kMenu + "/NewVersionInfo"));

                // Confirming records the key; the trip to the academy and back builds a new menu,
                // which must read the key and keep the panel hidden.
                Menu.OnClickNewVersionShowOkButton();
                Menu.OnClickAcademyButton();
                app.Do("wait 3");
                app.Do("click UIViewRoot/ViewDrama/ButtonBack");
                app.Do("wait 3");

                Assert.False(Active(kMenu + "/NewVersionInfo"));
            }
        }

        [Fact]
        public void FirmwareVersionShowsTheCheckedVersionElseZerosWhenLinkedOrNAWhenNot()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // What the firmware system answers to the menu's Event_GetDeviceCfg.
                EventMachine.SendEvent(FUEventID.Event_GetDeviceCfgFinish, CheckingState.CheckSuccece, "01.02.0300");
                Assert.Equal("01.02.0300", Shown(kMenu + "/FirmVersion"));
                Assert.True(Active(kMenu + "/FirmwareUpgradeStateInfo"));
                Assert.Equal("01.02.0300", BRIRERELPlayerPrefs.GetString(Common.FirmwareVersionKey));

                // A failed check while the robot is still linked shows zeros and hides the
                // upgrade-state info.
                EventMachine.SendEvent(FUEventID.Event_GetDeviceCfgFinish, CheckingState.CheckFailed);
                Assert.Equal("00.00.00", Shown(kMenu + "/FirmVersion"));
                Assert.False(Active(kMenu + "/FirmwareUpgradeStateInfo"));

                // The robot's system link goes down first; a failed check then shows "N/A", shows
                // the state info again, and the stored version from the earlier success stays as
                // it was.
                Robot(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(false));
                app.Do("wait 0.1");
                EventMachine.SendEvent(FUEventID.Event_GetDeviceCfgFinish, CheckingState.CheckFailed);
                Assert.Equal("N/A", Shown(kMenu + "/FirmVersion"));
                Assert.True(Active(kMenu + "/FirmwareUpgradeStateInfo"));
                Assert.Equal("01.02.0300", BRIRERELPlayerPrefs.GetString(Common.FirmwareVersionKey));
            }
        }

        [Fact]
        public void EscapeAsksToQuitAndConfirmingQuits()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // "key Escape" presses the key for a frame; with only the menu open it brings up
                // the quit question in ViewInfoShow.
                app.Do("key Escape");
                app.Do("wait 0.1");
                Assert.Contains("Quit the app?", app.Do("tree UIViewRoot/ViewInfoShow"));

                app.Do("click UIViewRoot/ViewInfoShow/ButtonConfirm");
                app.Do("wait 0.5");

                // Application.QuitRequested records that the app asked to quit, so the run itself
                // goes on for the assertion.
                Assert.True(Application.QuitRequested);
            }
        }

        [Fact]
        public void EscapeAsksNothingWhileAPanelIsOpenOverTheMenu()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                Menu.OnClickFeedbackButton();
                app.Do("wait 0.1");
                // While the support panel covers the menu, Escape brings up no dialog.
                app.Do("key Escape");
                app.Do("wait 0.1");
                Assert.Null(Engine.FindPath("UIViewRoot/ViewInfoShow"));

                // With the panel closed, the same key brings the quit question back; no wait is
                // needed between the click and the key press.
                app.Do("click UIViewRoot/ViewSupport/ButtonClose");
                app.Do("key Escape");
                app.Do("wait 0.1");

                Assert.NotNull(Engine.FindPath("UIViewRoot/ViewInfoShow"));
            }
        }

        [Fact]
        public void DirectModeGuideLocksTheRobotsControlUntilClosed()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // The control for real robots is the one whose lock the guide holds; it must start
                // unlocked so the later assertions show the guide's effect.
                IControl control = ControllerFactory.GetControl(ConnectMode.Real);
                Assert.False(control.ControlLock);
                ViewRMConnectionPCNew guide = OpenGuide(app);
                Assert.True(control.ControlLock);

                // Choosing direct (AP) mode replaces the mode selection page with the AP panel.
                guide.OnAPModeCellClick();
                app.Do("wait 0.1");
                Assert.True(Active(kGuide + "/ModePage/APPanel"));
                Assert.False(Active(kGuide + "/SelectPage"));

                // Closing removes the guide and must release the lock; a lock left on would block
                // robot control after the guide is gone.
                guide.OnCloseButtonClick();
                app.Do("wait 0.1");

                Assert.Null(Engine.FindPath(kGuide));
                Assert.False(control.ControlLock);
            }
        }

        [Fact]
        public void RouterModeOverWiFiShowsTheNetworksQRCodeAndKeepsThePasswordOnceTheRobotJoins()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                ViewRMConnectionPCNew guide = OpenGuide(app);
                guide.OnStationModeCellClick();
                // Toggle 1 picks the wireless path of router mode, whose intro text depends on the
                // Wi-Fi this machine reports.
                guide.OnWireLessOrWireTapTpggle1(true);
                app.Do("wait 0.1");
                // The robot is in direct (AP) mode, so this machine is not on a router's network yet.
                Assert.Equal(Languages.GetTextByKey("setting_connectguide_routerguide_notconnected_desc"), Shown(kIntro + "/WirelessWifiInfoText"));

                // From here on the reported Wi-Fi must be taken back, so it is cleared in finally
                // even when an assertion fails.
                ReportWiFi(app, "HomeNet");
                try
                {
                    Assert.Contains("HomeNet", Shown(kIntro + "/WirelessWifiInfoText"));
                    app.Do("type " + kIntro + "/WirelessWifiInfoText/PasswordInputField secret123");
                    // Typing fills the field; the end-edit handler is wired in the prefab, so it
                    // is called by hand with the same text.
                    guide.OnPasswordInputFieldEndEdit("secret123");
                    app.Do("wait 0.1");
                    // The QR code must decode to the program's own message for that SSID and
                    // password, with an empty third value.
                    Assert.Equal(new BRIRERELNetworkQRMessage("HomeNet", "secret123", "").GetQRMessage(), QRText(kIntro + "/QRCodeImage"));

                    // The robot reporting Station link mode means it joined the router: the guide
                    // closes and stores the password under a key made of the prefix and the SSID,
                    // as the next assertion reads.
                    Robot(BRIRERELKeys.BRIRERELWiFiLinkMode, new BRIRERELLongParamValue((long)LinkMode.Station));
                    app.Do("wait 0.1");

                    Assert.Equal("secret123", BRIRERELPlayerPrefs.GetString("connect_prefix_wifi_pwdHomeNet"));
                    Assert.Null(Engine.FindPath(kGuide));
                }
                finally
                {
                    // Reporting null returns the network context to having no Wi-Fi, as this
                    // machine reports.
                    ReportWiFi(app, null);
                }
            }
        }

        [Fact]
        public void RouterModeOverCableKeepsTheNetworkAndShowsItsQRCode()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                ViewRMConnectionPCNew guide = OpenGuide(app);
                guide.OnStationModeCellClick();
                // Toggle 2 picks the cable path, where the network name and password are typed in,
                // since no Wi-Fi is reported over a cable.
                guide.OnWireLessOrWireTapTpggle2(true);
                app.Do("type " + kIntro + "/WirePanel/WifiNameInputField Office");
                app.Do("type " + kIntro + "/WirePanel/PassInputField pass4321");

                // Generating the code also records the network: the controller's WireSSID, an
                // Ethernet interface type, and the last network name under its settings key.
                guide.OnGenerateQRCodeButtonClick();
                app.Do("wait 0.1");

                Assert.Equal(new BRIRERELNetworkQRMessage("Office", "pass4321", "").GetQRMessage(), QRText(kIntro + "/QRCodeImage"));
                Assert.Equal("Office", BRIRERELServiceManager.Instance.Connection.WireSSID);
                Assert.Equal(BRIRERELNetworkInterfaceType.Ethernet, BRIRERELServiceManager.Instance.Connection.NetworkInterfaceType);
                Assert.Equal("Office", BRIRERELPlayerPrefs.GetString("connect_latest_wifi_name_pc_key"));
            }
        }

        [Fact]
        public void RouterModeOverCableWithoutANetworkNameAsksForOne()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                ViewRMConnectionPCNew guide = OpenGuide(app);
                guide.OnStationModeCellClick();
                guide.OnWireLessOrWireTapTpggle2(true);

                guide.OnGenerateQRCodeButtonClick();
                app.Do("wait 0.1");

                // With no network name the guide shows the tip dialog and leaves the QR image
                // hidden.
                Assert.Contains(Languages.GetTextByKey("setting_connect_ap_set_wifi_name_tips"), app.Do("tree UIViewRoot/ViewInfoShow"));
                Assert.False(Active(kIntro + "/QRCodeImage"));
            }
        }

        [Fact]
        public void StatusBarRobotInfoFollowsTheLinkSignalAndBatteriesAndOpensTheGuide()
        {
            using (RunningApp app = SignedInAtMenu())
            {
                // The menu's status bar holds the spawner, and the spawned prefab its RobotInfo.
                GameObject statusBar = Engine.FindPath(kMenu).transform.Find("StatusBar").gameObject;
                // Carried asserts the spawned prefab carries exactly one RobotInfo; its path is
                // then used for every check below.
                Carried<RobotInfo>(Engine.FindPath(kMenu + "/StatusBar/RobotInfo"));
                const string info = kMenu + "/StatusBar/RobotInfo";
                try
                {
                    // Each key is set as the robot would report it; after one round of frames the
                    // RobotInfo shows them.
                    Robot(BRIRERELKeys.BRIRERELWiFiLinkMode, new BRIRERELLongParamValue((long)LinkMode.AP));
                    Robot(BRIRERELKeys.BRIRERELAirLinkSignalQuality, new BRIRERELLongParamValue(35));
                    Robot(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, new BRIRERELLongParamValue(15));
                    Robot(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, new BRIRERELBoolParamValue(true));
                    Robot(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryPercent, new BRIRERELLongParamValue(50));
                    app.Do("wait 0.1");

                    Assert.False(Active(info + "/Disconnected"));
                    // In AP mode the station signal icon is hidden and the AP icon shows the
                    // level; for a quality of 35 the test expects the level-3 sprite.
                    Assert.False(Active(info + "/Connecting/Signal/StationSignal"));
                    Assert.Equal("ic-topbar-statebar-phone-level3", Engine.FindPath(info + "/Connecting/Signal/APSignal").GetComponent<Image>().sprite.name);
                    Assert.Equal("15%", Shown(info + "/Connecting/Battery/Text"));
                    // The text shows the raw 15 percent, but the fill is 0.2, not 0.15; for the
                    // gamepad's 50 percent it is 0.5.
                    Assert.Equal(0.2f, Engine.FindPath(info + "/Connecting/Battery/BatteryBg/BatteryImage").GetComponent<Image>().fillAmount);
                    Assert.Equal(0.5f, Engine.FindPath(info + "/Connecting/GamePad/BatteryBg/BatteryImage").GetComponent<Image>().fillAmount);

                    // Only the system link goes down here; that alone switches the info to its
                    // disconnected state.
                    Robot(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(false));
                    app.Do("wait 0.1");
                    Assert.True(Active(info + "/Disconnected"));
                    Assert.False(Active(info + "/Connecting"));

                    // Clicking the robot info opens the connection guide, checked right after the
                    // click without a wait.
                    app.Do("click " + info);
                    Assert.NotNull(Engine.FindPath(kGuide));
                }
                finally
                {
                    // RunningApp takes the robot services down before the scene, and a RobotInfo still alive then fails
                    // to unsubscribe from language changes; it goes with its status bar first.
                    UnityEngine.Object.Destroy(statusBar);
                    app.Do("wait 0.1");
                }
            }
        }

        /// <summary>
        /// Moves the app's broadcast listener to a free port of this machine with the program's ReStartUDP (the LAN
        /// tool's call), so that another program here holding the robot's port neither blocks nor gets these datagrams.
        /// </summary>
        private static IPEndPoint BroadcastListener(RunningApp app)
        {
            int port;
            // Binding to port 0 makes the system pick a free loopback port; the probe is closed
            // right away so the app can bind that port.
            using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
            BRIRERELServiceManager.Instance.Connection.ReStartUDP(port);
            // The frames run before any datagram is sent, so the restarted listener is bound when
            // the first one arrives.
            app.Do("wait 1.1");
            return new IPEndPoint(IPAddress.Loopback, port);
        }

        /// <summary>The robot's broadcast: 0x5A 0x5B, command (bit 0 = pairing), robot IPv4 at 6, MAC at 10, app ID at 16.</summary>
        private static byte[] Broadcast(bool pairing, ulong appId)
        {
            // 24 bytes: the header and command at 0 to 2, bytes 3 to 5 left zero, the IPv4 address
            // at 6, the MAC at 10 and the 8-byte app ID filling 16 to 23.
            byte[] data = new byte[24];
            data[0] = 0x5A;
            data[1] = 0x5B;
            data[2] = (byte)(pairing ? 1 : 0);
            new byte[] { 127, 0, 0, 1 }.CopyTo(data, 6);
            new byte[] { 0x60, 0x60, 0x1F, 0x00, 0x00, 0x01 }.CopyTo(data, 10);
            // BitConverter writes the ID in the machine's byte order, the same call the pairing
            // test uses to check the app's acknowledgement.
            BitConverter.GetBytes(appId).CopyTo(data, 16);
            // The whole buffer goes through the program's SimpleEncrypt, so the listener reads it
            // as it would a robot's datagram.
            return BRIRERELCommonAlgorithm.SimpleEncrypt(data);
        }

        [Fact]
        public void RobotPairingBroadcastMovesTheLinkToTheRobotAndIsAcknowledged()
        {
            using (RunningApp app = new RunningApp())
            using (UdpClient robot = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                app.Do("wait 0.5");
                BRIRERELConnectionController connection = BRIRERELServiceManager.Instance.Connection;
                IPEndPoint listener = BroadcastListener(app);
                string paired = null;
                // Pairing completion is only reported through this event, so the callback records
                // the robot's address.
                connection.OnPairCompleted += ip => paired = ip;

                // A pairing broadcast carrying this app's own ID; the first one moves the app's
                // link to the sender.
                byte[] pairing = Broadcast(true, connection.AppID);
                robot.Send(pairing, pairing.Length, listener);
                WaitFor(app, () => connection.CurrentConnectIP == "127.0.0.1");
                Assert.Equal("127.0.0.1", connection.CurrentConnectIP);

                // The same broadcast again, now with the link at that address, completes the
                // pairing.
                robot.Send(pairing, pairing.Length, listener);
                WaitFor(app, () => paired != null);

                Assert.Equal("127.0.0.1", paired);
                // With a two-second receive timeout a missing acknowledgement makes Receive throw
                // instead of hanging; the expected reply is the app ID's 8 bytes.
                robot.Client.ReceiveTimeout = 2000;
                IPEndPoint from = null;
                Assert.Equal(BitConverter.GetBytes(connection.AppID), robot.Receive(ref from));
            }
        }

        [Fact]
        public void BroadcastsOfOtherAppsOrInAnotherFormatLeaveTheLinkAlone()
        {
            using (RunningApp app = new RunningApp())
            using (UdpClient robot = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                app.Do("wait 0.5");
                BRIRERELConnectionController connection = BRIRERELServiceManager.Instance.Connection;
                IPEndPoint listener = BroadcastListener(app);
                int moves = 0;
                connection.OnConnectIPChanged += ip => moves++;

                // One more than the app's ID makes a broadcast addressed to another app; the
                // 3-byte datagram is shorter than the format and not encrypted.
                byte[] otherApp = Broadcast(true, connection.AppID + 1);
                robot.Send(otherApp, otherApp.Length, listener);
                byte[] tooShort = new byte[] { 0x5A, 0x5B, 1 };
                robot.Send(tooShort, tooShort.Length, listener);
                // A pairing broadcast for this app, sent last, shows when the ones before it have been handled.
                byte[] pairing = Broadcast(true, connection.AppID);
                robot.Send(pairing, pairing.Length, listener);
                WaitFor(app, () => moves > 0);

                // Exactly one move: the final pairing broadcast; neither earlier datagram may move
                // the link.
                Assert.Equal(1, moves);
            }
        }

        [Fact]
        public void RobotRememberedOnANetworkIsReconnectedFromItsPlainBroadcast()
        {
            using (RunningApp app = new RunningApp())
            using (UdpClient robot = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 0)))
            {
                app.Do("wait 0.5");
                BRIRERELConnectionController connection = BRIRERELServiceManager.Instance.Connection;
                IPEndPoint listener = BroadcastListener(app);
                // Set before pairing so the robot's address is remembered for the network named
                // "Office".
                connection.WireSSID = "Office";
                byte[] pairing = Broadcast(true, connection.AppID);
                robot.Send(pairing, pairing.Length, listener);
                WaitFor(app, () => connection.CurrentConnectIP == "127.0.0.2");
                // The robot's link comes up at its address: the app remembers it for this network.
                Robot(BRIRERELKeys.BRIRERELAirLinkConnection, new BRIRERELBoolParamValue(false));
                Robot(BRIRERELKeys.BRIRERELAirLinkConnection, new BRIRERELBoolParamValue(true));
                Robot(BRIRERELKeys.BRIRERELAirLinkConnection, new BRIRERELBoolParamValue(false));
                // Switching networks and back clears the current address, as the assertion shows;
                // only the memory for "Office" is left.
                connection.WireSSID = "Elsewhere";
                connection.WireSSID = "Office";
                Assert.Equal("", connection.CurrentConnectIP);

                // A plain broadcast, with the pairing bit clear, from the remembered robot on the
                // remembered network is enough to reconnect.
                byte[] plain = Broadcast(false, connection.AppID);
                robot.Send(plain, plain.Length, listener);
                WaitFor(app, () => connection.CurrentConnectIP == "127.0.0.2");

                Assert.Equal("127.0.0.2", connection.CurrentConnectIP);
            }
        }

        [Fact]
        public void CountryCodeIsPushedToTheRobotWhenItsLinkComesUpAndWhenItChanges()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                app.Do("wait 0.5");
                BRIRERELCountryCodeManager countryCodes = BRIRERELCountryCodeManager.defaultManager();
                string current = countryCodes.CountryCode;
                // Down then up, so the app sees the robot's link come up and pushes its country
                // code.
                Robot(BRIRERELKeys.BRIRERELAirLinkConnection, new BRIRERELBoolParamValue(false));
                Robot(BRIRERELKeys.BRIRERELAirLinkConnection, new BRIRERELBoolParamValue(true));
                app.Do("wait 0.1");

                BRIRERELCountryCodeParamValue pushed = (BRIRERELCountryCodeParamValue)RobotValue(BRIRERELKeys.BRIRERELAirLinkCountryCode);
                Assert.Equal(current, pushed.countryCode);
                // The pushed value also marks 5 GHz as supported.
                Assert.True(pushed.isSupport5G);

                // The manager outlives the run (a static of the program): the code is set back.
                countryCodes.ForceUpdateWithString("JP");
                try
                {
                    Assert.Equal("JP", ((BRIRERELCountryCodeParamValue)RobotValue(BRIRERELKeys.BRIRERELAirLinkCountryCode)).countryCode);
                }
                finally
                {
                    countryCodes.ForceUpdateWithString(current);
                }
            }
        }

        [Fact]
        public void CountryCodeIsNotPushedWhenItsSwitchIsOff()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                app.Do("wait 0.5");
                // With the switch off, link-up must not push; "ZZ" is set on the robot first so
                // any push would replace it. Dispose deletes the switch key.
                BRIRERELPlayerPrefs.SetInt("WiFiCountryCodeSwitch", 0);
                Robot(BRIRERELKeys.BRIRERELAirLinkCountryCode, new BRIRERELCountryCodeParamValue { countryCode = "ZZ" });
                Robot(BRIRERELKeys.BRIRERELAirLinkConnection, new BRIRERELBoolParamValue(false));
                Robot(BRIRERELKeys.BRIRERELAirLinkConnection, new BRIRERELBoolParamValue(true));
                app.Do("wait 0.1");

                Assert.Equal("ZZ", ((BRIRERELCountryCodeParamValue)RobotValue(BRIRERELKeys.BRIRERELAirLinkCountryCode)).countryCode);
            }
        }

        [Fact]
        public void CountryCodeComesFromTheGeoIPService()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                app.Do("wait 0.5");
                // A new context starts from the locally cached code and asks the geo-IP service;
                // after a second of frames its source has become the network and it holds the code
                // the test server returns.
                BRIRERELContryCodeContext context = new BRIRERELContryCodeContext();
                Assert.Equal(BRIRERELCountryCodeSource.LocalCache, context.Source);

                app.Do("wait 1");

                Assert.Equal(BRIRERELCountryCodeSource.Network, context.Source);
                Assert.Equal("CN", context.CountryCode);
            }
        }

        [Fact]
        public void NetworkProbeReportsTheInternetReachableOnlyWhenTheServiceAnswers()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                // A context created while the app points at the test server finds the internet
                // reachable and has finished testing within the second.
                BRIRERELNetworkContext reachable = new BRIRERELNetworkContext();
                app.Do("wait 1");
                Assert.True(reachable.InternetReachable);
                Assert.False(reachable.NetworkTesting);
            }
            // The second run points at a URL where the test expects no answer, so the probe ends
            // reporting the internet unreachable, again with testing finished.
            using (RunningApp app = new RunningApp("http://127.0.0.1:9"))
            {
                BRIRERELNetworkContext unreachable = new BRIRERELNetworkContext();
                app.Do("wait 1");
                Assert.False(unreachable.InternetReachable);
                Assert.False(unreachable.NetworkTesting);
            }
        }
    }
}

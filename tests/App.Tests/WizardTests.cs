/*
 * Drives the running app through its first-run walkthrough, device activation and the robot-setup
 * wizards. It plays the robot's side by setting values on the robot command service and by
 * invoking the bridge's native event callback. It then checks the views, prompt texts and values
 * the app hands back. Each test starts a RunningApp, either at a saved walkthrough step or signed
 * in at the menu, and steers it with scripted "wait", "click", "type" and "toggle" commands or
 * direct calls on view scripts. PlayerPrefs, the statistic store and static GlobeValue flags
 * outlive a test, so the constructor records the saved step and product and Forget restores them
 * in each test's finally block.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using BRIREREL;
using BRIREREL.Activation;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service.Internal;
using COMMON;
using Module.DeviceActivation;
using Module.DeviceActivation.View;
using Module.GimbalAndChassisCalibrate.View;
using Module.GripperInstall;
using Module.Menu.View;
using Module.MotorAddress.View;
using Module.RoboticArmAcess;
using Module.SensorAdapterAddress;
using Module.ServoAddress;
using Module.Setting;
using Module.Setting.View;
using Module.TOFAddress;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    /// <summary>First-run guidance, device activation and the calibration, addressing and installation wizards.</summary>
    [Collection("Engine")]
    public class WizardTests
    {
        /// <summary>
        /// Hierarchy paths of the login view, the walkthrough, the shared prompt and the settings
        /// view. FindPath resolves them from the scene root, and the tests append child paths after
        /// a "/".
        /// </summary>
        private const string kLogin = "UIViewRoot/ViewLoginAndRegister";
        private const string kGuidance = "UIViewRoot/ViewGuidance";
        private const string kPrompt = "UIViewRoot/ViewInfoShow";
        private const string kSetting = "UIViewRoot/ViewSetting";
        /// <summary>
        /// PlayerPrefs key of the activation cache, kept as a JSON object indexed by serial number.
        /// ActivationCache reads it, and Forget deletes it after every test that calls Forget.
        /// </summary>
        private const string kActivationCacheKey = "5ef31196-526f-11e8-9c2d-fa7ae01bbebc";
        /// <summary>
        /// Message code that RobotAsksForActivation and the ten-second test put, as a one-item
        /// list, into the robot's system-exceptions value.
        /// </summary>
        private const int kActivationNeededMessage = 0x01000010;
        /// <summary>
        /// PlayerPrefs keys of the saved product. The constructor records only the keys that exist,
        /// so Forget can restore or delete each one.
        /// </summary>
        private static readonly string[] kProductKeys = { "ProductIdentifyCategory", "ProductIdentifyProductType" };

        /// <summary>
        /// xUnit builds a new instance for every test, so this value is read fresh before each test
        /// changes the step.
        /// </summary>
        private readonly int mSavedStep;
        /// <summary>
        /// Holds only the product keys present at construction. An absent entry tells Forget to
        /// delete the key rather than write a value.
        /// </summary>
        private readonly Dictionary<string, int> mSavedProduct = new Dictionary<string, int>();

        /// <summary>Remembers the saved walkthrough step and product that other tests start from.</summary>
        public WizardTests()
        {
            // Read here, before StartWithSavedStep overwrites the step, so Forget can write the
            // earlier value back.
            mSavedStep = StatisticManager.GetStatisticValue(StatisticType.GuidanceStep);
            foreach (string key in kProductKeys)
            {
                // The HasKey check tells a missing key from a stored 0, since PlayerPrefs.GetInt
                // returns 0 for a missing key as well.
                if (PlayerPrefs.HasKey(key))
                {
                    mSavedProduct[key] = PlayerPrefs.GetInt(key);
                }
            }
        }

        /// <summary>Starts the app with the walkthrough step an earlier session saved (0: never started, 5: done).</summary>
        private static RunningApp StartWithSavedStep(int step)
        {
            RunningApp app = new RunningApp(RunningApp.ServerUrl);
            // The step is written after the app is constructed. The tests show how a saved value
            // maps to a panel: 3 resumes at Step2 and 4 at Step3, while 0 opens Step0 and stores
            // 1.
            StatisticManager.Set(StatisticType.GuidanceStep, step);
            return app;
        }

        /// <summary>
        /// Signs in through the login view with fixed credentials. Every caller passes an app built
        /// with RunningApp.ServerUrl.
        /// </summary>
        private static void LogIn(RunningApp app)
        {
            // The first wait gives the login view time to appear before text is typed into its
            // fields.
            app.Do("wait 2");
            app.Do("type " + kLogin + "/AccountInputField learner@example.com");
            app.Do("type " + kLogin + "/PasswordInputField Robot2024");
            app.Do("click " + kLogin + "/ButtonLogin");
            // The final three-second wait covers the login round trip, so callers can assert on
            // the menu or the walkthrough right after.
            app.Do("wait 3");
        }

        /// <summary>A signed-in user who finished the walkthrough, at the menu.</summary>
        private static RunningApp StartAtMenu()
        {
            // A saved step of 5 marks the walkthrough as done, so signing in lands on the menu
            // without it. The walkthrough test also ends with 5 stored.
            RunningApp app = StartWithSavedStep(5);
            LogIn(app);
            return app;
        }

        /// <summary>Opens the settings from the menu, then the page of the left bar's toggle.</summary>
        private static T SettingsPage<T>(RunningApp app, ESettingViewType type, string page) where T : Component
        {
            // Calls the menu's handler directly rather than clicking it, so the menu must already
            // be open. Only call this after StartAtMenu.
            Engine.FindPath("UIViewRoot/ViewMenu").GetComponent<ViewMenu>().OnClickSettingButton();
            app.Do("wait 0.5");
            // The left bar's toggles are indexed by the int value of the enum.
            Engine.FindPath(kSetting).GetComponent<ViewSetting>().OnToggleChange((int)type);
            // The page's prefab carries its script; it is not added here.
            T view = Assert.Single(Engine.FindPath(kSetting + "/RightBar/" + page).GetComponents<T>());
            app.Do("wait 0.5");
            return view;
        }

        private static ViewSettingSystem SystemPage(RunningApp app)
        {
            // The system page is the entry point the tests use for the motor, armor, gimbal and
            // chassis, servo, TOF and sensor adapter wizards.
            return SettingsPage<ViewSettingSystem>(app, ESettingViewType.SettingView_System, "SystemScrollView");
        }

        /// <summary>The modules page, which settings offer for a robot of the product that takes add-on modules.</summary>
        private static ViewSettingModules ModulesPage(RunningApp app)
        {
            // Set on the robot side before the settings open, so the modules toggle leads to a
            // page that takes add-on modules. The short wait lets the app take the value in.
            RobotSets(BRIRERELKeys.BRIRERELProductType, new BRIRERELProductParamValue { productType = BRIRERELProductType.RoboMaster });
            app.Do("wait 0.1");
            return SettingsPage<ViewSettingModules>(app, ESettingViewType.SettingView_Modules, "ModulesScrollView");
        }

        private static void RobotSets(BRIRERELKeys key, BRIRERELParamValue value)
        {
            // Plays the robot reporting a value. The app reacts during the next "wait" command,
            // which is why most calls here are followed by one.
            BRIRERELServiceManager.Instance.Command.SetValueForKey(key, value);
        }

        private static BRIRERELParamValue Kept(BRIRERELKeys key)
        {
            // Reads back the value now held for a key. This is how tests see what the app sent,
            // such as the motor encode flag or the arm servo IDs, after casting to the concrete
            // value type.
            return BRIRERELServiceManager.Instance.Command.GetAvailableValueForKey(key).Value;
        }

        private static BRIRERELListParamValue List(params int[] items)
        {
            // Wraps the given ints in a new list value; an empty call yields an empty list.
            return new BRIRERELListParamValue { list = new List<int>(items) };
        }

        private static bool Shown(string path)
        {
            // Views that were closed are gone from the hierarchy, so the null check comes first.
            // activeInHierarchy is also false when any parent is inactive.
            GameObject shown = Engine.FindPath(path);
            return shown != null && shown.activeInHierarchy;
        }

        private static string TextAt(string path)
        {
            // Assumes the object exists and carries a Text component; a missing object ends the
            // test with an exception.
            return Engine.FindPath(path).GetComponent<Text>().text;
        }

        private static string PromptText()
        {
            // Returns null when the prompt is hidden or absent, so Assert.Null(PromptText())
            // checks that no prompt is open.
            return Shown(kPrompt) ? TextAt(kPrompt + "/Content") : null;
        }

        private static string Text(string key)
        {
            // Looks up the localised string, so assertions compare against the app's current
            // language rather than fixed text.
            return Languages.GetTextByKey(key);
        }

        /// <summary>A part of an open view, as its prefab holds it.</summary>
        private static Transform Part(string view, string path)
        {
            // Transform.Find resolves the path relative to the view and also reaches inactive
            // children. It returns null when the path is absent.
            return Engine.FindPath("UIViewRoot/" + view).transform.Find(path);
        }

        private static T View<T>() where T : Component
        {
            // Relies on each view object being named after its script type, for example
            // UIViewRoot/ViewMotorAddress for ViewMotorAddress.
            return Engine.FindPath("UIViewRoot/" + typeof(T).Name).GetComponent<T>();
        }

        /// <summary>The robot side of the activation link: the bridge's native callback, as the robot library calls it.</summary>
        private static void RobotActivationEvent(BRIRERELActivationEventSubTypes subType, IntPtr data, int length)
        {
            // The callback is a private static method reached by reflection. If the name or
            // binding changes, GetMethod returns null and the Invoke below throws.
            MethodInfo callback = typeof(BRIRERELUnityBridge).GetMethod("UnityEventCallback", BindingFlags.NonPublic | BindingFlags.Static);
            // The event code combines the event type with the activation subtype cast to uint, in
            // the same way the bridge builds codes for its handlers.
            ulong code = new BRIRERELUnityEvent(BRIRERELUnityEventType.RoboMaster, (uint)subType).GetCode();
            // The target is null because the method is static. The arguments are the code, the
            // data pointer, its length and a tag of 0.
            callback.Invoke(null, new object[] { code, data, length, 0UL });
        }

        private static void RobotSendsText(BRIRERELActivationEventSubTypes subType, string text)
        {
            // StringToHGlobalAnsi makes an unmanaged ANSI copy with a terminating zero. The length
            // passed is text.Length, which leaves out that zero; for ASCII text such as "SN-F1"
            // the length is 5 and matches the byte count.
            IntPtr data = Marshal.StringToHGlobalAnsi(text);
            try
            {
                RobotActivationEvent(subType, data, text.Length);
            }
            finally
            {
                // The buffer is freed as soon as the callback returns, even when it throws.
                // Anything the callback needs from it must be copied during the call.
                Marshal.FreeHGlobal(data);
            }
        }

        private static void RobotSendsStatus(RMActivationStatus status)
        {
            // Four bytes hold the single Int32 status value written below.
            IntPtr data = Marshal.AllocHGlobal(4);
            try
            {
                // WriteInt32 stores the enum's integer value in the machine's native byte order.
                Marshal.WriteInt32(data, (int)status);
                RobotActivationEvent(BRIRERELActivationEventSubTypes.RobotActivationStatus, data, 4);
            }
            finally
            {
                Marshal.FreeHGlobal(data);
            }
        }

        /// <summary>The robot says it needs activation: the message that marks it, its serial number and its request.</summary>
        private static void RobotAsksForActivation(string sn)
        {
            RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, List(kActivationNeededMessage));
            RobotSendsText(BRIRERELActivationEventSubTypes.ActivationSerialNumber, sn);
            // After these three steps the walkthrough shows its activation step (Step1) instead of
            // Step0, as the first activation test checks.
            RobotSendsStatus(RMActivationStatus.RequestForegroundActivate);
        }

        private static JObject ActivationCache()
        {
            // GetString returns an empty string for a missing key. That gives an empty object, so
            // indexing by a serial number yields null instead of a parse error.
            string cache = PlayerPrefs.GetString(kActivationCacheKey);
            return string.IsNullOrEmpty(cache) ? new JObject() : JObject.Parse(cache);
        }

        /// <summary>Puts back what a test changed in the saved step, product and activation cache, and leaves the walkthrough's process-wide flags off.</summary>
        private void Forget()
        {
            // Forget restores the saved step and product. The activation cache is deleted rather
            // than restored, so no test inherits another's cached requests.
            StatisticManager.Set(StatisticType.GuidanceStep, mSavedStep);
            PlayerPrefs.DeleteKey(kActivationCacheKey);
            foreach (string key in kProductKeys)
            {
                if (mSavedProduct.ContainsKey(key))
                {
                    PlayerPrefs.SetInt(key, mSavedProduct[key]);
                }
                else
                {
                    PlayerPrefs.DeleteKey(key);
                }
            }
            // Save writes the restored preferences to disk, so they also hold for a later start of
            // the app.
            PlayerPrefs.Save();
            // These flags are static, so a test that ends mid-wizard would otherwise leave the
            // next test thinking a walkthrough, activation or motor addressing is still running.
            GlobeValue.IsInGuidanceState = false;
            GlobeValue.IsDeviceActivating = false;
            GlobeValue.IsMotorAddressing = false;
        }

        /// <summary>The actions the robot is asked to perform, by key (made once the app has started the link).</summary>
        private sealed class RobotActions : IEventHandler, IDisposable
        {
            /// <summary>
            /// Every requested action key, in order of arrival and with duplicates. The lock in
            /// both the callback and Contains stops a read while a callback is adding to the list.
            /// </summary>
            private readonly List<BRIRERELKeys> mKeys = new List<BRIRERELKeys>();

            public RobotActions()
            {
                // Registers for PerformAction events only. Actions the app requests before this
                // constructor runs are not recorded, which is why tests create it after the app
                // has started.
                BRIRERELUnityBridge.Instance().RegisterEventHandler(this, BRIRERELUnityEventType.PerformAction);
            }

            public bool Contains(BRIRERELKeys key)
            {
                lock (mKeys)
                {
                    // Checks only that the key arrived at least once; neither order nor count is
                    // checked.
                    return mKeys.Contains(key);
                }
            }

            public void OnEventCallback(BRIRERELUnityEvent e, IntPtr ptr, int length, ulong tag)
            {
                lock (mKeys)
                {
                    // The event's subtype is mapped back to the key the app asked the robot to act
                    // on.
                    mKeys.Add(BRIRERELKeyHelper.GetKeyByKeyValue(e.SubType));
                }
            }

            public void Dispose()
            {
                // Each test disposes this in a using block, so the handler stops receiving events
                // when the test ends.
                BRIRERELUnityBridge.Instance().UnregisterEventHandler(this);
            }
        }

        // ---- G1 guidance ----

        [Fact]
        public void SavedWalkthroughResumesAtWheelAddressingAfterLoginAndRunsToTheEnd()
        {
            try
            {
                using (RunningApp app = StartWithSavedStep(3))
                {
                    LogIn(app);
                    // The walkthrough opens only after login; 1.5 seconds lets its resumed panel
                    // appear.
                    app.Do("wait 1.5");
                    Assert.True(Shown(kGuidance + "/Step2"));

                    app.Do("click " + kGuidance + "/Step2/ButtonStart");
                    // Step2's start button opens the motor addressing view. The test then presses
                    // that view's first stage directly.
                    View<ViewMotorAddress>().OnStage0Step0ButtonClick();
                    // 4.5 seconds matches the motor addressing test, where the same delay leads to
                    // Stage1 and the encode start.
                    app.Do("wait 4.5");
                    // Until the robot reports the addressing done, the walkthrough stays on it.
                    Assert.True(Shown(kGuidance + "/Step2"));
                    Assert.NotNull(Engine.FindPath("UIViewRoot/ViewMotorAddress"));
                    // A state of 1 with 100 percent reports the encoding as complete. Only then
                    // does the walkthrough move on to Step3.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodingStatus, new BRIRERELEscEncodingStatusParamValue { state = 1, percent = 100 });
                    app.Do("wait 0.5");
                    Assert.True(Shown(kGuidance + "/Step3"));

                    app.Do("click " + kGuidance + "/Step3/ButtonStart");
                    // An armor reset status of 1 marks armor addressing as done, which shows the
                    // armor view's Ok button.
                    RobotSets(BRIRERELKeys.BRIRERELArmorResetStatus, new BRIRERELLongParamValue(1));
                    app.Do("wait 0.2");
                    app.Do("click UIViewRoot/ViewArmorAddress/ButtonOk");
                    app.Do("wait 0.2");
                    // Closing the armor view moves the walkthrough straight from Step3 to Step5.
                    Assert.True(Shown(kGuidance + "/Step5"));

                    app.Do("click " + kGuidance + "/Step5/ButtonFinish");
                    app.Do("wait 2");
                    // Finishing removes the walkthrough view, leaves the menu and stores 5, the
                    // same value StartAtMenu uses for a finished walkthrough.
                    Assert.Null(Engine.FindPath(kGuidance));
                    Assert.NotNull(Engine.FindPath("UIViewRoot/ViewMenu"));
                    Assert.Equal(5, StatisticManager.GetStatisticValue(StatisticType.GuidanceStep));
                }
            }
            finally
            {
                Forget();
            }
        }

        [Fact]
        public void FirstLoginWithoutAnActivationRequestEndsTheWalkthroughAfterFiveSeconds()
        {
            try
            {
                using (RunningApp app = StartWithSavedStep(0))
                {
                    LogIn(app);
                    // A saved 0 opens Step0 at once after login and stores 1.
                    Assert.True(Shown(kGuidance + "/Step0"));
                    Assert.Equal(1, StatisticManager.GetStatisticValue(StatisticType.GuidanceStep));

                    // With no activation request from the robot within five seconds, the
                    // walkthrough closes and the menu stays.
                    app.Do("wait 5");
                    Assert.Null(Engine.FindPath(kGuidance));
                    Assert.NotNull(Engine.FindPath("UIViewRoot/ViewMenu"));
                }
            }
            finally
            {
                Forget();
            }
        }

        [Fact]
        public void SavedStepWaitsForTheLoginBeforeTheWalkthroughOpens()
        {
            try
            {
                using (RunningApp app = StartWithSavedStep(4))
                {
                    // Four seconds without login still show only the login view, even though the
                    // saved step is 4.
                    app.Do("wait 4");
                    Assert.NotNull(Engine.FindPath(kLogin));
                    Assert.Null(Engine.FindPath(kGuidance));

                    LogIn(app);
                    app.Do("wait 1.5");
                    // After login a saved 4 resumes at Step3, the armor addressing step.
                    Assert.True(Shown(kGuidance + "/Step3"));
                }
            }
            finally
            {
                Forget();
            }
        }

        [Fact]
        public void RobotLostDuringArmorAddressingClosesItAndTheWalkthroughFails()
        {
            try
            {
                using (RunningApp app = StartWithSavedStep(4))
                {
                    LogIn(app);
                    app.Do("wait 1.5");
                    app.Do("click " + kGuidance + "/Step3/ButtonStart");
                    // Step3's start opens the armor addressing view at once, with no wait.
                    Assert.NotNull(Engine.FindPath("UIViewRoot/ViewArmorAddress"));

                    // Reporting the connection as false plays the robot being lost mid-wizard.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(false));
                    app.Do("wait 0.2");
                    Assert.Equal(Text("guidance_disconnect_info"), PromptText());
                    app.Do("click " + kPrompt + "/ButtonConfirm");
                    app.Do("wait 0.2");
                    // Confirming the disconnect prompt both closes the armor view and switches the
                    // walkthrough to its Failure panel.
                    Assert.Null(Engine.FindPath("UIViewRoot/ViewArmorAddress"));
                    Assert.True(Shown(kGuidance + "/Failure"));

                    // Exiting from Failure removes the walkthrough two seconds later and leaves
                    // the menu.
                    app.Do("click " + kGuidance + "/Failure/ButtonExit");
                    app.Do("wait 2");
                    Assert.Null(Engine.FindPath(kGuidance));
                    Assert.NotNull(Engine.FindPath("UIViewRoot/ViewMenu"));
                }
            }
            finally
            {
                Forget();
            }
        }

        [Fact]
        public void RobotLostDuringWheelAddressingShowsBothPromptsInTurnAndTheWalkthroughFails()
        {
            try
            {
                using (RunningApp app = StartWithSavedStep(3))
                {
                    LogIn(app);
                    app.Do("wait 1.5");
                    app.Do("click " + kGuidance + "/Step2/ButtonStart");
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(false));
                    app.Do("wait 0.2");
                    // During wheel addressing two prompts queue up: the walkthrough's disconnect
                    // message comes first.
                    Assert.Equal(Text("guidance_disconnect_info"), PromptText());

                    app.Do("click " + kPrompt + "/ButtonConfirm");
                    app.Do("wait 0.2");
                    // The motor addressing view's own disconnect message follows once the first is
                    // confirmed, while the walkthrough already shows Failure.
                    Assert.Equal(Text("motor_address_disconnect_info"), PromptText());
                    Assert.True(Shown(kGuidance + "/Failure"));
                    app.Do("click " + kPrompt + "/ButtonConfirm");
                    app.Do("wait 0.2");
                    // After the second confirm no prompt is left.
                    Assert.Null(PromptText());
                }
            }
            finally
            {
                Forget();
            }
        }

        // ---- F1 activation in the walkthrough ----

        [Fact]
        public void ActivationAskedByTheRobotIsRefusedByTheServerAndTheWalkthroughStaysOnIt()
        {
            try
            {
                using (RunningApp app = StartWithSavedStep(0))
                {
                    LogIn(app);
                    RobotAsksForActivation("SN-F1");
                    app.Do("wait 0.5");
                    // The activation request switches the walkthrough to Step1, the activation
                    // step, instead of Step0.
                    Assert.True(Shown(kGuidance + "/Step1"));

                    app.Do("click " + kGuidance + "/Step1/ButtonStart");
                    app.Do("wait 1.5");
                    ViewDeviceActivation view = View<ViewDeviceActivation>();
                    Assert.True(Shown("UIViewRoot/ViewDeviceActivation/PageDisclaimer"));
                    // The serial number sent by the robot is already written on the confirmation
                    // page while the disclaimer page is still the one shown.
                    Assert.Equal("SN-F1", TextAt("UIViewRoot/ViewDeviceActivation/PageConfirmation/SN/Text"));

                    // Starting activation raises a prompt; confirming it moves to the confirmation
                    // page and sets the System/BRIRERELRobotInfo setting to true.
                    view.OnStartDeviceActivation();
                    app.Do("click " + kPrompt + "/ButtonConfirm");
                    Assert.True(Shown("UIViewRoot/ViewDeviceActivation/PageConfirmation"));
                    Assert.True(SettingManager.GetValue<bool>("System", "BRIRERELRobotInfo"));

                    view.OnDeviceActivation();
                    // Asked for it, the robot hands its activation request over, and the service refuses it.
                    app.Do("wait 4");
                    // Four seconds later the server's refusal shows as deviceActivation_message3,
                    // and InfoShowConnect is left in its server-error state.
                    Assert.Equal(Text("deviceActivation_message3"), PromptText());
                    Assert.Equal(InfoShowConnect.STATE_ErrorServerReminds, InfoShowConnect.Instance.Step);
                    Assert.True(Shown(kGuidance + "/Step1"));
                    // The stored step becomes 2, yet the walkthrough stays on Step1 after the
                    // refusal.
                    Assert.Equal(2, StatisticManager.GetStatisticValue(StatisticType.GuidanceStep));

                    // Closing takes four actions in this order: confirm the refusal, cancel
                    // InfoShowConnect, exit the view and confirm the exit prompt.
                    app.Do("click " + kPrompt + "/ButtonConfirm");
                    InfoShowConnect.Instance.OnCancel();
                    view.OnExit();
                    app.Do("click " + kPrompt + "/ButtonConfirm");
                    app.Do("wait 0.5");
                    Assert.Null(Engine.FindPath("UIViewRoot/ViewDeviceActivation"));
                    // With the activation view gone, the walkthrough is still on Step1.
                    Assert.True(Shown(kGuidance + "/Step1"));
                }
            }
            finally
            {
                Forget();
            }
        }

        [Fact]
        public void ActivationStepWithoutTheRobotsRequestTellsSoAfterTenSeconds()
        {
            try
            {
                using (RunningApp app = StartWithSavedStep(0))
                {
                    LogIn(app);
                    // Only the exceptions message is sent, with no serial number or foreground
                    // request, so the activation step has nothing to act on.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, List(kActivationNeededMessage));
                    app.Do("wait 0.5");
                    app.Do("click " + kGuidance + "/Step1/ButtonStart");

                    // 10.5 seconds is just past the ten-second limit. The app then shows its
                    // timeout prompt and never opens the activation view.
                    app.Do("wait 10.5");
                    Assert.Equal(Text("deviceActivation_infoshow11_info"), PromptText());
                    Assert.Null(Engine.FindPath("UIViewRoot/ViewDeviceActivation"));
                }
            }
            finally
            {
                Forget();
            }
        }

        // ---- F2 background activation ----

        [Fact]
        public void BackgroundRequestIsSentAndARefusedOneIsNotSentAgainWhenTheInternetReturns()
        {
            // Cleared before the app starts, so a request cached by an earlier run cannot be
            // replayed here.
            PlayerPrefs.DeleteKey(kActivationCacheKey);
            try
            {
                using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
                {
                    app.Do("wait 1");
                    // The test builds a handler of its own and listens to its status changes
                    // directly.
                    BRIRERELRobotActivationHandler handler = new BRIRERELRobotActivationHandler();
                    List<BRIRERELOfflineActivateStatus> statuses = new List<BRIRERELOfflineActivateStatus>();
                    handler.OnOfflineActivateStatusChanged += (status, message) => statuses.Add(status);

                    RobotSendsText(BRIRERELActivationEventSubTypes.ActivationSerialNumber, "SN-F2");
                    RobotSendsText(BRIRERELActivationEventSubTypes.RequestBackgroundActivate, "request-F2");
                    app.Do("wait 1");
                    // A background request produces exactly three statuses in this order: request
                    // received, request sent, result received.
                    Assert.Equal(new[] { BRIRERELOfflineActivateStatus.OfflineActivateRecvRequest, BRIRERELOfflineActivateStatus.OfflineActivateSendRequest, BRIRERELOfflineActivateStatus.OfflineActivateRecvResult }, statuses);

                    // Refused, the request leaves the cache, so the internet's return sends nothing again.
                    statuses.Clear();
                    // Plays the internet coming back; with the refused request gone from the
                    // cache, nothing is sent and no status is raised.
                    handler.OnServerReachabilityChanged(true);
                    app.Do("wait 1");
                    Assert.Empty(statuses);
                    Assert.Null(ActivationCache()["SN-F2"]);
                    handler.Destroy();
                }
            }
            finally
            {
                Forget();
            }
        }

        [Fact]
        public void ForegroundRequestTakesTheSerialNumberOutOfTheBackgroundReplay()
        {
            PlayerPrefs.DeleteKey(kActivationCacheKey);
            try
            {
                using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
                {
                    app.Do("wait 1");
                    BRIRERELRobotActivationHandler handler = new BRIRERELRobotActivationHandler();
                    List<string> requests = new List<string>();
                    handler.OnRecvRobotActivationRequest += (sn) => requests.Add(sn);
                    List<BRIRERELOfflineActivateStatus> statuses = new List<BRIRERELOfflineActivateStatus>();
                    handler.OnOfflineActivateStatusChanged += (status, message) => statuses.Add(status);
                    RobotSendsText(BRIRERELActivationEventSubTypes.ActivationSerialNumber, "SN-F2B");
                    RobotSendsText(BRIRERELActivationEventSubTypes.RequestBackgroundActivate, "request-F2B");
                    app.Do("wait 1");

                    // A foreground request for the same serial number arrives after the background
                    // one was handled.
                    RobotSendsStatus(RMActivationStatus.RequestForegroundActivate);
                    app.Do("wait 0.2");
                    statuses.Clear();
                    handler.OnServerReachabilityChanged(true);
                    app.Do("wait 1");
                    // The serial number is reported once as an activation request. The
                    // reachability change then raises no status, so nothing is replayed for it.
                    Assert.Equal(new[] { "SN-F2B" }, requests);
                    Assert.Empty(statuses);
                    handler.Destroy();
                }
            }
            finally
            {
                Forget();
            }
        }

        // ---- G2 wheel motor addressing ----

        [Fact]
        public void MotorAddressingStartsAndStopsTheRobotsEncodingAndTestsEachWheel()
        {
            try
            {
                using (RunningApp app = StartAtMenu())
                {
                    SystemPage(app).OnMotorAddress();
                    ViewMotorAddress view = View<ViewMotorAddress>();
                    // Pressing the first stage moves the view to Stage1 after 4.5 seconds and sets
                    // the encode flag to 1 on the robot.
                    view.OnStage0Step0ButtonClick();
                    app.Do("wait 4.5");
                    Assert.True(Shown("UIViewRoot/ViewMotorAddress/Stage1"));
                    Assert.Equal(1, Kept(BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodeFlag).LongValue);

                    // Reporting the encoding done makes the app set the flag to 2 and move to
                    // Stage2 within 1.5 seconds.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodingStatus, new BRIRERELEscEncodingStatusParamValue { state = 1, percent = 100 });
                    app.Do("wait 1.5");
                    Assert.Equal(2, Kept(BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodeFlag).LongValue);
                    Assert.True(Shown("UIViewRoot/ViewMotorAddress/Stage2"));

                    // Testing motor 1 drives the right front wheel: its speed reads 200 after 0.3
                    // seconds and is back to 0 a second later.
                    view.OnTestMotorButtonPress(1);
                    app.Do("wait 0.3");
                    Assert.Equal(200, ((BRIRERELChassisWheelSpeedParamValue)Kept(BRIRERELKeys.BRIRERELMainControllerWheelSpeed)).wheelSpeedRightFront);
                    app.Do("wait 1");
                    Assert.Equal(0, ((BRIRERELChassisWheelSpeedParamValue)Kept(BRIRERELKeys.BRIRERELMainControllerWheelSpeed)).wheelSpeedRightFront);

                    // Stage2's Ok button closes the view.
                    view.OnStage2OkButtonClick();
                    app.Do("wait 0.1");
                    Assert.Null(Engine.FindPath("UIViewRoot/ViewMotorAddress"));
                }
            }
            finally
            {
                Forget();
            }
        }

        [Fact]
        public void WizardsNeedTheRobotAndCloseWhenItIsLost()
        {
            try
            {
                using (RunningApp app = StartAtMenu())
                {
                    ViewSettingSystem system = SystemPage(app);
                    system.OnMotorAddress();
                    // Losing the robot closes an open motor addressing view and shows its
                    // disconnect message.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(false));
                    app.Do("wait 0.2");
                    Assert.Null(Engine.FindPath("UIViewRoot/ViewMotorAddress"));
                    Assert.Equal(Text("motor_address_disconnect_info"), PromptText());
                    app.Do("click " + kPrompt + "/ButtonConfirm");

                    // Opening the wizard again while disconnected shows the connect tip and never
                    // opens the view.
                    system.OnMotorAddress();
                    app.Do("wait 0.1");
                    Assert.Null(Engine.FindPath("UIViewRoot/ViewMotorAddress"));
                    Assert.Equal(Text("motor_address_toast_connect_tip"), PromptText());
                }
            }
            finally
            {
                Forget();
            }
        }

        // ---- G3 armor addressing ----

        [Fact]
        public void ArmorAddressingEntersTheRobotsIDResetSkipsAndEndsWhenTheRobotIsDone()
        {
            try
            {
                using (RunningApp app = StartAtMenu())
                using (RobotActions actions = new RobotActions())
                {
                    // Opening armor addressing asks the robot to enter ID reset, and the Ok button
                    // stays hidden until the robot is done.
                    SystemPage(app).OnArmorAddress();
                    app.Do("wait 0.1");
                    Assert.True(actions.Contains(BRIRERELKeys.BRIRERELArmorEnterResetID));
                    Assert.False(Shown("UIViewRoot/ViewArmorAddress/ButtonOk"));

                    // Each Skip click asks the robot to skip the current ID.
                    app.Do("click UIViewRoot/ViewArmorAddress/ButtonSkip");
                    Assert.True(actions.Contains(BRIRERELKeys.BRIRERELArmorSkipCurrentID));

                    RobotSets(BRIRERELKeys.BRIRERELArmorResetStatus, new BRIRERELLongParamValue(1));
                    app.Do("wait 0.1");
                    // A reset status of 1 switches the text to the done message. Ok then closes
                    // the view without sending a cancel, unlike the close button in the next test.
                    Assert.Equal(Text("armor_address_done"), TextAt("UIViewRoot/ViewArmorAddress/Text"));
                    app.Do("click UIViewRoot/ViewArmorAddress/ButtonOk");
                    Assert.Null(Engine.FindPath("UIViewRoot/ViewArmorAddress"));
                    Assert.False(actions.Contains(BRIRERELKeys.BRIRERELArmorCancelResetID));
                }
            }
            finally
            {
                Forget();
            }
        }

        [Fact]
        public void ArmorAddressingClosedBeforeTheEndCancelsTheRobotsIDReset()
        {
            try
            {
                using (RunningApp app = StartAtMenu())
                using (RobotActions actions = new RobotActions())
                {
                    SystemPage(app).OnArmorAddress();
                    // Closing before the robot reports done sends the cancel action.
                    app.Do("click UIViewRoot/ViewArmorAddress/ButtonClose");
                    Assert.Null(Engine.FindPath("UIViewRoot/ViewArmorAddress"));
                    Assert.True(actions.Contains(BRIRERELKeys.BRIRERELArmorCancelResetID));
                }
            }
            finally
            {
                Forget();
            }
        }

        // ---- G4 gimbal and chassis calibration ----

        [Fact]
        public void CalibrationWalksTheChassisSidesThenTheGimbalAndReportsSuccess()
        {
            const string view = "UIViewRoot/ViewGimbalAndChassisCalibrate";
            try
            {
                using (RunningApp app = StartAtMenu())
                using (RobotActions actions = new RobotActions())
                {
                    // The robot lists the gimbal among its working devices. In this run the gimbal
                    // stage follows the chassis sides.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, List((int)BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL));
                    SystemPage(app).OnGimbalChassisCalibrate();
                    View<ViewGimbalAndChassisCalibrate>().StartGimbalChassisCalibrate();
                    app.Do("wait 0.2");
                    // Starting calibration asks the robot to start IMU calibration within 0.2
                    // seconds.
                    Assert.True(actions.Contains(BRIRERELKeys.BRIRERELRobomasterMainControllerStartIMUCalibration));

                    // With progress 94 reported, the title joins the common title with the
                    // horizontal side's title.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationProgress, new BRIRERELLongParamValue(94));
                    app.Do("wait 0.2");
                    Assert.Equal(Text("calibrate_calibratting_common_title") + Text("calibrate_calibratting_horizontal_title"), TextAt(view + "/Calibratting/InfoTexts/TitleText"));

                    // The finish flag moves to the Waitting panel, which asks for the front side
                    // next.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFinishFlag, new BRIRERELLongParamValue(1));
                    app.Do("wait 0.2");
                    Assert.True(Shown(view + "/Waitting"));
                    Assert.Equal(Text("calibrate_waitting_front_title"), TextAt(view + "/Waitting/InfoTexts/TitleText"));

                    // The robot reports FRONT_UP as the current side, and the title switches to
                    // the front side.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationCurrSide, new DJIIMUCalibrateCurrSideParamValue { curr_side = IMUCalibrationCurrSide.FRONT_UP });
                    app.Do("wait 0.2");
                    Assert.Equal(Text("calibrate_calibratting_common_title") + Text("calibrate_calibratting_front_title"), TextAt(view + "/Calibratting/InfoTexts/TitleText"));

                    RobotSets(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationCurrSide, new DJIIMUCalibrateCurrSideParamValue { curr_side = IMUCalibrationCurrSide.HORIZONTAL });
                    // The side is set before the state, so the success arrives while the
                    // horizontal side is current.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationState, new DJIIMUCalibrateStatusParamValue { status = IMUCalibrationStatus.FINISH_SUCCESS });
                    // 2.5 seconds after the chassis success the app asks the robot for gimbal auto
                    // calibration and shows the Gimbal panel.
                    app.Do("wait 2.5");
                    Assert.True(actions.Contains(BRIRERELKeys.BRIRERELGimbalAutoCalibrate));
                    Assert.True(Shown(view + "/Calibratting/Gimbal"));

                    // The gimbal's success brings the success prompt; confirming it closes the
                    // calibration view.
                    RobotSets(BRIRERELKeys.BRIRERELGimbalCalibrationStatus, new BRIRERELGimbalCalibrateStatusParamValue { status = GimbalCalibrationStatus.FINISH_SUCCESS });
                    app.Do("wait 0.2");
                    Assert.Equal(Text("calibrate_popup_result_suc_desc"), PromptText());
                    app.Do("click " + kPrompt + "/ButtonConfirm");
                    Assert.Null(Engine.FindPath(view));
                }
            }
            finally
            {
                Forget();
            }
        }

        [Fact]
        public void ChassisCalibrationFailureFromTheRobotIsReported()
        {
            try
            {
                using (RunningApp app = StartAtMenu())
                {
                    SystemPage(app).OnGimbalChassisCalibrate();
                    View<ViewGimbalAndChassisCalibrate>().StartGimbalChassisCalibrate();
                    app.Do("wait 0.2");
                    // FINISH_FAILD is the failure state as the status enum names it.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationState, new DJIIMUCalibrateStatusParamValue { status = IMUCalibrationStatus.FINISH_FAILD });
                    app.Do("wait 0.2");
                    Assert.Equal(Text("calibrate_popup_result_faild_desc"), PromptText());
                }
            }
            finally
            {
                Forget();
            }
        }

        // ---- G5 servo addressing ----

        [Fact]
        public void ServoAddressingGivesThePickedIDThenTestsTheLightsAndEnds()
        {
            const string view = "UIViewRoot/ViewServoAddress1";
            try
            {
                using (RunningApp app = StartAtMenu())
                using (RobotActions actions = new RobotActions())
                {
                    SystemPage(app).OnServoAddress();
                    ViewServoAddress1 servo = View<ViewServoAddress1>();
                    // Starting addressing shows Stage2 and asks the robot to enter servo
                    // addressing.
                    servo.OnStartAddressButtonClick();
                    app.Do("wait 0.1");
                    Assert.True(Shown(view + "/Stage2"));
                    Assert.True(actions.Contains(BRIRERELKeys.BRIRERELMainControllerServoAddressing));

                    // One servo is online with ID 1. Item2 is then picked and confirmed.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, List(1));
                    Part("ViewServoAddress1", "Stage2/ItemsPanel/Item2");
                    app.Do("toggle " + view + "/Stage2/ItemsPanel/Item2 on");
                    servo.OnConfirmIDButtonClick();
                    app.Do("wait 0.1");
                    // Confirming the pick shows the desc2 hint and leaves Item2's toggle no longer
                    // interactable.
                    Assert.Equal(Text("setting_system_servo_address_hint_desc2"), PromptText());
                    Assert.False(Engine.FindPath(view + "/Stage2/ItemsPanel/Item2").GetComponent<Toggle>().interactable);

                    // Ok moves on to the light test; testing item 1 lights its on-light and sends
                    // an LED colour for device 1.
                    servo.OnOkButtonClick();
                    servo.OnTestItem1();
                    app.Do("wait 0.1");
                    Assert.True(Shown(view + "/Stage3/ItemsPanel/Item1/Lights/LightOn"));
                    Assert.Equal(1, ((DJILEDColorParamValue)Kept(BRIRERELKeys.BRIRERELRobomasterServoLEDColor)).deviceID);

                    // Complete closes the servo view.
                    servo.OnCompleteButtonClick();
                    app.Do("wait 0.1");
                    Assert.Null(Engine.FindPath(view));
                }
            }
            finally
            {
                Forget();
            }
        }

        [Fact]
        public void ServoIDIsNotSetWithoutAnOnlineModuleOrAPick()
        {
            try
            {
                using (RunningApp app = StartAtMenu())
                {
                    // The same servo view also opens from the modules page's add-servo entry.
                    ModulesPage(app).OnAddNodeNewServo();
                    ViewServoAddress1 servo = View<ViewServoAddress1>();
                    servo.OnStartAddressButtonClick();
                    // With no servo online, confirming shows the desc1 prompt.
                    servo.OnConfirmIDButtonClick();
                    app.Do("wait 0.1");
                    Assert.Equal(Text("setting_system_servo_address_hint_desc1"), PromptText());

                    app.Do("click " + kPrompt + "/ButtonConfirm");
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, List(1));
                    app.Do("wait 0.1");
                    // With a servo online but no item picked, confirming shows the desc4 text as a
                    // toast instead of a prompt.
                    servo.OnConfirmIDButtonClick();
                    app.Do("wait 0.1");
                    Assert.Equal(Text("setting_system_servo_address_hint_desc4"), TextAt("UIViewRoot/ViewToast/Message/Text"));
                    Assert.False(Shown(kPrompt));
                }
            }
            finally
            {
                Forget();
            }
        }

        // ---- G6 TOF addressing ----

        [Fact]
        public void TOFAddressingWaitsForTheNewSensorAndGivesItTheChosenID()
        {
            const string view = "UIViewRoot/ViewTOFAddress";
            try
            {
                using (RunningApp app = StartAtMenu())
                using (RobotActions actions = new RobotActions())
                {
                    SystemPage(app).OnTOFAddress();
                    // After starting, 3.2 seconds pass before Stage2, where the view waits for a
                    // sensor.
                    View<ViewTOFAddress>().OnStartAddressButtonClick();
                    app.Do("wait 3.2");
                    Assert.True(Shown(view + "/Stage2"));

                    // A TOF sensor reporting ID 3 moves the view to Stage3 with item 3 already
                    // switched on.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterTOFOnlineModules, List(3));
                    app.Do("wait 0.1");
                    Assert.True(Shown(view + "/Stage3"));
                    Assert.True(Engine.FindPath(view + "/Stage3/ItemsPanel/Item3").GetComponent<Toggle>().isOn);

                    // Confirming closes the view. The action seen is the same servo addressing key
                    // the servo wizard sends.
                    View<ViewTOFAddress>().OnConfirmIDButtonClick();
                    app.Do("wait 0.2");
                    Assert.Null(Engine.FindPath(view));
                    Assert.True(actions.Contains(BRIRERELKeys.BRIRERELMainControllerServoAddressing));
                }
            }
            finally
            {
                Forget();
            }
        }

        // ---- G7 sensor adapter addressing ----

        [Fact]
        public void SensorAdapterAddressingClosesWithItsBackButton()
        {
            try
            {
                using (RunningApp app = StartAtMenu())
                {
                    SystemPage(app).OnSensorAdapterAddress();
                    // Back closes the view.
                    View<ViewSensorAdapterAddress>().OnBackButtonClick();
                    app.Do("wait 0.1");
                    Assert.Null(Engine.FindPath("UIViewRoot/ViewSensorAdapterAddress"));
                }
            }
            finally
            {
                Forget();
            }
        }

        // ---- G8 robotic arm install ----

        [Fact]
        public void ArmInstallFindsBothServosRenumbersAClashInstallsAndCalibrates()
        {
            const string view = "UIViewRoot/ViewRoboticArmInstall";
            try
            {
                using (RunningApp app = StartAtMenu())
                using (RobotActions actions = new RobotActions())
                {
                    // Opening the arm install from the modules page puts the servos in addressing
                    // mode at once.
                    ModulesPage(app).OnAddNodeNewArm();
                    ViewRoboticArmInstall arm = View<ViewRoboticArmInstall>();
                    // The servos are put in addressing mode as the first step opens.
                    Assert.True(actions.Contains(BRIRERELKeys.BRIRERELMainControllerServoAddressing));
                    // After 3.5 seconds the first panel's OK button becomes interactable.
                    app.Do("wait 3.5");
                    Assert.True(Engine.FindPath(view + "/InstallPanel/Panel1/OkButton").GetComponent<Button>().interactable);

                    arm.OnPanel1NextButtonClick();
                    app.Do("wait 4.2");
                    // After the next step and a 4.2-second wait, one servo with ID 1 online
                    // enables the second panel's OK.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, List(1));
                    app.Do("wait 0.1");
                    Assert.True(Engine.FindPath(view + "/InstallPanel/Panel2/OkButton").GetComponent<Button>().interactable);

                    arm.OnPanel2NextButtonClick();
                    app.Do("wait 4.2");
                    // The second servo comes with the first one's ID.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, List(1, 1));
                    app.Do("wait 0.1");
                    Assert.True(Engine.FindPath(view + "/InstallPanel/Panel3/OkButton").GetComponent<Button>().interactable);

                    arm.OnPanel3NextButtonClick();
                    app.Do("wait 4.5");
                    // After the third panel the clash is resolved: the main servo holds 2 and the
                    // vice servo 1.
                    BRIRERELArmServoIDParamValue ids = (BRIRERELArmServoIDParamValue)Kept(BRIRERELKeys.BRIRERELMainControllerArmServoID);
                    Assert.Equal(new[] { 2, 1 }, new[] { ids.MainServoID, ids.ViceServoID });
                    // The install then shows Panel5; its next button runs calibration, which
                    // reports success in a prompt.
                    Assert.True(Shown(view + "/InstallPanel/Panel5"));

                    arm.OnPanel5NextButtonClick();
                    app.Do("wait 0.1");
                    Assert.Equal(Text("setting_system_robotic_arm_calibrate_arm_sucess"), PromptText());
                    app.Do("click " + kPrompt + "/ButtonConfirm");
                    app.Do("wait 0.1");
                    // Confirming the calibration success closes the install view.
                    Assert.Null(Engine.FindPath(view));
                }
            }
            finally
            {
                Forget();
            }
        }

        [Fact]
        public void ManualArmInstallSendsThePickedIDsAndOpensTheCalibration()
        {
            const string view = "UIViewRoot/ViewRoboticArmInstall1";
            using (RunningApp app = new RunningApp())
            {
                app.Do("wait 0.5");
                // Nothing opens the manual variant: it stands where a prefab carrying it would put it.
                GameObject placed = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Views/ViewRoboticArmInstall1"), Engine.FindPath("UIViewRoot").transform);
                // Unity appends "(Clone)" to an instantiated object's name, so the rename is
                // needed for the paths used below to find it.
                placed.name = "ViewRoboticArmInstall1";
                ViewRoboticArmInstall1 arm = placed.GetComponent<ViewRoboticArmInstall1>();
                // Servos 1 and 3 are online before any IDs are picked.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, List(1, 3));
                app.Do("wait 0.1");
                // The IDs the robot holds are picked beforehand: the vice servo on the first panel, the main one on the second.
                RobotSets(BRIRERELKeys.BRIRERELMainControllerArmServoID, new BRIRERELArmServoIDParamValue { MainServoID = 3, ViceServoID = 1 });
                app.Do("wait 0.1");
                Assert.True(Engine.FindPath(view + "/InstallPanel/Panel1/ItemsPanel/Item1").GetComponent<Toggle>().isOn);
                Assert.True(Engine.FindPath(view + "/InstallPanel/Panel2/ItemsPanel/Item3").GetComponent<Toggle>().isOn);

                Part("ViewRoboticArmInstall1", "InstallPanel/Panel1/ItemsPanel/Item3");
                // Picking 3 on the first panel and 1 on the second yields main 1 and vice 3, since
                // the first panel sets the vice ID and the second the main ID.
                app.Do("toggle " + view + "/InstallPanel/Panel1/ItemsPanel/Item3 on");
                arm.OnSetArmLeftIDButtonClick();
                app.Do("toggle " + view + "/InstallPanel/Panel2/ItemsPanel/Item1 on");
                arm.OnSetArmRightIDButtonClick();
                app.Do("wait 0.1");
                BRIRERELArmServoIDParamValue ids = (BRIRERELArmServoIDParamValue)Kept(BRIRERELKeys.BRIRERELMainControllerArmServoID);
                Assert.Equal(new[] { 1, 3 }, new[] { ids.MainServoID, ids.ViceServoID });

                // The install success prompt appears; confirming it opens the arm calibration
                // view.
                Assert.Equal(Text("setting_system_robotic_arm_install_sucess_popup_desc"), PromptText());
                app.Do("click " + kPrompt + "/ButtonConfirm");
                app.Do("wait 0.1");
                Assert.NotNull(Engine.FindPath("UIViewRoot/ViewRoboticArmCalibrate"));
            }
        }

        // ---- G9 robotic arm removal and calibration ----

        [Fact]
        public void ArmIsRemovedFromTheModulesPageAndCalibratedFromItsView()
        {
            try
            {
                using (RunningApp app = StartAtMenu())
                using (RobotActions actions = new RobotActions())
                {
                    // An installed arm with main 2 and vice 1 is set up before the modules page
                    // opens.
                    RobotSets(BRIRERELKeys.BRIRERELMainControllerArmServoID, new BRIRERELArmServoIDParamValue { MainServoID = 2, ViceServoID = 1 });
                    ViewSettingModules modules = ModulesPage(app);
                    // Uninstalling asks first; confirming sets both IDs to kInvalidServoID and
                    // shows the uninstall success prompt.
                    modules.OnUnInstallArm();
                    app.Do("click " + kPrompt + "/ButtonConfirm");
                    app.Do("wait 0.1");
                    BRIRERELArmServoIDParamValue ids = (BRIRERELArmServoIDParamValue)Kept(BRIRERELKeys.BRIRERELMainControllerArmServoID);
                    Assert.Equal(new[] { BRIRERELArmServoIDParamValue.kInvalidServoID, BRIRERELArmServoIDParamValue.kInvalidServoID }, new[] { ids.MainServoID, ids.ViceServoID });
                    Assert.Equal(Text("setting_system_robotic_arm_unintsall_arm_sucess"), PromptText());
                    app.Do("click " + kPrompt + "/ButtonConfirm");

                    modules.OnCalibrateArm();
                    // The calibrate button asks the robot for arm calibration and shows the
                    // success prompt; confirming it closes the view.
                    app.Do("click UIViewRoot/ViewRoboticArmCalibrate/ButtonCalibrate");
                    app.Do("wait 0.1");
                    Assert.True(actions.Contains(BRIRERELKeys.BRIRERELRobomasterArmCalibration));
                    Assert.Equal(Text("setting_system_robotic_arm_calibrate_arm_sucess"), PromptText());
                    app.Do("click " + kPrompt + "/ButtonConfirm");
                    Assert.Null(Engine.FindPath("UIViewRoot/ViewRoboticArmCalibrate"));
                }
            }
            finally
            {
                Forget();
            }
        }

        // ---- G10 gripper install ----

        [Fact]
        public void GripperInstallOffersOkOnlyOnceTheRobotReportsTheGripper()
        {
            const string ok = "UIViewRoot/ViewGripperInstall/InstallPanel/Panel1/OkButton";
            try
            {
                using (RunningApp app = StartAtMenu())
                {
                    ModulesPage(app).OnAddNodeNewGripper();
                    // The OK button stays non-interactable until the robot reports the claw as
                    // connected.
                    Assert.False(Engine.FindPath(ok).GetComponent<Button>().interactable);

                    RobotSets(BRIRERELKeys.BRIRERELRobomasterClawConnection, new BRIRERELBoolParamValue(true));
                    app.Do("wait 0.5");
                    // Half a second after the claw connects, OK is interactable and fully opaque
                    // at alpha 1.
                    Assert.True(Engine.FindPath(ok).GetComponent<Button>().interactable);
                    Assert.Equal(1f, Engine.FindPath(ok).GetComponent<CanvasGroup>().alpha);

                    // OK closes the gripper install view.
                    View<ViewGripperInstall>().OnOkButtonClick();
                    app.Do("wait 0.1");
                    Assert.Null(Engine.FindPath("UIViewRoot/ViewGripperInstall"));
                }
            }
            finally
            {
                Forget();
            }
        }

        // ---- G11 add-on modules ----

        [Fact]
        public void RobotConnectWakesTheServosAndArmAndGripperConnectsAreToasted()
        {
            // This app has no server URL and nobody logs in, so the test has no walkthrough state
            // to restore.
            using (RunningApp app = new RunningApp())
            {
                app.Do("wait 0.5");
                using (RobotActions actions = new RobotActions())
                {
                    // A disconnect followed by a reconnect makes the app put the servos in
                    // addressing mode again.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(false));
                    app.Do("wait 0.1");
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(true));
                    app.Do("wait 0.1");
                    Assert.True(actions.Contains(BRIRERELKeys.BRIRERELMainControllerServoAddressing));
                }

                // An arm connection shows the arm toast within 0.1 seconds.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterArmConnection, new BRIRERELBoolParamValue(true));
                app.Do("wait 0.1");
                Assert.Equal(Text("setting_modules_robotic_arm_connected"), TextAt("UIViewRoot/ViewToast/Message/Text"));
                // After a claw connection and a 2.1-second wait, the toast reads the gripper
                // message.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterClawConnection, new BRIRERELBoolParamValue(true));
                app.Do("wait 2.1");
                Assert.Equal(Text("setting_modules_gripper_connected"), TextAt("UIViewRoot/ViewToast/Message/Text"));
            }
        }
    }
}

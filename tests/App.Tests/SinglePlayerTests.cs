/*
 * Drives single player end to end: each test builds a Solo, which starts a RunningApp, signs in
 * through the login view and presses the menu's Solo button. The test then acts through the frame
 * loop's text actions ("key", "click", "wait", "robot", "call", "slide", "hold", "tree"), through
 * direct calls on UI components, through EventMachine events or by setting values on the robot's
 * command controller. It checks results three ways: what the robot keeps for a key (read back as
 * JSON), what the view tree prints, and files on disk. Tests share engine and program-wide state,
 * so every one disposes its Solo in a using block before the next starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRIREREL;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service.Internal;
using Concentus.Structs;
using COMMON;
using Element.S1;
using Element.S1Edu;
using Module.Account;
using Module.Challenger;
using Module.MediaLibrary;
using Module.SinglePlayer.View;
using Newtonsoft.Json.Linq;
using RecordAudio;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    /// <summary>Single player from the menu's Solo button, with the robot stand-in playing the robot.</summary>
    [Collection("Engine")]
    public class SinglePlayerTests
    {
        /// <summary>
        /// Hierarchy paths that Engine.FindPath and the text actions resolve; the recorder and
        /// challenge paths sit under the single player view.
        /// </summary>
        private const string kView = "UIViewRoot/ViewSinglePlayer";
        private const string kRecorder = kView + "/RecordAudioPanel";
        private const string kChallenges = kView + "/ChallengerPanel/ViewChallenger";

        /// <summary>
        /// The robot's side of the link: values set here reach the app as robot reports, and values
        /// the app sends can be read back through it.
        /// </summary>
        private static BRIRERELCommandController Robot
        {
            get { return BRIRERELServiceManager.Instance.Command; }
        }

        /// <summary>
        /// Looked up again on every access, so it always returns the view in the current scene.
        /// </summary>
        private static ViewSinglePlayer View
        {
            get { return Engine.FindPath(kView).GetComponent<ViewSinglePlayer>(); }
        }

        /// <summary>
        /// The app signed in (as SignInTests does) and in single player from the menu's Solo button, the robot
        /// with its gimbal and blaster (its health set by the judge table the app sends).
        /// </summary>
        private sealed class Solo : IDisposable
        {
            /// <summary>
            /// A field initializer, so the app and its scene exist before the constructor body
            /// starts signing in; keepStoredLogin stays false, so every Solo signs in afresh.
            /// </summary>
            private readonly RunningApp mApp = new RunningApp(RunningApp.ServerUrl);

            /// <summary>
            /// With robotOnline false the connection is reported lost before Solo is pressed, so
            /// the view opens against a robot that is already offline.
            /// </summary>
            public Solo(bool robotOnline = true)
            {
                // On a fresh data folder guidance comes first after sign-in; that wizard is not this test's job.
                StatisticManager.Set(StatisticType.GuidanceStep, 1);
                // The first wait lets the login view come up; the later wait after clicking login
                // gives the sign-in time to finish before the menu is used.
                Do("wait 2");
                Do("type UIViewRoot/ViewLoginAndRegister/AccountInputField learner@example.com");
                Do("type UIViewRoot/ViewLoginAndRegister/PasswordInputField Robot2024");
                Do("click UIViewRoot/ViewLoginAndRegister/ButtonLogin");
                Do("wait 3");
                // The working devices (gimbal and blaster) and, if asked, the lost connection are
                // put on the robot before the Solo click, so they are already there when single
                // player opens.
                BRIRERELListParamValue devices = new BRIRERELListParamValue();
                devices.list = new List<int> { (int)BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL, (int)BRIRERELRobotDeviceType.WATER_GUN };
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, devices);
                if (!robotOnline)
                {
                    Robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(false));
                }
                // Pressing Solo is the last step; the 1.5 second wait lets the view open and its
                // first messages reach the robot.
                Do("click UIViewRoot/ViewMenu/Scroll View/Viewport/Content/ButtonEnterSinglePlayer");
                Do("wait 1.5");
            }

            /// <summary>
            /// Each call clears the output first, so the returned text belongs to this one action.
            /// </summary>
            public string Do(string action)
            {
                return mApp.Do(action);
            }

            /// <summary>
            /// Tears down the systems, the scene and the static trees through RunningApp, so the
            /// next test starts from a fresh process state even after a failed assert.
            /// </summary>
            public void Dispose()
            {
                mApp.Dispose();
            }
        }

        /// <summary>
        /// Reads the robot's current value for a key with a direct cast, so asking for the wrong
        /// parameter type throws InvalidCastException instead of returning null.
        /// </summary>
        private static T RobotValue<T>(BRIRERELKeys key) where T : BRIRERELParamValue
        {
            return (T)Robot.GetAvailableValueForKey(key).Value;
        }

        /// <summary>What the robot keeps for a key, as the JSON it was sent.</summary>
        private static JObject RobotKept(BRIRERELKeys key)
        {
            // Asks the bridge for a GetValue on the key's numeric id; the answer is JSON whose
            // "Value" field is itself a JSON string.
            BRIRERELUnityEvent read = new BRIRERELUnityEvent(BRIRERELUnityEventType.GetValue, BRIRERELKeyHelper.GetKeyValueByKey(key));
            string kept = (string)JObject.Parse(BRIRERELUnityBridge.Instance().GetStringValueWithEvent(read))["Value"];
            // An empty "Value" means the app never sent anything for this key; tests use the null
            // result to assert that nothing was sent.
            return kept == "" ? null : JObject.Parse(kept);
        }

        /// <summary>The stick frame last sent: forward, sideways, yaw and pitch from 364 to 1684 around 1024.</summary>
        private static int[] Pose()
        {
            // The four channels are packed as 11-bit fields at bits 0, 11, 22 and 33, each masked
            // with 0x7FF (2047). For example, a frame with 1354 in bits 0 to 10 and 1024 in the
            // other three fields gives {1354, 1024, 1024, 1024}.
            ulong pose = (ulong)RobotKept(BRIRERELKeys.BRIRERELMainControllerVirtualStick)["value"];
            return new[] { (int)(pose & 0x7FF), (int)((pose >> 11) & 0x7FF), (int)((pose >> 22) & 0x7FF), (int)((pose >> 33) & 0x7FF) };
        }

        /// <summary>
        /// The "tree" action prints the subtree at path; tests look for object names and texts in
        /// it with Contains.
        /// </summary>
        private static string Shown(Solo app, string path)
        {
            return app.Do("tree " + path);
        }

        /// <summary>Presses the on-screen aiming area where the right fire button is, as a finger does.</summary>
        private static PointerEventData PressFire()
        {
            // The finger lands half the button's width to the left of and half its height above
            // its transform position. It is handed to RightJoystick.OnPointerDown rather than to
            // the button, and it is returned so the caller can lift that same pointer.
            RectTransform button = (RectTransform)Engine.FindPath(kView + "/FirePanel/RightFire").transform;
            PointerEventData finger = new PointerEventData(EventSystem.current);
            finger.position = (Vector2)button.position + new Vector2(-button.sizeDelta.x / 2, button.sizeDelta.y / 2);
            Engine.FindPath(kView + "/JoystickPanel/RightJoystick").GetComponent<RightJoystick>().OnPointerDown(finger);
            return finger;
        }

        /// <summary>
        /// Touch-control tests call this first; without it firing stays on the mouse's left button.
        /// </summary>
        private static void UseTouchControls()
        {
            // The Control tab of the settings stores this choice; the app starts with keyboard and mouse.
            SettingManager.SetValue(0, "Control", "Controller");
        }

        /// <summary>
        /// Lists only .opus files in the RecordAudio folder under the data path.
        /// </summary>
        private static List<string> Clips()
        {
            return new List<string>(Directory.GetFiles(Common.DataPath + "RecordAudio", "*.opus"));
        }

        /// <summary>
        /// Removes the clips kept by earlier tests: a clip is named after the second it stopped in, so one
        /// recorded in the same second replaces theirs instead of adding a file.
        /// </summary>
        private static void ClearClips()
        {
            // Called before any recording, so counts and names checked afterwards come from this
            // test alone.
            foreach (string clip in Clips())
            {
                File.Delete(clip);
            }
        }

        /// <summary>Holds a record button down for the given time and lets go where it was pressed.</summary>
        private static void HoldRecord(Solo app, string button, float seconds)
        {
            // The press and release go straight to the button's DragProxy with one pointer object,
            // so the release falls where the press was.
            DragProxy proxy = Engine.FindPath(button).GetComponent<DragProxy>();
            PointerEventData finger = new PointerEventData(EventSystem.current);
            proxy.OnPointerDown(finger);
            // The invariant culture keeps "1.5" from becoming "1,5" where the current culture
            // writes commas; the frame loop parses the dot form. The later 0.2 second wait lets
            // the released recording be finished and sent.
            app.Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
            proxy.OnPointerUp(finger);
            app.Do("wait 0.2");
        }

        /// <summary>The robot reports a button of its gamepad pressed, then released.</summary>
        private static void Gamepad(Solo app, BRIRERELKeys button)
        {
            // The enum's name is the key the "robot" action takes; press and release are separate
            // actions, so each is handled in its own run of the frame loop.
            app.Do("robot " + button + " {\"value\":true}");
            app.Do("robot " + button + " {\"value\":false}");
        }

        /// <summary>The samples of an Opus file as RecordAudioComponent writes it (2-byte length, packet).</summary>
        private static List<short> DecodeOpus(string path)
        {
            // Opus at 48 kHz mono; 960 samples is one 20 ms frame at that rate.
            byte[] data = File.ReadAllBytes(path);
            OpusDecoder decoder = new OpusDecoder(48000, 1);
            List<short> samples = new List<short>();
            short[] frame = new short[960];
            // The loop needs two bytes for a header before reading one, so a trailing odd byte
            // ends it instead of reading past the end.
            for (int at = 0; at + 2 <= data.Length;)
            {
                // A little-endian 16-bit length, for example bytes 0x2A 0x01 give 42 + 256 = 298
                // bytes of packet after the header.
                int length = data[at] | data[at + 1] << 8;
                decoder.Decode(data, at + 2, length, frame, 0, 960, false);
                // The whole 960-sample buffer is added for each packet, so the sample count is 960
                // times the number of packets.
                samples.AddRange(frame);
                at += 2 + length;
            }
            return samples;
        }

        /// <summary>
        /// Taps Start on a challenge card; the game is then shown (the prefab's part: nothing in the tree
        /// handles the StartGame event) and its ready animation runs to its end.
        /// </summary>
        private static GameObject StartChallenge(Solo app, string card, string game)
        {
            // Start is pressed through GameInfo.OnClickStart on the named card, then the game
            // object is shown by hand.
            Engine.FindPath(kChallenges + "/InfoPanel/Scroll View/Viewport/Content/" + card).GetComponent<GameInfo>().OnClickStart();
            GameObject shown = Engine.FindPath(kChallenges + "/" + game);
            shown.SetActive(true);
            app.Do("wait 0.1");
            // Ending the ready animation by calling its end handler starts play without waiting
            // for the animation's own length.
            Engine.FindPath(kChallenges + "/ReadyAnima").GetComponent<ReadyAnima>().OnStartAnimaEnd();
            app.Do("wait 0.1");
            return shown;
        }

        /// <summary>
        /// What the challenge's marker drawer (VisionDetection, not in the tree) hands on when the robot sees
        /// marker id under the reticle: its rectangles, one per marker id, only that one showing.
        /// </summary>
        private static void MarkerUnderReticle(int id)
        {
            // The markers are placed at the reticle's anchored position so the one that is shown
            // counts as under the reticle.
            RectTransform reticle = (RectTransform)Engine.FindPath(kView + "/ReticlePanel/Reticle/reticleA").transform;
            List<VisionRectMarker> rects = new List<VisionRectMarker>();
            // For example id 12 builds Marker0 to Marker12, thirteen objects, with only Marker12
            // active; the list is indexed by marker id.
            for (int marker = 0; marker <= id; marker++)
            {
                VisionRectMarker rect = new GameObject("Marker" + marker, typeof(RectTransform)).AddComponent<VisionRectMarker>();
                rect.MarkerID = marker;
                ((RectTransform)rect.transform).anchoredPosition = reticle.anchoredPosition;
                rect.gameObject.SetActive(marker == id);
                rects.Add(rect);
            }
            // Handed on through the same event the drawer uses, so the challenge sees it as a
            // finished frame of detections.
            EventMachine.SendEvent(CommonEventID.Event_UIView_DrawRectFinish, rects);
        }

        /// <summary>
        /// A short tap of the fire area: pressed for 0.1 seconds, released with the same finger,
        /// then 0.6 seconds for the shot to be handled before the score is read.
        /// </summary>
        private static void Shoot(Solo app)
        {
            PointerEventData finger = PressFire();
            app.Do("wait 0.1");
            Engine.FindPath(kView + "/JoystickPanel/RightJoystick").GetComponent<RightJoystick>().OnPointerUp(finger);
            app.Do("wait 0.6");
        }

        /// <summary>
        /// The app sends a judge table of fourteen values on entering solo (the 800 in it is the
        /// robot's health, as a later test checks). It then sets the page to GAME and the scene to
        /// TRAINING, and shows no prompt while the robot is online.
        /// </summary>
        [Fact]
        public void SoloButtonStartsTrainingWithTheJudgeTableOnTheRobot()
        {
            using (Solo app = new Solo())
            {
                Assert.NotNull(Engine.FindPath(kView));
                Assert.Equal(new[] { 0, 0, 800, 100, 0, 5, 0, 200, 100, 1500, 1, 1, 1, 1 },
                    RobotValue<BRIRERELListParamValue>(BRIRERELKeys.BRIRERELRobomasterSystemGameConfigList).list);
                JObject page = RobotKept(BRIRERELKeys.BRIRERELRobomasterSystemAppStatus);
                Assert.Equal((int)BRIRERELAppPage.GAME, (int)page["currentPage"]);
                Assert.Equal((int)BRIRERELAppScene.TRAINING, (int)page["currentScene"]);
                Assert.Null(Engine.FindPath("UIViewRoot/ViewInfoShow"));
            }
        }

        /// <summary>
        /// With the robot offline, entering solo raises a prompt, and confirming it opens the
        /// connection view.
        /// </summary>
        [Fact]
        public void OfflineRobotIsOfferedTheConnectionScreen()
        {
            using (Solo app = new Solo(false))
            {
                Assert.Contains("The robot is not connected.", Shown(app, "UIViewRoot/ViewInfoShow"));
                app.Do("click UIViewRoot/ViewInfoShow/ButtonConfirm");
                app.Do("wait 0.5");
                Assert.NotNull(Engine.FindPath("UIViewRoot/ViewRMConnection"));
            }
        }

        /// <summary>
        /// Two W taps give 1354 on the forward channel, 330 above the 1024 centre, half the 660
        /// span up to 1684, with the other channels centred. Once 0.1 seconds pass with no key, the
        /// frame sent is all centres again.
        /// </summary>
        [Fact]
        public void HeldWKeyDrivesTheRobotForward()
        {
            using (Solo app = new Solo())
            {
                app.Do("key W");
                app.Do("key W");

                Assert.Equal(new[] { 1354, 1024, 1024, 1024 }, Pose());
                app.Do("wait 0.1");
                Assert.Equal(new[] { 1024, 1024, 1024, 1024 }, Pose());
            }
        }

        /// <summary>
        /// The cursor is hidden and locked while solo has the screen. While the settings view is
        /// over it the cursor is free and mouse motion leaves channel 3 at its 1024 centre. Holding
        /// Tab frees the cursor only while it is held, and leaving for the menu frees it for good.
        /// </summary>
        [Fact]
        public void CursorIsCapturedInSoloAndFreedWhileAViewIsOverItOrTabIsHeld()
        {
            using (Solo app = new Solo())
            {
                Assert.False(Cursor.visible);
                Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

                app.Do("call " + kView + " ViewSinglePlayer.OpenSetting");
                app.Do("wait 0.5");
                Assert.True(Cursor.visible);
                Assert.Equal(CursorLockMode.None, Cursor.lockState);
                app.Do("mouse 40 0");
                Assert.Equal(1024, Pose()[3]);

                app.Do("call UIViewRoot/ViewSetting ViewSetting.OnCloseSetting");
                app.Do("wait 0.5");
                Assert.False(Cursor.visible);
                app.Do("keydown Tab");
                Assert.True(Cursor.visible);
                app.Do("keyup Tab");
                Assert.False(Cursor.visible);

                app.Do("call " + kView + " ViewSinglePlayer.BackToMenu");
                app.Do("click UIViewRoot/ViewInfoShow/ButtonConfirm");
                app.Do("wait 1");
                Assert.True(Cursor.visible);
            }
        }

        /// <summary>
        /// No UseTouchControls call, so keyboard and mouse control. Shift with W drives at 1684,
        /// the top of the range. A mouse move lifts channel 3 above 1024 only until the next 0.1
        /// seconds pass, and the left mouse button fires while it is held.
        /// </summary>
        [Fact]
        public void HeldShiftAndWDriveAtFullSpeedWhileTheMouseAimsAndItsLeftButtonFires()
        {
            using (Solo app = new Solo())
            {
                app.Do("keydown LeftShift");
                app.Do("keydown W");
                app.Do("wait 0.2");
                Assert.Equal(1684, Pose()[0]);
                app.Do("keyup W");
                app.Do("keyup LeftShift");

                app.Do("mouse 40 0");
                Assert.True(Pose()[3] > 1024);
                app.Do("wait 0.1");
                Assert.Equal(1024, Pose()[3]);

                app.Do("keydown Mouse0");
                app.Do("wait 0.1");
                Assert.Equal(1, (int)RobotKept(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire)["value"]);
                app.Do("keyup Mouse0");
                app.Do("wait 0.1");
                Assert.Equal(0, (int)RobotKept(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire)["value"]);
            }
        }

        /// <summary>
        /// The Event_RobotFire handler is never removed here; RunningApp.Dispose resets
        /// EventMachine, so it does not reach later tests. Pressing the fire area sends fire 1 and
        /// lifting it sends fire 0.
        /// </summary>
        [Fact]
        public void HoldingTheFireButtonShootsUntilReleased()
        {
            using (Solo app = new Solo())
            {
                UseTouchControls();
                int fired = 0;
                EventMachine.Register(CommonEventID.Event_RobotFire, args => fired++);

                PointerEventData finger = PressFire();
                app.Do("wait 0.1");
                Assert.Equal(1, (int)RobotKept(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire)["value"]);
                Assert.True(fired > 0);

                Engine.FindPath(kView + "/JoystickPanel/RightJoystick").GetComponent<RightJoystick>().OnPointerUp(finger);
                app.Do("wait 0.1");
                Assert.Equal(0, (int)RobotKept(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire)["value"]);
            }
        }

        /// <summary>
        /// With the safe-mode switch on and the gimbal reporting a pitch of 20, a fire press sends
        /// no fire and a toast explains why. The finger is never lifted; the scene goes with
        /// Dispose.
        /// </summary>
        [Fact]
        public void SafeModeBlocksFiringWhileTheGimbalPointsUp()
        {
            using (Solo app = new Solo())
            {
                UseTouchControls();
                // The safe-mode switch of the Control tab.
                SettingManager.SetValue(true, "Control", "SafeMode");
                BRIRERELGimbalAttitudeParamValue raised = new BRIRERELGimbalAttitudeParamValue();
                raised.pitch = 20f;
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELGimbalAttitude, raised);
                app.Do("wait 0.1");

                PressFire();
                app.Do("wait 0.1");

                Assert.Equal(0, (int)RobotKept(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire)["value"]);
                Assert.Contains("Safe mode is on. Firing is disabled.", Shown(app, "UIViewRoot/ViewToast"));
            }
        }

        /// <summary>
        /// A cool-down value of 1000 from the robot shows the cool-down button, the gamepad's C1
        /// button asks for a cool-down exactly once, and a value of 0 hides the button again.
        /// </summary>
        [Fact]
        public void HotBarrelOffersCoolDownWhichTheRobotIsAskedFor()
        {
            using (Solo app = new Solo())
            {
                const string kCoolDown = kView + "/ReticlePanel/FireOverHeat/ButtonOverheatCoolDown";
                int asked = 0;
                EventMachine.Register(CommonEventID.Event_RobotOverheatCoolDown, args => asked++);

                Robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemGunCoolDown, new BRIRERELLongParamValue(1000));
                app.Do("wait 0.1");
                Assert.True(Engine.FindPath(kCoolDown).activeSelf);

                Gamepad(app, BRIRERELKeys.BRIRERELRobomasterGamePadC1);
                Assert.Equal(1, asked);

                Robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemGunCoolDown, new BRIRERELLongParamValue(0));
                app.Do("wait 0.1");
                Assert.False(Engine.FindPath(kCoolDown).activeSelf);
            }
        }

        /// <summary>
        /// A hit on armour 1 and a health of 200 are both reported before a single wait, so both
        /// show in one pass: the HP text, a red bar fill and a red flash whose alpha is above 0.5
        /// with almost no green.
        /// </summary>
        [Fact]
        public void HitsAndHealthFromTheRobotShowOnTheScreen()
        {
            using (Solo app = new Solo())
            {
                BRIRERELArmorUnderAttackParamValue hit = new BRIRERELArmorUnderAttackParamValue();
                hit.index = 1;
                hit.damage = 900;
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELArmorUnderAttack, hit);
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, new BRIRERELFloatParamValue(200));
                app.Do("wait 0");

                Assert.Contains("HP 200", Shown(app, kView + "/HPPanel"));
                Assert.Equal(Color.red, Engine.FindPath(kView + "/HPPanel/HPLine/Fill Area/Fill").GetComponent<Image>().color);
                Color flash = Engine.FindPath(kView + "/FPVScreen/EffectScreen/hited_b").GetComponent<Image>().color;
                Assert.True(flash.a > 0.5f && flash.g < 0.1f);
            }
        }

        /// <summary>
        /// Opening auto follow switches the robot's detection to tracking and shows Toast1 until
        /// tracking is reported. Once a tracking status with one rect has arrived and four W taps
        /// have been handled, the toast is gone and a follow distance of 50 has been sent. Closing
        /// it sets detection back to none.
        /// </summary>
        [Fact]
        public void AutoFollowTracksWithTheRobotsVisionAndSendsTheFollowDistance()
        {
            using (Solo app = new Solo())
            {
                View.OnOpenAutoFollowPanel(true);
                app.Do("wait 0.1");
                Assert.Equal((int)BRIRERELDetectionType.BRIRERELDetectionTypeTracking, (int)RobotKept(BRIRERELKeys.BRIRERELVisionDetectionEnable)["type"]);
                Assert.Contains("Toast1", Shown(app, kView + "/FollowPanel"));

                BRIRERELVisionRunningStatusParamValue tracking = new BRIRERELVisionRunningStatusParamValue();
                tracking.Status = BRIRERELVisionRunningStatus.TRACKING;
                tracking.Rects = new List<BRIRERELVisionRect> { new BRIRERELVisionRect() };
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELVisionTrackingRunningStatus, tracking);
                for (int i = 0; i < 4; i++)
                {
                    app.Do("key W");
                }
                Assert.DoesNotContain("Toast1", Shown(app, kView + "/FollowPanel"));
                Assert.Equal(50, (int)RobotKept(BRIRERELKeys.BRIRERELVisionTrackingDistance)["value"]);

                View.OnOpenAutoFollowPanel(false);
                app.Do("wait 0.1");
                Assert.Equal((int)BRIRERELDetectionType.BRIRERELDetectionTypeNone, (int)RobotKept(BRIRERELKeys.BRIRERELVisionDetectionEnable)["type"]);
            }
        }

        /// <summary>
        /// With an FPV skill program set, sending the skill puts 1200 on the attack ability and
        /// shows the custom skill panel. A buff list holding buff 1600 followed by an empty list
        /// ends it, and the setting button shows again.
        /// </summary>
        [Fact]
        public void CustomSkillRunsTheFpvSkillProgramAndStopsWhenTheRobotEndsIt()
        {
            using (Solo app = new Solo())
            {
                // The lab's program list installs a program as the FPV skill; this stands for that choice.
                BRIRERELLabManager lab = Singleton<BRIRERELLabManager>.Instance;
                lab.SetSkillProjectType(lab.NewProject(), BrirerelScratchProjectSkillType.FpvSkill);

                View.OnSendCustomSkill();
                app.Do("wait 0.1");
                Assert.Equal(1200, (int)RobotKept(BRIRERELKeys.BRIRERELRobomasterSystemAbilitiesAttack)["value"]);
                Assert.Contains("CustomSkillPanel", Shown(app, kView));

                BRIRERELGameBuffsParamValue buffs = new BRIRERELGameBuffsParamValue();
                BRIRERELBuffInfoParamValue running = new BRIRERELBuffInfoParamValue();
                running.buffID = 1600;
                buffs.Buffs.Add(running);
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemBuffs, buffs);
                app.Do("wait 0.1");
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemBuffs, new BRIRERELGameBuffsParamValue());
                app.Do("wait 0.1");
                Assert.Contains("SettingButton", Shown(app, kView));
            }
        }

        /// <summary>
        /// Without any FPV skill program nothing is sent for the attack ability, and a toast says
        /// so.
        /// </summary>
        [Fact]
        public void CustomSkillWithoutAProgramSendsNothing()
        {
            using (Solo app = new Solo())
            {
                View.OnSendCustomSkill();
                app.Do("wait 0.1");

                Assert.Null(RobotKept(BRIRERELKeys.BRIRERELRobomasterSystemAbilitiesAttack));
                Assert.Contains("No custom skill program is set.", Shown(app, "UIViewRoot/ViewToast"));
            }
        }

        /// <summary>
        /// The gamepad's Fn button toggles the skill: the first press sends the start (1200) and no
        /// stop, the second sends the stop with the same 1200 and shows Loading.
        /// </summary>
        [Fact]
        public void GamepadFnStartsTheCustomSkillAndStopsIt()
        {
            using (Solo app = new Solo())
            {
                BRIRERELLabManager lab = Singleton<BRIRERELLabManager>.Instance;
                BRIRERELScratchProject skill = lab.NewProject();
                lab.SetSkillProjectType(skill, BrirerelScratchProjectSkillType.FpvSkill);

                Gamepad(app, BRIRERELKeys.BRIRERELRobomasterGamePadFn);
                Assert.Equal(1200, (int)RobotKept(BRIRERELKeys.BRIRERELRobomasterSystemAbilitiesAttack)["value"]);
                Assert.Null(RobotKept(BRIRERELKeys.BRIRERELRobomasterSystemStopSinglePlayerCustomSkill));

                Gamepad(app, BRIRERELKeys.BRIRERELRobomasterGamePadFn);
                Assert.Equal(1200, (int)RobotKept(BRIRERELKeys.BRIRERELRobomasterSystemStopSinglePlayerCustomSkill)["value"]);
                Assert.Contains("Loading", Shown(app, kView + "/CustomSkillPanel"));
                // Puts the project back to Normal, so later tests in the same process do not find
                // an FPV skill program from this one.
                lab.SetSkillProjectType(skill, BrirerelScratchProjectSkillType.Normal);
            }
        }

        /// <summary>
        /// With the arm panel open the fire panel is hidden. While Space is held, W moves the arm's
        /// first field to 1684 and the chassis forward channel stays at 1024.
        /// </summary>
        [Fact]
        public void SpaceWithWMovesTheArmInsteadOfTheChassis()
        {
            using (Solo app = new Solo())
            {
                const string kArm = kView + "/RoboticArmControlPanelRoot/RoboticArmControlPanel";

                Engine.FindPath(kArm).GetComponent<RoboticArmControlPanel>().OnOpenRobotArmControlPanel();
                app.Do("wait 0.1");
                Assert.DoesNotContain("FirePanel", Shown(app, kView));
                app.Do("key Space");
                for (int i = 0; i < 2; i++)
                {
                    // Keys are pressed straight on the engine for two frames, so Space and W count
                    // as held together in the same frame rather than as separate taps.
                    Engine.PressKey(KeyCode.Space);
                    Engine.PressKey(KeyCode.W);
                    Engine.RunFrame();
                }

                ulong arm = (ulong)RobotKept(BRIRERELKeys.BRIRERELRobomasterArmCtrl)["value"];
                Assert.Equal(1684UL, arm & 0x7FF);
                Assert.Equal(1024, Pose()[0]);
            }
        }

        /// <summary>
        /// The arm value keeps the claw in the 11 bits from bit 33 and a flag at bit 47. With the
        /// slider held at its minimum the claw reads 364 and the flag is 1; letting go clears the
        /// flag.
        /// </summary>
        [Fact]
        public void HeldClawSliderWorksTheGripper()
        {
            using (Solo app = new Solo())
            {
                const string kArm = kView + "/RoboticArmControlPanelRoot/RoboticArmControlPanel";
                Engine.FindPath(kArm).GetComponent<RoboticArmControlPanel>().OnOpenRobotArmControlPanel();
                app.Do("wait 0.1");

                GameObject claw = Engine.FindPath(kArm + "/ControlPanel/RoboticArmControl/ControlSliderClaw");
                PointerEventData finger = new PointerEventData(EventSystem.current);
                claw.GetComponent<ControlSlider>().OnPointerDown(finger);
                claw.GetComponent<Slider>().value = claw.GetComponent<Slider>().minValue;
                app.Do("wait 0.1");
                ulong arm = (ulong)RobotKept(BRIRERELKeys.BRIRERELRobomasterArmCtrl)["value"];
                Assert.Equal(364UL, (arm >> 33) & 0x7FF);
                Assert.Equal(1UL, (arm >> 47) & 1);

                claw.GetComponent<ControlSlider>().OnPointerUp(finger);
                app.Do("wait 0.1");
                arm = (ulong)RobotKept(BRIRERELKeys.BRIRERELRobomasterArmCtrl)["value"];
                Assert.Equal(0UL, (arm >> 47) & 1);
            }
        }

        /// <summary>
        /// Style index 1 uses sliders: sliding Slider1 to 1.5 puts 1354 in the arm's first field.
        /// Style index 2 uses a stick: pressing 100 units above its centre leaves the first field
        /// at 1024 and puts 1684 in the second.
        /// </summary>
        [Fact]
        public void ArmStylesTwoAndThreeMoveTheArm()
        {
            using (Solo app = new Solo())
            {
                const string kArm = kView + "/RoboticArmControlPanelRoot/RoboticArmControlPanel";
                app.Do("call " + kArm + " RoboticArmControlPanel.OnOpenRobotArmControlPanel");
                app.Do("call " + kArm + " RoboticArmControlPanel.OnToggleTypeChanged 1");
                app.Do("slide " + kArm + "/ControlPanel/RoboticArmControlType2/Slider1 1.5");
                Assert.Equal(1354UL, (ulong)RobotKept(BRIRERELKeys.BRIRERELRobomasterArmCtrl)["value"] & 0x7FF);

                app.Do("call " + kArm + " RoboticArmControlPanel.OnToggleTypeChanged 2");
                GameObject stick = Engine.FindPath(kArm + "/ControlPanel/RoboticArmControlType3/ArmJoystick");
                PointerEventData finger = new PointerEventData(EventSystem.current);
                finger.position = (Vector2)stick.transform.position + new Vector2(0, 100);
                stick.GetComponent<ArmJoystick>().OnPointerDown(finger);
                app.Do("wait 0.1");
                ulong arm = (ulong)RobotKept(BRIRERELKeys.BRIRERELRobomasterArmCtrl)["value"];
                Assert.Equal(1024UL, arm & 0x7FF);
                Assert.Equal(1684UL, (arm >> 11) & 0x7FF);
            }
        }

        /// <summary>
        /// The camera is reported connected with a card and room for photos and recording time. The
        /// album is counted before acting, so files left by earlier runs do not change the expected
        /// counts. Recording switches the camera to video mode and starts the timer at 00:00; after
        /// stopping, the 2.5 second wait lets a video of at least one second land in the album. A
        /// photo switches to photography mode and adds one picture.
        /// </summary>
        [Fact]
        public void PhotoAndVideoButtonsWorkTheRobotCameraAndKeepACopyInTheLocalAlbum()
        {
            using (Solo app = new Solo())
            {
                const string kMedia = kView + "/CommonMediaPanel/CommonMediaPanel";
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELCameraConnection, new BRIRERELBoolParamValue(true));
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELCameraSDCardIsInserted, new BRIRERELBoolParamValue(true));
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELCameraSDCardAvailablePhotoCount, new BRIRERELLongParamValue(50));
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELCameraSDCardAvailableRecordingTimeInSeconds, new BRIRERELLongParamValue(600));
                BRIRERELLocalAlbumController album = BRIRERELControllerManager.Instance().GetLocalAlbumController();
                int photos = album.LoadAlbumFiles().FindAll(file => file.isPicture).Count;
                int videos = album.LoadAlbumFiles().FindAll(file => !file.isPicture && file.videoLength >= 1).Count;
                app.Do("wait 0.1");

                app.Do("click " + kMedia + "/StartRecordButton");
                app.Do("wait 0.1");
                Assert.Equal((int)BRIRERELCameraMode.BRIRERELCameraModeVideo, RobotValue<BRIRERELParamValue>(BRIRERELKeys.BRIRERELCameraMode).IntValue);
                Assert.Contains("00:00", Shown(app, kMedia + "/StopRecordButton"));
                app.Do("click " + kMedia + "/StopRecordButton");
                app.Do("wait 2.5");
                Assert.Equal(videos + 1, album.LoadAlbumFiles().FindAll(file => !file.isPicture && file.videoLength >= 1).Count);

                app.Do("click " + kMedia + "/TakePhotoButton");
                app.Do("wait 0.1");
                Assert.Equal((int)BRIRERELCameraMode.BRIRERELCameraModePhotography, RobotValue<BRIRERELParamValue>(BRIRERELKeys.BRIRERELCameraMode).IntValue);
                Assert.Equal(photos + 1, album.LoadAlbumFiles().FindAll(file => file.isPicture).Count);
            }
        }

        /// <summary>
        /// With no card reported, the photo button raises no take-photo event and a prompt names
        /// the microSD card instead.
        /// </summary>
        [Fact]
        public void PhotoWithoutACardIsRefused()
        {
            using (Solo app = new Solo())
            {
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELCameraSDCardIsInserted, new BRIRERELBoolParamValue(false));
                int photos = 0;
                EventMachine.Register(CommonEventID.Event_RobotTakePhoto, args => photos++);
                app.Do("wait 0.1");

                app.Do("click " + kView + "/CommonMediaPanel/CommonMediaPanel/TakePhotoButton");
                app.Do("wait 0.1");

                Assert.Equal(0, photos);
                Assert.Contains("microSD", Shown(app, "UIViewRoot/ViewInfoShow"));
            }
        }

        /// <summary>
        /// The voice button both turns the robot's sound off and stores false under Display/Audio.
        /// </summary>
        [Fact]
        public void VoiceButtonTurnsTheRobotSoundOff()
        {
            using (Solo app = new Solo())
            {
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemSoundEnabled, new BRIRERELBoolParamValue(true));
                app.Do("wait 0.1");

                app.Do("click " + kView + "/CommonMediaPanel/CommonMediaPanel/VoiceButton");
                app.Do("wait 0.1");

                Assert.False(RobotValue<BRIRERELParamValue>(BRIRERELKeys.BRIRERELRobomasterSystemSoundEnabled).BoolValue);
                Assert.False(SettingManager.GetValue<bool>("Display", "Audio"));
            }
        }

        /// <summary>
        /// Holding record in the clip list for 1.5 seconds keeps one clip whose name ends
        /// "_1.opus". Decoded, it holds at least 48000 samples (one second at 48 kHz), and some
        /// sample exceeds 8000 in size, so it is not silence. That file is pushed to the robot and
        /// played once under the pushed file's id.
        /// </summary>
        [Fact]
        public void VoiceRecordedInTheClipListIsKeptAndPlayedOnTheRobot()
        {
            using (Solo app = new Solo())
            {
                ClearClips();
                app.Do("click " + kRecorder + "/mRecordAudioBtn");
                Assert.Contains("mRecordAudioMsgPanel", Shown(app, kRecorder));

                HoldRecord(app, kRecorder + "/mRecordAudioControl/mRecordBtn", 1.5f);

                List<string> clips = Clips();
                Assert.Single(clips);
                Assert.EndsWith("_1.opus", clips[0]);
                List<short> samples = DecodeOpus(clips[0]);
                Assert.True(samples.Count >= 48000);
                Assert.Contains(samples, sample => Math.Abs((int)sample) > 8000);
                JObject pushed = RobotKept(BRIRERELKeys.BRIRERELRobomasterSystemPushFile);
                Assert.Equal(clips[0], (string)pushed["FilePath"]);
                JObject played = RobotKept(BRIRERELKeys.BRIRERELRobomasterSystemPlaySound);
                Assert.Equal((uint)pushed["FileID"], (uint)played["SoundID"]);
                Assert.Equal(1, (int)played["PlayTimes"]);
            }
        }

        /// <summary>
        /// The kept clip's cell shows a length of 1 second. Holding the cell for 0.5 seconds opens
        /// the pop-up, and Delete removes both the file and the pop-up, with one RecordAudioItem
        /// left in the list.
        /// </summary>
        [Fact]
        public void ClipListShowsAKeptClipWhichALongPressAndDeleteRemove()
        {
            using (Solo app = new Solo())
            {
                const string kCells = kRecorder + "/Root/AudioMsgPanel/Left/ScrollView/Viewport/Content";
                ClearClips();
                app.Do("click " + kRecorder + "/mRecordAudioBtn");
                HoldRecord(app, kRecorder + "/mRecordAudioControl/mRecordBtn", 1.5f);
                Assert.Contains("mAudioLength [Text \"1\"\"]", Shown(app, kCells));

                app.Do("hold " + kCells + "/RecordAudioItem(Clone) 0.5");
                Assert.Contains("mPopBtnRoot", Shown(app, kRecorder));
                app.Do("click " + kRecorder + "/mPopBtnRoot/ButtonDelete");
                Assert.Empty(Clips());
                Assert.DoesNotContain("mPopBtnRoot", Shown(app, kRecorder));
                Assert.Single(Engine.FindPath(kCells).GetComponentsInChildren<RecordAudioItem>());

                app.Do("click " + kRecorder + "/mCloseRecordAudioBtn");
                // The leading space matches only a tree line naming AudioMsgPanel itself, not
                // mRecordAudioMsgPanel, which contains the same letters.
                Assert.DoesNotContain(" AudioMsgPanel", Shown(app, kRecorder));
            }
        }

        /// <summary>
        /// Plays a kept clip on this device through a recordItem made from its resource prefab; the
        /// lab manager's audio source must end up with a clip of at least one second.
        /// </summary>
        [Fact]
        public void TheAudioTestPagePlaysARecordingOnThisDevice()
        {
            using (Solo app = new Solo())
            {
                ClearClips();
                app.Do("click " + kRecorder + "/mRecordAudioBtn");
                HoldRecord(app, kRecorder + "/mRecordAudioControl/mRecordBtn", 1.5f);
                string clip = Clips().Single();

                recordItem item = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("recordItem")).GetComponent<recordItem>();
                item.SetFileNameAndPath(Path.GetFileNameWithoutExtension(clip), clip);
                item.Play();
                // Waits up to 50 rounds, giving both real time and frames in each, until the audio
                // source exists.
                for (int i = 0; i < 50 && Singleton<BRIRERELLabManager>.Instance.GetAudioSource() == null; i++)
                {
                    System.Threading.Thread.Sleep(20);
                    app.Do("wait 0.1");
                }

                Assert.True(Singleton<BRIRERELLabManager>.Instance.GetAudioSource().clip.length >= 1f);
            }
        }

        /// <summary>
        /// Holding the record button itself sends the clip under RecordAudioPanel.mConstFileID for
        /// both push and play and leaves no clip in the folder.
        /// </summary>
        [Fact]
        public void VoiceRecordedStraightFromTheButtonIsSentAndNotKept()
        {
            using (Solo app = new Solo())
            {
                ClearClips();
                HoldRecord(app, kRecorder + "/mRecordAudioBtn", 1.5f);

                Assert.Equal(RecordAudioPanel.mConstFileID, (uint)RobotKept(BRIRERELKeys.BRIRERELRobomasterSystemPushFile)["FileID"]);
                Assert.Equal(RecordAudioPanel.mConstFileID, (uint)RobotKept(BRIRERELKeys.BRIRERELRobomasterSystemPlaySound)["SoundID"]);
                Assert.Empty(Clips());
            }
        }

        /// <summary>
        /// A 0.25 second hold sends nothing. With the robot offline even a 1.5 second hold sends
        /// nothing, shows a toast and keeps no clip.
        /// </summary>
        [Fact]
        public void RecordingNeedsTheRobotAndMoreThanAFewFrames()
        {
            using (Solo app = new Solo())
            {
                ClearClips();
                HoldRecord(app, kRecorder + "/mRecordAudioBtn", 0.25f);
                Assert.Null(RobotKept(BRIRERELKeys.BRIRERELRobomasterSystemPushFile));

                Robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(false));
                app.Do("wait 0.1");
                HoldRecord(app, kRecorder + "/mRecordAudioBtn", 1.5f);
                Assert.Null(RobotKept(BRIRERELKeys.BRIRERELRobomasterSystemPushFile));
                Assert.Contains("The robot is not connected.", Shown(app, "UIViewRoot/ViewToast"));
                Assert.Empty(Clips());
            }
        }

        /// <summary>
        /// The third marker's label is read and the robot is made to see marker label + 10 under
        /// the reticle; for a label of 3 that builds markers 0 to 13 with 13 shown. One shot scores
        /// 100. The 12 second wait runs the challenge to its end, where the score is "100", the
        /// typed name enters the ranking and 100 is kept as the best target practice score.
        /// </summary>
        [Fact]
        public void ShootingChallengeScoresHitTargetsAndKeepsTheBestScore()
        {
            using (Solo app = new Solo())
            {
                UseTouchControls();
                GameObject game = StartChallenge(app, "GameInfoShoot", "ChallengerShootGame");
                Transform target = game.transform.Find("PlayState/Markers").GetChild(2);
                int label = int.Parse(target.Find("Text").GetComponent<Text>().text);

                MarkerUnderReticle(label + 10);
                Shoot(app);
                Assert.Contains("100", Shown(app, kChallenges + "/ChallengerShootGame/PlayState/ScorePanel"));

                app.Do("wait 12");
                Assert.Contains("\"100\"", Shown(app, kChallenges + "/ChallengerShootGame/EndState/ResultPanel/Score"));
                app.Do("type " + kChallenges + "/ChallengerShootGame/EndState/ResultPanel/InputField Ada");
                game.GetComponent<JudgeShoot>().OnEnterNewRecords();
                Assert.Contains("Ada", Shown(app, kChallenges + "/ChallengerShootGame/EndState/RankingPanel"));
                Assert.Equal(100, BRIRERELUserGrowthManger.defaultManager().GetUserGrowthDataFromCache(UserGrowthDataType.ChallengeTargetPracticeScore));
            }
        }

        /// <summary>
        /// Shooting markers 11 and then 12 hits every checkpoint and ends the race, with a result
        /// time of the form 00:0d.dd that is not zero.
        /// </summary>
        [Fact]
        public void RaceChallengeEndsWhenEveryCheckpointIsHit()
        {
            using (Solo app = new Solo())
            {
                UseTouchControls();
                StartChallenge(app, "GameInfoRace", "ChallengerRaceGame");
                Assert.Contains("PlayState", Shown(app, kChallenges + "/ChallengerRaceGame"));

                MarkerUnderReticle(11);
                Shoot(app);
                MarkerUnderReticle(12);
                Shoot(app);

                string result = Shown(app, kChallenges + "/ChallengerRaceGame/EndState/ResultPanel/Score");
                Assert.Matches("\"00:0[0-9]\\.[0-9][0-9]\"", result);
                Assert.DoesNotContain("\"00:00.00\"", result);
            }
        }

        /// <summary>
        /// The robot's right gamepad button zooms in: after a second the digital zoom factor is 400
        /// and the setting button is hidden. It zooms out again to 100 and brings the button back.
        /// </summary>
        [Fact]
        public void GamepadRightButtonZoomsTheRobotCameraInAndOut()
        {
            using (Solo app = new Solo())
            {
                const string kBead = "robot BRIRERELRobomasterSystemSightBeadPosition {\"zoomOutSightBeadPositionX\":5500,\"zoomOutSightBeadPositionY\":4500}";
                RectTransform reticle = (RectTransform)Engine.FindPath(kView + "/ReticlePanel/Reticle/reticleA").transform;
                app.Do(kBead);
                Gamepad(app, BRIRERELKeys.BRIRERELRobomasterGamePadMouseRightButton);
                app.Do("wait 1");
                Assert.Equal(400, RobotValue<BRIRERELParamValue>(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor).IntValue);
                Assert.DoesNotContain("SettingButton", Shown(app, kView));
                // Zoomed in, the reticle already stands where the next report of the same sight bead puts it.
                Vector2 zoomed = reticle.anchoredPosition;
                // A different bead report followed by the original one puts the reticle back
                // exactly where it was, since it is placed from the latest report each time.
                app.Do(kBead.Replace("5500", "5000"));
                app.Do(kBead);
                Assert.Equal(zoomed, reticle.anchoredPosition);

                Gamepad(app, BRIRERELKeys.BRIRERELRobomasterGamePadMouseRightButton);
                app.Do("wait 1");
                Assert.Equal(100, RobotValue<BRIRERELParamValue>(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor).IntValue);
                Assert.Contains("SettingButton", Shown(app, kView));
            }
        }

        /// <summary>
        /// While settings are open, two W taps leave forward at 1024. After the close event for the
        /// setting module the same taps give 1354.
        /// </summary>
        [Fact]
        public void SettingsPauseDrivingUntilTheyClose()
        {
            using (Solo app = new Solo())
            {
                View.OpenSetting();
                app.Do("wait 0.2");
                app.Do("key W");
                app.Do("key W");
                Assert.Equal(1024, Pose()[0]);

                EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Setting);
                app.Do("wait 0.2");
                app.Do("key W");
                app.Do("key W");
                Assert.Equal(1354, Pose()[0]);
            }
        }

        /// <summary>
        /// At zero health the revive panel replaces the joystick panel. OnRobotRevived sends the
        /// revive request at once, before any frame runs, and after the robot's next frame the
        /// panels swap back.
        /// </summary>
        [Fact]
        public void RobotAtZeroHealthShowsReviveAndReviveAsksTheRobot()
        {
            using (Solo app = new Solo())
            {
                // The robot's health is the judge table's total (800).
                Assert.Contains("HP 800", Shown(app, kView + "/HPPanel"));
                Assert.Contains("JoystickPanel", Shown(app, kView));
                Robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, new BRIRERELFloatParamValue(0));
                app.Do("wait 0.1");
                string shown = Shown(app, kView);
                Assert.Contains("RevivedPanel", shown);
                Assert.DoesNotContain("JoystickPanel", shown);

                View.OnRobotRevived();
                Assert.Equal((int)RobotState.ReviveWithWudi, (int)RobotKept(BRIRERELKeys.BRIRERELRobomasterSystemRevive)["value"]);
                app.Do("wait 0.1");
                shown = Shown(app, kView);
                Assert.DoesNotContain("RevivedPanel", shown);
                Assert.Contains("JoystickPanel", shown);
            }
        }

        /// <summary>
        /// Leaving asks for confirmation. After confirming and a two second wait, the single player
        /// view is gone, the menu is back and the robot's safe mode is set to CAMP.
        /// </summary>
        [Fact]
        public void LeavingAfterConfirmReturnsToTheMenuAndParksTheRobot()
        {
            using (Solo app = new Solo())
            {
                View.BackToMenu();
                app.Do("wait 0.1");
                Assert.Contains("Quit Solo mode?", Shown(app, "UIViewRoot/ViewInfoShow"));
                app.Do("click UIViewRoot/ViewInfoShow/ButtonConfirm");
                app.Do("wait 2");

                Assert.Null(Engine.FindPath(kView));
                Assert.NotNull(Engine.FindPath("UIViewRoot/ViewMenu"));
                Assert.Equal((int)BRIRERELSystemSafeMode.CAMP, (int)RobotKept(BRIRERELKeys.BRIRERELRobomasterSystemSafeMode)["value"]);
            }
        }
    }
}

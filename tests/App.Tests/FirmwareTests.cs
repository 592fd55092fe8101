/*
 * Exercises the app's firmware upgrade flow end to end, with each test instance pointing
 * APP_DATA_PATH at a fresh temporary folder. Dispose restores that variable, deletes the folder
 * and resets the upgrade globals. Started launches the app with a product type and guidance step
 * preset and records every Event_UIChangeState state into mStates.
 * SignedInWithTheReleaseDownloaded then logs in and waits until WaitInstall appears there. The
 * robot's side is played by writing keys into the command service, and views are reached by scene
 * path with their handlers called directly. Assertions check state sequences, cached and packed
 * files, the robot's reported version and prompt texts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using BRIREREL;
using BRIREREL.Foundations;
using COMMON;
using ICSharpCode.SharpZipLib.Tar;
using Module.FirmwareUpgrade;
using Module.FirmwareUpgrade.View;
using Module.Menu.View;
using Module.Setting;
using Module.Setting.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The firmware upgrade and the version gate, each test on a data folder of its own, signed in
    /// through the login view against the server stand-in. The robot's side is played through its
    /// keys; handlers the prefabs wire to buttons are called on the views.
    /// </summary>
    [Collection("Engine")]
    public class FirmwareTests : IDisposable
    {
        private const string kLogin = "UIViewRoot/ViewLoginAndRegister";
        private const string kView = "UIViewRoot/ViewFirmwareUpgrade";
        private const string kPrompt = "UIViewRoot/ViewInfoShow";
        private const string kSystemPage = "UIViewRoot/ViewSetting/RightBar/SystemScrollView";
        private const string kRelease = "01.01.0600";
        private static readonly string[] kModules =
        {
            "xw607_0801_v01.01.0600.bin", "xw607_1701_v01.01.0600.bin", "xw607_0600_v01.01.0600.bin"
        };

        /// <summary>
        /// A new GUID for each instance, and xUnit builds a new instance for each test, so no two
        /// tests share a cache or tar.
        /// </summary>
        private readonly string mDataPath = Path.Combine(Path.GetTempPath(), "firmware-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read once at construction so Dispose can put back whatever value the process had;
        /// putting back null removes the variable.
        /// </summary>
        private readonly string mFormerDataPath = Environment.GetEnvironmentVariable("APP_DATA_PATH");
        /// <summary>
        /// Filled by the handler Started registers, in order and with duplicates kept; tests clear
        /// it to watch a single step.
        /// </summary>
        private readonly List<FirmwareUpgradeState> mStates = new List<FirmwareUpgradeState>();

        public FirmwareTests()
        {
            // Set before any app is started, so the app a test launches works in this test's
            // folder.
            Environment.SetEnvironmentVariable("APP_DATA_PATH", mDataPath);
        }

        public void Dispose()
        {
            // The harness does not reset the app's globals: a robot upgrade left running or a
            // version mismatch would hold the next tests back.
            GlobeValue.IsInUpgrading = false;
            GlobeValue.VersionComparison = 0;
            Environment.SetEnvironmentVariable("APP_DATA_PATH", mFormerDataPath);
            // Guarded because a test may fail before anything was written here; the recursive
            // delete removes the cache and tar together.
            if (Directory.Exists(mDataPath))
            {
                Directory.Delete(mDataPath, true);
            }
        }

        /// <summary>
        /// The app as started with the S1 picked on an earlier run (so its firmware cache lies in this
        /// data folder) and past the first-run guidance, at the login view.
        /// </summary>
        private RunningApp Started()
        {
            RunningApp app = new RunningApp(RunningApp.ServerUrl);
            // Both settings are written before the first wait lets frames run.
            BRIRERELPlayerPrefs.SetInt("ProductIdentifyProductType", (int)BRIRERELProductType.RoboMaster_S1);
            StatisticManager.Set(StatisticType.GuidanceStep, 5);
            // Every state the upgrade UI switches to is appended, and repeats are kept, which the
            // Downloading count in the MD5 test relies on.
            EventMachine.Register(FUEventID.Event_UIChangeState, args => mStates.Add((FirmwareUpgradeState)args[0]));
            app.Do("wait 2");
            return app;
        }

        /// <summary>
        /// Runs frames until the condition holds, for up to 20 s of real time: the app checks its
        /// firmware files on a worker thread, which simulated time does not wait for.
        /// </summary>
        private static void Until(RunningApp app, Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The condition is tested before each step, so one that already holds runs no frames.
            // On timeout the loop just stops, and the caller's assertions report the failure.
            while (!condition() && watch.Elapsed.TotalSeconds < 20)
            {
                app.Do("wait 0.1");
            }
        }

        private static void LogIn(RunningApp app)
        {
            app.Do("type " + kLogin + "/AccountInputField learner@example.com");
            app.Do("type " + kLogin + "/PasswordInputField Robot2024");
            app.Do("click " + kLogin + "/ButtonLogin");
        }

        /// <summary>
        /// Signed in at the menu once the server's release is checked and downloaded.
        /// </summary>
        private RunningApp SignedInWithTheReleaseDownloaded()
        {
            RunningApp app = Started();
            LogIn(app);
            // Returning here means the check and download reached WaitInstall, or 20 s passed
            // without it.
            Until(app, () => mStates.Contains(FirmwareUpgradeState.WaitInstall));
            return app;
        }

        private string Cache(string name)
        {
            // For example, Cache(kModules[0]) is
            // <data>/FirmwareUpgradeEncrypted/01.01.0600/xw607_0801_v01.01.0600.bin, next to the
            // 01.01.0600.tar the install test opens.
            return Path.Combine(mDataPath, "FirmwareUpgradeEncrypted", kRelease, name);
        }

        private static byte[] ServerFile(string name)
        {
            // Reference copies of the release files, found beside the Unity data folder, so
            // downloads can be compared byte for byte.
            return File.ReadAllBytes(Path.Combine(Application.dataPath, "..", "stubs", "Server", "Data", "firmware", "xw607", kRelease, name));
        }

        private static void RobotSets(BRIRERELKeys key, long value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(key, value);
        }

        private static void RobotSets(BRIRERELKeys key, BRIRERELParamValue value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(key, value);
        }

        private static void RobotReports(BRIRERELKeys key, params int[] values)
        {
            // List-valued robot keys are sent as a list parameter; calling with no values sends an
            // empty list, which clears what was reported before.
            BRIRERELListParamValue list = new BRIRERELListParamValue();
            list.list.AddRange(values);
            RobotSets(key, list);
        }

        private static void WheelMotorsOnline()
        {
            // Reports all four wheel motor controllers as working, so an install is not stopped by
            // the missing-motors question.
            RobotReports(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, (int)BRIRERELRobotDeviceType.ESC_WHEEL0,
                (int)BRIRERELRobotDeviceType.ESC_WHEEL1, (int)BRIRERELRobotDeviceType.ESC_WHEEL2, (int)BRIRERELRobotDeviceType.ESC_WHEEL3);
        }

        private static string RobotFirmware()
        {
            // The version the robot currently holds: kRelease after a good install, and still
            // 01.01.0500 after a refused one.
            return BRIRERELServiceManager.Instance.Command.GetAvailableValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemFirmwareVersion).Value.StringValue;
        }

        private static ViewSettingSystem OpenSystemPage(RunningApp app)
        {
            Engine.FindPath("UIViewRoot/ViewMenu").GetComponent<ViewMenu>().OnClickSettingButton();
            app.Do("wait 0.5");
            // Switches the settings view to its system tab by calling the toggle handler with that
            // page's enum value.
            Engine.FindPath("UIViewRoot/ViewSetting").GetComponent<ViewSetting>().OnToggleChange((int)ESettingViewType.SettingView_System);
            ViewSettingSystem page = Carried<ViewSettingSystem>(Engine.FindPath(kSystemPage));
            app.Do("wait 0.5");
            return page;
        }

        private static ViewFirmwareUpgrade OpenUpgradeFromTheMenuBadge(RunningApp app)
        {
            // The badge's click handler opens the upgrade view, and the one-second wait lets it
            // appear before its component is looked up.
            Carried<FirmwareUpgradeInfo>(Engine.FindPath("UIViewRoot/ViewMenu/FirmwareUpgradeStateInfo")).OnClick();
            app.Do("wait 1");
            return Engine.FindPath(kView).GetComponent<ViewFirmwareUpgrade>();
        }

        /// <summary>The script a layout's prefab carries (never added here, so a prefab without it fails).</summary>
        private static T Carried<T>(GameObject holder)
        {
            // Assert.Single fails when the holder carries none or several, so a missing or doubled
            // script is caught at once.
            return Assert.Single(holder.GetComponents<T>());
        }

        private static bool Shown(string path)
        {
            GameObject found = Engine.FindPath(path);
            // A path that resolves to nothing counts as hidden instead of throwing, as does an
            // object made inactive by any parent.
            return found != null && found.activeInHierarchy;
        }

        private static string TextAt(string path)
        {
            // Throws when the path or its Text component is missing, failing the test at that
            // point.
            return Engine.FindPath(path).GetComponent<Text>().text;
        }

        [Fact]
        public void InstallFromSettingsTakesTheServersReleaseThroughTheTarToTheRobot()
        {
            using (RunningApp app = SignedInWithTheReleaseDownloaded())
            {
                // 80 percent is above the 50 percent the battery test shows is needed, and with
                // the wheels online the install should go ahead without asking.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, 80);
                WheelMotorsOnline();
                OpenSystemPage(app).OnFirmwareUpgrade();
                app.Do("wait 1");
                Assert.True(Shown(kView + "/PageWaitInstall"));

                // Cleared so the next assertion sees only the states the install passes through,
                // not the earlier download states.
                mStates.Clear();
                Engine.FindPath(kView).GetComponent<ViewFirmwareUpgrade>().OnClickUpdate();
                app.Do("wait 1");

                // Assert.Equal on sequences also checks order, so any repeated, missing or extra
                // state fails.
                Assert.Equal(new[] { FirmwareUpgradeState.UpLoadtoDevice, FirmwareUpgradeState.DeviceUpgradeing,
                    FirmwareUpgradeState.WaitDeviceReboot, FirmwareUpgradeState.LastVersion }, mStates);
                List<string> packed = new List<string>();
                string tarPath = Path.Combine(mDataPath, "FirmwareUpgradeEncrypted", kRelease + ".tar");
                // Only the entry names are read from the tar the app packed.
                using (TarInputStream tar = new TarInputStream(File.OpenRead(tarPath), null))
                {
                    for (TarEntry entry = tar.GetNextEntry(); entry != null; entry = tar.GetNextEntry())
                    {
                        packed.Add(entry.Name);
                    }
                }
                // The expected set is the three modules plus the signed release cfg. Both lists
                // are sorted because only membership is asserted, not the order inside the tar.
                List<string> release = new List<string>(kModules) { kRelease + ".cfg.sig" };
                release.Sort();
                packed.Sort();
                Assert.Equal(release, packed);
                foreach (string module in kModules)
                {
                    // Each cached module must match the server's bytes exactly.
                    Assert.Equal(ServerFile(module), File.ReadAllBytes(Cache(module)));
                }
                // The robot now reports the new release, and the prompt and the latest-version
                // page both say so.
                Assert.Equal(kRelease, RobotFirmware());
                Assert.Equal("Firmware updated.", TextAt(kPrompt + "/Content"));
                Assert.Equal("Latest version: " + kRelease, TextAt(kView + "/PageLastVersion/LastVersion/text"));
            }
        }

        [Fact]
        public void BatteryLevelTheRobotReportsReachesTheFirmwareSystem()
        {
            using (RunningApp app = Started())
            {
                LogIn(app);
                app.Do("wait 3");
                List<int> levels = new List<int>();
                // Registered after login, so only battery changes reported from here on are
                // collected.
                EventMachine.Register(FUEventID.Event_DeviceBatteryChange, args => levels.Add((int)args[0]));

                // The robot command sets the battery key from a JSON value; the assertion follows
                // with no wait, so the event is raised within this step.
                app.Do("robot BRIRERELRobomasterBatteryPowerPercent {\"value\":30}");

                Assert.Contains(30, levels);
            }
        }

        [Fact]
        public void ModuleWhoseMd5DoesNotMatchIsDeletedAndDownloadedAgain()
        {
            // A partial download left with wrong bytes: resumed, the file is whole but its MD5 differs.
            Directory.CreateDirectory(Path.GetDirectoryName(Cache(kModules[0])));
            // The .temp file plays a partial download: it is resumed, and the finished module then
            // fails its MD5 check.
            File.WriteAllText(Cache(kModules[0]) + ".temp", "corrupted");
            using (RunningApp app = SignedInWithTheReleaseDownloaded())
            {
                // Two Downloading entries: the first pass yields the bad file, and the second
                // fetches it again after it is deleted.
                Assert.Equal(2, mStates.FindAll(state => state == FirmwareUpgradeState.Downloading).Count);
                Assert.Equal(ServerFile(kModules[0]), File.ReadAllBytes(Cache(kModules[0])));
            }
        }

        [Fact]
        public void FirmwareIsCheckedOnlyOnceAUserIsSignedIn()
        {
            using (RunningApp app = Started())
            {
                app.Do("wait 6");
                // Six seconds without signing in must leave no firmware cache folder at all.
                Assert.False(Directory.Exists(Path.Combine(mDataPath, "FirmwareUpgradeEncrypted")));

                LogIn(app);
                Until(app, () => mStates.Contains(FirmwareUpgradeState.WaitInstall));

                // After login the first module is in the cache, which shows that the check and
                // download begin only then.
                Assert.True(File.Exists(Cache(kModules[0])));
            }
        }

        [Fact]
        public void InstallButtonIsOffWhileTheRobotBatteryIsUnderHalf()
        {
            using (RunningApp app = SignedInWithTheReleaseDownloaded())
            {
                // 30 percent puts the wait-install page into its low-battery state.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, 30);
                OpenUpgradeFromTheMenuBadge(app);

                Assert.False(Engine.FindPath(kView + "/PageWaitInstall/Root/ButtonOK").GetComponent<Button>().interactable);
                // While the battery is too low, the description begins with the colour tag the
                // page uses for its warning.
                Assert.StartsWith("<color=#FF0000FF>", TextAt(kView + "/PageWaitInstall/Root/desc"));

                // Exactly 50 enables the button, so the limit is inclusive; the short wait lets
                // the view react to the key change.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, 50);
                app.Do("wait 0.2");

                Assert.True(Engine.FindPath(kView + "/PageWaitInstall/Root/ButtonOK").GetComponent<Button>().interactable);
            }
        }

        [Fact]
        public void AChassisAddressConflictRefusesTheInstallAndMissingWheelMotorsAskFirst()
        {
            using (RunningApp app = SignedInWithTheReleaseDownloaded())
            {
                RobotSets(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, 80);
                WheelMotorsOnline();
                // This exception code must refuse the install with the armor-module message and
                // offer only the confirm button.
                RobotReports(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, 0x0100800A);
                ViewFirmwareUpgrade view = OpenUpgradeFromTheMenuBadge(app);

                view.OnClickUpdate();
                app.Do("wait 1");
                Assert.Equal("Some armor modules need a firmware update. Connect all armor modules and try again.", TextAt(kPrompt + "/Content"));
                Assert.False(Shown(kPrompt + "/ButtonCancel"));
                app.Do("click " + kPrompt + "/ButtonConfirm");
                app.Do("wait 1");
                // Confirming returns to the wait-install page, with nothing installed.
                Assert.True(Shown(kView + "/PageWaitInstall"));

                // The empty lists clear the exception and report no working devices, so the next
                // attempt reaches the missing-motors question instead.
                RobotReports(BRIRERELKeys.BRIRERELRobomasterSystemExceptions);
                RobotReports(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices);
                app.Do("wait 0.1");
                view.OnClickUpdate();
                app.Do("wait 0.2");
                Assert.Equal("Some motors are not connected. Continue the update?", TextAt(kPrompt + "/Content"));
                // Confirming that question goes ahead with the install, which the version
                // assertion then proves.
                app.Do("click " + kPrompt + "/ButtonConfirm");
                app.Do("wait 1");

                Assert.Equal(kRelease, RobotFirmware());
            }
        }

        [Fact]
        public void RobotTurningTheTransferDownShowsTheErrorAndOffersTheInstallAgain()
        {
            using (RunningApp app = SignedInWithTheReleaseDownloaded())
            {
                RobotSets(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, 80);
                WheelMotorsOnline();
                // Without the release cfg in the package the robot refuses it.
                File.Delete(Cache(kRelease + ".cfg.sig"));
                OpenUpgradeFromTheMenuBadge(app).OnClickUpdate();
                app.Do("wait 1");

                Assert.Equal("An error occurred while transferring the firmware.", TextAt(kPrompt + "/Content"));
                Assert.True(Shown(kView + "/PageWaitInstall"));
                // The robot keeps its old version, and the page offers the install again.
                Assert.Equal("01.01.0500", RobotFirmware());
            }
        }

        [Fact]
        public void RobotAskingForAnUpgradeIsPromptedAtHalfBatteryAndAcceptingFollowsItsUpgrade()
        {
            using (RunningApp app = SignedInWithTheReleaseDownloaded())
            {
                WheelMotorsOnline();
                RobotSets(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, 30);
                RobotReports(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, 0x01008004);
                app.Do("wait 4");
                // With the exception reported and the battery at 30, four seconds pass without any
                // prompt.
                Assert.False(Shown(kPrompt));

                // Raising the battery to 50 brings the upgrade-request prompt within the next four
                // seconds.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, 50);
                app.Do("wait 4");
                Assert.Equal("A firmware update is required for the connected device. Update now?", TextAt(kPrompt + "/Content"));

                app.Do("click " + kPrompt + "/ButtonConfirm");
                app.Do("wait 3");

                Assert.True(Shown(kView + "/PageInstalling"));
                // While installing, the back button is disabled, so the upgrade view cannot be
                // left partway through.
                Assert.False(Engine.FindPath(kView + "/TopBar/BackButton").GetComponent<Button>().interactable);
            }
        }

        [Fact]
        public void GamepadUpgradeFromSettingsEndsWithTheGamepadBackOnTheNewVersion()
        {
            using (RunningApp app = SignedInWithTheReleaseDownloaded())
            {
                // The gamepad starts connected on the old version, so its row shows an update
                // status.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterGamePadFirmwareVersion, new BRIRERELStringParamValue("01.01.0500"));
                RobotSets(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, 1);
                ViewSettingSystem page = OpenSystemPage(app);
                string row = kSystemPage + "/Viewport/Content/FirmwareGamePadNode";
                Assert.True(Shown(row + "/Status"));

                page.OnUpgradeGamePad();
                // The confirm click answers the prompt that OnUpgradeGamePad opens.
                app.Do("click " + kPrompt + "/ButtonConfirm");
                app.Do("wait 0.5");
                Assert.Equal("Updating", TextAt(row + "/newStatus"));

                // A disconnect, then a reconnect reporting kRelease, plays the gamepad rebooting
                // on its new firmware, after which the toast and the row report it updated.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, 0);
                RobotSets(BRIRERELKeys.BRIRERELRobomasterGamePadFirmwareVersion, new BRIRERELStringParamValue(kRelease));
                RobotSets(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, 1);
                app.Do("wait 2");

                Assert.Equal("Gamepad firmware updated.", TextAt("UIViewRoot/ViewToast/Message/Text"));
                Assert.Equal("Latest version", TextAt(row + "/newStatus"));
            }
        }

        [Fact]
        public void BadgesShowTheStateWithTheCachedAndRobotVersionsAndOpenTheUpgrade()
        {
            using (RunningApp app = SignedInWithTheReleaseDownloaded())
            {
                app.Do("wait 0.2");
                // The menu badge reads Update because the cached release is newer than the robot's
                // version.
                Assert.Equal("Update", TextAt("UIViewRoot/ViewMenu/FirmwareUpgradeStateInfo/ImageBg/TextStatus"));

                OpenSystemPage(app);
                FirmwareUpgradeSettingInfo row = Carried<FirmwareUpgradeSettingInfo>(Engine.FindPath(kSystemPage + "/Viewport/Content/FirmwareUpgradeNode"));
                app.Do("wait 0.2");
                Assert.Equal("Update", TextAt(kSystemPage + "/Viewport/Content/FirmwareUpgradeNode/Textversion"));
                // The cache row shows the downloaded release, and the device row shows the robot's
                // current version.
                Assert.Equal(kRelease, TextAt(kSystemPage + "/Viewport/Content/FirmwareCacheNode/Textversion"));
                Assert.Equal("01.01.0500", TextAt(kSystemPage + "/Viewport/Content/FirmwareDeviceNode/Textversion"));

                // Clicking the settings row opens the same upgrade view as the menu badge.
                row.OnClick();
                app.Do("wait 1");

                Assert.True(Shown(kView + "/PageWaitInstall"));
            }
        }

        [Fact]
        public void PlayModesAreRefusedWhileTheRobotFirmwareIsNewerThanTheAppsVersionList()
        {
            using (RunningApp app = SignedInWithTheReleaseDownloaded())
            {
                // A version above any the app lists, followed by a disconnect and reconnect so the
                // app checks it again.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemFirmwareVersion, new BRIRERELStringParamValue("01.02.0000"));
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, 0);
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, 1);
                app.Do("wait 1");
                string tooNew = "The robot firmware is newer than this app supports. Update the app.";
                Assert.Equal(tooNew, TextAt(kPrompt + "/Content"));
                app.Do("click " + kPrompt + "/ButtonConfirm");

                // Entering single player shows the same refusal, and the menu stays in place with
                // no single-player view.
                app.Do("click UIViewRoot/ViewMenu/Scroll View/Viewport/Content/ButtonEnterSinglePlayer");
                app.Do("wait 2");

                Assert.Equal(tooNew, TextAt(kPrompt + "/Content"));
                Assert.NotNull(Engine.FindPath("UIViewRoot/ViewMenu"));
                Assert.Null(Engine.FindPath("UIViewRoot/ViewSinglePlayer"));
            }
        }
    }
}

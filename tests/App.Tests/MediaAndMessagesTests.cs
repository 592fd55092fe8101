/*
 * Runs the app and checks the media library, robot message toasts, gamepad and low-battery
 * pop-ups, bulletins, questionnaires, the menu tip, feedback upload, improvement-program consent
 * and analytics, learner mileage, and the manual product type choice. Each test opens at least one
 * RunningApp in a using block. It prepares files, settings or saved keys, then pushes robot values
 * through RobotSets. It reads the results back through Text, Shows and Engine.FindPath. Tests that
 * need the menu go through SignIn first. Sharing one xUnit collection keeps these tests from
 * running in parallel with each other, and several of them restore shared settings in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRIREREL;
using BRIREREL.Features;
using BRIREREL.Foundations;
using COMMON;
using Module.Account;
using Module.GamePadStatus.View;
using Module.MediaLibrary;
using Module.Menu.View;
using Module.ProductIdentify.View;
using Module.Questionnaire.System;
using Module.Questionnaire.View;
using Module.Tutorial.View;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Media library, robot message toasts, gamepad and battery pop-ups, bulletins, the
    /// questionnaire, tutorials, feedback, the improvement program's consent and analytics, learner growth and the
    /// product type choice.
    /// </summary>
    [Collection("Engine")]
    public class MediaAndMessagesTests
    {
        /// <summary>
        /// Scene paths are object names joined by '/' from the UI root. kDays and kQuestions are
        /// extended with cell or question names before use.
        /// </summary>
        private const string kLogin = "UIViewRoot/ViewLoginAndRegister";
        private const string kMedia = "UIViewRoot/ViewMediaLibrary";
        private const string kDays = kMedia + "/MediaList/Content";
        private const string kToast = "UIViewRoot/ViewToast/Message";
        private const string kPopUp = "UIViewRoot/ViewGamePadStatus";
        /// <summary>
        /// This path is relative to the questionnaire view. A question number is appended with no
        /// separator, so question 1 becomes QuestionPanel1.
        /// </summary>
        private const string kQuestions = "ContentPanel/Step2/Scroll View/Viewport/Content/QuestionPanel";

        /// <summary>
        /// Leads to the menu, which OpenMediaLibrary and LeaveAndReturnToTheMenu expect to find
        /// under UIViewRoot. The guidance statistic is set before anything else is sent to the app.
        /// </summary>
        private static void SignIn(RunningApp app)
        {
            // A fresh data folder would send the learner through the guidance walkthrough first.
            StatisticManager.Set(StatisticType.GuidanceStep, 1);
            app.Do("wait 2");
            app.Do("type " + kLogin + "/AccountInputField learner@example.com");
            app.Do("type " + kLogin + "/PasswordInputField Robot2024");
            app.Do("click " + kLogin + "/ButtonLogin");
            app.Do("wait 3");
        }

        /// <summary>
        /// Every simulated robot report in these tests goes through here. The key picks the
        /// parameter, and the value's type follows the key as the tests use it: lists for working
        /// devices and exceptions, bools for connections and keyboard, longs for battery and
        /// mileage.
        /// </summary>
        private static void RobotSets(BRIRERELKeys key, BRIRERELParamValue value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(key, value);
        }

        /// <summary>
        /// Adds the ints in the order given. Order matters to the toast tests, which send several
        /// exception codes in one list. A call with no arguments gives an empty list.
        /// </summary>
        private static BRIRERELListParamValue List(params int[] values)
        {
            BRIRERELListParamValue list = new BRIRERELListParamValue();
            list.list.AddRange(values);
            return list;
        }

        /// <summary>
        /// Reads the Text component at the path. If the path finds nothing or has no Text, the call
        /// throws, so a missing view fails the test at the read.
        /// </summary>
        private static string Text(string path)
        {
            return Engine.FindPath(path).GetComponent<Text>().text;
        }

        /// <summary>
        /// Counts an object as shown only when it exists and is active in the hierarchy, so an
        /// inactive parent hides it too. Assert.False(Shows(...)) therefore passes both for a
        /// destroyed object and for an inactive one.
        /// </summary>
        private static bool Shows(string path)
        {
            GameObject found = Engine.FindPath(path);
            return found != null && found.activeInHierarchy;
        }

        /// <summary>
        /// Album folder under Unity's persistent data path. AlbumFile puts thumbnails in its Thumb
        /// subfolder.
        /// </summary>
        private static string MediaFolder
        {
            get { return Path.Combine(Application.persistentDataPath, "Media"); }
        }

        /// <summary>
        /// A file of the robot's album, named as the robot names them: x_index_size_type_duration (type 1: photo).
        /// </summary>
        private static string AlbumFile(string name, string extension, DateTime time, bool thumbnail)
        {
            // An original and its thumbnail share a file name and differ only by folder, which is
            // how the tests pair them.
            string folder = thumbnail ? Path.Combine(MediaFolder, "Thumb") : MediaFolder;
            // Directory.CreateDirectory does nothing when the folder exists, so repeated calls for
            // the same folder are fine.
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name + extension);
            File.WriteAllBytes(path, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            // The write time is set after the bytes are written, because writing would replace it.
            // The library's day grouping and the detail title follow this time, as the media tests
            // assert.
            File.SetLastWriteTime(path, time);
            return path;
        }

        /// <summary>
        /// Calls the menu's handler directly. If ViewMenu is not present, FindPath finds nothing
        /// and GetComponent throws, so this must follow SignIn.
        /// </summary>
        private static void OpenMediaLibrary(RunningApp app)
        {
            // The menu's media library button is wired in its prefab.
            Engine.FindPath("UIViewRoot/ViewMenu").GetComponent<ViewMenu>().OnClickMediaLibrary();
            app.Do("wait 3");
        }

        /// <summary>
        /// A round trip through the media library and back. The tests use it to see what the menu
        /// shows when it opens again, such as whether the questionnaire or the tip comes back.
        /// </summary>
        private static void LeaveAndReturnToTheMenu(RunningApp app)
        {
            OpenMediaLibrary(app);
            app.Do("click " + kMedia + "/TopBar/BackButton");
            app.Do("wait 3");
        }

        [Fact]
        public void MediaLibraryShowsTheAlbumByDayAndOpensAndDeletesAPhoto()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                // Clearing the album first keeps files left by other tests out of the day lists
                // and cell counts.
                if (Directory.Exists(MediaFolder))
                {
                    Directory.Delete(MediaFolder, true);
                }
                // The album has three items. The first day holds one photo with both files. The
                // next day holds a photo with only a thumbnail and a video with both files.
                DateTime firstOfMay = new DateTime(2024, 5, 1, 10, 0, 0);
                string photoThumbnail = AlbumFile("p_1_100_1_0", ".jpg", firstOfMay, true);
                string photo = AlbumFile("p_1_100_1_0", ".jpg", firstOfMay, false);
                AlbumFile("p_2_100_1_0", ".jpg", new DateTime(2024, 5, 2, 9, 0, 0), true);
                // The last field of the name is the duration. Here it is 12, and the video tag is
                // expected to show it as 00:12.
                AlbumFile("v_3_100_2_12", ".jpg", new DateTime(2024, 5, 2, 11, 0, 0), true);
                AlbumFile("v_3_100_2_12", ".mp4", new DateTime(2024, 5, 2, 11, 0, 0), false);
                SignIn(app);

                OpenMediaLibrary(app);

                // Days are listed newest first: the later day is Cell 0 with its two items, and
                // the earlier day is Cell 1.
                Assert.Equal("2024-05-02", Text(kDays + "/Cell 0/TimeTittle"));
                Assert.Equal(2, Engine.FindPath(kDays + "/Cell 0/Content").transform.childCount);
                Assert.Equal("00:12", Text(kDays + "/Cell 0/Content/(Clone)/VideoTag/TimeText"));
                Assert.Equal("2024-05-01", Text(kDays + "/Cell 1/TimeTittle"));

                // Opens the only item of the earlier day. The detail title is that file's write
                // time in the form yyyy/MM/dd HH:mm:ss.
                app.Do("click " + kDays + "/Cell 1/Content/(Clone)");
                Assert.Equal(firstOfMay.ToString("yyyy/MM/dd HH:mm:ss"), Text(kMedia + "/Detail/TopBar/TittleText"));

                // Deleting from the detail removes both the original and the thumbnail and closes
                // the detail. It also drops the day's cell once that day has no items left.
                app.Do("click " + kMedia + "/Detail/TopBar/DeleteButton");
                Assert.False(File.Exists(photo));
                Assert.False(File.Exists(photoThumbnail));
                Assert.False(Shows(kMedia + "/Detail"));
                Assert.Null(Engine.FindPath(kDays + "/Cell 1"));

                // Back destroys the library view rather than hiding it, and the menu is there
                // again.
                app.Do("click " + kMedia + "/TopBar/BackButton");
                app.Do("wait 3");
                Assert.Null(Engine.FindPath(kMedia));
                Assert.NotNull(Engine.FindPath("UIViewRoot/ViewMenu"));
            }
        }

        /// <summary>
        /// Sends a down, drag and up sequence to the view's DragProxy. The press is at x 500 and
        /// the release at 500 plus distance, with the drag delta equal to distance, so a positive
        /// distance swipes to the right.
        /// </summary>
        private static void Swipe(string view, float distance)
        {
            // Swipes reach the detail view from touches only.
            DragProxy proxy = Engine.FindPath(view).GetComponent<DragProxy>();
            proxy.OnPointerDown(new PointerEventData(null) { position = new Vector2(500, 0) });
            proxy.OnDrag(new PointerEventData(null) { delta = new Vector2(distance, 0) });
            proxy.OnPointerUp(new PointerEventData(null) { position = new Vector2(500 + distance, 0) });
        }

        [Fact]
        public void DetailSwipesToTheNeighbouringMediaAndATapShowsItFullScreen()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                if (Directory.Exists(MediaFolder))
                {
                    Directory.Delete(MediaFolder, true);
                }
                // There are three items in time order: a photo a day before the base time, a photo
                // at the base time, and a video two hours after it.
                DateTime secondOfMay = new DateTime(2024, 5, 2, 9, 0, 0);
                AlbumFile("p_1_100_1_0", ".jpg", secondOfMay.AddDays(-1), true);
                AlbumFile("p_1_100_1_0", ".jpg", secondOfMay.AddDays(-1), false);
                AlbumFile("p_2_100_1_0", ".jpg", secondOfMay, true);
                AlbumFile("v_3_100_2_12", ".jpg", secondOfMay.AddHours(2), true);
                AlbumFile("v_3_100_2_12", ".mp4", secondOfMay.AddHours(2), false);
                SignIn(app);
                OpenMediaLibrary(app);
                // Opens the earliest photo, the single item of Cell 1.
                app.Do("click " + kDays + "/Cell 1/Content/(Clone)");

                // Detail pages are clones numbered in list order, newest first. The earliest photo
                // is (Clone)2, so a right swipe of 300 shows (Clone)1, the photo at the base time.
                // A second swipe from there shows (Clone)0, the video.
                Swipe(kMedia + "/Detail/Root/(Clone)2", 300);
                Assert.Equal(secondOfMay.ToString("yyyy/MM/dd HH:mm:ss"), Text(kMedia + "/Detail/TopBar/TittleText"));
                app.Do("wait 1");
                Swipe(kMedia + "/Detail/Root/(Clone)1", 300);
                app.Do("wait 1");
                Assert.Equal(secondOfMay.AddHours(2).ToString("yyyy/MM/dd HH:mm:ss"), Text(kMedia + "/Detail/TopBar/TittleText"));

                string video = kMedia + "/Detail/Root/(Clone)0";
                // Pressing play hides the play button. A tap on the page then hides both the top
                // bar and the control bar for full-screen viewing.
                app.Do("click " + video + "/ControlBar/PlayButton");
                Assert.False(Shows(video + "/ControlBar/PlayButton"));
                app.Do("click " + video);
                Assert.False(Shows(kMedia + "/Detail/TopBar"));
                Assert.False(Shows(video + "/ControlBar"));
            }
        }

        [Fact]
        public void ChosenMediaAreDeletedTogetherAndBrokenVideosAreNotListed()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                if (Directory.Exists(MediaFolder))
                {
                    Directory.Delete(MediaFolder, true);
                }
                // The items are: a zero-length video with both files; a video with only a
                // thumbnail; a photo with only a thumbnail; and a thirty-second video with both
                // files, an hour later.
                DateTime thirdOfMay = new DateTime(2024, 5, 3, 8, 0, 0);
                string emptyVideo = AlbumFile("v_4_100_2_0", ".mp4", thirdOfMay, false);
                AlbumFile("v_4_100_2_0", ".jpg", thirdOfMay, true);
                string unsavedVideoThumbnail = AlbumFile("v_5_100_2_9", ".jpg", thirdOfMay, true);
                string photoThumbnail = AlbumFile("p_6_100_1_0", ".jpg", thirdOfMay, true);
                string video = AlbumFile("v_7_100_2_30", ".mp4", thirdOfMay.AddHours(1), false);
                string videoThumbnail = AlbumFile("v_7_100_2_30", ".jpg", thirdOfMay.AddHours(1), true);
                SignIn(app);

                OpenMediaLibrary(app);

                // A video of no length is deleted, one whose file is missing is left out; a photo whose original
                // is still on the robot is listed by its thumbnail.
                Assert.False(File.Exists(emptyVideo));
                Assert.True(File.Exists(unsavedVideoThumbnail));
                // Only the photo and the complete video remain, both in the same day, so that day
                // has two items and there is no second cell.
                Assert.Equal(2, Engine.FindPath(kDays + "/Cell 0/Content").transform.childCount);
                Assert.Null(Engine.FindPath(kDays + "/Cell 1"));

                // In select mode, one tap marks the first item of the day. The assertions below
                // show that this item is the complete video, since its two files go and the
                // photo's stays.
                app.Do("click " + kMedia + "/TopBar/SelectButton");
                app.Do("click " + kDays + "/Cell 0/Content/(Clone)");
                Assert.True(Shows(kDays + "/Cell 0/Content/(Clone)/Selected"));
                app.Do("click " + kMedia + "/TopBar/DeleteButton");

                Assert.False(File.Exists(video));
                Assert.False(File.Exists(videoThumbnail));
                Assert.True(File.Exists(photoThumbnail));
                Assert.Equal(1, Engine.FindPath(kDays + "/Cell 0/Content").transform.childCount);
                // With the selection gone after deleting, the delete button is hidden again.
                Assert.False(Shows(kMedia + "/TopBar/DeleteButton"));
            }
        }

        [Fact]
        public void RobotMessagesOfAWorkingDeviceAreToastedAsTheMessageTableSorts()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                app.Do("wait 2");
                // The working-device list is set before any exception is sent, because the toast
                // depends on which devices are working, as the next test shows.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, List((int)BRIRERELRobotDeviceType.ESC_WHEEL0));

                // Of the two codes, the toast shows the second one, the one the message table
                // ranks first, with the error icon.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, List(0x03140001, 0x0314C001));
                app.Do("wait 0.1");
                Assert.Equal("0x0314C001", Text(kToast + "/Text"));
                Assert.True(Shows(kToast + "/Icon/Error"));

                app.Do("wait 2.5");
                // The list still holds the code already shown plus a new one. Only the new code is
                // toasted, this time with the warning icon.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, List(0x0314C001, 0x03144002));
                app.Do("wait 0.1");
                Assert.Equal("0x03144002", Text(kToast + "/Text"));
                Assert.True(Shows(kToast + "/Icon/Warning"));

                app.Do("wait 2.5");
                // A code with neither icon hides the whole icon group, and after its time the
                // toast itself closes.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, List(0x03141003));
                app.Do("wait 0.1");
                Assert.Equal("0x03141003", Text(kToast + "/Text"));
                Assert.False(Shows(kToast + "/Icon"));
                app.Do("wait 2.5");
                Assert.False(Shows(kToast));
            }
        }

        [Fact]
        public void MessagesOfDevicesNotWorkingAreNotToastedAndAReconnectShowsThemAgain()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                app.Do("wait 2");
                // While only the gimbal is working, this code is held back and no toast appears.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, List((int)BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL));
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, List(0x0314C001));
                app.Do("wait 0.1");
                Assert.False(Shows(kToast));

                // A message already reported stays quiet when its device comes up.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, List((int)BRIRERELRobotDeviceType.ESC_WHEEL0));
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, List(0x0314C001, 0x0314C002));
                app.Do("wait 0.1");
                Assert.Equal("0x0314C002", Text(kToast + "/Text"));

                // Dropping and restoring the connection clears what was reported. Once both
                // devices are working, the code held earlier is toasted again.
                app.Do("wait 2.5");
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(false));
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(true));
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, List((int)BRIRERELRobotDeviceType.ESC_WHEEL0, (int)BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL));
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, List(0x0314C001));
                app.Do("wait 0.1");
                Assert.Equal("0x0314C001", Text(kToast + "/Text"));
            }
        }

        [Fact]
        public void RobotMessagesOfEveryDeviceNumberReachTheToast()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                app.Do("wait 2");
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, List((int)BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL));
                // Only the gimbal is listed as working, and four codes are sent. The toast shows
                // the first of them.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, List(0x04008001, 0x03008201, 0x03000101, 0x18008001));
                app.Do("wait 0.1");
                Assert.Equal("0x04008001", Text(kToast + "/Text"));
            }
        }

        [Fact]
        public void GamepadPopUpWaitsUntilTheLowBatteryPopUpHasClosed()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                app.Do("wait 2");
                // A battery level of 15 percent raises the low-battery pop-up after a short delay.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, new BRIRERELLongParamValue(15));
                app.Do("wait 2.5");
                Assert.Equal("Robot battery low", Text(kPopUp + "/LowBattery/Text"));

                // A gamepad that connects while that pop-up is showing has to wait: its connect
                // status stays hidden.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, new BRIRERELBoolParamValue(true));
                app.Do("wait 0.5");
                Assert.False(Shows(kPopUp + "/ConnectStatus"));

                // The pop-up closes at the end of its animation.
                app.Do("wait 3");
                // Once the low-battery pop-up has closed, the gamepad message appears in the same
                // view.
                Assert.Equal("Gamepad connected", Text(kPopUp + "/ConnectStatus/Text"));
                Assert.False(Shows(kPopUp + "/LowBattery"));
            }
        }

        [Fact]
        public void AKeyboardPluggedIntoTheGamepadIsToldByAPopUp()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                app.Do("wait 2");
                // The keyboard flag reuses the connect-status text of the gamepad pop-up.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterGamePadHasKeyboard, new BRIRERELBoolParamValue(true));
                app.Do("wait 2.5");
                Assert.Equal("Keyboard connected", Text(kPopUp + "/ConnectStatus/Text"));
            }
        }

        [Fact]
        public void LowBatteryIsToldOncePerRobotConnection()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                app.Do("wait 2");
                // The first low reading raises the pop-up. The two waits that follow let it appear
                // and then close.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, new BRIRERELLongParamValue(15));
                app.Do("wait 2.5");
                app.Do("wait 3");

                // A lower reading on the same connection raises nothing, and the whole pop-up view
                // is gone, not just hidden.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, new BRIRERELLongParamValue(10));
                app.Do("wait 0.5");
                Assert.Null(Engine.FindPath(kPopUp));

                // A disconnect followed by a reconnect re-arms the warning, so the next low
                // reading shows it again.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(false));
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(true));
                RobotSets(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, new BRIRERELLongParamValue(9));
                app.Do("wait 0.5");
                Assert.Equal("Robot battery low", Text(kPopUp + "/LowBattery/Text"));
            }
        }

        [Fact]
        public void BulletinsComeFromTheServerByLanguageAndAreRememberedAsRead()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                // Bulletins read in an earlier run are remembered in the app's cache.
                BRIRERELPlayerPrefs.DeleteKey("4e0ec5fe-ae7a-7acf14e36d80");
                app.Do("wait 3");

                // The default manager holds the bulletins from the server, one per language in
                // this test. Each bulletin carries a title and a link, and starts unread.
                BRIRERELBulletinManager bulletins = BRIRERELBulletinManager.DefaultManager();
                List<BRIRERELBulletin> english = bulletins.GetBulletins(BRIRERELLanguageType.en);
                Assert.Equal(new[] { "Course update" }, english.Select(b => b.Title));
                Assert.Equal("https://www.vendor.example/courses", english[0].Link);
                Assert.False(english[0].HasRead);
                Assert.Equal(new[] { "课程更新" }, bulletins.GetBulletins(BRIRERELLanguageType.zh).Select(b => b.Title));

                // The read state is shared across languages: marking the English bulletin read
                // also marks the Chinese one.
                bulletins.SetHasRead(english[0]);
                Assert.True(bulletins.GetBulletins(BRIRERELLanguageType.zh)[0].HasRead);
            }
            // This second app is created without the server URL argument. Its Japanese bulletin
            // still arrives already read, so the mark set in the first run carries over.
            using (RunningApp app = new RunningApp())
            {
                app.Do("wait 3");

                List<BRIRERELBulletin> japanese = BRIRERELBulletinManager.DefaultManager().GetBulletins(BRIRERELLanguageType.ja);
                Assert.Equal(new[] { "コース更新" }, japanese.Select(b => b.Title));
                Assert.True(japanese[0].HasRead);
            }
        }

        /// <summary>
        /// The server stand-in keeps answers while it runs, so each test asks a survey of its own.
        /// </summary>
        private static void NewSurvey(RunningApp app)
        {
            app.Do("wait 0.5");
            // The slug is changed before sign-in, so the menu asks about a survey that no earlier
            // test has answered. A GUID in "N" form is 32 hex digits with no dashes.
            Rm_Questionnaire_Const.slug = "rm_questionnaire_userinfo_" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void UnansweredQuestionnaireShowsInTheMenuAndItsAnswersAreSubmitted()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                NewSurvey(app);
                SignIn(app);

                // A survey with no answer opens the questionnaire at Step1 once the menu is
                // reached.
                Assert.True(Shows("UIViewRoot/ViewQuestionnaire/ContentPanel/Step1"));
                app.Do("click UIViewRoot/ViewQuestionnaire/ContentPanel/Step1/StartButton");
                // Each of the three questions gets its second choice. The panel paths are built
                // from kQuestions plus the question number.
                foreach (int question in new[] { 1, 2, 3 })
                {
                    app.Do("toggle UIViewRoot/ViewQuestionnaire/" + kQuestions + question + "/ChociesPanel/Choice2 on");
                }
                app.Do("click UIViewRoot/ViewQuestionnaire/ContentPanel/Step2/Scroll View/Viewport/Content/OKButton");
                app.Do("wait 1");

                // Submitting toasts the thanks and closes the view. After a round trip the menu
                // does not open the questionnaire again, so the answer counts.
                Assert.Equal("Submitted. Thank you!", Text(kToast + "/Text"));
                Assert.Null(Engine.FindPath("UIViewRoot/ViewQuestionnaire"));
                LeaveAndReturnToTheMenu(app);
                Assert.Null(Engine.FindPath("UIViewRoot/ViewQuestionnaire"));
            }
        }

        [Fact]
        public void ClosedQuestionnaireCountsAsAnswered()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                NewSurvey(app);
                SignIn(app);

                // The view's close handler is called directly. After a round trip the
                // questionnaire stays away, just as it does after a submission.
                Engine.FindPath("UIViewRoot/ViewQuestionnaire").GetComponent<ViewQuestionnaire>().OnCloseButtonClick();
                app.Do("wait 1");
                Assert.Null(Engine.FindPath("UIViewRoot/ViewQuestionnaire"));

                LeaveAndReturnToTheMenu(app);
                Assert.Null(Engine.FindPath("UIViewRoot/ViewQuestionnaire"));
            }
        }

        [Fact]
        public void MenuTipShowsOnTheFirstVisitOnlyUntilTutorialsAreReset()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                // As on a fresh data folder.
                StatisticManager.Set(StatisticType.EnterMenuPatch, 0);
                SignIn(app);

                // The tip's close button is wired in its prefab.
                Assert.Single(Engine.FindPath("UIViewRoot/ViewTutorial/TutorialViewEnterMenuPatch").GetComponents<TutorialViewItem>()).OnCloseButtonClick();
                app.Do("wait 0.1");
                Assert.Null(Engine.FindPath("UIViewRoot/ViewTutorial"));

                // Returning to the menu does not bring the tip back.
                LeaveAndReturnToTheMenu(app);
                Assert.Null(Engine.FindPath("UIViewRoot/ViewTutorial"));

                // Sent by the reset button of Settings > System.
                EventMachine.SendEvent(CommonEventID.Event_ResetTutorial);
                // After the reset event, the next return to the menu shows the tip again.
                LeaveAndReturnToTheMenu(app);
                Assert.True(Shows("UIViewRoot/ViewTutorial/TutorialViewEnterMenuPatch"));
            }
        }

        [Fact]
        public void FeedbackPageGetsTheTokenAndUploadsTheLogToTheFeedbackServer()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                SignIn(app);
                string webView = "UIViewRoot/ViewFeedBack/FeedBackWebView/FeedbackModuleWebView";

                // Nothing in the app opens the feedback page yet.
                EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_FeedBack);
                app.Do("wait 1");
                // The text returned for the web view's tree must include the feedback route, which
                // shows which page loaded.
                Assert.Contains("lead.html#/Feedback", app.Do("tree " + webView));
                // EvaluatedJS records the scripts run in the page. The expected script hands the
                // current account token to the page's bridge.
                IList<string> scripts = Engine.FindPath(webView).GetComponent<WebViewObject>().EvaluatedJS;
                Assert.Contains("jsbridge.loadFeedBack(\"" + Base.AppService.AccountManager.Instance.GetCurrentToken() + "\");", scripts);

                // Acts as the page asking for a log upload, with a callback id and an order id.
                // The answer is expected as a call to jsbridge.onUploaded that echoes that order
                // id.
                app.Do("web " + webView + " control://uploadFeedbackLogFile?cb_id=onUploaded&order_id=F123");
                app.Do("wait 2");

                // Last takes the most recent reply. It throws if no reply arrived, which fails the
                // test.
                string reply = scripts.Last(script => script.StartsWith("jsbridge.onUploaded", StringComparison.Ordinal));
                Assert.StartsWith("jsbridge.onUploaded(JSON.parse('{\"success\":true,\"orderId\":\"F123\"", reply);
                // The uploaded file's name must end in " Log.txt".
                Assert.Contains(" Log.txt\"", reply);
            }
        }

        /// <summary>
        /// Events are kept one JSON object per line under the data subfolder. RecordedAnalytics
        /// treats a missing file as nothing recorded.
        /// </summary>
        private static string AnalyticsEvents
        {
            get { return Path.Combine(Application.persistentDataPath, "data", "analytics_events.jsonl"); }
        }

        private static string RecordedAnalytics()
        {
            return File.Exists(AnalyticsEvents) ? File.ReadAllText(AnalyticsEvents) : string.Empty;
        }

        /// <summary>
        /// The tests share one data folder, whose saved choice would stand.
        /// </summary>
        private static void NoConsentAsked()
        {
            // Turns the program off and saves the settings, then forgets that consent was asked
            // and removes any recorded events. It runs before and after each consent test so
            // neither test's choice reaches the other tests.
            SettingManager.SetValue(false, "System", "ProductImprove");
            SettingManager.SaveSettingToXML();
            BRIRERELPlayerPrefs.DeleteKey("PrivicayRequest");
            if (File.Exists(AnalyticsEvents))
            {
                File.Delete(AnalyticsEvents);
            }
        }

        [Fact]
        public void AnalyticsRecordNothingUntilTheLearnerJoinsTheImprovementProgram()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                NoConsentAsked();
                try
                {
                    SignIn(app);
                    app.Do("wait 3");
                    // Before consent, even after signing in and waiting, the events file is absent
                    // or empty.
                    Assert.Equal(string.Empty, RecordedAnalytics());

                    // Nothing in the app asks for the consent yet.
                    EventMachine.SendEvent(CommonEventID.Event_PrivicayRequest);
                    app.Do("wait 0.1");
                    // The consent dialog appears with this title, and confirming it turns the
                    // setting on.
                    Assert.Equal("Product Improvement Program", Text("UIViewRoot/ViewInfoShow/Title"));
                    app.Do("click UIViewRoot/ViewInfoShow/ButtonConfirm");
                    app.Do("wait 3");

                    Assert.True(SettingManager.GetValue<bool>("System", "ProductImprove"));
                    // Once the learner has joined, the recorded events include the app version
                    // event.
                    Assert.Contains("\"name\":\"rm_app_version\"", RecordedAnalytics());
                    // A second request after the choice is made shows no dialog.
                    EventMachine.SendEvent(CommonEventID.Event_PrivicayRequest);
                    app.Do("wait 0.1");
                    Assert.Null(Engine.FindPath("UIViewRoot/ViewInfoShow"));
                }
                finally
                {
                    NoConsentAsked();
                }
            }
        }

        [Fact]
        public void DecliningTheImprovementProgramKeepsAnalyticsOffAndIsNotAskedAgain()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                NoConsentAsked();
                try
                {
                    SignIn(app);
                    EventMachine.SendEvent(CommonEventID.Event_PrivicayRequest);
                    app.Do("wait 0.1");
                    // Cancelling leaves the setting off and records nothing. The second request
                    // below then shows no dialog.
                    app.Do("click UIViewRoot/ViewInfoShow/ButtonCancel");
                    app.Do("wait 3");

                    Assert.False(SettingManager.GetValue<bool>("System", "ProductImprove"));
                    Assert.Equal(string.Empty, RecordedAnalytics());
                    EventMachine.SendEvent(CommonEventID.Event_PrivicayRequest);
                    app.Do("wait 0.1");
                    Assert.Null(Engine.FindPath("UIViewRoot/ViewInfoShow"));
                }
                finally
                {
                    NoConsentAsked();
                }
            }
        }

        /// <summary>
        /// Asks the growth manager for the server's data and takes the driving mileage score.
        /// FirstOrDefault gives 0 when no score of that type exists. The callback writes the
        /// captured local, so the result is returned only after the wait; if the callback never
        /// runs, -1 is returned.
        /// </summary>
        private static long ServerMileage(RunningApp app)
        {
            long mileage = -1;
            BRIRERELUserGrowthManger.defaultManager().GetUserGrowthData(entity =>
            {
                mileage = entity.data.Where(d => d.scoreType == UserGrowthDataType.DrivingMileage.ToString()).Select(d => d.score).FirstOrDefault();
            }, null);
            app.Do("wait 1");
            return mileage;
        }

        [Fact]
        public void DrivenMileageIsAddedToTheLearnersScoreOnTheServer()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                SignIn(app);
                // The learner has turned on mastery tracking in Settings > System.
                SettingManager.SetValue(true, "System", "MasteryTracker");
                try
                {
                    // The starting score is read from the server, so the test holds whatever
                    // earlier runs left there.
                    long before = ServerMileage(app);

                    // A total mileage of 120 from the robot is expected to add 120 to both the
                    // server score and the cached value.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemTotalMileage, new BRIRERELLongParamValue(120));
                    app.Do("wait 6");

                    Assert.Equal(before + 120, ServerMileage(app));
                    Assert.Equal(before + 120, BRIRERELUserGrowthManger.defaultManager().GetUserGrowthDataFromCache(UserGrowthDataType.DrivingMileage));
                }
                finally
                {
                    // Tracking is turned back off so later tests start with it off, which the next
                    // test relies on.
                    SettingManager.SetValue(false, "System", "MasteryTracker");
                }
            }
        }

        [Fact]
        public void MileageWaitsOnThisDeviceWhileTrackingIsOffAndAReconnectOnlyResumesCounting()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                SignIn(app);
                long before = ServerMileage(app);

                // With tracking off, the 40 stays on this device and the server score does not
                // move.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemTotalMileage, new BRIRERELLongParamValue(40));
                app.Do("wait 6");
                Assert.Equal(before, ServerMileage(app));

                // After the reconnect, the first total of 1000 only sets a new starting point and
                // 1010 adds 10. Once tracking is on, the held 40 plus these 10 reach the server:
                // before + 50.
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(false));
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(true));
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemTotalMileage, new BRIRERELLongParamValue(1000));
                RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemTotalMileage, new BRIRERELLongParamValue(1010));
                SettingManager.SetValue(true, "System", "MasteryTracker");
                try
                {
                    app.Do("wait 6");
                    Assert.Equal(before + 50, ServerMileage(app));
                }
                finally
                {
                    SettingManager.SetValue(false, "System", "MasteryTracker");
                }
            }
        }

        [Fact]
        public void ProductTypeIsChosenByHandOnlyWhileNoRobotIsConnected()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                app.Do("wait 2");
                ProductIdentifyManager products = ProductIdentifyManager.defaultManager();
                // The current category and type are kept so that finally can restore them, because
                // the test changes both.
                BRIRERELProductCategory category = products.Category;
                BRIRERELProductType type = products.ProductType;
                try
                {
                    // The selector sits in a prefab of its own that no code opens.
                    GameObject selector = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ProductIdentify"), Engine.FindPath("UIViewRoot").transform);
                    selector.name = "ProductIdentify";
                    ViewProductIdentify view = selector.GetComponent<ViewProductIdentify>();
                    string types = "UIViewRoot/ProductIdentify/SelectPanel/Scroll View/Viewport/Content/TypeImage";
                    view.transform.Find("SelectPanel/Scroll View/Viewport/Content/TypeImage1");
                    view.transform.Find("SelectPanel/Scroll View/Viewport/Content/TypeImage2");
                    // While the robot is connected, the change button is hidden.
                    Assert.False(Shows("UIViewRoot/ProductIdentify/BgImage/ChangeButton"));

                    // Disconnecting the robot makes the change button appear.
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(false));
                    app.Do("wait 0.1");
                    Assert.True(Shows("UIViewRoot/ProductIdentify/BgImage/ChangeButton"));
                    // The selector's buttons are wired in its prefab.
                    view.OnShowSelectProductTypePanel();
                    // Turning the first type off, turning the second on and confirming selects the
                    // second type in the web category, shown by the EP image.
                    app.Do("toggle " + types + "1 off");
                    app.Do("toggle " + types + "2 on");
                    view.OnOkButtonClick();
                    Assert.Equal(BRIRERELProductType.RoboMaster_EP, products.ProductType);
                    Assert.Equal(BRIRERELProductCategory.Web, products.Category);
                    Assert.True(Shows("UIViewRoot/ProductIdentify/BgImage/EPImage"));

                    // Reconnecting while the selection panel is open closes the panel and hides
                    // the change button again.
                    view.OnShowSelectProductTypePanel();
                    RobotSets(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(true));
                    app.Do("wait 0.1");
                    Assert.False(Shows("UIViewRoot/ProductIdentify/SelectPanel"));
                    Assert.False(Shows("UIViewRoot/ProductIdentify/BgImage/ChangeButton"));
                }
                finally
                {
                    // Puts back the product category and type read at the start.
                    products.ChangeCurrentProductType(category, type);
                }
            }
        }
    }
}

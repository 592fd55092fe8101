/*
 * End-to-end tests of the battle module. Each test starts a RunningApp against the server, logs
 * in, opens the lobby and creates or joins a room, then reads scene objects by path, the
 * BattleData and configuration stores, the LAN broadcast string and the robot command values.
 * Input reaches the app in four ways: app.Do text commands (type, click, slide, wait, tree),
 * direct calls to room and panel handlers, EventMachine events, and values set on keys of
 * BRIRERELServiceManager.Instance.Command. Every check follows a wait so the app has run the
 * frames that react. The Engine collection stops xUnit from running these tests in parallel with
 * others in that collection.
 */
using System.Collections.Generic;
using Base.CONTROL;
using BRIREREL;
using BRIREREL.Foundations;
using COMMON;
using Module.Battle;
using Module.Battle.System;
using Module.Battle.View;
using Modules.Battle.View;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The battle module from the menu's battle button: lobby, rooms, the match and leaving it.
    /// </summary>
    [Collection("Engine")]
    public class BattleTests
    {
        /// <summary>
        /// Scene paths built from the battle view. The room, player list and host setting paths all
        /// sit under it, so renaming the view breaks every lookup.
        /// </summary>
        private const string kBattle = "UIViewRoot/ViewBattle";
        private const string kRoom = kBattle + "/RoomPanel";
        private const string kPlayers = kRoom + "/PlayersInfo/Players/Viewport/Content";
        private const string kHostSetting = kRoom + "/RoomSettingPanel/HostModeSetting/Viewport/Content";

        /// <summary>
        /// Polls at most 20 times with half-second waits, about 10 seconds, and returns quietly if
        /// the object never appears, so the next lookup or assertion reports the failure.
        /// </summary>
        private static void WaitFor(RunningApp app, string path)
        {
            for (int i = 0; i < 20 && Engine.FindPath(path) == null; i++)
            {
                app.Do("wait 0.5");
            }
        }

        /// <summary>Logs in, then takes the menu's battle button to the lobby.</summary>
        private static void OpenLobby(RunningApp app)
        {
            // Gives the app two seconds of frames before the login fields are typed into.
            app.Do("wait 2");
            app.Do("type UIViewRoot/ViewLoginAndRegister/AccountInputField learner@example.com");
            app.Do("type UIViewRoot/ViewLoginAndRegister/PasswordInputField Robot2024");
            app.Do("click UIViewRoot/ViewLoginAndRegister/ButtonLogin");
            // The login answer takes a varying time, so this polls for the menu's battle button
            // instead of using a fixed wait.
            WaitFor(app, "UIViewRoot/ViewMenu/Scroll View/Viewport/Content/ButtonEnterBattle");
            app.Do("click UIViewRoot/ViewMenu/Scroll View/Viewport/Content/ButtonEnterBattle");
            // Frames for the lobby to open after the click.
            app.Do("wait 2");
        }

        /// <summary>
        /// Names the room Room, the prefix the broadcast checks expect, and picks the create button
        /// by suffix: Race, Arena or Team gives ButtonCreateRace, ButtonCreateArena or
        /// ButtonCreateTeam.
        /// </summary>
        private static void CreateRoom(RunningApp app, string mode)
        {
            app.Do("type " + kBattle + "/LobbyPanel/RoomNameInputField Room");
            app.Do("click " + kBattle + "/LobbyPanel/ButtonCreate" + mode);
            app.Do("wait 2");
        }

        /// <summary>
        /// For a missing path FindPath gives null, so this throws NullReferenceException rather
        /// than failing an assertion.
        /// </summary>
        private static string TextAt(string path)
        {
            return Engine.FindPath(path).GetComponent<Text>().text;
        }

        /// <summary>The room's row of the local player (rows are named after the player's network id).</summary>
        private static Transform LocalPlayerRow()
        {
            // Returns the first active row not named PlayerInfo, or null when there is none, in
            // which case the caller fails on its next Find.
            foreach (Transform row in Engine.FindPath(kPlayers).transform)
            {
                if (row.gameObject.activeSelf && row.name != "PlayerInfo")
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>Clicks a host setting's next (or, for a negative count, previous) button that many times.</summary>
        private static void Step(RunningApp app, string setting, int steps)
        {
            // Example: -6 clicks mPreviousButton six times, 2 clicks mNextButton twice, 0 clicks
            // nothing. No wait is given between clicks.
            for (int i = 0; i < System.Math.Abs(steps); i++)
            {
                app.Do("click " + kHostSetting + "/" + setting + "/ButtonSelect/" + (steps > 0 ? "mNextButton" : "mPreviousButton"));
            }
        }

        private static string Prompt(RunningApp app)
        {
            // The tree dump of the info dialog, which the tests search for the prompt's message
            // text.
            return app.Do("tree UIViewRoot/ViewInfoShow");
        }

        /// <summary>Readies the only player of a race room with 4 checkpoints and 2 laps; the countdown then starts the match.</summary>
        private static void StartRace(RunningApp app)
        {
            CreateRoom(app, "Race");
            // One step down on each setting gives the 4 checkpoints and 2 laps that later checks
            // rely on: the lap text 1/2 and the 8 markers of the race judge test.
            Step(app, "CheckPoint", -1);
            Step(app, "LAP", -1);
            // Lets the setting clicks take effect before readying.
            app.Do("wait 1");
            // Called on the view directly rather than through a click.
            Engine.FindPath(kRoom).GetComponent<ViewBattleRoomRace>().OnReady(true);
            // A second tap within the half second the first one locks is dropped: the player stays ready.
            Engine.FindPath(kRoom).GetComponent<ViewBattleRoomRace>().OnReady(false);
            app.Do("wait 1");
            // One second after readying, the button shows 2 of the countdown. The 4-second wait
            // after it lets the countdown finish and the match begin.
            Assert.Equal("2", TextAt(kRoom + "/ReadyButton/Text"));
            app.Do("wait 4");
        }

        [Fact]
        public void CreatingARoomSeatsTheHostAndAnnouncesTheRoomOnTheLan()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                OpenLobby(app);
                // The lobby panel is there before the room is made and is gone afterwards.
                Assert.NotNull(Engine.FindPath(kBattle + "/LobbyPanel"));

                CreateRoom(app, "Race");

                Assert.Null(Engine.FindPath(kBattle + "/LobbyPanel"));
                // The local row shows the logged-in name with its host mark active.
                Transform row = LocalPlayerRow();
                Assert.Equal("Learner", row.Find("Name").GetComponent<Text>().text);
                Assert.True(row.Find("Name/host").gameObject.activeSelf);
                // The LAN broadcast begins with the room name and mode, followed by the race
                // room's default setting fields.
                Assert.StartsWith("Room;Race;300000;800;10;16;", NatDiscovery.Instance.broadcastData);
            }
        }

        /// <summary>A room from the lobby's list, as its entry sends it: Arena, 3 minutes, 1200 HP, 4 players, 2 teams.</summary>
        private static void EnterRoom(RunningApp app, int battleVersion)
        {
            // Sends the same event a lobby entry would, with the version as the last argument. The
            // wait lets the room view react.
            EventMachine.SendEvent(BattleEventID.EventID_UI2EnterRoom, "127.0.0.1", "Room", "Arena", 3, 1200, 4, 2, false, "room-1", battleVersion);
            app.Do("wait 1");
        }

        /// <summary>The page of the app that the robot was last told of.</summary>
        private static BRIRERELAppPage RobotAppPage()
        {
            // Reads the page from the real-connection controller, so the tests see what the robot
            // was told rather than what the scene shows.
            return ControllerFactory.GetControl(ConnectMode.Real).GetCurrState();
        }

        [Fact]
        public void OnlyARoomOfTheSameBattleVersionIsJoined()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                OpenLobby(app);

                // A version one above or one below gives its own prompt and does not join: the
                // robot's page never becomes ArenaOfRoom.
                EnterRoom(app, GlobeValue.BattleVersion + 1);
                Assert.Contains("The room uses a newer battle version", Prompt(app));
                // Closes the first prompt so the second one is the one read.
                app.Do("click UIViewRoot/ViewInfoShow/ButtonConfirm");
                EnterRoom(app, GlobeValue.BattleVersion - 1);
                Assert.Contains("The room uses an older battle version", Prompt(app));
                Assert.NotEqual(BRIRERELAppPage.ArenaOfRoom, RobotAppPage());

                // Only the equal version joins, and the room guid from the event is kept in the
                // host info.
                EnterRoom(app, GlobeValue.BattleVersion);
                Assert.Equal(BRIRERELAppPage.ArenaOfRoom, RobotAppPage());
                Assert.Equal("room-1", Common.FindData("BattleData", "HostInfo", "Guid").GetValue<string>());
            }
        }

        [Fact]
        public void ArenaHostSettingsBecomeTheRobotsJudgeConfiguration()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                OpenLobby(app);
                CreateRoom(app, "Arena");

                // From the arena defaults, two Time steps up show 5 and six Armor steps down show
                // 600.
                Step(app, "Time", 2);
                Step(app, "Armor", -6);
                // Lets the last click reach the configuration before it is read.
                app.Do("wait 0.5");

                Assert.Equal("5", TextAt(kHostSetting + "/Time/ButtonSelect/Text"));
                Assert.Equal("600", TextAt(kHostSetting + "/Armor/ButtonSelect/Text"));
                // Time is shown in minutes but stored in milliseconds (5 becomes 300000), and
                // Armor is stored as MaxHP.
                Assert.Equal(5 * 60 * 1000, ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "Time", "value"));
                Assert.Equal(600, ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "MaxHP", "value"));
            }
        }

        [Fact]
        public void FpvPreviewInTheRoomShowsTheJoystickUntilClosed()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                OpenLobby(app);
                CreateRoom(app, "Race");

                // Opens the preview through the room's own handler. The active joystick panel
                // shows that the preview is on screen.
                Engine.FindPath(kRoom).GetComponent<ViewBattleRoomRace>().OnFPVButtonClick();
                app.Do("wait 0.5");
                Assert.True(Engine.FindPath(kRoom + "/FPVPanel/JoystickPanel").activeSelf);

                // Closing through the panel's exit handler hides the joystick again.
                Engine.FindPath(kRoom + "/FPVPanel").GetComponent<ViewBattleFPVPanel>().OnExistButtonClick();
                app.Do("wait 0.5");
                Assert.False(Engine.FindPath(kRoom + "/FPVPanel/JoystickPanel").activeSelf);
            }
        }

        [Fact]
        public void ReadyingTheRoomStartsTheRaceWithTheRoomsSettings()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                OpenLobby(app);

                StartRace(app);

                // Once the race starts, the room panel is gone and the first-person panel is up.
                // The lap text reflects the 2 laps StartRace set.
                Assert.Null(Engine.FindPath(kRoom));
                Assert.NotNull(Engine.FindPath(kBattle + "/FPVBattlePanel"));
                Assert.Equal("1/2    LAP", TextAt(kBattle + "/BattlePanel/LAP/Image/Text"));
                // Readying leaves the robot in the normal safe mode.
                BRIRERELResult safeMode = BRIRERELServiceManager.Instance.Command.GetAvailableValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemSafeMode);
                Assert.Equal((long)BRIRERELSystemSafeMode.Normal, safeMode.Value.LongValue);

                // The race judge brings the player through the synchronisation, the pairing step gives the robot its
                // role, and the end of the start animation hands the driving controls over.
                app.Do("wait 15");
                BRIRERELGameRoleConfigParamValue role = (BRIRERELGameRoleConfigParamValue)BRIRERELServiceManager.Instance.Command
                    .GetAvailableValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemGameRoleConfig).Value;
                // Read back from the robot's values after the wait.
                Assert.Equal(16, role.numberOfTeams);
                Assert.True(Engine.FindPath(kBattle + "/FPVBattlePanel/JoystickPanel").activeSelf);
                // The robot info that readying locked is shown again, and it answers again.
                Assert.True(Engine.FindPath(kBattle + "/RobotInfoNode/RobotInfo").GetComponent<Button>().interactable);
            }
        }

        [Fact]
        public void TheMatchStartsWithoutAnException()
        {
            // Collects the text and trace of each exception the engine logs.
            List<string> exceptions = new List<string>();
            Application.LogCallback onLog = (text, trace, type) =>
            {
                if (type == LogType.Exception)
                {
                    exceptions.Add(text + trace);
                }
            };
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                OpenLobby(app);
                // Attached only after the lobby is open, so only exceptions raised while the race
                // starts are counted.
                Application.logMessageReceived += onLog;
                try
                {
                    StartRace(app);
                }
                finally
                {
                    // Detached even when StartRace throws, so the static event keeps no handler
                    // into later tests.
                    Application.logMessageReceived -= onLog;
                }
                Assert.NotNull(Engine.FindPath(kBattle + "/FPVBattlePanel"));
                Assert.Empty(exceptions);
            }
        }

        [Fact]
        public void ARaceRoomAfterAnArenaRoomInOneVisitStillPlaysTheRace()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                OpenLobby(app);
                CreateRoom(app, "Arena");
                // Goes from the arena room back to the lobby in the same visit before the race
                // room is made, so any arena state still held would show up in the race.
                Engine.FindPath(kRoom).GetComponent<ViewBattleRoomArena>().OnEnterLobby();
                WaitFor(app, kBattle + "/LobbyPanel");

                StartRace(app);

                // The judge mode is race, not the earlier arena's mode.
                Assert.Equal("race", Common.FindData("BattleData", "LocalJudgeData", "Mode").GetValue<string>());
                Assert.NotNull(Engine.FindPath(kBattle + "/FPVBattlePanel"));
            }
        }

        [Fact]
        public void ArenaAndRaceRoomsAfterATeamRoomSeatThePlayerAndTheArenaMatchRunsItsClock()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                OpenLobby(app);
                CreateRoom(app, "Team");
                // A team room first, left for the lobby before the arena room is made.
                Engine.FindPath(kRoom).GetComponent<ViewBattleRoomTeam>().OnEnterLobby();
                WaitFor(app, kBattle + "/LobbyPanel");

                CreateRoom(app, "Arena");
                // The player is still seated in the arena room after the team room.
                Assert.Equal("Learner", LocalPlayerRow().Find("Name").GetComponent<Text>().text);
                Assert.StartsWith("Room;Arena;", NatDiscovery.Instance.broadcastData);
                Engine.FindPath(kRoom).GetComponent<ViewBattleRoomArena>().OnReady(true);
                app.Do("wait 30");
                // By the time the match runs, the player has been given an id other than -1.
                Assert.NotEqual(-1, Common.FindData("BattleData", "LocalPlayerData", "ID").GetValue<int>());
                // Arena time defaults to 3 (two steps up gave 5 in the judge configuration test),
                // so once the clock runs it reads 02:.
                Assert.StartsWith("02:", TextAt(kBattle + "/BattlePanel/TimePanel/Image/TimeText"));

                // Leaving from the match, the arena's players write their records until the network is rebuilt.
                Engine.FindPath(kBattle + "/BattlePanel").GetComponent<ViewBattlePlayArena>().OnEnterLobby();
                // Confirms the leave prompt. The lobby then returns and a race can start again.
                app.Do("click UIViewRoot/ViewInfoShow/ButtonConfirm");
                WaitFor(app, kBattle + "/LobbyPanel");
                StartRace(app);
                // The race uses its own mode and still holds the local player's name.
                Assert.Equal("race", Common.FindData("BattleData", "LocalJudgeData", "Mode").GetValue<string>());
                Assert.Equal("Learner", Common.FindData("BattleData", "LocalPlayerData", "Name").GetValue<string>());
            }
        }

        [Fact]
        public void ATeamMatchKeepsTheRoomsChoicesAndEndsAtItsTimeBackInTheRoom()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                OpenLobby(app);
                CreateRoom(app, "Team");
                ViewBattleRoomTeam room = Engine.FindPath(kRoom).GetComponent<ViewBattleRoomTeam>();
                // Team time defaults to 5 (three steps up give 8 in the team room test), so four
                // steps down give 1. One Speed step up gives 2.
                Step(app, "Time", -4);
                Step(app, "Speed", 1);
                // Turns revival on before readying, so the judge data reads it as true.
                room.OnChangeReviverEnable(true);
                app.Do("wait 0.5");
                room.OnReady(true);
                // Thirty seconds in, the room has given way to the match.
                app.Do("wait 30");

                Assert.Null(Engine.FindPath(kRoom));
                // The judge data keeps the room's choices: conquer mode, 1 minute, speed 2 and
                // revival on.
                Assert.Equal("conquer", Common.FindData("BattleData", "LocalJudgeData", "Mode").GetValue<string>());
                Assert.Equal(1, Common.FindData("BattleData", "LocalJudgeData", "Time").GetValue<int>());
                Assert.Equal(2, Common.FindData("BattleData", "LocalJudgeData", "SpeedLevel").GetValue<int>());
                Assert.True(Common.FindData("BattleData", "LocalJudgeData", "ReviveEnable").GetValue<bool>());
                // Polls up to 70 seconds for the room to come back when the 1-minute match ends.
                for (int i = 0; i < 70 && Engine.FindPath(kRoom) == null; i++)
                {
                    app.Do("wait 1");
                }
                Assert.NotNull(Engine.FindPath(kRoom));
            }
        }

        [Fact]
        public void TheRaceJudgeTimesAndRanksTheRunAndTheLastCheckpointEndsIt()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                OpenLobby(app);
                StartRace(app);
                // The same 15 seconds the race start test waits before the player can drive.
                app.Do("wait 15");
                int id = Common.FindData("BattleData", "LocalPlayerData", "ID").GetValue<int>();
                // Rank rows are named after the player's id, which is read from the battle data.
                string row = kBattle + "/BattlePanel/PlayerRank/RankPanel/Viewport/Content/RankCell" + id + "/RankInfo/";

                // Eight markers for 4 checkpoints over 2 laps.
                for (int checkpoint = 1; checkpoint <= 8; checkpoint++)
                {
                    BRIRERELVisionRunningStatusParamValue markers = new BRIRERELVisionRunningStatusParamValue();
                    // Info runs 11, 12, 13, 14, then 11 to 14 again. For checkpoint 5: 10 + 4 % 4
                    // + 1 = 11.
                    markers.Rects.Add(new BRIRERELVisionRect { Info = 10 + (checkpoint - 1) % 4 + 1 });
                    BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELVisionMarkerRunningStatus, markers);
                    // Each marker gets a second for the judge to count it.
                    app.Do("wait 1");
                    if (checkpoint == 3)
                    {
                        // After three markers the count shows 3 and the race time has moved from
                        // zero.
                        Assert.Equal("3", TextAt(row + "CheckPointNum"));
                        Assert.NotEqual("00:00:00", TextAt(kBattle + "/BattlePanel/Time/Image/Text"));
                    }
                }

                // The only runner ranks first, and 6 seconds after the last checkpoint the room is
                // back.
                Assert.Equal("1", TextAt(row + "Rank/Text"));
                app.Do("wait 6");
                Assert.NotNull(Engine.FindPath(kRoom));
            }
        }

        [Fact]
        public void TeamRoomSeatsPlayersAndTheHostsRulesReachTheRoom()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                OpenLobby(app);
                CreateRoom(app, "Team");
                ViewBattleRoomTeam room = Engine.FindPath(kRoom).GetComponent<ViewBattleRoomTeam>();

                // The host is first seated as Red 1.
                Assert.Equal("Learner", TextAt(kRoom + "/PlayersInfo/Content/PlayerInfo_Red_1/Name"));
                Step(app, "Time", 3);
                // Seat 5 moves the player to the Blue 2 row and hides the name in the Red 1 row.
                room.OnChangeNum(5);
                app.Do("wait 1");

                // Three Time steps up from the team default show 8, stored as 8 minutes in
                // milliseconds.
                Assert.Equal("8", TextAt(kHostSetting + "/Time/ButtonSelect/Text"));
                Assert.Equal(8 * 60000, ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "Time", "value"));
                Assert.Equal("Learner", TextAt(kRoom + "/PlayersInfo/Content/PlayerInfo_Blue_2/Name"));
                Assert.False(Engine.FindPath(kRoom + "/PlayersInfo/Content/PlayerInfo_Red_1/Name").activeSelf);

                // The advanced panel is instantiated (hence Clone in its path) and needs a short
                // wait before its slider can be found.
                room.OnOpenAdvanced();
                app.Do("wait 0.2");
                app.Do("slide " + kRoom + "/AdvancedPanel(Clone)/Background/AdvancedView/Viewport/Content/BulletATKNode/Slider 50");
                // The bullet attack slider at 50 sets the judge's Hit value to 50.
                Assert.Equal(50, ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "Hit", "value"));
            }
        }

        [Fact]
        public void TheRefereeSeatLeadsToTheRefereePanelInsteadOfTheRobotsView()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                OpenLobby(app);
                CreateRoom(app, "Team");
                ViewBattleRoomTeam room = Engine.FindPath(kRoom).GetComponent<ViewBattleRoomTeam>();
                // Seat 0 is the referee seat, shown in the PlayerInfo_Judge row.
                room.OnChangeNum(0);
                app.Do("wait 1");
                Assert.Equal("Learner", TextAt(kRoom + "/PlayersInfo/PlayerInfo_Judge/Name"));

                room.OnReady(true);
                app.Do("wait 6");

                // A referee has no team (-1) and gets the battle panel but no first-person panel.
                Assert.Equal(-1, Common.FindData("BattleData", "LocalPlayerData", "TeamID").GetValue<int>());
                Assert.NotNull(Engine.FindPath(kBattle + "/BattlePanel"));
                Assert.Null(Engine.FindPath(kBattle + "/FPVBattlePanel"));
            }
        }

        [Fact]
        public void HitsAndBuffsOnTheRobotReachTheMatchAndTheLastHitReportsTheKill()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                OpenLobby(app);
                StartRace(app);
                // Damage events and HP changes are recorded from here on, after the race has
                // started.
                List<object[]> damages = new List<object[]>();
                List<float> hps = new List<float>();
                EventMachine.Register(BattleEventID.EventID_RobotDamageDone, args => damages.Add(args));
                // The player's HP is set by its command and again by its sync var, and each tells the screen.
                EventMachine.Register(CommonEventID.Event_RobotHPChange, args =>
                {
                    // Drops a value equal to the previous one, so each change that is reported
                    // twice is kept once.
                    if (hps.Count == 0 || hps[hps.Count - 1] != (float)args[0])
                    {
                        hps.Add((float)args[0]);
                    }
                });
                BRIRERELCommandController robot = BRIRERELServiceManager.Instance.Command;
                app.Do("wait 0.2");

                // The robot's HP is the match's judge table total (800).
                foreach (float left in new[] { 400f, 0f })
                {
                    // Each pass is a 400 hit from player 5 followed by the robot's HP set to 400,
                    // then to 0. That makes two hits in all.
                    robot.SetValueForKey(BRIRERELKeys.BRIRERELArmorUnderAttack, new BRIRERELArmorUnderAttackParamValue { index = 2, damage = 400, playerID = 5 });
                    app.Do("wait 0.2");
                    robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, new BRIRERELFloatParamValue(left));
                    app.Do("wait 0.2");
                }

                BRIRERELGameBuffsParamValue buffs = new BRIRERELGameBuffsParamValue();
                // Buff 1401 from player 5 shows its effect object, and an empty buff list removes
                // it.
                buffs.Buffs.Add(new BRIRERELBuffInfoParamValue { buffID = 1401, fromPlayer = 5, fromSkill = 1101 });
                robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemBuffs, buffs);
                app.Do("wait 0.2");
                Assert.NotNull(Engine.FindPath(kBattle + "/FPVBattlePanel/BuffEffect/buff_1401_Effect"));
                robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemBuffs, new BRIRERELGameBuffsParamValue());
                app.Do("wait 0.2");
                Assert.Null(Engine.FindPath(kBattle + "/FPVBattlePanel/BuffEffect/buff_1401_Effect"));

                // Killed, the player is revived and the robot restores its HP.
                Assert.Equal(new[] { 400f, 0f, 800f }, hps.GetRange(hps.Count - 3, 3));
                // Two hits give two damage events. Both come from player 5 with 0 in the second
                // field, and only the hit that left 0 HP has its fourth field true.
                Assert.Equal(2, damages.Count);
                Assert.Equal(new object[] { 5, 0, false }, new[] { damages[0][0], damages[0][1], damages[0][3] });
                Assert.Equal(new object[] { 5, 0, true }, new[] { damages[1][0], damages[1][1], damages[1][3] });
            }
        }

        [Fact]
        public void TheArenaJudgeCountsKillsAndTheClockEndsTheMatchWithTheResultsInTheRoom()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                OpenLobby(app);
                CreateRoom(app, "Arena");
                ViewBattleRoomArena room = Engine.FindPath(kRoom).GetComponent<ViewBattleRoomArena>();
                // Arena time 3 minus two steps gives 1 minute, so 30 seconds into the match the
                // clock reads 00:.
                Step(app, "Time", -2);
                app.Do("wait 0.5");
                room.OnReady(true);
                app.Do("wait 30");
                Assert.Equal("00:", TextAt(kBattle + "/BattlePanel/TimePanel/Image/TimeText").Substring(0, 3));

                BRIRERELCommandController robot = BRIRERELServiceManager.Instance.Command;
                // HP 100 of 100, then a 100 hit from player 5, then 0 HP: one death for the local
                // player.
                robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, new BRIRERELFloatParamValue(100));
                robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, new BRIRERELFloatParamValue(100));
                app.Do("wait 0.2");
                robot.SetValueForKey(BRIRERELKeys.BRIRERELArmorUnderAttack, new BRIRERELArmorUnderAttackParamValue { index = 1, damage = 100, playerID = 5 });
                app.Do("wait 0.2");
                robot.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, new BRIRERELFloatParamValue(0));
                app.Do("wait 0.5");
                int id = Common.FindData("BattleData", "LocalPlayerData", "ID").GetValue<int>();
                // The only player ranks first.
                Assert.Equal("1", TextAt(kBattle + "/BattlePanel/PlayerRank/RankPanel/Viewport/Content/RankCell" + id + "/RankInfo/Rank/Text"));

                GameObject resultPanel = Engine.FindPath(kBattle + "/BattlePanel/ResultPanelNode/ResultPanel");
                // The result panel shows when the clock ends. This polls up to 70 seconds for it.
                for (int i = 0; i < 70 && !resultPanel.activeSelf; i++)
                {
                    app.Do("wait 1");
                }
                Assert.True(resultPanel.activeSelf);
                app.Do("wait 6");
                // Six seconds later the accounts panel lists the player with one death, and the
                // room is back.
                Transform result = Engine.FindPath(kBattle + "/AccountsPanel/PlayersInfo/Players/Viewport/Content/Player@1").transform;
                Assert.Equal("Learner", result.Find("Name").GetComponent<Text>().text);
                Assert.Equal("1", result.Find("Death").GetComponent<Text>().text);
                Assert.NotNull(Engine.FindPath(kRoom));
            }
        }

        [Fact]
        public void LosingTheRobotInAMatchReturnsToTheLobbyAndTheLobbyLeadsBackToTheMenu()
        {
            using (RunningApp app = new RunningApp(RunningApp.ServerUrl))
            {
                OpenLobby(app);
                StartRace(app);
                // Lost after the match's own link check 2 seconds in, which would give a second prompt.
                app.Do("wait 2");

                // The robot reports its link as lost. Within a second the match shows a
                // lost-connection prompt.
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemConnection, new BRIRERELBoolParamValue(false));
                app.Do("wait 1");
                Assert.Contains("Lost the connection to the robot", Prompt(app));
                // After 11 more seconds, a second prompt asks the user to check the connection,
                // and the match has given way to the lobby.
                app.Do("wait 11");
                Assert.Contains("Check the connection to the robot", Prompt(app));
                Assert.NotNull(Engine.FindPath(kBattle + "/LobbyPanel"));
                Assert.Null(Engine.FindPath(kBattle + "/BattlePanel"));

                // The lobby's back button leads to the menu, and the network manager is gone.
                app.Do("click " + kBattle + "/LobbyPanel/ButtonBack");
                app.Do("wait 3");
                Assert.NotNull(Engine.FindPath("UIViewRoot/ViewMenu"));
                Assert.Null(NetworkManager.singleton);
            }
        }
    }
}

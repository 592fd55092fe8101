using System;
using System.Collections.Generic;
using BRIREREL.Foundations;
using COMMON;
using LOGIC;
using Module.Tutorial;
using UnityEngine;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, which these need because they
    /// share the engine's static state.
    /// </summary>
    [Collection("Engine")]
    public class FrameworkTests
    {
        private class CountingSystem : ISystem
        {
            /// <summary>
            /// These are static so the test can read the counts without reaching the instance
            /// SystemManager creates, so each test must zero them first.
            /// </summary>
            public static int Started;
            public static int Stopped;

            public void start() { Started++; }

            public void update() { }

            public void stop() { Stopped++; }
        }

        private enum Step { First, Second }

        private class RecordingState : State<List<string>>
        {
            private readonly string mName;

            public RecordingState(string name) { mName = name; }

            public override void Enter(List<string> root) { root.Add("enter " + mName); }

            public override void Exit(List<string> root) { root.Add("exit " + mName); }
        }

        [Fact]
        public void SystemStartsOnceAndStopsAndADuplicateStartIsRefused()
        {
            // This clears systems left running by earlier tests, because otherwise the start below
            // would throw as a duplicate.
            Engine.Reset();
            CountingSystem.Started = CountingSystem.Stopped = 0;

            SystemManager.StartSystem<CountingSystem>();
            // A second start of a running system must throw and must not call start again, so
            // Started stays 1.
            Assert.Throws<ArgumentException>(() => SystemManager.StartSystem(typeof(CountingSystem)));
            SystemManager.StopSystem<CountingSystem>();

            Assert.Equal(1, CountingSystem.Started);
            Assert.Equal(1, CountingSystem.Stopped);
            // Stopping a system that is no longer running also throws.
            Assert.Throws<ArgumentException>(() => SystemManager.StopSystem<CountingSystem>());
        }

        [Fact]
        public void StateMachineLeavesTheOldStateBeforeEnteringTheNew()
        {
            List<string> log = new List<string>();
            StateMachine<List<string>> machine = new StateMachine<List<string>>(log);
            machine.Add(Step.First, new RecordingState("first"));
            machine.Add(Step.Second, new RecordingState("second"));

            machine.SetCurrentState(Step.First);
            machine.ChangeState(Step.Second);

            // The old state's exit must come before the new state's enter.
            Assert.Equal(new[] { "enter first", "exit first", "enter second" }, log);
            Assert.Equal(Step.Second, machine.CurrentStateKey());
        }

        [Fact]
        public void ClockFiresOnceAfterItsTimeAndALoopClockKeepsFiring()
        {
            // The clock machine is a shared instance, so the loop clock is destroyed before the
            // test ends.
            ClockMachine clocks = ClockMachine.Instance;
            int once = 0;
            int loop = 0;
            clocks.CreateClock(1f, () => once++);
            clocks.CreateLoopClock("test-loop", 0.5f, () => loop++);

            // At 0.9 of 1 second the one-shot clock has not fired, but the 0.5 loop clock has
            // fired once.
            clocks.CustomUpdate(0.9f);
            Assert.Equal(0, once);
            // After this update the total is 0.9 + 0.2 = 1.1, which fires the one-shot. The loop
            // clock's leftover 0.4 + 0.2 = 0.6 fires it again.
            clocks.CustomUpdate(0.2f);
            // A 1 second step fires the loop clock only once here, not twice, and the one-shot
            // does not fire again. That gives the expected totals of 1 and 3.
            clocks.CustomUpdate(1f);
            clocks.DestroyClock("test-loop");
            // Nothing fires after destruction, so loop stays 3.
            clocks.CustomUpdate(1f);

            Assert.Equal(1, once);
            Assert.Equal(3, loop);
        }

        [Fact]
        public void SettingSavedIsReadBackAfterReload()
        {
            Engine.Reset();
            SettingManager.SetValue(77, "Control", "GyroSensitivity");
            SettingManager.SaveSettingToXML();
            // The in-memory value is changed so the load below must replace it from the file.
            SettingManager.SetValue(10, "Control", "GyroSensitivity");

            SettingManager.LoadSettingFormXML();

            Assert.Equal(77, SettingManager.GetValue<int>("Control", "GyroSensitivity"));
            // This writes a fixed value back so the saved file does not keep the test's 77.
            SettingManager.SetValue(50, "Control", "GyroSensitivity");
            SettingManager.SaveSettingToXML();
        }

        [Fact]
        public void LanguageTextFollowsTheChosenLanguageAndAnUnknownKeyGivesItself()
        {
            // The language is global, so it is restored at the end.
            BRIRERELLanguageType before = Languages.CurrentLanguageType;

            Languages.SetCurrentLanguageType(BRIRERELLanguageType.ja);
            Assert.Equal("キャンセル", Languages.GetTextByKey("common_cancel"));
            Languages.SetCurrentLanguageType(BRIRERELLanguageType.en);
            Assert.Equal("Cancel", Languages.GetTextByKey("common_cancel"));
            // An unknown key comes back unchanged.
            Assert.Equal("no_such_key", Languages.GetTextByKey("no_such_key"));
            Languages.SetCurrentLanguageType(before);
        }

        [Fact]
        public void EventReachesItsHandlerWithItsArgumentsUntilUnregistered()
        {
            List<object> received = new List<object>();
            BaseEventMachine.OnEvent handler = args => received.AddRange(args);
            EventMachine.Register(TutorialEventID.TutorialViewOpen, handler);

            EventMachine.SendEvent(TutorialEventID.TutorialViewOpen, 3, "menu");
            // After this, the second send must not reach the handler, so only the first arguments
            // are received, in order.
            EventMachine.Unregister(TutorialEventID.TutorialViewOpen, handler);
            EventMachine.SendEvent(TutorialEventID.TutorialViewOpen, 4, "again");

            Assert.Equal(new object[] { 3, "menu" }, received);
        }
    }
}

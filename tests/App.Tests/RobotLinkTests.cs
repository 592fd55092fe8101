/*
 * Checks that a value set through the command controller can be read back and is heard by a key
 * listener, and that the listener hears nothing once it stops listening. Each test resets the
 * engine, initialises the service manager and takes its command controller; Dispose uninitialises
 * the singleton again. The results are checked only after Engine.RunFrame has run a frame.
 */
using System;
using BRIREREL;
using BRIREREL.Foundations;
using UnityEngine;
using Xunit;

namespace App.Tests
{
    /// <summary>The SDK's command path through the bridge to the robot stand-in library.</summary>
    [Collection("Engine")]
    public class RobotLinkTests : IDisposable
    {
        private readonly BRIRERELCommandController mCommand;

        public RobotLinkTests()
        {
            Engine.Reset();
            BRIRERELServiceManager.Instance.Init();
            mCommand = BRIRERELServiceManager.Instance.Command;
        }

        public void Dispose()
        {
            BRIRERELServiceManager.Instance.UnInitSingleton();
        }

        [Fact]
        public void SetValueIsReadBackAndHeardByAListener()
        {
            BRIRERELResult heard = null;
            object listener = new object();
            mCommand.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraVideoFormat, listener, result => heard = result);

            mCommand.SetValueForKey(BRIRERELKeys.BRIRERELCameraVideoFormat, new BRIRERELLongParamValue(3));
            BRIRERELResult read = null;
            mCommand.GetValueForKey(BRIRERELKeys.BRIRERELCameraVideoFormat, result => read = result);
            // The get and listener callbacks fill read and heard; the asserts come after this
            // frame.
            Engine.RunFrame();

            Assert.Equal(3, read.Value.LongValue);
            Assert.Equal(3, heard.Value.LongValue);

            mCommand.StopListening(listener);
            mCommand.SetValueForKey(BRIRERELKeys.BRIRERELCameraVideoFormat, new BRIRERELLongParamValue(5));
            Engine.RunFrame();
            // The listener was removed before 5 was set, so heard still holds 3.
            Assert.Equal(3, heard.Value.LongValue);
        }
    }
}

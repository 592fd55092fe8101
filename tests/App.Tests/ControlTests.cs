/*
 * Exercises the app's control layer inside a running app. One test sends a colour through the
 * real-mode controller, then checks the value the robot's command store keeps and the value a
 * registered listener hears. The other test connects the virtual-mode controller to a scene object
 * by name and checks that a pose command moves it.
 */
using Base.CONTROL;
using BRIREREL;
using BRIREREL.Foundations;
using UnityEngine;
using Xunit;

namespace App.Tests
{
    [Collection("Engine")]
    public class ControlTests
    {
        [Fact]
        public void RobotColourSentIsKeptByTheRobotAndHeardByAListener()
        {
            using (RunningApp app = new RunningApp())
            {
                app.Do("wait 0.2");
                IControl control = ControllerFactory.GetControl(ConnectMode.Real);
                Color heard = Color.black;
                control.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig, args => heard = (Color)args[0], this);

                control.SendRobotColor(new Color(1f, 0.5f, 0f));
                app.Do("wait 0.1");

                BRIRERELGameColorConfigParamValue kept = (BRIRERELGameColorConfigParamValue)BRIRERELServiceManager.Instance.Command
                    .GetAvailableValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig).Value;
                // The 0.5 green channel is stored as the integer 127, as the expected triple
                // shows.
                Assert.Equal(new[] { 255, 127, 0 }, new[] { kept.R, kept.G, kept.B });
                // The listener gets the colour back on the 0 to 1 scale, so it is compared as
                // 127/255 to three decimal places.
                Assert.Equal(127f / 255f, heard.g, 3);
            }
        }

        [Fact]
        public void VirtualControllerConnectsToTheVirtualRobotOfThatNameAndDrivesIt()
        {
            using (RunningApp app = new RunningApp())
            {
                app.Do("wait 0.2");
                VirtualRobot robot = new GameObject("VirtualRobot").AddComponent<VirtualRobot>();
                IControl control = ControllerFactory.GetControl(ConnectMode.UnReal);

                control.CreateConnect("VirtualRobot", "none");
                // Connecting does not happen within the call, so it reads false until the next
                // frames have run.
                Assert.False(control.IsConnect());
                app.Do("wait 0.3");
                Assert.True(control.IsConnect());

                Vector3 before = robot.transform.position;
                control.SendPose(1f, 0f, 0f, 0f, true, false, 0, 0);
                app.Do("wait 0.5");
                // A pose with 1 as its first argument must shift the robot's transform once frames
                // run.
                Assert.NotEqual(before, robot.transform.position);
            }
        }
    }
}

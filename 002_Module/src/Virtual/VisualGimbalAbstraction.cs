/*
 * Turns gimbal messages from the page into robot commands and clamps pitch angles first. When a
 * gimbal reset finishes, the page is moved on with continueNextStep. Completion is seen either at
 * once, when the attitude read right after the reset is already near zero, or later through a
 * reset-state listener started in the constructor and stopped in OnDestroyAbstraction.
 */
using BRIREREL;
using BRIREREL.Foundations;
using Module.LAB;
using System;
using COMMON;

namespace Virtual
{
    public class VisualGimbalAbstraction : VirtualMessageAbstraction
    {
        /// <summary>
        /// Last reset state the robot reported. The page is advanced only on a change from
        /// IN_PROCESS to END, so a repeated END does not advance it twice.
        /// </summary>
        int gimbalResetResult = 0;
        
        public VisualGimbalAbstraction() : base()
        {
            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELGimbalResetPositionState, this,
                (result) =>
                {
                    if (result.Succeeded)
                    {
                        Debuger.Log("log_ver1.0", "##### BRIRERELGimbalResetPositionState: " + result.Value.IntValue);
                        if (result.Value.IntValue == (int) REP970_RESP_GIMBAL_RESET_POSITION_STATUS.BRIREREL_GIMBAL_RESP_RESET_POSITION_END
                            && gimbalResetResult == (int) REP970_RESP_GIMBAL_RESET_POSITION_STATUS.BRIREREL_GIMBAL_RESP_RESET_POSITION_IN_PROCESS)
                        {
                            webView.EvaluateJS("continueNextStep();");
                        }
                        this.gimbalResetResult = result.Value.IntValue;
                    }
                }, true);
        }

        public override void OnDestroyAbstraction()
        {
            base.OnDestroyAbstraction();
            Singleton<BRIRERELServiceManager>.Instance.Command.StopListening(this);
        }

        public override void Stop(params object[] args)
        {
            this.StopGimbal();
        }

        public override void OnReceivedMessage(VirtualWebMessage msg)
        {
            string strMsg = msg.Path;

            if (strMsg == "resetGimbal")
            {
                if (mControl.IsConnect())
                {
                    mControl.SendGimbalReset();
                    GimbalAttitude gimbalAttitude = mControl.GetGimbalAttitude();
                    // Yaw within 10 and pitch within 5 counts as already reset; for example, yaw 3
                    // and pitch -2 advances the page immediately.
                    if (Math.Abs(gimbalAttitude.YawOpposite) < 10 && Math.Abs(gimbalAttitude.Pitch) < 5)
                    {
                        webView.EvaluateJS("continueNextStep();");
                    }
                }
            }
            else if (strMsg == "stopGimbal")
            {
                StopGimbal();
            }
            else if (strMsg == "rotateSpeed") //BRIRERELGimbalSpeedControl
            {
                // Speed and axis are parsed with int.Parse, so malformed text throws before any
                // command is sent.
                int speed = int.Parse(msg.Args["speed"]);
                int axis = int.Parse(msg.Args["axis"]);

                if (mControl.IsConnect())
                {
                    mControl.SendGimbalSpeedPose(speed, axis);
                }
            }
            else if (strMsg == "rotateAngle") //BRIRERELGimbalCtrlAngleAction
            {
                float duration = float.Parse(msg.Args["duration"]);
                int rotation = int.Parse(msg.Args["rotation"]);
                int axis = int.Parse(msg.Args["axis"]);
                // Only the pitch axis of a relative move is clamped, to between -60 and 60; for
                // example, 75 becomes 60.
                if (axis == (int)BRIRERELGimbalAxis.Pitch && rotation < -60)
                {
                    rotation = -60;
                }else if (axis == (int)BRIRERELGimbalAxis.Pitch && rotation > 60){
                     rotation = 60;
                }

                if (mControl.IsConnect())
                {
                    mControl.SendGimbalAnglePose(rotation, axis, duration);
                }
            }
            else if (strMsg == "absoluteAngle") // BRIRERELGimbalCtrlAngleAbsoluteAction
            {
                float duration = float.Parse(msg.Args["duration"]);
                int rotation = int.Parse(msg.Args["rotation"]);
                int axis = int.Parse(msg.Args["axis"]);
                // Absolute pitch is clamped to between -25 and 35; for example, -40 becomes -25,
                // and other axes pass through unchanged.
                if (axis == (int)BRIRERELGimbalAxis.Pitch && rotation < -25)
                {
                    rotation = -25;
                }else if (axis == (int)BRIRERELGimbalAxis.Pitch && rotation > 35){
                    rotation = 35;
                }

                if (mControl.IsConnect())
                {
                    mControl.SendGimbalAbsoluteAnglePose(rotation, axis, duration);
                }
            }
            


        }

        /// <summary>
        /// The stop command is sent only while connected, which also covers stops raised by the
        /// global stop event.
        /// </summary>
        private void StopGimbal()
        {
            if (mControl.IsConnect())
            {
                mControl.SendStopGimbal();
            }
        }
    }
}

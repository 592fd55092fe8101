/*
 * Draws the virtual robot's path. Messages start or stop drawing on the robot's transform or set
 * the pen color, and Stop ends drawing. All of it is skipped unless the control's exact type is
 * UnRealController; the GetType comparison means a subclass does not match.
 */
using System;
using Base.CONTROL;
using Base.TOOL;
using BRIREREL.Foundations;
using COMMON;
using Module.LAB;
using UnityEngine;

namespace Virtual
{
    public class VisualToolsAbstraction : VirtualMessageAbstraction
    {
        public override void Stop(params object[] args)
        {
            if (this.mControl.GetType() != typeof(UnRealController))
                return;
            VirtualRobot v_robot = ((UnRealController)this.mControl).GetVirtualRobot();
            U3DSingleton<PathDrawer>.Instance.StopDrawPath(v_robot.transform);
        }

        public override void OnReceivedMessage(VirtualWebMessage msg)
        {
            if (this.mControl.GetType() != typeof(UnRealController))
                return;
            VirtualRobot v_robot = ((UnRealController)this.mControl).GetVirtualRobot();
            string strMsg = msg.Path;

            if (strMsg == "startDraw")
            {
                U3DSingleton<PathDrawer>.Instance.StartDrawPath(v_robot.transform);
            }
            else if (strMsg == "stopDraw")
            {
                U3DSingleton<PathDrawer>.Instance.StopDrawPath(v_robot.transform);
            }
            else if (strMsg == "setDrawColor")
            {
                //设置画笔颜色 #f400f3
                string strColor = msg.Args["color"];

                float r = 0f, g = 0f, b = 0f;
                // Each pair in "#RRGGBB" is read as hex and scaled to between 0 and 1; for
                // example, "#ff8000" gives r = 1, g = 128/255 ≈ 0.502 and b = 0. A value without a
                // leading "#" leaves the color black.
                if (strColor.StartsWith("#"))
                {
                    r = (float) (Convert.ToByte("0x" + strColor.Substring(1, 2), 16))/255.0f;
                    g = (float) (Convert.ToByte("0x" + strColor.Substring(3, 2), 16))/255.0f;
                    b = (float) (Convert.ToByte("0x" + strColor.Substring(5, 2), 16))/255.0f;
                    
                    
                }

                U3DSingleton<PathDrawer>.Instance.SetColorRGB(v_robot.transform, r, g, b);
            }

        }

    }
}

/*
 * Keeps a flag showing whether the robot system is connected, updated from the controller's
 * connection key; it subscribes in start and unsubscribes in stop, so the flag changes only while
 * the system runs.
 */
using BRIREREL;
using BRIREREL.Foundations;
using Base.CONTROL;
using COMMON;
using LOGIC;
using Newtonsoft.Json;
using UnityEngine;

namespace Module.GimbalAndChassisCalibrate.System
{ 
    public class SystemGimbalAndChassisCalibrate : ISystem
    {
        private IControl mControl;
        private bool IsConnect = false;
        
        
        public void start() {
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal :
                ConnectMode.Real);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect, this);

        }


        public void stop() {
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect, this);
        }

        public void update() {
        }

       

        private void OnRobotIsConnect(params object[] args)
        {
            // The first argument must be a bool, or the cast throws.
            IsConnect = (bool)args[0];
        }

    }
}

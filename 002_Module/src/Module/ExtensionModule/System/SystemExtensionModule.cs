/*
 * Tracks the robot's hardware status by listening to controller notifications. start picks the
 * simulator or the real controller from GlobeValue.IsSimulator and adds six listeners. stop
 * removes the same six, and because mController is set only in start, stop must come after start.
 * When the power board reports connected, an addressing step is sent to the servo and TOF modules.
 * Lists of online module IDs are replaced on each report. Arm and gripper reports show a success
 * toast when the state changes from disconnected to connected. update does nothing.
 */
using Base.TOOL;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using LOGIC;
using Module.LAB;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Module.ExtensionModule.System
{
    public class SystemExtensionModule : ISystem
    {
        Base.CONTROL.IControl mController;
        List<int> OnLineServoIDs = new List<int>();
        List<int> OnLineTOFIDs = new List<int>();
        List<int> OnLineSensorAdapterIDs = new List<int>();
        bool IsRobotConnect = false;
        bool ArmConnection = false;
        bool GripperConnection = false;
        public void start()
        {
            // The controller is fetched again on every start call, and the listeners are attached
            // to it.
            mController = Base.CONTROL.ControllerFactory.GetControl(GlobeValue.IsSimulator ? Base.CONTROL.ConnectMode.UnReal : Base.CONTROL.ConnectMode.Real);

            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);

            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, OnBRIRERELRobomasterServoOnlineModules, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterTOFOnlineModules, OnBRIRERELRobomasterTOFOnlineModules, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSensorAdapterOnlineModules, OnBRIRERELRobomasterSensorAdapterOnlineModules, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterArmConnection, OnBRIRERELRobomasterArmConnection, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterClawConnection, OnBRIRERELRobomasterClawConnection, this);
        }
        public void stop()
        {
            // Each RemoveListener call passes the same key, handler and owner as its AddListener
            // call in start, so the pairs match.
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);

            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, OnBRIRERELRobomasterServoOnlineModules, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterTOFOnlineModules, OnBRIRERELRobomasterTOFOnlineModules, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSensorAdapterOnlineModules, OnBRIRERELRobomasterSensorAdapterOnlineModules, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterArmConnection, OnBRIRERELRobomasterArmConnection, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterClawConnection, OnBRIRERELRobomasterClawConnection, this);
        }
        public void update()
        {

        }
        void OnRobotConnect(params object[] args)
        {
            // args[0] must be a bool, or the cast throws.
            bool status = (bool)args[0];
            if (status == true)
            {//电源板连接状态
                // One parameter object is shared by both addressing calls, and neither call passes
                // a callback. The step is sent on every connected report, including repeated ones.
                BRIRERELAddressingParamValue param = new BRIRERELAddressingParamValue();
                param.Step = BRIRERELAddressingStep.BRIREREL_ADDRESSING_STEP_TELL_MODULES_ASSIGN;
                mController.SendAddressing(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO, param, null);
                mController.SendAddressing(BRIRERELRobotDeviceType.ROBOT_DEVICE_TOF, param, null);

                Debuger.Log("log_ver1.0", "SystemExtensionModule:模块退出静默状态");
            }
            // The flag is updated after the addressing step is sent, whether the status is true or
            // false.
            IsRobotConnect = status;
        }
        private void OnBRIRERELRobomasterServoOnlineModules(params object[] args)
        {
            List<int> ids = (List<int>)args[0];
            for (int i = 0; i < ids.Count; i++)
            {
                bool result = OnLineServoIDs.Contains(ids[i]);
            }
            // The list from the event is kept by reference, so this field now holds the sender's
            // list rather than a copy.
            OnLineServoIDs = ids;
        }
        private void OnBRIRERELRobomasterTOFOnlineModules(params object[] args)
        {
            List<int> ids = (List<int>)args[0];
            for (int i = 0; i < ids.Count; i++)
            {
                bool result = OnLineTOFIDs.Contains(ids[i]);
            }
            OnLineTOFIDs = ids;
        }
        private void OnBRIRERELRobomasterSensorAdapterOnlineModules(params object[] args)
        {
            List<int> ids = (List<int>)args[0];
            for (int i = 0; i < ids.Count; i++)
            {
                bool result = OnLineSensorAdapterIDs.Contains(ids[i]);
            }
            OnLineSensorAdapterIDs = ids;
        }

        private void OnBRIRERELRobomasterArmConnection(params object[] args)
        {
            bool result = (bool)args[0];
            // A toast appears only on a false-to-true change. Example: the reports true, true,
            // false, true show two toasts. Since the flag starts false, the first true report
            // always shows one.
            if (result && !ArmConnection)
            {
                Toast.MakeMessage(Languages.GetTextByKey("setting_modules_robotic_arm_connected"), ToastSheme.Sucess);
            }
            ArmConnection = result;
        }

        private void OnBRIRERELRobomasterClawConnection(params object[] args)
        {
            bool result = (bool)args[0];
            // The gripper uses the same rule as the arm but keeps its own flag, so the two toasts
            // are independent.
            if (result && !GripperConnection)
            {
                Toast.MakeMessage(Languages.GetTextByKey("setting_modules_gripper_connected"), ToastSheme.Sucess);
            }
            GripperConnection = result;
        }
    }
}

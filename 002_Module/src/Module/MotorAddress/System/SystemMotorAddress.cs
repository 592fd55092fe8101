/*
 * Bridges the robot controller and the app's EventMachine for wheel motor addressing. start
 * subscribes controller keys and app events, and stop removes the same subscriptions. Connection
 * state starts a grace period, after which a working-device list missing any of the four wheel
 * ESCs raises a guidance error, unless the addressing view is open. View requests for start/stop
 * flags, test wheel speeds and chassis control mode are passed on to the controller. Encoding
 * status from the controller is re-sent as AddressProgress. Opening or closing the MT_MotorAddress
 * view toggles both the local and the global addressing flags.
 */
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using System;
using UnityEngine;
using System.Collections.Generic;
using Base.CONTROL;

namespace Module.MotorAddress.System
{
    public class SystemMotorAddress : LOGIC.ISystem
    {
        /// <summary>
        /// Chosen in start as the simulator or real controller. Every handler calls through it, so
        /// start must run before any event is delivered.
        /// </summary>
        private IControl mControl;
        /// <summary>
        /// Created once and reused, so pressing one wheel keeps the speeds already written for the
        /// other wheels. Every test call sends the whole struct.
        /// </summary>
        private BRIRERELChassisWheelSpeedParamValue WheelSpeedParamValue = new BRIRERELChassisWheelSpeedParamValue();
        /// <summary>
        /// Speed written into a wheel's field while its test button is held. A released wheel gets
        /// 0.
        /// </summary>
        private const int TestWheelSpeed = 200;
        bool IsConnect = false;
        /// <summary>
        /// Set only after the grace period, on the first report of a missing wheel. It is reset on
        /// disconnect.
        /// </summary>
        bool HasShowToast = false;
        /// <summary>
        /// app第一次接受到工作设备消息的时间
        /// </summary>
        bool IsFirstReceiveWorkingDevices = true;
        /// <summary>
        /// While true, OnRobomasterSystemWorkingDevices ignores device lists completely.
        /// </summary>
        bool IsMotorAddresing = false;

        /// <summary>
        /// Controller listeners are registered with this as owner. stop must remove exactly these
        /// pairs, or a restarted system would receive each event more than once.
        /// </summary>
        public void start()
        {
            mControl = ControllerFactory.GetControl(COMMON.GlobeValue.IsSimulator ?
            Base.CONTROL.ConnectMode.UnReal : Base.CONTROL.ConnectMode.Real);
            // 获取机器人是否与app成功连接
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect, this);
            // 监听当前系统工作设置
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, OnRobomasterSystemWorkingDevices, this);
            // 监听当前电机编址进度
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodingStatus, OnRobomasterEscEncodingStatus, this);
            // 监听开始停止编址
            EventMachine.Register(MotorAddressEventID.SendAddressFlag, OnSendAddressFlag);
            // 监听轮子测试
            EventMachine.Register(MotorAddressEventID.SendMotorTest, OnSendMotorTest);
            // 监听开始退出轮子编址
            EventMachine.Register(MotorAddressEventID.SendUnderpanControlMode, OnSendUnderpanControlMode);
            // 监听UImanager opendialog
            EventMachine.Register(CommonEventID.Event_UIView_Close, OnUIViewClose);
            EventMachine.Register(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            // Guidance requests tagged with the MotorAddress name open the addressing view through
            // OnStartMotorAddress.
            EventMachine.Register(CommonEventID.Event_Guidance, OnStartMotorAddress);
        }

        public void stop()
        {
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodingStatus, OnRobomasterEscEncodingStatus, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, OnRobomasterSystemWorkingDevices, this);

            EventMachine.Unregister(MotorAddressEventID.SendAddressFlag, OnSendAddressFlag);
            EventMachine.Unregister(MotorAddressEventID.SendMotorTest, OnSendMotorTest);
            EventMachine.Unregister(MotorAddressEventID.SendUnderpanControlMode, OnSendUnderpanControlMode);
            EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnUIViewClose);
            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            EventMachine.Unregister(CommonEventID.Event_Guidance, OnStartMotorAddress);
        }

        public void update()
        {

        }

        /// <summary>
        /// 机器与app是否连接成功
        /// </summary>
        private void OnRobotIsConnect(params object[] args)
        {
            // On disconnect every flag goes back to its initial value, so the next connection
            // starts a fresh grace period with no view and no toast state carried over.
            IsConnect = (bool)args[0];
            // 断开连接
            if (!IsConnect)
            {
                IsMotorAddresing = false;
                IsFirstReceiveWorkingDevices = true;
                HasShowToast = false;
                // Destroying the pending clock keeps a disconnect inside the grace period from
                // later clearing IsFirstReceiveWorkingDevices.
                Singleton<ClockMachine>.Instance.DestroyClock(nameof(SystemMotorAddress));
                // 停下编址动画
                EventMachine.SendEvent(CommonEventID.Event_GuidanceStep, nameof(MotorAddress), (int)GuidanceStep.NONE);
            }
            // 连接成功
            else
            {
                // Until this 5 clock fires, IsFirstReceiveWorkingDevices stays true. Missing
                // wheels still send the error step then, but do not set HasShowToast.
                Singleton<ClockMachine>.Instance.CreateClock(nameof(SystemMotorAddress), 5, () =>
                {
                    IsFirstReceiveWorkingDevices = false;
                });
            }
        }

        /// <summary>
        /// 当前工作设备
        /// </summary>
        private void OnRobomasterSystemWorkingDevices(params object[] args)
        {
            if (!IsConnect)
            {
                return;
            }

            if (IsMotorAddresing)
            {
                return;
            }

            // The payload is cast to a list of device types. For example, a list holding WHEEL0 to
            // WHEEL2 but not WHEEL3 takes the error branch.
            List<BRIRERELRobotDeviceType> datas = (List<BRIRERELRobotDeviceType>)args[0];
            // 非编址状态进行判断
            if (!datas.Contains(BRIRERELRobotDeviceType.ESC_WHEEL0) || !datas.Contains(BRIRERELRobotDeviceType.ESC_WHEEL1)
                || !datas.Contains(BRIRERELRobotDeviceType.ESC_WHEEL2) || !datas.Contains(BRIRERELRobotDeviceType.ESC_WHEEL3))
            {
                // Sent on every missing-wheel report, during the grace period too.
                EventMachine.SendEvent(CommonEventID.Event_GuidanceStep, nameof(MotorAddress), (int)GuidanceStep.ERROR);
                // After the grace period, only the first missing-wheel report per connection sets
                // the flag.
                if (!IsFirstReceiveWorkingDevices && !HasShowToast)
                {
                    HasShowToast = true;
                }
            }
        }

        /// <summary>
        /// UImanager界面打开
        /// </summary>
        void OnUIViewOpen(params object[] args)
        {
            // Only the motor address module switches this system into addressing mode. Other
            // modules opening are ignored.
            if ((COMMON.ModuleType)args[0] == COMMON.ModuleType.MT_MotorAddress)
            {
                IsMotorAddresing = true;
                // Removing before adding leaves this handler attached exactly as at start, even
                // when the view opens repeatedly.
                mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodingStatus, OnRobomasterEscEncodingStatus, this);
                mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodingStatus, OnRobomasterEscEncodingStatus, this);
                // Global copy of IsMotorAddresing for code outside this system.
                GlobeValue.IsMotorAddressing = true;
            }
        }

        /// <summary>
        /// UImanager关闭界面
        /// </summary>
        private void OnUIViewClose(params object[] args)
        {
            if ((COMMON.ModuleType)args[0] == COMMON.ModuleType.MT_MotorAddress)
            {
                IsMotorAddresing = false;
                // 切换成底盘飞控模式
                mControl.SendUnderpanControlMode(ControlMode.FPV);
                GlobeValue.IsMotorAddressing = false;
                EventMachine.SendEvent(CommonEventID.Event_GuidanceStep, nameof(MotorAddress), (int)GuidanceStep.NONE);
            }
        }

        /// <summary>
        /// 开始轮子编址
        /// </summary>
        private void OnStartMotorAddress(params object[] args)
        {
            // Event_Guidance is shared by several modules, so a request is acted on only when its
            // first argument is the MotorAddress name. The open event sent here is the same one
            // OnUIViewOpen handles.
            if ((string)args[0] != nameof(MotorAddress))
                return;
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_MotorAddress);
        }

        /// <summary>
        /// 开始停止编址
        /// </summary>
        private void OnSendAddressFlag(params object[] args)
        {
            // The view sends true when its step becomes 1, and false at step 5 and on destroy.
            bool flag = (bool)args[0];
            if (flag)
            {
                mControl.SendEscEncodingFlag((int)BRIRERELEscEncodingFlagType.Start);
            }
            else
            {
                mControl.SendEscEncodingFlag((int)BRIRERELEscEncodingFlagType.Stop);
            }
        }

        /// <summary>
        /// 切换轮子编号控制模式
        /// </summary>
        private void OnSendUnderpanControlMode(params object[] args)
        {
            // The view sends the mode as an int, so it is unboxed as int before the enum cast.
            ControlMode controlMode = (ControlMode)(int)args[0];
            mControl.SendUnderpanControlMode(controlMode, () => 
            {
                //清空wheelspeed数据，防止底盘掉速异常
                mControl.SendMainControllerWheelSpeed(new BRIRERELChassisWheelSpeedParamValue());
            });

            // 底盘轮子编址阶段
            EventMachine.SendEvent(CommonEventID.Event_GuidanceStep, nameof(MotorAddress), (int)GuidanceStep.STEP2);
        }

        /// <summary>
        /// 测试轮子
        /// </summary>
        private void OnSendMotorTest(params object[] args)
        {
            int id = (int)args[0];
            bool isPress = (bool)args[1];
            // IDs 1 to 4 map to right front, left front, left rear and right rear. For example,
            // (2, true) sets left front to 200 and sends all four speeds. Any other id changes
            // nothing but still resends the current speeds.
            switch (id)
            {
                case 1:
                    WheelSpeedParamValue.wheelSpeedRightFront = isPress ? TestWheelSpeed : 0;

                    break;
                case 2:
                    WheelSpeedParamValue.wheelSpeedLeftFront = isPress ? TestWheelSpeed : 0;
                    break;
                case 3:
                    WheelSpeedParamValue.wheelSpeedLeftRear = isPress ? TestWheelSpeed : 0;
                    break;
                case 4:
                    WheelSpeedParamValue.wheelSpeedRightRear = isPress ? TestWheelSpeed : 0;
                    break;
            }
            
            Debuger.Log("log_ver1.0", "MotorAddress----->");
            mControl.SendMainControllerWheelSpeed(WheelSpeedParamValue);
        }

        /// <summary>
        /// 获取当前轮子编址状态
        /// </summary>
        void OnRobomasterEscEncodingStatus(params object[] args)
        {
           
            // The view reads its args[0] as BRIRERELEscEncodingStatusParamValue.
            EventMachine.SendEvent(MotorAddressEventID.AddressProgress, args);
        }
    }
}

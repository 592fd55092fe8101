/*
 * Turns controller reports about the gamepad, its mouse and keyboard, battery levels and system
 * errors into status popups, and forwards gamepad button presses as common UI events. start
 * subscribes to the controller keys and two UI events, and stop removes them, so start must run
 * first. Only one popup shows at a time: mIsOpenGamePadStatusView is set when the popup's open
 * event is seen and cleared 0.2 s after its close-finished event. Statuses that arrive meanwhile,
 * or in the first 4 s before mAppInit is set, wait in a single next-status slot or, for gamepad
 * low battery, a FIFO queue that the clock and close handlers drain.
 */
using System;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using Base.CONTROL;
using LOGIC;
using Newtonsoft.Json;
using BRIREREL.Foundations.Datastructure;
using UnityEngine;
using static BRIREREL.Foundations.BaseEventMachine;
using System.Collections.Generic;

namespace Module.GamePadStatus.System
{
    public class SystemGamePadStatus : ISystem
    {
        protected IControl mController;
        /// <summary>
        /// True from the moment the popup's open event is observed until 0.2 s after its close has
        /// finished; while it is true, new statuses are deferred.
        /// </summary>
        private bool mIsOpenGamePadStatusView;
        /// <summary>
        /// Becomes true 4 s after start; statuses reported before then are only stored.
        /// </summary>
        private bool mAppInit;
        /// <summary>
        /// mCurrentStatus is the status last shown; mNextStatus holds one deferred status, None
        /// when empty, and a later deferred status overwrites an earlier one.
        /// </summary>
        private GamePadStatusType mCurrentStatus;
        private GamePadStatusType mNextStatus;
        
        /// <summary>
        /// Last known connection states; the handlers open a popup only when a new value differs
        /// from these, so repeated identical reports do nothing.
        /// </summary>
        private bool mGamePadConnect;
        private bool mGamePadMouseConnect;
        private bool mGamePadKeyboardConnect;
        /// <summary>
        /// Each device battery tip shows once per robot connection; OnDeviceConnection clears both
        /// flags on disconnect.
        /// </summary>
        private bool mDeviceLowBatteryTips;
        private bool mDeviceLowestBatteryTips;
        /// <summary>
        /// FIFO of deferred gamepad low-battery popups; unlike mNextStatus it keeps every entry,
        /// duplicates included.
        /// </summary>
        private List<GamePadStatusType> mLowBatteryStatusList = new List<GamePadStatusType>();
        
        
        public void start()
        {
            // The simulator flag selects which controller supplies the keys.
            ConnectMode connectMode = GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real;
            mController = ControllerFactory.GetControl(connectMode);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, OnGamePadConnect, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadHasMouse, OnGamePadMouseConnect, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadHasKeyboard, OnGamePadKeyboardConnect, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryWarning, OnGamePadBatteryWarning, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadNoCalibrate, OnGamePadNoCalibrate, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadNotAtMiddle, OnGamePadNotAtMiddle, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryPercent, OnGamePadBatteryPercent, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, OnDeviceLowBatteryWarning, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnDeviceConnection, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, OnRobomasterSystemExceptions, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadMouseRightButton, OnGamePadMouseRightButton, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadMouseLeftButton, OnGamePadMouseLeftButton, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadC1, OnGamePadC1, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadC2, OnGamePadC2, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadFire, OnGamePadFire, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadFn, OnGamePadFn, this);
            EventMachine.Register(CommonEventID.Event_UIView_Open, OnOpenGamePadStatusView);
            EventMachine.Register(GamePadEventID.Event_CloseAnimFinish,OnGamePadStatusViewFinish);
            // After 4 s the app counts as initialised and at most one deferred popup is shown, the
            // next-status slot taking priority over the low-battery queue; remaining items wait
            // until that popup closes.
            Singleton<ClockMachine>.Instance.CreateClock(4f, () =>
            {
                mAppInit = true;
                if (mNextStatus != GamePadStatusType.None)
                {
                    OpenGamePadStatusView(mNextStatus);
                    mNextStatus = GamePadStatusType.None;
                }
                else if (mLowBatteryStatusList.Count > 0)
                {
                    GamePadStatusType status = mLowBatteryStatusList[0];
                    mLowBatteryStatusList.RemoveAt(0);
                    OpenGamePadStatusView(status);
                }
            });
        }


        public void update() { }

        public void stop()
        {
            // Only the low-battery queue is cleared; mNextStatus and the connection and tip flags
            // keep their values.
            mLowBatteryStatusList.Clear();
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadConnection,OnGamePadConnect,this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadHasMouse,OnGamePadMouseConnect,this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadHasKeyboard,OnGamePadKeyboardConnect,this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryWarning,OnGamePadBatteryWarning,this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadNoCalibrate,OnGamePadNoCalibrate,this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadNotAtMiddle,OnGamePadNotAtMiddle,this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryPercent,OnGamePadBatteryPercent,this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent,OnDeviceLowBatteryWarning,this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection,OnDeviceConnection,this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemExceptions,OnRobomasterSystemExceptions,this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadMouseRightButton,OnGamePadMouseRightButton,this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadMouseLeftButton,OnGamePadMouseLeftButton,this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadC1,OnGamePadC1,this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadC2,OnGamePadC2,this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadFire,OnGamePadFire,this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadFn,OnGamePadFn,this);
            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnOpenGamePadStatusView);
            EventMachine.Unregister(GamePadEventID.Event_CloseAnimFinish,OnGamePadStatusViewFinish);
        }

        /// <summary>
        /// Runs when the view reports it has gone. After 0.2 s it clears the open flag and shows at
        /// most one deferred status, the slot first unless it repeats the status just shown.
        /// Example: Connected is showing, then Disconnected and Connected arrive; the slot ends as
        /// Connected, equal to mCurrentStatus, so it is dropped and the low-battery queue is tried
        /// instead.
        /// </summary>
        private void OnGamePadStatusViewFinish(params object[] args)
        {
            Debuger.Log("log_ver1.0","OnGamePadStatusViewFinish");
            Singleton<ClockMachine>.Instance.CreateClock(0.2f, () =>
            {
                mIsOpenGamePadStatusView = false;
                if (mNextStatus != GamePadStatusType.None)
                {
                    if (mNextStatus == mCurrentStatus)
                    {
                        mNextStatus = GamePadStatusType.None;
                        if (mLowBatteryStatusList.Count > 0)
                        {
                            GamePadStatusType status = mLowBatteryStatusList[0];
                            mLowBatteryStatusList.RemoveAt(0);
                            OpenGamePadStatusView(status);
                        }
                    }
                    else
                    {
                        OpenGamePadStatusView(mNextStatus);
                        mNextStatus = GamePadStatusType.None;
                    }
                }
                else
                {
                    if (mLowBatteryStatusList.Count > 0)
                    {
                        GamePadStatusType status = mLowBatteryStatusList[0];
                        mLowBatteryStatusList.RemoveAt(0);
                        OpenGamePadStatusView(status);
                    }
                }
            });
        }

        private void OnGamePadConnect(params object[] args)
        {
            Debuger.Log("log_ver1.0","OnGamePadConnect:" + args[0]);
            // While the gamepad firmware upgrade runs, connection reports are ignored and
            // mGamePadConnect is not updated, so the first report after the upgrade is compared
            // with the state from before it.
            if (Singleton<BRIRERELServiceManager>.Instance.FirmwareUpgrade.mGamePadIsUpgrading)
            {
                return;
            }
            bool gamePadConnect = (bool) args[0];
            if (mGamePadConnect != gamePadConnect)
            {
                mGamePadConnect = gamePadConnect;
                if (gamePadConnect)
                {
                    OpenGamePadStatusView(GamePadStatusType.GamePadConnected);
                }
                else
                {
                    OpenGamePadStatusView(GamePadStatusType.GamePadDisConnected);
                }
            }
        }
        private void OnGamePadMouseConnect(params object[] args)
        {
            Debuger.Log("log_ver1.0","OnGamePadMouseConnect:" + args[0]);
            bool gamePadMouseConnect = (bool) args[0];
            if (mGamePadMouseConnect != gamePadMouseConnect)
            {
                mGamePadMouseConnect = gamePadMouseConnect;
                if (gamePadMouseConnect)
                {
                    OpenGamePadStatusView(GamePadStatusType.GamePadMouseConnected);
                }
                else
                {
                    OpenGamePadStatusView(GamePadStatusType.GamePadMouseDisConnected);
                }
            }
        }

        private void OnGamePadKeyboardConnect(params object[] args)
        {
            Debuger.Log("log_ver1.0","OnGamePadKeyboardConnect:" + args[0]);
            bool gamePadKeyboardConnect = (bool) args[0];
            if (mGamePadKeyboardConnect != gamePadKeyboardConnect)
            {
                mGamePadKeyboardConnect = gamePadKeyboardConnect;
                if (gamePadKeyboardConnect)
                {
                    OpenGamePadStatusView(GamePadStatusType.GamePadKeybordConnected);
                }
                else
                {
                    OpenGamePadStatusView(GamePadStatusType.GamePadKeybordDisConnected);
                }
            }
        }

        private void OnGamePadBatteryWarning(params object[] args)
        {
            Debuger.Log("log_ver1.0","OnGamePadBatteryWarning:");
            // Every warning asks for a popup with no change check, so repeated warnings while a
            // popup is open pile up in the low-battery queue.
            OpenGamePadStatusView(GamePadStatusType.GamePadLowBattery);
        }

        private void OnDeviceLowBatteryWarning(params object[] args)
        {
            // Shows the device tip once when the reported percentage is below 20: 25 does nothing,
            // 19 shows it and sets the flag, and a later 10 does nothing until a disconnect clears
            // the flag.
            if (!mDeviceLowBatteryTips && (int)args[0] < 20)
            {
                mDeviceLowBatteryTips = true;
                Debuger.Log("log_ver1.0","OnDeviceLowBatteryWarning:");
                OpenGamePadStatusView(GamePadStatusType.DevicesLowBattery);
            }
        }

        private void OnRobomasterSystemExceptions(params object[] args)
        {
            List<int> errors = (List<int>) args[0];
            // Only the presence of this exact code in the error list triggers the lowest-battery
            // tip, which also shows once per connection.
            if (errors.Contains(0x03008201))
            {
                if (!mDeviceLowestBatteryTips)
                {
                    mDeviceLowestBatteryTips = true;
                    Debuger.Log("log_ver1.0","OnDeviceLowestBatteryWarning:");
                    OpenGamePadStatusView(GamePadStatusType.DevicesLowestBattery);
                }
            }
        }

        private void OnDeviceConnection(params object[] args)
        {
            bool connection = (bool) args[0];
            if (!connection)
            {
                mDeviceLowBatteryTips = false;
                mDeviceLowestBatteryTips = false;
            }
        }

        private void OnGamePadNoCalibrate(params object[] args)
        {
            
        }

        private void OnGamePadNotAtMiddle(params object[] args)
        {
            
        }

        private void OnGamePadBatteryPercent(params object[] args)
        {
            
        }
      
        /// <summary>
        /// Each button handler passes its arguments unchanged to the matching common event through
        /// SendGamePadEvent.
        /// </summary>
        private void OnGamePadMouseRightButton(params object[] arg)
        {
            Debuger.Log("log_ver1.0", "OnGamePadMouseRightButton");
            SendGamePadEvent(GamePadButtonType.GamePadMouseRightButton, arg);
        }
        
        private void OnGamePadMouseLeftButton(params object[] arg)
        {
            Debuger.Log("log_ver1.0","OnGamePadMouseLeftButton");
            SendGamePadEvent(GamePadButtonType.GamePadMouseLeftButton, arg);
        }

        private void OnGamePadC1(params object[] arg)
        {
            Debuger.Log("log_ver1.0","OnGamePadC1");
            SendGamePadEvent(GamePadButtonType.GamePadC1, arg);
        }

        private void OnGamePadC2(params object[] arg)
        {
            SendGamePadEvent(GamePadButtonType.GamePadC2, arg);
            Debuger.Log("log_ver1.0","OnGamePadC2");
        }

        private void OnGamePadFire(params object[] arg)
        {
            Debuger.Log("log_ver1.0","OnGamePadFire");
            SendGamePadEvent(GamePadButtonType.GamePadFire, arg);
        }

        private void OnGamePadFn(params object[] arg)
        {
            Debuger.Log("log_ver1.0","OnGamePadFn");
            SendGamePadEvent(GamePadButtonType.GamePadFn, arg);
        }

        private void OnOpenGamePadStatusView(params object[] args)
        {
            // Receives every UI open event, including the one OpenGamePadStatusView sends, and
            // marks the popup open only for the gamepad status module.
            if ((ModuleType) args[0] == ModuleType.MT_GamePadStatus)
            {
                mIsOpenGamePadStatusView = true;
            }
        }

        /// <summary>
        /// Shows the popup now only when none is open and the 4 s start delay has passed, sending
        /// the module open event first and then the status type that ViewGamePadStatus reads.
        /// </summary>
        private void OpenGamePadStatusView(GamePadStatusType pType)
        {
            if (!mIsOpenGamePadStatusView && mAppInit)
            {
                mCurrentStatus = pType;
                EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_GamePadStatus);
                EventMachine.SendEvent(GamePadEventID.Event_UIOpenStatusType, pType);
            }
            else
            {
                // While deferred, gamepad low-battery entries are queued and every other type
                // replaces the single slot, so only the latest survives: a mouse connect followed
                // by a keyboard connect during one popup leaves only the keyboard popup pending.
                if (pType == GamePadStatusType.GamePadLowBattery)
                {
                    mLowBatteryStatusList.Add(pType);
                }
                else
                {
                    mNextStatus = pType;
                }
            }
        }
        /// <summary>
        /// Maps each button type to its common event and passes the original arguments on; any
        /// other value throws ArgumentOutOfRangeException.
        /// </summary>
        private void SendGamePadEvent(GamePadButtonType buttonType, params object[] arg)
        {
            switch (buttonType)
            {
                case GamePadButtonType.GamePadMouseRightButton:
                    EventMachine.SendEvent(CommonEventID.Event_GamePadMouseRightButton, arg);
                    break;
                case GamePadButtonType.GamePadMouseLeftButton:
                    EventMachine.SendEvent(CommonEventID.Event_GamePadMouseLeftButton, arg);
                    break;
                case GamePadButtonType.GamePadC1:
                    EventMachine.SendEvent(CommonEventID.Event_GamePadC1, arg);
                    break;
                case GamePadButtonType.GamePadC2:
                    EventMachine.SendEvent(CommonEventID.Event_GamePadC2, arg);
                    break;
                case GamePadButtonType.GamePadFire:
                    EventMachine.SendEvent(CommonEventID.Event_GamePadFire, arg);
                    break;
                case GamePadButtonType.GamePadFn:
                    EventMachine.SendEvent(CommonEventID.Event_GamePadFn, arg);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(buttonType), buttonType, null);
            }
        }
      
    }
}

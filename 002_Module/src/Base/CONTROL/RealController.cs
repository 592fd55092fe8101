using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BRIREREL.Foundations;
using System;
using BRIREREL;

using Base.Socket;

namespace Base.CONTROL
{
    public class RealController : IControl
    {
        protected static IControl mInstance;

        private bool mIsConnect = false;
        private LinkMode mLinkMode = LinkMode.None;

        private GimbalAttitude mGimbalAttitude = new GimbalAttitude();
        private int mGimbalControlMode = 0;

        private RobotListener mListener;
        private float mFireTime = 0;
        private List<BRIRERELBuffInfoParamValue> mOldBuffs = new List<BRIRERELBuffInfoParamValue>();
        private float mFireClock = 0.12f;

        private bool isUnderpanPositionMove = false;

        private BRIRERELArmControlParamValue armControlParamValue = new BRIRERELArmControlParamValue();

        private string mRunningSkillId = null;
        private bool mIsRunningCustomSkill = false;
        private BRIRERELAppScene mAppScene;

        public static IControl Instance
        {
            get
            {
                return mInstance;
            }
        }

        /// <summary>
        /// This is a singleton. A second instance logs an error and destroys its own component.
        /// </summary>
        private void Awake()
        {
            if (mInstance == null)
            {
                mInstance = this;
            }
            else
            {
                Debuger.Error("RealController: There can only be one instance.");
                Destroy(this);
            }
        }

        private void Start()
        {
            // The fire lock is set on start, so firing stays blocked until something clears it.
            StartCoroutine(GunLockCountdown());
            GunLock = true;
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemGimbalAttitude, this, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    BRIRERELGimbalAttitudeParamValue paramValue = result.Value as BRIRERELGimbalAttitudeParamValue;
                    if (paramValue != null)
                    {
                        mGimbalAttitude.Pitch = paramValue.pitch;
                        mGimbalAttitude.Yaw = paramValue.yaw;
                        mGimbalAttitude.YawOpposite = paramValue.yawOpposite;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemGimbalAttitude,
                            paramValue.pitch, paramValue.yaw, paramValue.roll, paramValue.yawOpposite, paramValue.pitchSpeed, paramValue.yawSpeed, paramValue.rollSpeed);
                    }
                }
            }, true);

            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemConnection, this, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    mIsConnect = result.Value.BoolValue;
                    // On each connect, the app page and scene, the cached function-enable flags,
                    // and FPV control mode are pushed again, because the robot does not keep the
                    // app's settings.
                    if (mIsConnect)
                    {
                        SendCurrState(mAppPage, mAppScene);
                        SendRobomasterSystemFunctionEnableCache();
                        SendUnderpanControlMode(ControlMode.FPV);
                    }
                    else
                    {
                        // On disconnect, the device list is emptied without raising per-device
                        // disconnect events. The next list message compares against an empty list.
                        WorkingDeviceList = new List<BRIRERELRobotDeviceType>();
                    }
                    Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemConnection, mIsConnect);
                    Debuger.Log("log_ver1.0", "RealController----->BRIRERELRobomasterSystemConnection mIsConnect: " + mIsConnect);
                }
            }, true);
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemFirstTapFinished, this, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    bool tempMessage = result.Value.BoolValue;
                    if(tempMessage)
                    {
                        BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemSetChassisLED);
                        BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemGimbalRecenter);
                    }
                    Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemFirstTapFinished, tempMessage);
                }
            }, true);
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELDeviceFireOdd, this, delegate (BRIRERELResult result)
            {
                if (result.Succeeded && result.Value.BoolValue)
                {
                    BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemSetChassisLED);
                    BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemGimbalRecenter);
                }
            }, true);
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemTaskStatus, this, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    BRIRERELTaskStatusParamValue taskStatusParam = result.Value as BRIRERELTaskStatusParamValue;
                    // This log reads taskStatusParam before the null check below, so a null value
                    // throws here.
                    Debuger.Log("log_ver1.0", "BRIRERELRobomasterSystemTaskStatus task: " + taskStatusParam.taskId + " percent: " + taskStatusParam.percent + " status: " + taskStatusParam.status);
                    if (taskStatusParam != null)
                    {
                        // Only a non-zero status for the chassis position task clears the
                        // position-move flag.
                        if (taskStatusParam.status != 0 && taskStatusParam.taskId == BRIRERELTaskType.kUnderpanControlModeTaskId)
                        {
                            isUnderpanPositionMove = false;
                        }
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemTaskStatus, taskStatusParam.taskId, taskStatusParam.percent, taskStatusParam.status);
                    }
                }
            }, true);
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemDeviceConnectionStateList, this,
            delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    BRIRERELListParamValue listParam = result.Value as BRIRERELListParamValue;
                    if (listParam != null)
                    {
                        List<BRIRERELRobotDeviceType> temp = new List<BRIRERELRobotDeviceType>();
                        for (int i = 0; i < listParam.list.Count; i++)
                        {
                            temp.Add((BRIRERELRobotDeviceType)listParam.list[i]);
                        }
                        // For each of these four device types, an event fires only when its
                        // presence changes between the old and new lists.
                        if (temp.Contains(BRIRERELRobotDeviceType.Gimbal) != WorkingDeviceList.Contains(BRIRERELRobotDeviceType.Gimbal))
                        {
                            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotGimbalConnect, temp.Contains(BRIRERELRobotDeviceType.Gimbal));
                        }
                        if (temp.Contains(BRIRERELRobotDeviceType.WaterGun) != WorkingDeviceList.Contains(BRIRERELRobotDeviceType.WaterGun))
                        {
                            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotWaterGunConnect, temp.Contains(BRIRERELRobotDeviceType.WaterGun));
                        }
                        if (temp.Contains(BRIRERELRobotDeviceType.Arm) != WorkingDeviceList.Contains(BRIRERELRobotDeviceType.Arm))
                        {
                            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotArmConnect, temp.Contains(BRIRERELRobotDeviceType.Arm));
                        }
                        if (temp.Contains(BRIRERELRobotDeviceType.Claw) != WorkingDeviceList.Contains(BRIRERELRobotDeviceType.Claw))
                        {
                            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotClawConnect, temp.Contains(BRIRERELRobotDeviceType.Claw));
                        }
                        // The list is replaced only after the comparisons above, since they read
                        // the old contents.
                        WorkingDeviceList = temp;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemDeviceConnectionStateList, WorkingDeviceList);
                        Debuger.Log("log_ver1.0", "working devices num:" + GetWorkingDeviceIDList().Count);
                        for (int i = 0; i < GetWorkingDeviceIDList().Count; i++)
                        {
                            Debuger.Log("log_ver1.0", "devices: " + GetWorkingDeviceIDList()[i]);
                        }
                    }
                }
            }, true);
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemDeviceConnectionStateMessageList, this,
            delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    // Every per-type list and the flat message list are cleared before the new
                    // list is applied, so a message fully replaces the previous state.
                    var tmpList = GetWorkingDeviceState();
                    foreach (var item in tmpList)
                    {
                        if (item.Value.Count != 0)
                        {
                            item.Value.Clear();
                        }
                    }
                    GetWorkingDeviceMessageList().Clear();
                    var listParam = result.Value as BRIRERELListParamValue;
                    if (listParam != null && listParam.list != null)
                    {
                        for (int i = 0; i < listParam.list.Count; i++)
                        {
                            // Bits 16-31 of each entry hold the device type. The indexer throws if
                            // that type is not in the enum-built dictionary.
                            int type = (int)((listParam.list[i] & 0x00000000ffff0000) >> 16);
                            tmpList.ContainsKey((BRIRERELRobotDeviceType)type);
                            tmpList[(BRIRERELRobotDeviceType)type].Add((int)listParam.list[i]);
                        }
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemDeviceConnectionStateMessageList, listParam.list);
                        GetWorkingDeviceMessageList().AddRange(listParam.list);
                    }
                }
            }, true);
        }

        private void OnDestroy()
        {
            BRIRERELServiceManager.Instance.Command.StopListening(this);
        }

        public override bool IsConnect() { return mIsConnect; }

        public override LinkMode GetLinkMode() { return mLinkMode; }

        public override GimbalAttitude GetGimbalAttitude() { return mGimbalAttitude; }

        public override int GimbalControlMode
        {
            get
            {
                return mGimbalControlMode;
            }
            set
            {
                mGimbalControlMode = value;
                // Modes 0 and 2 both send 0, mode 1 sends 1, and other values store the mode but
                // send nothing.
                switch (mGimbalControlMode)
                {
                    case 0:
                        {
                            BRIRERELServiceManager.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELRobomasterSystemGimbalControlMode, (ulong)0);
                            break;
                        }
                    case 1:
                        {
                            BRIRERELServiceManager.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELRobomasterSystemGimbalControlMode, (ulong)1);
                            break;
                        }
                    case 2:
                        {
                            BRIRERELServiceManager.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELRobomasterSystemGimbalControlMode, (ulong)0);
                            break;
                        }
                }
            }
        }

        public override void CreateConnect(string search, string scene)
        {
        }

        public override void SendWifiSSID(string ssid)
        {
            Debuger.Warning("log_ver1.0", "---------->Send Wifi SSID : " + ssid);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkRouterSSID, new BRIRERELStringParamValue(ssid), null);
        }

        public override void SendWifiPassword(string password)
        {
            Debuger.Warning("log_ver1.0", "---------->Send Wifi password");
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkRouterPassword, new BRIRERELStringParamValue(password), null);
        }

        public override void SendWifiReboot()
        {
            Debuger.Warning("log_ver1.0", "---------->Send Wifi Reboot");
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkReboot, null);
        }

        public override void SendRebootDevice()
        {
            Debuger.Warning("log_ver1.0", "---------->Send Reboot Device");
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRoboMasterSystemRebootDevice, null);
        }

        public override void SendCountryCode(string countryCode)
        {
            // A stored switch value of 0 turns off country-code sending. A missing entry counts as
            // on.
            if (BRIRERELPlayerPrefs.GetInt("WiFiCountryCodeSwitch", 1) == 0)
                return;
            if (!string.IsNullOrEmpty(countryCode))
            {
                BRIRERELCountryCodeParamValue countryParam = new BRIRERELCountryCodeParamValue();
                countryParam.countryCode = countryCode;
                // Only Android asks the phone about 5G support. Other platforms report it as
                // supported.
                if (Application.platform == RuntimePlatform.Android)
                {
                    countryParam.isSupport5G = BRIRERELControllerManager.Instance().GetNativeController().GetIsMobileSupport5G();
                }
                else
                {
                    countryParam.isSupport5G = true;
                }
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemCountryCode, countryParam, null);
                Debuger.Log("log_ver1.0", "设置国家码为:" + countryCode);
            }
        }

        public override void AddListener(BRIRERELKeys key, OnEvent callback, object listener)
        {
            // The callback is registered locally for every key, but only the keys listed below
            // also subscribe on the robot. Other keys receive nothing.
            Listener.Add(key, callback);
            // A null listener falls back to this controller. RemoveListener uses the same default,
            // so unsubscribing reaches the same owner.
            if (listener == null)
                listener = this;
            if (key == BRIRERELKeys.BRIRERELRobomasterSystemDeviceName)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemDeviceName, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemDeviceName, result.Value.StringValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraIsRecording)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCameraIsRecording, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCameraIsRecording, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemFirmwareVersion)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemFirmwareVersion, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemFirmwareVersion, result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemConnectionStrength)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemConnectionStrength, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemConnectionStrength, result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkMode)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkMode, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        mLinkMode = (LinkMode)result.Value.IntValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkMode, mLinkMode);
                        Debuger.Log("log_ver1.0", "RealController----->BRIRERELWiFiLinkMode mLinkMode: " + mLinkMode);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkCurrentChannelNumber)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkCurrentChannelNumber, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkCurrentChannelNumber, result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobotID)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemRobotID, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemRobotID, result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemTakeVideoStopReason)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemTakeVideoStopReason, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemTakeVideoStopReason, result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemDomainLUTVersion)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemDomainLUTVersion, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemDomainLUTVersion, result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemDomainVersion)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemDomainVersion, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemDomainVersion, result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkRouterSSID)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkRouterSSID, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELStringParamValue stringParam = result.Value as BRIRERELStringParamValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkRouterSSID, stringParam.value);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkRouterPassword)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkRouterPassword, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELStringParamValue stringParam = result.Value as BRIRERELStringParamValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkRouterPassword, stringParam.value);
                    }
                }, true);
            }else if(key == BRIRERELKeys.BRIRERELRobomasterSystemVisionDetectionEnable)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemVisionDetectionEnable, listener,
                    delegate (BRIRERELResult result)
                    {
                    if (result.Succeeded)
                    {
                        BRIRERELDetectionEnableParamValue paramValue = result.Value as BRIRERELDetectionEnableParamValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemVisionDetectionEnable, paramValue.type);
                        Debuger.Log("log_ver1.0", "RealController:-----> 当前的视觉功能为：" +paramValue.type);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemVisionRedTargetNotify)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemVisionRedTargetNotify, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            BRIRERELVisionRunningStatusParamValue paramValue = result.Value as BRIRERELVisionRunningStatusParamValue;
                            if (paramValue != null)
                            {
                                Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemVisionRedTargetNotify, paramValue.Rects);
                            }
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemVisionBlueTargetNotify)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemVisionBlueTargetNotify, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            BRIRERELVisionRunningStatusParamValue paramValue = result.Value as BRIRERELVisionRunningStatusParamValue;
                            if (paramValue != null)
                            {
                                Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemVisionBlueTargetNotify, paramValue.Rects);
                            }
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemVisionDetectionNotify)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemVisionDetectionNotify, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            BRIRERELVisionRunningStatusParamValue paramValue = result.Value as BRIRERELVisionRunningStatusParamValue;
                            if (paramValue != null)
                            {
                                Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemVisionDetectionNotify, paramValue.Rects, paramValue.Status,paramValue.ExceptionCode);
                            }
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemVisionAllyNotify)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemVisionAllyNotify, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            BRIRERELVisionRunningStatusParamValue paramValue = result.Value as BRIRERELVisionRunningStatusParamValue;
                            if (paramValue != null)
                            {
                                Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemVisionAllyNotify, paramValue.Rects, paramValue.Status, paramValue.ExceptionCode);
                            }
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemVisionEnemyNotify)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemVisionEnemyNotify, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            BRIRERELVisionRunningStatusParamValue paramValue = result.Value as BRIRERELVisionRunningStatusParamValue;
                            if (paramValue != null)
                            {
                                Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemVisionEnemyNotify, paramValue.Rects);
                            }
                        }
                    }, false);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemUserConfirm)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemUserConfirm, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemUserConfirm, result.Value.BoolValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemUserCancel)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemUserCancel, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemUserCancel, result.Value.BoolValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmorEnterResetIDMode)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemArmorEnterResetIDMode, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemArmorEnterResetIDMode, result.Value.BoolValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmorCancelResetIDMode)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemArmorCancelResetIDMode, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemArmorCancelResetIDMode, result.Value.BoolValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDStart)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDStart, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDStart, result.Value.BoolValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDFailed)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDFailed, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDFailed, result.Value.BoolValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDComplete)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDComplete, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDComplete, result.Value.LongValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterClawConnection)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterClawConnection, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterClawConnection, result.Value.BoolValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterClawConnection " + result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterArmConnection)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterArmConnection, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterArmConnection, result.Value.BoolValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterArmConnection " + result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterTOFConnection)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterTOFConnection, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterTOFConnection, result.Value.BoolValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterTOFConnection " + result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterServoConnection)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterServoConnection, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterServoConnection, result.Value.BoolValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterServoConnection " + result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterSensorAdapterConnection)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterSensorAdapterConnection, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterSensorAdapterConnection, result.Value.BoolValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterSensorAdapterConnection " + result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterTOFOnlineModules)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterTOFOnlineModules, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELListParamValue temp = (BRIRERELListParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterTOFOnlineModules, temp.list);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterTOFOnlineModules " + temp.list.Count);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterServoOnlineModules)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterServoOnlineModules, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELListParamValue temp = (BRIRERELListParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterServoOnlineModules, temp.list);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterServoOnlineModules " + temp.list.Count);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterSensorAdapterOnlineModules)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterSensorAdapterOnlineModules, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELListParamValue temp = (BRIRERELListParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterSensorAdapterOnlineModules, temp.list);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterSensorAdapterOnlineModules " + temp.list.Count);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterTOFDistance)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterTOFDistance, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        DJITOFDistanceParamValue temp = (DJITOFDistanceParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterTOFDistance, temp.DistanceDatas);
                    }
                }, true);
            }
            else if(key == BRIRERELKeys.BRIRERELRobomasterSystemArmReachLimit)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemArmReachLimit, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELVector2DIntParamValue temp = (BRIRERELVector2DIntParamValue)result.Value;
                        Vector2 tv2 = new Vector2(temp.X, temp.Y);
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemArmReachLimit, tv2);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmReachLimitX)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemArmReachLimitX, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemArmReachLimitX, result.Value.BoolValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterArmReachLimitX " + result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmReachLimitY)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemArmReachLimitY, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemArmReachLimitY, result.Value.BoolValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterArmReachLimitY " + result.Value.BoolValue);
                    }
                }, true);
            }
            else if(key == BRIRERELKeys.BRIRERELRobomasterSystemArmControlMode)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemArmControlMode, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELArmControlMode tMode = (BRIRERELArmControlMode)(int)result.Value.LongValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemArmControlMode, tMode);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterArmControlMode " + tMode);
                    }
                }, true);
            }
            else if(key == BRIRERELKeys.BRIRERELRobomasterSystemArmPositionSubscribe)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemArmPositionSubscribe, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemArmPositionSubscribe, result.Value.LongValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterArmPositionSubscribe " + result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemServoInfoSubscribe)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemServoInfoSubscribe, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELServoInfoSubscribeParamValue temp = (BRIRERELServoInfoSubscribeParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemServoInfoSubscribe, temp.Datas);
                    }
                }, true);
            }
            else if(key == BRIRERELKeys.BRIRERELRobomasterSystemSensorAdapterDataSubscribe)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemSensorAdapterDataSubscribe, listener, 
                delegate (BRIRERELResult result) 
                {
                    if (result.Succeeded)
                    {
                        BRIRERELSensorAdapterDataSubscribeParamValue temp = (BRIRERELSensorAdapterDataSubscribeParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemSensorAdapterDataSubscribe, temp.SensorAdapterData);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmServoID)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemArmServoID, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELArmServoIDParamValue temp = (BRIRERELArmServoIDParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemArmServoID, temp);
                        Debuger.Log("log_ver1.0", "BRIRERELMainControllerArmServoID:  MainServoID:" + temp.MainServoID+",ViceServoID:" + temp.ViceServoID);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraVideoFormat)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCameraVideoFormat, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCameraVideoFormat, (BRIRERELCameraVideoFormat)result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraAntiFlickeringType)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCameraAntiFlickeringType, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCameraAntiFlickeringType, (BRIRERELCameraAntiFlickerType)result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemBitRate)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemBitRate, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemBitRate, result.Value.IntValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraTakePhotoSelfTimer)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCameraTakePhotoSelfTimer, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        bool b = result.Value.BoolValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCameraTakePhotoSelfTimer, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraAntiFlickeringSelfTimer)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCameraAntiFlickeringSelfTimer, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        bool b = result.Value.BoolValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCameraAntiFlickeringSelfTimer, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraVideoSelfTimer)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCameraVideoSelfTimer, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        bool b = result.Value.BoolValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCameraVideoSelfTimer, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraCurrentShutterSpeed)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCameraCurrentShutterSpeed, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        long b = result.Value.LongValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCameraCurrentShutterSpeed, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraCurrentAperture)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCameraCurrentAperture, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        long b = result.Value.LongValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCameraCurrentAperture, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSDCardIsInserted)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemSDCardIsInserted, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        bool b = result.Value.BoolValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemSDCardIsInserted, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSDCardLeftCapacity)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemSDCardLeftCapacity, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        bool b = result.Value.BoolValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemSDCardLeftCapacity, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSafeMode)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemSafeMode, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemSafeMode, (BRIRERELSystemSafeMode)result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmorUnderAttack)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemArmorUnderAttack, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELArmorUnderAttackParamValue armorParam = result.Value as BRIRERELArmorUnderAttackParamValue;
                        if (armorParam != null)
                        {
                            Debuger.Warning("log_ver1.0", "BRIRERELArmorUnderAttackParamValue index: " + armorParam.index + "\tPlayer: " + armorParam.playerID);
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemArmorUnderAttack, armorParam.index, (int)armorParam.damage, armorParam.playerID, armorParam.attackType);
                        }
                    }
                }, false);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRemainSkyStarBullet)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemRemainSkyStarBullet, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemRemainSkyStarBullet, result.Value.IntValue);
                    }
                }, false);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemLaserPosition)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemLaserPosition, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLaserPositionParamValue laserParam = result.Value as BRIRERELLaserPositionParamValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemLaserPosition, new UnityEngine.Vector2(laserParam.X, laserParam.Y));
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemDigitalZoom)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemDigitalZoom, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemDigitalZoom, result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraAudioTimer)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCameraAudioTimer, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCameraAudioTimer, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemAbilitiesAttackNotify)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemAbilitiesAttackNotify, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELAbilitiesAttackParamValue attackParam = result.Value as BRIRERELAbilitiesAttackParamValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemAbilitiesAttackNotify, attackParam.playerID, attackParam.skillID, attackParam.deviceID);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemScratchState)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELScratchStateParamValue paramValue = result.Value as BRIRERELScratchStateParamValue;
                        if (paramValue != null)
                        {
                            // A running state stores the skill key and the idle state clears it.
                            // Other states keep the last key, and only kCustomSkillRunning sets
                            // the custom flag.
                            if (paramValue.state == BRIRERELScratchState.kRunning)
                            {
                                mRunningSkillId = paramValue.key;
                            }
                            else if (paramValue.state == BRIRERELScratchState.kIdle)
                            {
                                mRunningSkillId = null;
                            }
                            mIsRunningCustomSkill = paramValue.state == BRIRERELScratchState.kCustomSkillRunning;
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, paramValue.state, paramValue.key, paramValue.blockId, paramValue.variables, paramValue.lists, paramValue.blockExecuteState);
                        }
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCustomUIAttributeInfo)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCustomUIAttributeInfo, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELCustomUIAttributeInfoParamValue paramValue = result.Value as BRIRERELCustomUIAttributeInfoParamValue;
                        if (paramValue != null)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCustomUIAttributeInfo, paramValue);
                        }
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemScratchErrorInfo)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemScratchErrorInfo, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELScratchErrorInfoParamValue paramValue = result.Value as BRIRERELScratchErrorInfoParamValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemScratchErrorInfo, paramValue.key, paramValue.errorLine, paramValue.errorMsg);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemScratchExecuteState)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemScratchExecuteState, listener, delegate (BRIRERELResult result)
                {
                    Debuger.Log("log_ver1.0", "did receive scratch log");
                    if (result.Succeeded)
                    {
                        BRIRERELScratchExecuteStateParamValue paramValue = result.Value as BRIRERELScratchExecuteStateParamValue;
                        if (paramValue != null)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemScratchExecuteState, paramValue);
                        }
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSpeedInfo)
            {
                // These two are owned by this controller, whatever listener the caller passes.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemSpeedInfo, (object)this, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        RMRobomasterChassisSpeedParamValue paramValue = result.Value as RMRobomasterChassisSpeedParamValue;
                        if (paramValue != null)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemSpeedInfo, paramValue.xSpeed, paramValue.ySpeed, paramValue.zSpeed);
                        }
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisMode)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemChassisMode, (object)this, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELChassisModeParamValue paramValue = result.Value as BRIRERELChassisModeParamValue;
                        if (paramValue != null)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemChassisMode, paramValue);
                        }
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemMainControllerESCEncodingStatus)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemMainControllerESCEncodingStatus, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELEscEncodingStatusParamValue paramValue = result.Value as BRIRERELEscEncodingStatusParamValue;
                        if (paramValue != null)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemMainControllerESCEncodingStatus, paramValue);
                        }
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Debuger.Warning("log_ver1.0", "BRIRERELRobomasterSystemCurrentHP" + result.Value.FloatValue);
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, result.Value.FloatValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemMaxHP)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemMaxHP, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemMaxHP, result.Value.FloatValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCurrentCoolDownOfFrictionWheel)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCurrentCoolDownOfFrictionWheel, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCurrentCoolDownOfFrictionWheel, result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemMaxCoolDownOfFrictionWheel)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemMaxCoolDownOfFrictionWheel, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemMaxCoolDownOfFrictionWheel, result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobotBulletNumber)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemRobotBulletNumber, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        int b = result.Value.IntValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemRobotBulletNumber, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobotColor)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemRobotColor, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELGameColorConfigParamValue color = (BRIRERELGameColorConfigParamValue)result.Value;
                        // The 0..255 channels become Unity 0..1 colour values. SendRobotColor
                        // reverses this with truncation, so 0.5 sends 127.
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemRobotColor, new UnityEngine.Color(color.R / 255.0f, color.G / 255.0f, color.B / 255.0f));
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemPlayerID)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemPlayerID, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemPlayerID, result.Value);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemPhotoMode)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemPhotoMode, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemPhotoMode, (BRIRERELCameraMode)(int)result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemBuffs)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemBuffs, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELGameBuffsParamValue paramValue = result.Value as BRIRERELGameBuffsParamValue;
                        if (paramValue == null)
                            return;
                        List<BRIRERELBuffInfoParamValue> currBuffs = paramValue.Buffs;
                        // The first pass reports buffs that have gone, and the second reports
                        // buffs that are new. A buff matches on its id, source skill and source
                        // player, and id 0 entries are ignored on both sides.
                        for (int i = 0; i < mOldBuffs.Count; i++)
                        {
                            BRIRERELBuffInfoParamValue oldBuff = mOldBuffs[i];
                            bool isInCurrBuffs = false;
                            if (oldBuff.buffID == 0)
                                continue;
                            for (int j = 0; j < currBuffs.Count; j++)
                            {
                                BRIRERELBuffInfoParamValue currBuff = currBuffs[j];
                                if (currBuff.buffID == 0)
                                    continue;

                                if (oldBuff.buffID == currBuff.buffID && oldBuff.fromSkill == currBuff.fromSkill && oldBuff.fromPlayer == currBuff.fromPlayer)
                                {
                                    isInCurrBuffs = true;
                                    break;
                                }
                            }
                            if (!isInCurrBuffs)
                            {
                                Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemBuffs, (int)oldBuff.fromPlayer, (int)oldBuff.buffID, (int)oldBuff.fromSkill, false);
                                Debuger.Log("log_ver1.0", "BRIRERELRobomasterSystemBuffs----->Remove Buff[" + oldBuff.buffID + "]\tfromPlayer[" + oldBuff.fromPlayer + "]\tfromSkill[" + oldBuff.fromSkill);
                            }
                        }
                        for (int i = 0; i < currBuffs.Count; i++)
                        {
                            BRIRERELBuffInfoParamValue currBuff = currBuffs[i];
                            Debuger.Log("log_ver1.0", "currBuff:[" + i + "]" + currBuffs[i]);
                            bool isInOldBuffs = false;
                            if (currBuff.buffID == 0)
                                continue;
                            for (int j = 0; j < mOldBuffs.Count; j++)
                            {
                                BRIRERELBuffInfoParamValue oldBuff = mOldBuffs[j];
                                if (oldBuff.buffID == 0)
                                    continue;

                                if (oldBuff.buffID == currBuff.buffID && oldBuff.fromSkill == currBuff.fromSkill && oldBuff.fromPlayer == currBuff.fromPlayer)
                                {
                                    isInOldBuffs = true;
                                    break;
                                }
                            }
                            if (!isInOldBuffs)
                            {
                                Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemBuffs, (int)currBuff.fromPlayer, (int)currBuff.buffID, (int)currBuff.fromSkill, true);
                                Debuger.Log("log_ver1.0", "BRIRERELRobomasterSystemBuffs----->Add Buff[" + currBuff.buffID + "]\tfromPlayer[" + currBuff.fromPlayer + "]\tfromSkill[" + currBuff.fromSkill);
                            }
                        }
                        // The new list is kept by reference as the next baseline.
                        mOldBuffs = currBuffs;
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemGameExecuting)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemGameExecuting, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemGameExecuting, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisInverted)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemChassisInverted, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemChassisInverted, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisForward)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemChassisForward, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemChassisForward, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisTwisting)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemChassisTwisting, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemChassisTwisting, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisBackward)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemChassisBackward, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemChassisBackward, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisLeftward)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemChassisLeftward, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemChassisLeftward, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisRightward)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemChassisRightward, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemChassisRightward, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemBulletRemaining)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemBulletRemaining, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemBulletRemaining, (int)result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSkillStatus)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemSkillStatus, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELSkillStatusParamValue paramValue = (BRIRERELSkillStatusParamValue)result.Value;
                        foreach (BRIRERELSkillInfo i in paramValue.skillStatus)
                        {
                            // skillCD is scaled by 0.001 when sent, so 2500 becomes 2.5.
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemSkillStatus, i.skillID, (float)i.skillCD * 0.001f);
                        }
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELSightBeadPositionParamValue paramValue = (BRIRERELSightBeadPositionParamValue)result.Value;
                        // This is the reverse of the SendSightRect mapping: 0..10000 from the
                        // robot becomes -1..1, so 5000 gives 0.
                        Vector2 rectOut = new Vector2(paramValue.zoomOutSightBeadPositionX * 1.0E-4f, paramValue.zoomOutSightBeadPositionY * 1.0E-4f) * 2 - Vector2.one;
                        Vector2 rectIn = new Vector2(paramValue.zoomInSightBeadPositionX * 1.0E-4f, paramValue.zoomInSightBeadPositionY * 1.0E-4f) * 2 - Vector2.one;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition, rectOut, rectIn);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemDeviceLanguage)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemDeviceLanguage, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemDeviceLanguage, result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemDeviceVolume)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemDeviceVolume, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemDeviceVolume, result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisSpeedLevel)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemChassisSpeedLevel, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemChassisSpeedLevel, result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemReturnEnabled)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemReturnEnabled, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemReturnEnabled, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemScratchOutputInfo)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemScratchOutputInfo, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELScratchOutputInfoParamValue paramValue = (BRIRERELScratchOutputInfoParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemScratchOutputInfo, paramValue.infoType, paramValue.infoLevel, paramValue.infoContent);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemMobileAcceleratorInfoPushEnabled)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemMobileAcceleratorInfoPushEnabled, (object)listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELBoolParamValue paramValue = (BRIRERELBoolParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemMobileAcceleratorInfoPushEnabled, paramValue.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemMobileGyroAttitudeAnglePushEnabled)
            {
                // These subscriptions are owned by the Listener object, not the listener argument,
                // so RemoveListener with that argument will not stop them.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemMobileGyroAttitudeAnglePushEnabled, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELBoolParamValue paramValue = (BRIRERELBoolParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemMobileGyroAttitudeAnglePushEnabled, paramValue.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemMobileGyroRotationRatePushEnabled)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemMobileGyroRotationRatePushEnabled, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELBoolParamValue paramValue = (BRIRERELBoolParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemMobileGyroRotationRatePushEnabled, paramValue.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateStatus)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateStatus, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        DJIIMUCalibrateStatusParamValue paramValue = (DJIIMUCalibrateStatusParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateStatus, paramValue.status);
                    }
                }, false);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateCurrSide)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateCurrSide, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        DJIIMUCalibrateCurrSideParamValue paramValue = (DJIIMUCalibrateCurrSideParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateCurrSide, paramValue.curr_side);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateCurrErrorID)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateCurrErrorID, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLongParamValue paramValue = (BRIRERELLongParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateCurrErrorID, paramValue.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateLastErrorID)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateLastErrorID, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLongParamValue paramValue = (BRIRERELLongParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateLastErrorID, paramValue.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateLastErrorStatus)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateLastErrorStatus, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLongParamValue paramValue = (BRIRERELLongParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateLastErrorStatus, paramValue.LongValue);
                    }
                }, false);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemGimbalCalibrateStatus)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemGimbalCalibrateStatus, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELGimbalCalibrateStatusParamValue paramValue = (BRIRERELGimbalCalibrateStatusParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemGimbalCalibrateStatus, paramValue.status);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemGimbalCalibrateCurrErrorID)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemGimbalCalibrateCurrErrorID, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLongParamValue paramValue = (BRIRERELLongParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemGimbalCalibrateCurrErrorID, paramValue.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkChannelSelectionMode)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkChannelSelectionMode, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLongParamValue paramValue = (BRIRERELLongParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkChannelSelectionMode, paramValue.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRoboMasterSystemCommonWiFiSignal)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRoboMasterSystemCommonWiFiSignal, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELWiFiSNRParamValue paramValue = (BRIRERELWiFiSNRParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRoboMasterSystemCommonWiFiSignal, paramValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLowPowerConsumptionParamValue tempValue = (BRIRERELLowPowerConsumptionParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption, tempValue.enable, tempValue.time);
                    }
                }, true);
            }else if(key == BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumptionUpdate)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumptionUpdate, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELBoolParamValue tempValue = (BRIRERELBoolParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumptionUpdate, tempValue.BoolValue);
                    }
                }, true);
            }
        }

        public override void RemoveListener(BRIRERELKeys key, OnEvent callback, object listener)
        {
            if (listener == null)
                listener = this;
            if (key == BRIRERELKeys.BRIRERELRobomasterSystemDeviceName)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemDeviceName, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraIsRecording)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemCameraIsRecording, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemFirmwareVersion)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemFirmwareVersion, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemConnectionStrength)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemConnectionStrength, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkMode)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkMode, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkCurrentChannelNumber)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkCurrentChannelNumber, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobotID)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemRobotID, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemTakeVideoStopReason)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemTakeVideoStopReason, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemDomainLUTVersion)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemDomainLUTVersion, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemDomainVersion)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemDomainVersion, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkRouterSSID)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkRouterSSID, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkRouterPassword)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkRouterPassword, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemVisionDetectionEnable)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemVisionDetectionEnable, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemVisionRedTargetNotify)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemVisionRedTargetNotify, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemVisionBlueTargetNotify)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemVisionBlueTargetNotify, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemVisionDetectionNotify)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemVisionDetectionNotify, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemVisionAllyNotify)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemVisionAllyNotify, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemVisionEnemyNotify)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemVisionEnemyNotify, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemUserConfirm)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemUserConfirm, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemUserCancel)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemUserCancel, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmorEnterResetIDMode)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemArmorEnterResetIDMode, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmorCancelResetIDMode)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemArmorCancelResetIDMode, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDComplete)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDComplete, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterArmConnection)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterArmConnection, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterClawConnection)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterClawConnection, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterSensorAdapterConnection)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterSensorAdapterConnection, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterTOFConnection)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterTOFConnection, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterServoConnection)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterServoConnection, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterTOFOnlineModules)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterTOFOnlineModules, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterServoOnlineModules)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterServoOnlineModules, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterSensorAdapterOnlineModules)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterSensorAdapterOnlineModules, listener);
            }
            else if(key == BRIRERELKeys.BRIRERELRobomasterSystemRobomasterTOFDistance)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemRobomasterTOFDistance, listener);
            }
            else if(key == BRIRERELKeys.BRIRERELRobomasterSystemArmReachLimit)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemArmReachLimit, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmReachLimitX)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemArmReachLimitX, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmReachLimitY)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemArmReachLimitY, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmControlMode)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemArmControlMode, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmPositionSubscribe)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemArmPositionSubscribe, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemServoInfoSubscribe)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemServoInfoSubscribe, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSensorAdapterDataSubscribe)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemSensorAdapterDataSubscribe, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmServoID)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemArmServoID, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDStart)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDStart, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDFailed)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDFailed, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSDCardIsInserted)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemSDCardIsInserted, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSDCardLeftCapacity)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemSDCardLeftCapacity, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraVideoFormat)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemCameraVideoFormat, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraAntiFlickeringType)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemCameraAntiFlickeringType, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemBitRate)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemBitRate, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraTakePhotoSelfTimer)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemCameraTakePhotoSelfTimer, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraAntiFlickeringSelfTimer)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemCameraAntiFlickeringSelfTimer, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraVideoSelfTimer)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemCameraVideoSelfTimer, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraCurrentShutterSpeed)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemCameraCurrentShutterSpeed, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraCurrentAperture)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemCameraCurrentAperture, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemDigitalZoom)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemDigitalZoom, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisMode)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemChassisMode, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCameraAudioTimer)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemCameraAudioTimer, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemAbilitiesAttackNotify)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemAbilitiesAttackNotify, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemScratchState)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCustomUIAttributeInfo)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemCustomUIAttributeInfo, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemScratchExecuteState)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemScratchExecuteState, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemMainControllerESCEncodingStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemMainControllerESCEncodingStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSafeMode)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemSafeMode, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemArmorUnderAttack)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemArmorUnderAttack, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRemainSkyStarBullet)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemRemainSkyStarBullet, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemLaserPosition)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemLaserPosition, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemPhotoMode)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemPhotoMode, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemBuffs)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemBuffs, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemGameExecuting)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemGameExecuting, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisInverted)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemChassisInverted, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisForward)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemChassisForward, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisTwisting)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemChassisTwisting, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisBackward)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemChassisBackward, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisLeftward)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemChassisLeftward, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisRightward)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemChassisRightward, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemBulletRemaining)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemBulletRemaining, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSkillStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemSkillStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemDeviceLanguage)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemDeviceLanguage, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemDeviceVolume)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemDeviceVolume, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemChassisSpeedLevel)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemChassisSpeedLevel, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemReturnEnabled)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemReturnEnabled, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemScratchOutputInfo)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemScratchOutputInfo, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemMaxHP)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemMaxHP, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCurrentCoolDownOfFrictionWheel)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemCurrentCoolDownOfFrictionWheel, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemMaxCoolDownOfFrictionWheel)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemMaxCoolDownOfFrictionWheel, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobotBulletNumber)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemRobotBulletNumber, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemRobotColor)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemRobotColor, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemPlayerID)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemPlayerID, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSpeedInfo)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemSpeedInfo, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateCurrSide)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateCurrSide, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateCurrErrorID)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateCurrErrorID, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateLastErrorID)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateLastErrorID, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateLastErrorStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateLastErrorStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemGimbalCalibrateStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemGimbalCalibrateStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemGimbalCalibrateCurrErrorID)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemGimbalCalibrateCurrErrorID, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRoboMasterSystemCommonWiFiSignal)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRoboMasterSystemCommonWiFiSignal, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkChannelSelectionMode)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkChannelSelectionMode, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption, listener);
            }else if(key == BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumptionUpdate)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumptionUpdate, listener);
            }

            // The local callback is removed for every key, even those with no robot subscription.
            Listener.Remove(key, callback);
        }

        public RobotListener Listener
        {
            get
            {
                if (mListener == null)
                {
                    mListener = new RobotListener();
                }
                return mListener;
            }
        }

        /// <summary>
        /// Only the current and max HP keys produce a callback. Other keys, or a failed read, are
        /// silently ignored.
        /// </summary>
        public override void GetAvailableValue(BRIRERELKeys key, OnEvent callback)
        {
            BRIRERELResult result = BRIRERELServiceManager.Instance.Command.GetAvailableValueForKey(key);
            if (result.Succeeded)
            {
                if (key == BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP)
                {
                    callback(result.Value.FloatValue);
                }
                else if (key == BRIRERELKeys.BRIRERELRobomasterSystemMaxHP)
                {
                    callback(result.Value.FloatValue);
                }
            }
        }

        public override void PullValue(BRIRERELKeys key, OnEvent callback)
        {
            BRIRERELServiceManager.Instance.Command.GetValueForKey(key, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemRobotColor)
                    {
                        BRIRERELGameColorConfigParamValue color = (BRIRERELGameColorConfigParamValue)result.Value;
                        callback(new UnityEngine.Color(color.R / 255f, color.G / 255f, color.B / 255f));
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemCameraAudioTimer)
                    {
                        callback(result.Value.BoolValue);
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemCameraLightingBrightness)
                    {
                        callback(result.Value.LongValue);
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemCameraAntiFlickeringType)
                    {
                        callback((int)result.Value.LongValue);
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition)
                    {
                        BRIRERELSightBeadPositionParamValue paramValue = (BRIRERELSightBeadPositionParamValue)result.Value;
                        Vector2 rectOut = new Vector2(paramValue.zoomOutSightBeadPositionX * 1.0E-4f, paramValue.zoomOutSightBeadPositionY * 1.0E-4f) * 2 - Vector2.one;
                        Vector2 rectIn = new Vector2(paramValue.zoomInSightBeadPositionX * 1.0E-4f, paramValue.zoomInSightBeadPositionY * 1.0E-4f) * 2 - Vector2.one;
                        callback(rectOut, rectIn);
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemConnection)
                    {
                        callback(result.Value.BoolValue);
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemIMUCalibrateRequired)
                    {
                        callback(result.Value.BoolValue);
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemGimbalCalibrateRequired)
                    {
                        // This inner check always passes, since the outer branch already requires
                        // success.
                        if (result.Succeeded)
                        {
                            callback(result.Value.BoolValue);
                        }
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemDeviceName)
                    {
                        if (result.Succeeded)
                        {
                            callback(result.Value.StringValue);
                        }
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemGimbalAttitude)
                    {
                        if (result.Succeeded)
                        {
                            BRIRERELGimbalAttitudeParamValue paramValue = result.Value as BRIRERELGimbalAttitudeParamValue;
                            if (paramValue != null)
                            {
                                mGimbalAttitude.Pitch = paramValue.pitch;
                                mGimbalAttitude.Yaw = paramValue.yaw;
                                mGimbalAttitude.YawOpposite = paramValue.yawOpposite;
                                callback(paramValue.pitch, paramValue.yaw, paramValue.roll, paramValue.yawOpposite, paramValue.pitchSpeed, paramValue.yawSpeed, paramValue.rollSpeed);
                            }
                        }
                    }
                    else if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                    {
                        callback(result);
                    }
                }
            });
        }

        public override void SendPose(float lv, float lh, float rv, float rh, bool isLeftCtl, bool isRightCtl, ulong ctrlMode, ulong reserved)
        {
            // With the control lock on, the sticks are zeroed rather than dropped, so the frame
            // still goes out with centred (1024) axes.
            if (ControlLock)
            {
                lv = 0;
                lh = 0;
                rv = 0;
                rh = 0;
            }
            // Setting this property also sends gimbal control mode 0 to the robot, so every pose
            // frame resends that mode.
            GimbalControlMode = 0;
            // Each stick axis is mapped from -1..1 onto 364..1684 around a centre of 1024: lv = -1
            // gives 364, 0 gives 1024, 1 gives 1684. Each value fits in 11 bits, so the packing
            // below depends on staying under 2048.
            ulong vx = (ulong)(Mathf.Lerp(-660, 660, (lv + 1) * 0.5f) + 1024);
            ulong vy = (ulong)(Mathf.Lerp(-660, 660, (lh + 1) * 0.5f) + 1024);
            ulong vxBack = (ulong)(isLeftCtl ? 1 : 0);
            ulong gYaw = (ulong)(Mathf.Lerp(-660, 660, (rv + 1) * 0.5f) + 1024);
            ulong gPitch = (ulong)(Mathf.Lerp(-660, 660, (rh + 1) * 0.5f) + 1024);
            ulong gYawBack = (ulong)(isRightCtl ? 1 : 0);

            BRIRERELPlayerSkillConfigs psc = new BRIRERELPlayerSkillConfigs(8, 0);
            // Packed layout: vx bits 0-10, vy 11-21, gYaw 22-32, gPitch 33-43, the left flag bit
            // 44, the right flag bit 45, and ctrlMode from bit 46 up. Changing a width shifts
            // every field after it.
            ulong param = vx;
            param |= vy << 11;
            param |= gYaw << 22;
            param |= gPitch << 33;
            param |= vxBack << 44;
            param |= gYawBack << 45;
            param |= ctrlMode << 46;

            BRIRERELServiceManager.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELRobomasterSystemRemoteControl, param);
        }

        public override void SendFire(long id, int isFromRecorder = 0)
        {
            // Any lock, or a countdown still above zero, turns the shot into id 0. Id 0 is still
            // sent, so the robot always gets a fire frame.
            if (ControlLock || GunLock || GunLockCoundown > 0)
                id = 0;
            BRIRERELServiceManager.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELRobomasterSystemGimbalFire, (ulong)id);
            if (id == 1)
            {
                // The fire event is raised only while mFireTime equals the full mFireClock value.
                // That holds on the first held frame, and again each time the countdown below
                // passes zero and is reset.
                if (mFireTime == mFireClock)
                {
                    Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemGimbalFire);
                }
                // While id stays 1, mFireTime counts down by the frame time. Once it reaches zero
                // or less it returns to mFireClock (0.12 s), so the event repeats about every 0.12
                // s of held fire.
                mFireTime = mFireTime <= 0 ? mFireClock : mFireTime -= Time.deltaTime;
            }
            else
            {
                // Any shot other than 1 resets the timer, so the next press raises the event at
                // once.
                mFireTime = mFireClock;
            }
        }

        public override void SendRobotArmPose(bool valid_x, bool valid_y, bool valid_z, bool valid_claw, bool mode, float chanel1, float chanel2, float chanel3, float chanel4)
        {
            armControlParamValue.Valid_x = valid_x;
            armControlParamValue.Valid_y = valid_y;
            armControlParamValue.Valid_z = valid_z;
            armControlParamValue.Valid_claw = valid_claw;
            armControlParamValue.Mode = mode;
            // Each arm channel uses the same -1..1 to 364..1684 mapping as the drive sticks.
            armControlParamValue.Channel1 = (int)(Mathf.Lerp(-660, 660, (chanel1 + 1) * 0.5f) + 1024);
            armControlParamValue.Channel2 = (int)(Mathf.Lerp(-660, 660, (chanel2 + 1) * 0.5f) + 1024);
            armControlParamValue.Channel3 = (int)(Mathf.Lerp(-660, 660, (chanel3 + 1) * 0.5f) + 1024);
            armControlParamValue.Channel4 = (int)(Mathf.Lerp(-660, 660, (chanel4 + 1) * 0.5f) + 1024);
            BRIRERELServiceManager.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELRobomasterSystemArmControl, armControlParamValue.EncodeNumber());
        }

        public override void SendRoboticArmCalibrate(Action<bool> callback)
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRoboticArmSystemCalibrate, delegate(BRIRERELResult res)
            {
                if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                {
                    callback(res.Succeeded);
                }
            });
        }

        public override void SendRoboticArmInstall(int mainServoID, int viceServoID, Action<bool> callback)
        {
            BRIRERELArmServoIDParamValue paramValue = new BRIRERELArmServoIDParamValue();
            paramValue.MainServoID = mainServoID;
            paramValue.ViceServoID = viceServoID;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemArmServoID, paramValue, delegate (BRIRERELResult res)
            {
                if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                {
                    callback(res.Succeeded);
                }
            });
        }

        public override void SendRoboticArmUnInstall(Action<bool> callback)
        {
            BRIRERELArmServoIDParamValue paramValue = new BRIRERELArmServoIDParamValue();
            paramValue.MainServoID = BRIRERELArmServoIDParamValue.kInvalidServoID;
            paramValue.ViceServoID = BRIRERELArmServoIDParamValue.kInvalidServoID;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemArmServoID, paramValue, delegate (BRIRERELResult res)
            {
                if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                {
                    callback(res.Succeeded);
                }
            });
        }

        public override void SendRoboticArmControlMode(BRIRERELArmControlMode mode, Action<bool> callback)
        {
            BRIRERELLongParamValue paramValue = new BRIRERELLongParamValue();
            paramValue.value = (int)mode;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemArmControlMode, paramValue, delegate (BRIRERELResult res)
            {
                if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                {
                    callback(res.Succeeded);
                }
            });
        }

        public override void SendDeviceLEDColor(BRIRERELRobotDeviceType deviceType, DJILEDColorParamValue colorParamValue)
        {
            if (deviceType == BRIRERELRobotDeviceType.SensorAdapterLed1 || deviceType == BRIRERELRobotDeviceType.SensorAdapterLed2 || deviceType == BRIRERELRobotDeviceType.SensorAdapterLed3 || deviceType == BRIRERELRobotDeviceType.SensorAdapterLed4)
            {
                //ArmLED
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemArmLEDControl, colorParamValue, null);
            }
            else if (deviceType == BRIRERELRobotDeviceType.ClawLed1 || deviceType == BRIRERELRobotDeviceType.ClawLed2 || deviceType == BRIRERELRobotDeviceType.ClawLed3 || deviceType == BRIRERELRobotDeviceType.ClawLed4)
            {
                //ClawLED
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemClawLEDControl, colorParamValue, null);
            }
            else if (deviceType == BRIRERELRobotDeviceType.TofLed1 || deviceType == BRIRERELRobotDeviceType.TofLed2 || deviceType == BRIRERELRobotDeviceType.TofLed3 || deviceType == BRIRERELRobotDeviceType.TofLed4 || deviceType == BRIRERELRobotDeviceType.TofLed5 || deviceType == BRIRERELRobotDeviceType.TofLed6)
            {
                //ToFLED
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemTofLEDControl, colorParamValue, null);
            }
            else
            {
                Debuger.Error("SendDeviceLEDColor : UnSupported deviceType:" + deviceType);
            }
        }

        public override void SendInfraredRay(int skillID)
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemAbilitiesAttack, new BRIRERELLongParamValue(skillID));
            Debuger.Warning("log_ver1.0", "BRIRERELRobomasterSystemAbilitiesAttack : [" + skillID + "]");
        }

        private long mTargetZoom = 100;
        private long mCurrZoom = 100;
        public override void SendCameraDigitalZoom(long zoom, bool isSmooth)
        {
            mTargetZoom = zoom;
            if (isSmooth)
            {
                // Each smooth call starts another coroutine. They all share mCurrZoom and
                // mTargetZoom, so overlapping runs move the same value.
                StartCoroutine(LerpCameraDigitalZoom());
            }
            else
            {
                mCurrZoom = zoom;
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemDigitalZoom, zoom);
            }
        }

        private IEnumerator LerpCameraDigitalZoom()
        {
            while (mTargetZoom != mCurrZoom)
            {
                // The zoom eases toward the target at a rate of deltaTime*10 per frame. Casting to
                // long truncates the result, so steps can stall short of the target.
                mCurrZoom = (long)Mathf.Lerp(mCurrZoom, mTargetZoom, Time.deltaTime * 10f);
                // Within 6 of the target, the value snaps to the target so the loop always ends.
                // Without the snap, truncation could keep it one short of the target forever.
                mCurrZoom = Mathf.Abs(mTargetZoom - mCurrZoom) < 6 ? mTargetZoom : mCurrZoom;
                Debuger.Log("log_ver1.0", "LerpCameraDigitalZoom:" + mCurrZoom);
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemDigitalZoom, mCurrZoom);
                yield return true;
            }
        }

        public override void SendBattleBegin(int teamNum, int playerID)
        {
            Debuger.Warning("log_ver1.0", "BRIRERELRobomasterSystemGameRoleConfig:[" + playerID + "]\tTeamNUM:[" + teamNum + "]");
            BRIRERELGameRoleConfigParamValue paramValue = new BRIRERELGameRoleConfigParamValue();
            paramValue.numberOfTeams = teamNum;
            paramValue.playerID = playerID;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemGameRoleConfig, paramValue);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemGameStart);
        }

        public override void SendBattleEnd(int result)
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemGameEnd, new BRIRERELLongParamValue(result));
        }

        public override void SendBattleConfigSkillTable()
        {
            BRIRERELSkillTableParamValue skillTable = new BRIRERELSkillTableParamValue();
            BRIRERELPlayerSkillConfigs playerStrike = new BRIRERELPlayerSkillConfigs(0);
            playerStrike.SkillA = BRIRERELSkillID.kBarrelHeat;
            playerStrike.SkillB = BRIRERELSkillID.kAmmunition;
            skillTable.AddPlayer(playerStrike);
            BRIRERELPlayerSkillConfigs playerFaith1 = new BRIRERELPlayerSkillConfigs(1);
            playerFaith1.SkillA = BRIRERELSkillID.kBarrelHeat;
            playerFaith1.SkillB = BRIRERELSkillID.kAmmunition;
            skillTable.AddPlayer(playerFaith1);
            BRIRERELPlayerSkillConfigs playerFaith2 = new BRIRERELPlayerSkillConfigs(2);
            playerFaith2.SkillA = BRIRERELSkillID.kBarrelHeat;
            playerFaith2.SkillB = BRIRERELSkillID.kAmmunition;
            skillTable.AddPlayer(playerFaith2);
            BRIRERELPlayerSkillConfigs playerFaith3 = new BRIRERELPlayerSkillConfigs(3);
            playerFaith3.SkillA = BRIRERELSkillID.kBarrelHeat;
            playerFaith3.SkillB = BRIRERELSkillID.kAmmunition;
            skillTable.AddPlayer(playerFaith3);
            BRIRERELPlayerSkillConfigs playerFaith4 = new BRIRERELPlayerSkillConfigs(4);
            playerFaith4.SkillA = BRIRERELSkillID.kBarrelHeat;
            playerFaith4.SkillB = BRIRERELSkillID.kAmmunition;
            skillTable.AddPlayer(playerFaith4);
            BRIRERELPlayerSkillConfigs playerFaith5 = new BRIRERELPlayerSkillConfigs(5);
            playerFaith5.SkillA = BRIRERELSkillID.kBarrelHeat;
            playerFaith5.SkillB = BRIRERELSkillID.kAmmunition;
            skillTable.AddPlayer(playerFaith5);
            BRIRERELPlayerSkillConfigs playerFaith6 = new BRIRERELPlayerSkillConfigs(6);
            playerFaith6.SkillA = BRIRERELSkillID.kBarrelHeat;
            playerFaith6.SkillB = BRIRERELSkillID.kAmmunition;
            skillTable.AddPlayer(playerFaith6);
            BRIRERELPlayerSkillConfigs playerFaith7 = new BRIRERELPlayerSkillConfigs(7);
            playerFaith7.SkillA = BRIRERELSkillID.kBarrelHeat;
            playerFaith7.SkillB = BRIRERELSkillID.kAmmunition;
            skillTable.AddPlayer(playerFaith7);
            BRIRERELPlayerSkillConfigs playerFaith8 = new BRIRERELPlayerSkillConfigs(8);
            playerFaith8.SkillA = BRIRERELSkillID.kBarrelHeat;
            playerFaith8.SkillB = BRIRERELSkillID.kAmmunition;
            skillTable.AddPlayer(playerFaith8);
            BRIRERELPlayerSkillConfigs playerArmor = new BRIRERELPlayerSkillConfigs(9);
            playerArmor.SkillA = BRIRERELSkillID.kBarrelHeat;
            playerArmor.SkillB = BRIRERELSkillID.kAmmunition;
            skillTable.AddPlayer(playerArmor);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemPlayerSkillConfiguration, skillTable);
        }

        public override void SendRobotColor(UnityEngine.Color color)
        {
            BRIRERELGameColorConfigParamValue paramValue = new BRIRERELGameColorConfigParamValue();
            paramValue.R = (int)(color.r * 255);
            paramValue.G = (int)(color.g * 255);
            paramValue.B = (int)(color.b * 255);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemRobotColor, paramValue);
        }

        public override void SendRobotHeadLightBrightness(float brightness)
        {
            // The same value goes to both the camera light and the robot light, truncated to a
            // whole number.
            BRIRERELLongParamValue paramValue = new BRIRERELLongParamValue((long)brightness);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemCameraLightingBrightness, paramValue);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemRobotLightingBrightness, paramValue);
        }

        public override void SendLEDColor(BRIRERELArmorLED deviceID, ushort time, Color color)
        {
            DJILEDColorParamValue tParam = new DJILEDColorParamValue();
            tParam.deviceID = (int)deviceID;
            tParam.flashMode = DJILEDFlashMode.kShortRelease;
            tParam.controlMode = DJILEDControlMode.kVisionLed;
            tParam.R = (byte)(color.r * 255);
            tParam.G = (byte)(color.g * 255);
            tParam.B = (byte)(color.b * 255);
            tParam.loopCount = (byte)0;
            // The total time is split evenly between the two phases, with integer halving: 301
            // gives 150 and 150.
            tParam.time1 = (ushort)(time / 2);
            tParam.time2 = (ushort)(time / 2);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemLEDColor, tParam);
        }

        public override void SendLEDClose(BRIRERELArmorLED deviceID)
        {
            DJILEDColorParamValue tParam = new DJILEDColorParamValue();
            tParam.deviceID = (int)deviceID;
            tParam.flashMode = DJILEDFlashMode.kOff;
            tParam.controlMode = DJILEDControlMode.kVisionLed;
            tParam.R = (byte)(0);
            tParam.G = (byte)(0);
            tParam.B = (byte)(0);
            tParam.loopCount = (byte)0;
            tParam.time1 = (ushort)0;
            tParam.time2 = (ushort)0;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemLEDColor, tParam);
        }

        public override void SendLEDReset()
        {
            Color controlColor = new Color(0 / 255f, 255 / 255f, 70 / 255f);
            DJILEDColorParamValue tParam = new DJILEDColorParamValue();
            tParam.R = (byte)(controlColor.r * 255);
            tParam.G = (byte)(controlColor.g * 255);
            tParam.B = (byte)(controlColor.b * 255);
            // Device id 255 is used together with a fixed green colour for this reset.
            tParam.deviceID = (int)255;
            tParam.controlMode = DJILEDControlMode.kVisionLed;
            tParam.flashMode = DJILEDFlashMode.kOn;
            tParam.loopCount = (byte)0;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemLEDColor, tParam);
        }

        public override void SendGimbalReset()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemGimbalReset);
        }

        public override void SendGimbalSpeedPose(int speed, int axis)
        {
            // The gimbal sport status is set to 1 before the speed command, and SendStopGimbal
            // sets it back to 0 after zero speed.
            BRIRERELLongParamValue tcontrolParamValue = new BRIRERELLongParamValue(1);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemChangeGimbalSportStatus, tcontrolParamValue);

            BRIRERELGimbalSpeedRotationParamValue inParamValue = new BRIRERELGimbalSpeedRotationParamValue();
            inParamValue.roll = (short)0;
            // Speed is scaled by 10 into a short. Axis 0 is pitch, axis 1 is yaw, and any other
            // axis sends zero on both.
            inParamValue.pitch = (short)(axis == 0 ? speed * 10 : 0);
            inParamValue.yaw = (short)(axis == 1 ? speed * 10 : 0);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemRotateGimbalSpeed, inParamValue);
        }

        public override void SendGimbalAnglePose(int angle, int axis, float duration)
        {
            BRIRERELGimbalAngleRotationParamValue inParamValue = new BRIRERELGimbalAngleRotationParamValue();
            inParamValue.pitch = (short)(axis == 0 ? angle * 10 : 0);
            inParamValue.yaw = (short)(axis == 1 ? angle * 10 : 0);
            // Duration in seconds becomes milliseconds in a short, which overflows above about
            // 32.7 s.
            inParamValue.time = (short)(duration * 1000);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemRotateGimbalAngle, inParamValue);
        }

        public override void SendGimbalAbsoluteAnglePose(int angle, int axis, float duration)
        {

            // Axis 1 uses the absolute yaw key, and every other axis uses the pitch key.
            if (axis == 1)
            {
                BRIRERELGimbalAngleRotationParamValue inParamValue = new BRIRERELGimbalAngleRotationParamValue();
                inParamValue.pitch = (short)(0);
                inParamValue.yaw = (short)(angle * 10);
                inParamValue.time = (short)(duration * 1000);
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemGimbalAbsoluteAngle, inParamValue);
            }
            else
            {
                BRIRERELGimbalAngleRotationParamValue inParamValue = new BRIRERELGimbalAngleRotationParamValue();
                inParamValue.pitch = (short)(angle * 10);
                inParamValue.yaw = (short)(0);
                inParamValue.time = (short)(duration * 1000);
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemGimbalPitchAngle, inParamValue);
            }
        }

        public override void SendStopGimbal()
        {
            BRIRERELGimbalSpeedRotationParamValue inParamValue = new BRIRERELGimbalSpeedRotationParamValue();
            inParamValue.roll = (short)0;
            inParamValue.pitch = (short)0;
            inParamValue.yaw = (short)0;
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemRotateGimbalSpeed, inParamValue);

            BRIRERELLongParamValue paramValue = new BRIRERELLongParamValue(0);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemChangeGimbalSportStatus, paramValue);
        }

        public override void SendUnderpanControlMode(ControlMode mode, System.Action sucessCallBack = null)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemControlMode, (int)mode, delegate (BRIRERELResult result)
            {
                if (result.Succeeded && sucessCallBack != null)
                {
                    sucessCallBack();
                }
            });
        }

        UnderpanMode underpanMode = UnderpanMode.UnderpanModeAngularVelocity;
        public override void SendUnderpanMode(UnderpanMode mode)
        {
            underpanMode = mode;
            BRIRERELKeys key = mode == UnderpanMode.UnderpanModeAngularVelocity ? BRIRERELKeys.BRIRERELRobomasterSystemWheelSpeedModeAngularVelocity : BRIRERELKeys.BRIRERELRobomasterSystemWheelSpeedModeVelocity;
            // Bit 0 is the enable flag. Bits 2-8 and 9-15 carry the X and Y speed offset by 35,
            // and bits 16 and up carry the Z speed offset by 3600. The pairs 35/35/3600 here are
            // the zero-speed values.
            uint param = 0x01;
            param |= (35 << 2);
            param |= (35 << 9);
            param |= (3600 << 16);
            BRIRERELServiceManager.Instance.Command.directSendValue(key, param);
            // The enable frame is followed by a zero-speed frame 0.3 s later, so switching mode
            // never leaves the wheels driven.
            ClockMachine.Instance.CreateClock(0.3f, SendStopUnderpanMode);
        }

        private void SendStopUnderpanMode()
        {
            BRIRERELKeys key = underpanMode == UnderpanMode.UnderpanModeAngularVelocity ? BRIRERELKeys.BRIRERELRobomasterSystemWheelSpeedModeAngularVelocity : BRIRERELKeys.BRIRERELRobomasterSystemWheelSpeedModeVelocity;
            uint param = 0x00;
            param |= (35 << 2);
            param |= (35 << 9);
            param |= (3600 << 16);
            BRIRERELServiceManager.Instance.Command.directSendValue(key, param);
        }

        public override void SendUnderpanMove(float speedX, float speedY, float speedZ)
        {
            BRIRERELKeys key = underpanMode == UnderpanMode.UnderpanModeAngularVelocity ? BRIRERELKeys.BRIRERELRobomasterSystemWheelSpeedModeAngularVelocity : BRIRERELKeys.BRIRERELRobomasterSystemWheelSpeedModeVelocity;
            uint param = 0x01;
            // Speeds are scaled by 10 and offset to fit unsigned fields. For example, speedX 1.2
            // becomes 12+35 = 47. X and Y must stay within -3.5..+9.2 to fit 7 bits, or they spill
            // into the next field.
            param |= (uint)(((int)(speedX * 10) + 35) << 2);
            param |= (uint)(((int)(speedY * 10) + 35) << 9);
            // speedZ uses the larger offset: -90 gives -900+3600 = 2700.
            param |= (uint)(((int)(speedZ * 10) + 3600) << 16);
            BRIRERELServiceManager.Instance.Command.directSendValue(key, param);
        }

        public override void SendUnderpanPosition(float pX, float pY, float pYaw)
        {
            // The position task uses 1 for the angular-velocity mode and 0 otherwise, which is the
            // reverse of how the mode enum is tested elsewhere.
            int tempMode = underpanMode == UnderpanMode.UnderpanModeAngularVelocity ? 1 : 0;
            BRIRERELChassisPositionParamValue paramValue = new BRIRERELChassisPositionParamValue();
            paramValue.taskId = (int)BRIRERELTaskType.kUnderpanControlModeTaskId;
            paramValue.isCancel = 0;
            paramValue.controlMode = tempMode;
            paramValue.positionX = pX;
            paramValue.positionY = pY;
            paramValue.positionYaw = pYaw;
            // The flag lets SendUnderpanStop also cancel a position task. It is cleared when a
            // status for that task arrives with a non-zero status.
            isUnderpanPositionMove = true;
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemChassisPosition, paramValue);
        }

        public override void SendUnderpanStop()
        {
            BRIRERELKeys key = underpanMode == UnderpanMode.UnderpanModeAngularVelocity ? BRIRERELKeys.BRIRERELRobomasterSystemWheelSpeedModeAngularVelocity : BRIRERELKeys.BRIRERELRobomasterSystemWheelSpeedModeVelocity;
            uint param = 0x00;
            param |= (35 << 2);
            param |= (35 << 9);
            param |= (3600 << 16);
            BRIRERELServiceManager.Instance.Command.directSendValue(key, param);

            // The stop frame alone does not end a position task, so a cancel request is sent as
            // well.
            if (isUnderpanPositionMove)
            {
                int tempMode = underpanMode == UnderpanMode.UnderpanModeAngularVelocity ? 1 : 0;
                BRIRERELChassisPositionParamValue paramValue = new BRIRERELChassisPositionParamValue();
                paramValue.isCancel = 1;
                paramValue.controlMode = tempMode;
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemChassisPosition, paramValue);
            }
        }

        public override void SendWaterGunFire(int times)
        {
            BRIRERELLongParamValue temp = new BRIRERELLongParamValue((long)times);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemWaterGunFire, temp);
        }

        public override void SendCustomSkill(Action<bool> CallbackAction = null)
        {
            int skillID = 1200;
            // The same button toggles. It starts skill 1200 when no custom skill is reported
            // running, and cancels it otherwise. The state comes from the scratch-state listener.
            if (mIsRunningCustomSkill == false)
            {
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemAbilitiesAttack, skillID, delegate (BRIRERELResult result)
                {
                    Debuger.Warning("log_ver1.0", "SendCustomSkill Call back:" + result.Succeeded);
                    if (CallbackAction != null)
                    {
                        CallbackAction(result.Succeeded);
                    }
                });
            }
            else
            {
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemAbilitiesAttackCancel, skillID);
            }
        }

        public override void StopCustomSkill(Action<bool> sucessAction = null)
        {
            int skillID = 1200;
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemAbilitiesAttackCancel, skillID, delegate(BRIRERELResult result)
            {
                if (sucessAction != null)
                {
                    sucessAction(result.Succeeded);
                }
            });
        }

        public override string GetRunningSkillKey()
        {
            return mRunningSkillId;
        }

        public override void SendRunScript(string key, string sign, bool start, Action<bool> callback)
        {
            BRIRERELControlScratchParamValue paramValue = new BRIRERELControlScratchParamValue();
            paramValue.type = start ? BRIRERELControlScratchType.kStart : BRIRERELControlScratchType.kCancel;
            paramValue.guid = key;
            paramValue.sign = sign;
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemControlScratch, paramValue, delegate (BRIRERELResult result) {
                if (result != null && callback != null)
                {
                    callback(result.Succeeded);
                }
            });
        }

        public override void SetRobotState(RobotState robotState)
        {
            BRIRERELLongParamValue temp = new BRIRERELLongParamValue((long)robotState);
            Debug.LogWarning("设置小车状态:" + robotState);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemStageCommand, temp);
        }

        public override void SendKill()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemStageKill);
        }

        public override void SendDetectionEnable(BRIRERELDetectionType type,Action<bool> callback)
        {
            // Detection is first switched to kAppOff, then set to the requested type. The
            // requested type is retried up to three times in total.
            BRIRERELDetectionEnableParamValue paramValueOff = new BRIRERELDetectionEnableParamValue();
            paramValueOff.type = BRIRERELDetectionType.kAppOff;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemVisionDetectionEnable, paramValueOff, (result) =>
            {
                Debuger.Log("log_ver1.0", "RealController:-----> SendDetectionEnable：" + paramValueOff.type + ",result:" + result.Succeeded);
                BRIRERELDetectionEnableParamValue paramValue = new BRIRERELDetectionEnableParamValue();
                paramValue.type = type;
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemVisionDetectionEnable, paramValue,
                    delegate(BRIRERELResult res1) 
                    {
                        if (res1.Succeeded)
                        {
                            Debuger.Log("log_ver1.0", "RealController:-----> SendDetectionEnable：第一次" + paramValue.type + ",result:" + res1.Succeeded);
                            if (callback != null)
                            {
                                // The callback gets the result of the kAppOff request, not of the
                                // type request.
                                callback(result.Succeeded);
                            }
                        }
                        else
                        {
                            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemVisionDetectionEnable, paramValue,
                                delegate(BRIRERELResult res2) 
                                {
                                    if (res2.Succeeded)
                                    {
                                        Debuger.Log("log_ver1.0", "RealController:-----> SendDetectionEnable：第二次" + paramValue.type + ",result:" + res2.Succeeded);
                                        if (callback != null)
                                        {
                                            callback(result.Succeeded);
                                        }
                                    }
                                    else
                                    {
                                        BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemVisionDetectionEnable, paramValue,
                                            delegate(BRIRERELResult res3) 
                                            {
                                                if (res3.Succeeded)
                                                {
                                                    Debuger.Log("log_ver1.0", "RealController:-----> SendDetectionEnable：第三次" + paramValue.type + ",result:" + res3.Succeeded);
                                                }
                                                else
                                                {
                                                    Debuger.Warning("log_ver1.0", "RealController:-----> SendDetectionEnable：第三次都失败了" + paramValue.type + ",result:" + res3.Succeeded);
                                                }
                                                // After the third attempt, the callback runs whether
                                                // or not that attempt succeeded.
                                                if (callback != null)
                                                {
                                                    callback(result.Succeeded);
                                                }
                                            });
                                    }
                                });
                        }
                    });
            });
        }

        public override void SendUserConfirmAutoAim(BRIRERELDetectionType type, bool isActive, Action<bool> callback)
        {
            Debuger.Warning("log_ver1.0", "-------------->ConfirmFollow : " + type);
            BRIRERELServiceManager.Instance.Command.performAction(isActive ? BRIRERELKeys.BRIRERELRobomasterSystemUserConfirm : BRIRERELKeys.BRIRERELRobomasterSystemUserCancel
                , new BRIRERELLongParamValue((long)type)
                , delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Debuger.Warning("log_ver1.0", "-------------->VisionUserConfirm : " + type + " Success!");
                    }
                    else
                    {
                        Debuger.Warning("log_ver1.0", "-------------->VisionUserConfirm : " + type + " failure!");
                    }
                    if (callback != null)
                    {
                        callback(result.Succeeded);
                    }
                });
        }

        public override void SendAutoFollowTracking(Vector2 point, Action<bool> callback)
        {
            Debuger.Log("log_ver1.0", "-------------->SendAutoFollowTracking : " + point.ToString());
            BRIRERELTrackingRectParamValue paramValue = new BRIRERELTrackingRectParamValue();
            paramValue.X = point.x;
            paramValue.Y = point.y;
            paramValue.Width = 0.0f;
            paramValue.Height = 0.0f;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemTrackRectangle, paramValue
                ,delegate(BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Debuger.Warning("log_ver1.0", "-------------->SendAutoFollowTracking : " + point.ToString() + " Success!");
                    }
                    else
                    {
                        Debuger.Warning("log_ver1.0", "-------------->SendAutoFollowTracking : " + point.ToString() + " failure!");
                    }
                    if (callback != null)
                    {
                        callback(result.Succeeded);
                    }
                });
        }

        public override void SendVisionTrackingDistance(float value)
        {
            Debuger.Warning("log_ver1.0", "-------------->SendVisionTrackingDistance : " + value);
            // The distance is sent in hundredths: 1.25 becomes 125.
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemVisionTrackingDistance, new BRIRERELLongParamValue((long)(value*100.0f))
                ,delegate(BRIRERELResult result)
                {
                });
        }

        public override List<BRIRERELRobotDeviceType> GetWorkingDeviceIDList()
        {
            if (WorkingDeviceList == null)
            {
                return new List<BRIRERELRobotDeviceType>();
            }
            return WorkingDeviceList;
        }

        public override Dictionary<BRIRERELRobotDeviceType, List<int>> GetWorkingDeviceState()
        {
            if (mWorkingDeviceState == null)
            {
                mWorkingDeviceState = new Dictionary<BRIRERELRobotDeviceType, List<int>>();
                var tmp = Enum.GetValues(typeof(BRIRERELRobotDeviceType));
                foreach (BRIRERELRobotDeviceType type in tmp)
                {
                    mWorkingDeviceState.Add(type, new List<int>());
                }
            }
            return mWorkingDeviceState;
        }

        public override List<int> GetWorkingDeviceMessageList()
        {
            if (WorkingDeviceMessageList == null)
            {
                WorkingDeviceMessageList = new List<int>();
            }
            return WorkingDeviceMessageList;
        }

        public override void TakePhoto()
        {
            // A photo is taken only after the camera is confirmed in kReceiver mode, switching to
            // it first when needed. If the mode read or the mode switch fails, no photo is taken.
            BRIRERELServiceManager.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemPhotoMode, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    if (result.Value.LongValue != (long)BRIRERELCameraMode.kReceiver)
                    {
                        BRIRERELLongParamValue instanceCameraMode = new BRIRERELLongParamValue((long)BRIRERELCameraMode.kReceiver);
                        BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemPhotoMode, instanceCameraMode, delegate (BRIRERELResult result1)
                        {
                            if (result1.Succeeded)
                            {
                                BRIRERELControllerManager.Instance().GetLocalAlbumController().StartTakePhoto();
                            }
                        });
                    }
                    else
                    {
                        Debuger.Log("log_ver1.0", "BRIRERELCameraStartShootPhoto");
                        BRIRERELControllerManager.Instance().GetLocalAlbumController().StartTakePhoto();
                    }
                }
            });
        }

        public override void StartRecordVideo()
        {
            Debuger.Log("log_ver1.0", "开始录像");
            // Local recording starts before the camera mode is checked, so it runs even if the
            // robot recording never starts.
            BRIRERELControllerManager.Instance().GetLocalAlbumController().StartRecording();
            BRIRERELServiceManager.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemPhotoMode, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        if (result.Value.LongValue != (long)BRIRERELCameraMode.kVideo)
                        {
                            BRIRERELLongParamValue instanceCameraMode = new BRIRERELLongParamValue((long)BRIRERELCameraMode.kVideo);
                            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemPhotoMode, instanceCameraMode, delegate (BRIRERELResult result1)
                            {
                                if (result1.Succeeded)
                                {
                                    Debuger.Log("log_ver1.0", "BRIRERELCameraStartRecordVideo");
                                    BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemStartRecordVideo);
                                }
                            });
                        }
                        else
                        {
                            Debuger.Log("log_ver1.0", "BRIRERELCameraStartRecordVideo");
                            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemStartRecordVideo);
                        }
                    }
                });
        }

        public override void StopRecordVideo()
        {
            Debuger.Log("log_ver1.0", "结束录像");
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemStopRecordVideo, delegate (BRIRERELResult result)
            {
                Debuger.Log("log_ver1.0", "结束相机录像的回调:" + result);
                // Local recording stops in the callback whether the robot's stop succeeded or not.
                BRIRERELControllerManager.Instance().GetLocalAlbumController().StopRecording();
            });
        }

        public override void SendEscEncodingFlag(int flag)
        {
            // Flag 1 sends 2 and then, only on success, sends 1. Flag 2 sends 2 alone. Other flag
            // values do nothing.
            if (flag == 1)
            {
                BRIRERELLongParamValue instance = new BRIRERELLongParamValue(2);
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemEnableMainControllerESCEncoding, instance, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLongParamValue instance1 = new BRIRERELLongParamValue(1);
                        BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemEnableMainControllerESCEncoding, instance1);
                    }
                });
            }
            else if (flag == 2)
            {
                BRIRERELLongParamValue instance = new BRIRERELLongParamValue(2);
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemEnableMainControllerESCEncoding, instance);
            }
        }

        public override void SendAddressing(BRIRERELRobotDeviceType deviceType, BRIRERELAddressingParamValue addressingParamValue, Action<bool> callback)
        {
            if (deviceType == BRIRERELRobotDeviceType.SensorAdapterLed1)
            {
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemSensorAdapterAddressing, addressingParamValue, delegate (BRIRERELResult result)
                {

                    if (result != null)
                    {
                        if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                        {
                            callback(result.Succeeded);
                        }
                        Debuger.Log("log_ver1.0", "SendAddressing:" + result.Succeeded);
                    }
                });
            }
            else if (deviceType == BRIRERELRobotDeviceType.ClawLed1)
            {
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemClawAddressing, addressingParamValue, delegate (BRIRERELResult result)
                {

                    if (result != null)
                    {
                        if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                        {
                            callback(result.Succeeded);
                        }
                        Debuger.Log("log_ver1.0", "SendAddressing:" + result.Succeeded);
                    }
                });
            }
            else
            {
                Debuger.Error("SendAddressing：Unknown deviceType:" + deviceType);
            }
        }

        public override void SendMainControllerWheelSpeed(BRIRERELChassisWheelSpeedParamValue value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemMainControllerWheelSpeed, value);
        }

        public override void SendVideoResolution(int type)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemCameraVideoFormat, new BRIRERELLongParamValue((long)type));
        }

        public override void SendAntiFlicker(int type)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemCameraAntiFlickeringType, new BRIRERELLongParamValue((long)type));
        }

        public override void SendAudio(bool value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemCameraAudioTimer, new BRIRERELBoolParamValue(value));
        }

        public override void SendFirmwareUpgrade()
        {
        }

        public override void SendSDCardFormat()
        {
            Debuger.Log("log_ver1.0", "Format SD Card!");
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemCameraFormatSDCard);
        }

        private BRIRERELAppPage mAppPage = BRIRERELAppPage.kControllingPage;
        public override void SendCurrState(BRIRERELAppPage state, BRIRERELAppScene scene)
        {
            mAppPage = state;
            mAppScene = scene;
            BRIRERELAppStatusParamValue paramValue = new BRIRERELAppStatusParamValue(BRIRERELAppSupportedDevice.kRobomaster);
            paramValue.currentPage = state;
            paramValue.currentScene = scene;
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemCurrentAppStatusUpdate, paramValue);
            Debuger.Log("log_ver1.0", "SendCurrState:" + state + " Scene:" + scene);
        }

        private void SendRobomasterSystemFunctionEnableCache()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemFunctionEnable, mFunctionEnableCache,delegate(BRIRERELResult result) 
            {
                
            });
        }

        public override BRIRERELAppPage GetCurrState()
        {
            return mAppPage;
        }

        IEnumerator SendAppStatus()
        {
            // This loop re-sends the current page once per second for as long as it runs.
            while (true)
            {
                BRIRERELAppStatusParamValue paramValue = new BRIRERELAppStatusParamValue(BRIRERELAppSupportedDevice.kCommon);
                paramValue.currentPage = mAppPage;
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemCurrentAppStatusUpdate, paramValue);
                yield return new WaitForSeconds(1);
            }
        }

        public override void SendSystemSafeMode(BRIRERELSystemSafeMode mode)
        {
            BRIRERELLongParamValue paramValue = new BRIRERELLongParamValue((long)mode);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemSafeMode, paramValue, delegate (BRIRERELResult result)
            {
                bool Succeeded = result.Succeeded;
            });
        }

        public override void SendControlClaw(float claw,float height)
        {
            BRIRERELClawControlParamValue value = new BRIRERELClawControlParamValue();
            // Inputs of -1..1 map to 364..1684 around 1024. Values below about -1.55 go negative
            // and wrap when cast to ushort.
            value.OpenAndClose = (ushort)(1024 + claw * 660);
            value.UpAndDown = (ushort)(1024 + height * 660);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemControlClaw, value);
        }

        private IEnumerator GunLockCountdown()
        {
            while (true)
            {
                // The countdown never drops below zero, and the coroutine runs for the object's
                // whole life.
                GunLockCoundown = Mathf.Max(GunLockCoundown - Time.deltaTime, 0);
                yield return true;
            }
        }

        public override void SendArmorEnterResetID()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemArmorEnterResetID);
        }

        public override void SendArmorCancelResetID()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemArmorCancelResetID);
        }

        public override void SendArmorResetIDSkip()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemArmorResetIDSkip);
        }

        public override void SendGamePadParameter(BRIRERELKeys key, BRIRERELParamValue paramValue)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(key, paramValue);
        }

        public override void SendJudgeConfiguration(string value, Action<bool> callback)
        {
            string[] strs = value.Split(',');
            List<int> tempValue = new List<int>();
            // The last comma-separated piece is skipped, so input is expected to end with a
            // trailing comma: "3,5," gives [3,5]. Any other non-numeric piece makes int.Parse
            // throw.
            for (int i = 0; i < strs.Length - 1; i++)
            {
                tempValue.Add(int.Parse(strs[i]));
            }
            BRIRERELListParamValue JudgeValue = new BRIRERELListParamValue();
            JudgeValue.list = tempValue;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemJudgeConfiguration, JudgeValue, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    if (callback != null)
                    {
                        callback(result.Succeeded);
                    }
                }
            });
        }

        public override void SendBattleInfo(string value, Action<bool> callback)
        {
            string[] strs = value.Split(',');
            List<int> tempValue = new List<int>();
            for (int i = 0; i < strs.Length - 1; i++)
            {
                tempValue.Add(int.Parse(strs[i]));
            }
            BRIRERELListParamValue JudgeValue = new BRIRERELListParamValue();
            JudgeValue.list = tempValue;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemBattleInfo, JudgeValue, delegate (BRIRERELResult result)
            {
                if (result.Succeeded && callback != null)
                {
                    callback(result.Succeeded);
                }
            });
        }

        public override void SendSightRect(UnityEngine.Vector2 value)
        {
            Debuger.Warning("log_ver1.0", "[UC] Send SightRect: " + value);
            // Screen coordinates in -1..1 are mapped to 0..10000: 0 becomes 5000, and -1 becomes
            // 0. The zoomed-in and zoomed-out positions are set to the same point.
            value = (value + Vector2.one) * 0.5f;
            BRIRERELSightBeadPositionParamValue paramValue = new BRIRERELSightBeadPositionParamValue();
            paramValue.zoomInSightBeadPositionX = (int)(value.x * 10000);
            paramValue.zoomInSightBeadPositionY = (int)(value.y * 10000);
            paramValue.zoomOutSightBeadPositionX = (int)(value.x * 10000);
            paramValue.zoomOutSightBeadPositionY = (int)(value.y * 10000);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition, paramValue, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Warning("log_ver1.0", "[UC] Send Sight Rect Success");
                }
            });
        }

        public override void SendDeviceSpeakerLanguage(COMMON.BRIRERELLanguageType value)
        {
            value = COMMON.Languages.AppLanguageType2RobotLanguageType(value);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemDeviceLanguage, new BRIRERELLongParamValue((long)value), delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Warning("log_ver1.0", "[UC] SendDeviceSpeakerLanguage Success");
                }
            });
        }

        public override void SendDeviceSpeakerVolumn(long value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemDeviceVolume, new BRIRERELLongParamValue(value), delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Warning("log_ver1.0", "[UC] SendDeviceSpeakerVolumn Success");
                }
            });
        }

        public override void SendSystemChassisSpeedLevel(long value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemChassisSpeedLevel, new BRIRERELLongParamValue(value), delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Warning("log_ver1.0", "[UC] SendSystemChassisSpeedLevel Success");
                }
            });
        }

        public override void SendSystemChassisParam(BRIRERELKeys key, float value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(key, new BRIRERELFloatParamValue(value), delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Warning("log_ver1.0", "[UC] SendSystemChassisParam Success");
                }
                else
                {
                    Debuger.Warning("log_ver1.0", "[UC] SendSystemChassisParam Error");
                }
            });
        }

        public override void SendAutoBackWhenDisconnect(bool value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemReturnEnabled, new BRIRERELBoolParamValue(value), delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Warning("log_ver1.0", "[UC] BRIRERELRobomasterSystemReturnEnabled Success");
                }
            });
        }

        public override void SendAcceleratorInfo(float x,float y,float z)
        {
            BRIRERELMobileAcceleratorInfoParamValue paramValue = new BRIRERELMobileAcceleratorInfoParamValue();
            paramValue.X = x;
            paramValue.Y = y;
            paramValue.Z = z;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemMobileAcceleratorInfo, paramValue);
        }

        public override void SendGyroRotationRate(float x, float y, float z)
        {
            BRIRERELMobileGyroRotationRateParamValue paramValue = new BRIRERELMobileGyroRotationRateParamValue();
            paramValue.X = x;
            paramValue.Y = y;
            paramValue.Z = z;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemMobileGyroRotationRate, paramValue);
        }

        public override void SendGyroAttitudeAngle(float x, float y, float z)
        {
            BRIRERELMobileGyroAttitudeAngleParamValue paramValue = new BRIRERELMobileGyroAttitudeAngleParamValue();
            paramValue.X = x;
            paramValue.Y = y;
            paramValue.Z = z;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemMobileGyroAttitudeAngle, paramValue);
        }

        public override void EnableAccelerometerInfoPush(bool enable)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemMobileAcceleratorInfoPushEnabled, new BRIRERELBoolParamValue(enable));
        }

        public override void EnableGyroAttitudeAnglePush(bool enable)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemMobileGyroAttitudeAnglePushEnabled, new BRIRERELBoolParamValue(enable));
        }

        public override void EnableGyroRotationRatePush(bool enable)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemMobileGyroRotationRatePushEnabled, new BRIRERELBoolParamValue(enable));
        }

        public override void SendRobomasterSystemBarrelCoolDown()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemResetCurrentCoolDownOfBarrel, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "[UC] Send RobomasterSystemBarrelCoolDown Success");
                }
            });
        }

        public override void RobomasterSystemResetBarrelOverheat()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemResetBarrelOverheat, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Log("log_ver1.0", "[UC] Send RobomasterSystemResetBarrelOverheat Success");
                }
            });
        }

        public override void StartGimbalAutoCalibrate(Action<bool> callback)
        {
            Debuger.Log("log_ver1.0", "开始云台校准");
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemGimbalCalibrate, delegate (BRIRERELResult result)
            {
                if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                {
                    callback(true);
                }
            });
        }

        public override void StartMainControllerIMUCalibrate( Action<bool> callback)
        {
            Debuger.Log("log_ver1.0", "开始底盘校准");
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemMainControllerIMUCalibrate, delegate (BRIRERELResult result) {
                if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                {
                    callback(result.Succeeded);
                }
            });
        }

        public override void StopMainControllerIMUCalibrate( Action<bool> callback)
        {
            Debuger.Log("log_ver1.0", "停止底盘校准");
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemMainControllerIMUCalibrateStop, delegate (BRIRERELResult result) {
                if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                {
                    callback(result.Succeeded);
                }
            });
        }

        private BRIRERELFunctionEnableParamValue mFunctionEnableCache = new BRIRERELFunctionEnableParamValue();
        public override void SendRobomasterSystemFunctionEnable(BRIRERELFunctionEnableParamValue pFunctionEnableParam)
        {
            // Each change is merged into the cache before sending, so the cache can be resent as a
            // whole after a reconnect.
            foreach (BRIRERELFunctionEnableInfo item in pFunctionEnableParam.list)
            {
                mFunctionEnableCache.SetFunctionEnable(item.id, item.enable);
            }
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemFunctionEnable, pFunctionEnableParam, delegate(BRIRERELResult result) 
            {
                Debuger.Warning("log_ver1.0", "[UC] SendRobomasterSystemFunctionEnable return:" + result.Succeeded + " errorcode: " + result.ErrorCode);
            });
        }

        public override void SendRobotShutdown(Action<bool> callback)
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemShutdown, delegate (BRIRERELResult result)
            {
                if (callback != null)
                {
                    callback(result.Succeeded);
                }
            });
        }

        public override void SetLowPowerConsumption(bool isOn, int time = 300, Action<bool> callback = null)
        {
            if (isOn)
            {
                BRIRERELLowPowerConsumptionParamValue paramValue = new BRIRERELLowPowerConsumptionParamValue();
                paramValue.enable = true;
                paramValue.time = time;
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption, paramValue, delegate (BRIRERELResult result)
                 {
                     if (callback != null)
                     {
                         callback(result.Succeeded);
                     }
                 });
            }
            else
            {
                BRIRERELLowPowerConsumptionParamValue paramValue = new BRIRERELLowPowerConsumptionParamValue();
                paramValue.enable = false;
                paramValue.time = time;
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption, paramValue, delegate (BRIRERELResult result)
                 {
                     if (callback != null)
                     {
                         callback(result.Succeeded);
                     }
                 });
            }
        }

        public override void SetLowPowerConsumptionEnterOrExit(bool isEnter, Action<bool> callback = null)
        {
            if (isEnter)
            {
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumptionEnter,
                    delegate (BRIRERELResult result)
                    {
                        if (callback != null)
                        {
                            callback(result.Succeeded);
                        }
                    });
            }
            else
            {
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumptionExit,
                    delegate (BRIRERELResult result)
                    {
                        if (callback != null)
                        {
                            callback(result.Succeeded);
                        }
                    });
            }
        }

        public override void SendwifiChannelSelectionMode(BRIRERELWiFiChannelSelectionMode mode)
        {
            long paramValue = (int)mode;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkChannelSelectionMode, new BRIRERELLongParamValue(paramValue), delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Warning("log_ver1.0", "[UC] BRIRERELWiFiLinkChannelSelectionMode Success");
                }
            });
        }

        public override void SendWiFiLinkSNRPushEnabled(bool value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkSNRPushEnabled, new BRIRERELBoolParamValue(value),delegate(BRIRERELResult result) 
            {
                if (result.Succeeded)
                {
                    Debuger.Warning("log_ver1.0", "[UC] BRIRERELWiFiLinkSNRPushEnabled Success");
                }
            });
        }

        public override void SendWiFiLinkCurrentChannelNumber(long value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemWiFiLinkCurrentChannelNumber, new BRIRERELLongParamValue(value), delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Warning("log_ver1.0", "[UC] BRIRERELWiFiLinkCurrentChannelNumber Success");
                }
            });
        }

        public override void SendCustomUIFunctionEventInfo(BRIRERELCustomUIFunctionEventInfoParamValue functionEventInfoParamValue)
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemCustomUIFunctionEventInfo, functionEventInfoParamValue, delegate (BRIRERELResult res)
            {
            });
        }
    }
}

/*
 * Connects the app to the robot service: each IControl operation becomes a command on
 * BRIRERELServiceManager.Instance.Command, and each pushed robot value becomes an event on a
 * RobotListener. Start subscribes to a fixed set of state keys under this controller as owner.
 * AddListener opens further subscriptions on demand, converting raw results into typed arguments,
 * and RemoveListener and OnDestroy close them. Several fields cache robot state: connection flag,
 * gimbal angles, device lists, buff snapshot, chassis mode, app page and function flags. The
 * connection handler resends the cached page, scene and flags whenever the robot reconnects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BRIREREL.Foundations;
using System;
using BRIREREL;

using static BRIREREL.Foundations.BaseEventMachine;

namespace Base.CONTROL
{
    /// <summary>
    /// Unity component kept as a single instance: Awake stores the first instance in a static field
    /// and removes any later one, so Instance returns the controller that woke first. Callers use
    /// the IControl surface and never call the service themselves; every write, action and
    /// subscription in this class goes through the same command object.
    /// </summary>
    public class RealController : IControl
    {
        /// <summary>
        /// Static and shared across the class; set in Awake by the first controller and never
        /// replaced while that instance lives.
        /// </summary>
        protected static IControl mInstance;

        /// <summary>
        /// Written only by the system-connection push handled in Start. IsConnect reports the last
        /// pushed value and is false until the first push arrives.
        /// </summary>
        private bool mIsConnect = false;
        /// <summary>
        /// Written only by the WiFiLinkMode branch of AddListener, so GetLinkMode stays None until
        /// some caller has subscribed to that key and a push has arrived.
        /// </summary>
        private LinkMode mLinkMode = LinkMode.None;

        /// <summary>
        /// Pitch, yaw and yawOpposite are written into this field by the attitude push and by
        /// PullValue on the attitude key; roll and the three speeds are forwarded to callers but
        /// not kept.
        /// </summary>
        private GimbalAttitude mGimbalAttitude = new GimbalAttitude();
        /// <summary>
        /// Last value written through GimbalControlMode. SendPose writes 0 on each call, so it
        /// reads 0 after any stick frame.
        /// </summary>
        private int mGimbalControlMode = 0;

        /// <summary>
        /// Created on first use by the Listener property. Every push handler sends through it, and
        /// AddListener and RemoveListener register and drop callbacks on it.
        /// </summary>
        private RobotListener mListener;
        /// <summary>
        /// Time left before a held trigger is reported to listeners again. It starts at 0, so the
        /// first press only arms the timer and the report comes on the next frame.
        /// </summary>
        private float mFireTime = 0;
        /// <summary>
        /// Buff list from the previous buffs push. The next push is compared against it to find
        /// which buffs were added and which were removed.
        /// </summary>
        private List<BRIRERELBuffInfoParamValue> mOldBuffs = new List<BRIRERELBuffInfoParamValue>();
        /// <summary>
        /// Seconds between fire events sent to listeners while fire id 1 keeps arriving.
        /// </summary>
        private float mFireClock = 0.12f;

        /// <summary>
        /// Set by SendUnderpanPosition and cleared when the task status push reports a nonzero
        /// status for the chassis position task. SendUnderpanStop sends a cancel request only while
        /// it is set.
        /// </summary>
        private bool isUnderpanPositionMove = false;

        /// <summary>
        /// One instance reused for every arm pose. SendRobotArmPose writes all of its fields before
        /// encoding, so nothing from an earlier frame carries into the next.
        /// </summary>
        private BRIRERELArmControlParamValue armControlParamValue = new BRIRERELArmControlParamValue();

        /// <summary>
        /// Key of the script that the scratch state push last reported as Running. It becomes null
        /// when an idle state arrives, and other states leave it unchanged.
        /// </summary>
        private string mRunningSkillId = null;
        /// <summary>
        /// True only while the last scratch state push reported CustomSkillRunning. SendCustomSkill
        /// reads it to choose between starting and stopping skill 1200.
        /// </summary>
        private bool mIsRunningCustomSkill = false;
        /// <summary>
        /// Scene last passed to SendCurrState. The connection handler resends it with mAppPage each
        /// time the robot connects.
        /// </summary>
        private BRIRERELAppScene mAppScene;

        /// <summary>
        /// Returns the static instance. It is null until some controller's Awake has run.
        /// </summary>
        public static IControl Instance
        {
            get
            {
                return mInstance;
            }
        }

        /// <summary>
        /// Runs before Start. A second controller logs an error and destroys only its own
        /// component, leaving its GameObject in place; the existing instance keeps serving.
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

        /// <summary>
        /// Sets up the gun lock and the subscriptions the controller needs whatever screen is open.
        /// Every subscription here uses this object as owner, so the single StopListening(this) in
        /// OnDestroy drops all of them.
        /// </summary>
        private void Start()
        {
            // The countdown coroutine is the only code shown that lowers GunLockCoundown. SendFire
            // refuses to fire while that value is above zero, so without it the countdown would
            // never end.
            StartCoroutine(GunLockCountdown());
            // Firing starts locked: SendFire replaces the id with 0 while GunLock stays true.
            GunLock = true;
            // Each attitude push updates the cached angles, then sends all seven values to
            // listeners in a fixed order: pitch, yaw, roll, yawOpposite, then the pitch, yaw and
            // roll speeds. Handlers must read their arguments in that order.
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELGimbalAttitude, this, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    // The as-cast gives null for any other param type, and the push is then
                    // dropped without updating the cache or telling listeners.
                    BRIRERELGimbalAttitudeParamValue paramValue = result.Value as BRIRERELGimbalAttitudeParamValue;
                    if (paramValue != null)
                    {
                        mGimbalAttitude.Pitch = paramValue.pitch;
                        mGimbalAttitude.Yaw = paramValue.yaw;
                        mGimbalAttitude.YawOpposite = paramValue.yawOpposite;
                        Listener.Send(BRIRERELKeys.BRIRERELGimbalAttitude,
                            paramValue.pitch, paramValue.yaw, paramValue.roll, paramValue.yawOpposite, paramValue.pitchSpeed, paramValue.yawSpeed, paramValue.rollSpeed);
                    }
                }
            }, true);

            // A change in connection triggers a resync. On connect the robot receives, in this
            // order, the cached page and scene, every function flag merged so far, and FPV chassis
            // control mode; only after that are listeners told. On disconnect the device list is
            // emptied.
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemConnection, this, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    mIsConnect = result.Value.BoolValue;
                    if (mIsConnect)
                    {
                        // Sends the values cached by the last SendCurrState call, or the field
                        // defaults (kControllingPage and the scene field's default) if it was
                        // never called.
                        SendCurrState(mAppPage, mAppScene);
                        SendRobomasterSystemFunctionEnableCache();
                        SendUnderpanControlMode(ControlMode.FPV);
                    }
                    else
                    {
                        // An empty list after a disconnect means the next working-devices push
                        // sees every present device as new, so each device's connect event is
                        // raised again after reconnecting.
                        WorkingDeviceList = new List<BRIRERELRobotDeviceType>();
                    }
                    Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemConnection, mIsConnect);
                    Debuger.Log("log_ver1.0", "RealController----->BRIRERELRobomasterSystemConnection mIsConnect: " + mIsConnect);
                }
            }, true);
            // When a gamepad connects, the robot plays its LED effect and recenters the gimbal.
            // The connection value is sent to listeners whether it is true or false.
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, this, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    bool isGamePadConnected = result.Value.BoolValue;
                    if(isGamePadConnected)
                    {
                        BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemLEDLightEffect);
                        BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELGimbalResetPosition);
                    }
                    Listener.Send(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, isGamePadConnected);
                }
            }, true);
            // Same LED effect and gimbal reset as for the gamepad, but only for a successful true
            // value; nothing is sent to listeners for this key.
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELGimbalConnection, this, delegate (BRIRERELResult result)
            {
                if (result.Succeeded && result.Value.BoolValue)
                {
                    BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemLEDLightEffect);
                    BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELGimbalResetPosition);
                }
            }, true);
            // Task progress is sent to listeners as taskId, percent and status. For the chassis
            // position task, any nonzero status ends the position move, so a later
            // SendUnderpanStop no longer sends a cancel request.
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemTaskStatus, this, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    BRIRERELTaskStatusParamValue taskStatusParam = result.Value as BRIRERELTaskStatusParamValue;
                    Debuger.Log("log_ver1.0", "BRIRERELRobomasterSystemTaskStatus task: " + taskStatusParam.taskId + " percent: " + taskStatusParam.percent + " status: " + taskStatusParam.status);
                    if (taskStatusParam != null)
                    {
                        // Status 0 leaves the flag set. Every other status clears it, whatever
                        // that status means.
                        if (taskStatusParam.status != 0 && taskStatusParam.taskId == BRIRERELTaskType.kUnderpanControlModeTaskId)
                        {
                            isUnderpanPositionMove = false;
                        }
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemTaskStatus, taskStatusParam.taskId, taskStatusParam.percent, taskStatusParam.status);
                    }
                }
            }, true);
            // Keeps WorkingDeviceList in step with the robot. Presence changes for four device
            // kinds (gimbal, water gun, arm and claw) become common events; other device kinds are
            // only forwarded in the full list.
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, this,
            delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    BRIRERELListParamValue listParam = result.Value as BRIRERELListParamValue;
                    if (listParam != null)
                    {
                        // Each raw entry is a numeric device code cast straight to the enum, in
                        // the order the push lists them.
                        List<BRIRERELRobotDeviceType> workingDevices = new List<BRIRERELRobotDeviceType>();
                        for (int i = 0; i < listParam.list.Count; i++)
                        {
                            workingDevices.Add((BRIRERELRobotDeviceType)listParam.list[i]);
                        }
                        // An event fires only when a kind's presence differs between the previous
                        // and new lists. Example: the old list lacks the arm and the new one has
                        // it, so Event_RobotArmConnect goes out with true. A device present in
                        // both lists, or absent from both, sends nothing.
                        if (workingDevices.Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL) != WorkingDeviceList.Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL))
                        {
                            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotGimbalConnect, workingDevices.Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL));
                        }
                        if (workingDevices.Contains(BRIRERELRobotDeviceType.WATER_GUN) != WorkingDeviceList.Contains(BRIRERELRobotDeviceType.WATER_GUN))
                        {
                            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotWaterGunConnect, workingDevices.Contains(BRIRERELRobotDeviceType.WATER_GUN));
                        }
                        if (workingDevices.Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_ARM) != WorkingDeviceList.Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_ARM))
                        {
                            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotArmConnect, workingDevices.Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_ARM));
                        }
                        if (workingDevices.Contains(BRIRERELRobotDeviceType.Claw) != WorkingDeviceList.Contains(BRIRERELRobotDeviceType.Claw))
                        {
                            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotClawConnect, workingDevices.Contains(BRIRERELRobotDeviceType.Claw));
                        }
                        // Replaced only after all four comparisons, because they need the previous
                        // list.
                        WorkingDeviceList = workingDevices;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, WorkingDeviceList);
                        Debuger.Log("log_ver1.0", "working devices num:" + GetWorkingDeviceIDList().Count);
                        for (int i = 0; i < GetWorkingDeviceIDList().Count; i++)
                        {
                            Debuger.Log("log_ver1.0", "devices: " + GetWorkingDeviceIDList()[i]);
                        }
                    }
                }
            }, true);
            // Each exceptions push replaces the whole error state. Every per-device list and the
            // flat message list are emptied first and then refilled from the new list, so an error
            // code missing from a push counts as gone.
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, this,
            delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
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
                    // When the push carries no list, the lists stay empty and listeners are not
                    // told.
                    if (listParam != null && listParam.list != null)
                    {
                        for (int i = 0; i < listParam.list.Count; i++)
                        {
                            // Bits 16 to 31 of each code select the device type. Example:
                            // 0x00030005 masks to 0x00030000 and shifts right by 16 to type 3, and
                            // the whole code, narrowed to int, is filed under type 3.
                            int type = (int)((listParam.list[i] & 0x00000000ffff0000) >> 16);
                            tmpList.ContainsKey((BRIRERELRobotDeviceType)type);
                            // The dictionary holds a list only for each value the device type enum
                            // declares, so this lookup succeeds only when the type taken from the
                            // code is one of those values.
                            tmpList[(BRIRERELRobotDeviceType)type].Add((int)listParam.list[i]);
                        }
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemExceptions, listParam.list);
                        // The flat list gets the raw codes in push order; the per-device lists
                        // hold the same codes grouped by type.
                        GetWorkingDeviceMessageList().AddRange(listParam.list);
                    }
                }
            }, true);
        }

        /// <summary>
        /// Drops every subscription owned by this controller: those opened in Start and those from
        /// AddListener calls that passed no owner.
        /// </summary>
        private void OnDestroy()
        {
            BRIRERELServiceManager.Instance.Command.StopListening(this);
        }

        /// <summary>
        /// Returns the flag cached from the last connection push; it does not query the robot.
        /// </summary>
        public override bool IsConnect() { return mIsConnect; }

        /// <summary>
        /// Returns the mode cached by the WiFiLinkMode subscription; see the field for when it
        /// changes.
        /// </summary>
        public override LinkMode GetLinkMode() { return mLinkMode; }

        /// <summary>
        /// Returns the cached field. The attitude push and PullValue update it; this call does not
        /// ask the robot.
        /// </summary>
        public override GimbalAttitude GetGimbalAttitude() { return mGimbalAttitude; }

        /// <summary>
        /// Reading returns the stored value. Writing stores the value and, for modes 0, 1 and 2,
        /// sends it at once without waiting for a reply.
        /// </summary>
        public override int GimbalControlMode
        {
            get
            {
                return mGimbalControlMode;
            }
            set
            {
                mGimbalControlMode = value;
                // Mode 2 is sent as 0, the same as mode 0; only mode 1 sends 1. Any other value is
                // stored but nothing is sent.
                switch (mGimbalControlMode)
                {
                    case 0:
                        {
                            BRIRERELServiceManager.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELGimbalControlMode, (ulong)0);
                            break;
                        }
                    case 1:
                        {
                            BRIRERELServiceManager.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELGimbalControlMode, (ulong)1);
                            break;
                        }
                    case 2:
                        {
                            BRIRERELServiceManager.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELGimbalControlMode, (ulong)0);
                            break;
                        }
                }
            }
        }

        public override void CreateConnect(string search, string scene)
        {
        }

        /// <summary>
        /// Sent without a callback, so the caller never learns whether the robot accepted the SSID.
        /// </summary>
        public override void SendWifiSSID(string ssid)
        {
            Debuger.Warning("log_ver1.0", "---------->Send Wifi SSID : " + ssid);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELWiFiLinkSSID, new BRIRERELStringParamValue(ssid), null);
        }

        /// <summary>
        /// Only the fact of the call is logged, never the password. No reply reaches the caller.
        /// </summary>
        public override void SendWifiPassword(string password)
        {
            Debuger.Warning("log_ver1.0", "---------->Send Wifi password");
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELWiFiLinkPassword, new BRIRERELStringParamValue(password), null);
        }

        /// <summary>
        /// Fire and forget: the reboot is requested with a null callback, so no result is seen
        /// here.
        /// </summary>
        public override void SendWifiReboot()
        {
            Debuger.Warning("log_ver1.0", "---------->Send Wifi Reboot");
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELWiFiLinkReboot, null);
        }

        /// <summary>
        /// Battery-side reboot of the whole device, also requested with a null callback.
        /// </summary>
        public override void SendRebootDevice()
        {
            Debuger.Warning("log_ver1.0", "---------->Send Reboot Device");
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterBatteryReboot, null);
        }

        /// <summary>
        /// Sends the country code with a 5G support flag. The stored setting WiFiCountryCodeSwitch
        /// defaults to 1 when absent, and only a stored 0 turns sending off. A null or empty code
        /// sends nothing at all.
        /// </summary>
        public override void SendCountryCode(string countryCode)
        {
            if (BRIRERELPlayerPrefs.GetInt("WiFiCountryCodeSwitch", 1) == 0)
                return;
            if (!string.IsNullOrEmpty(countryCode))
            {
                BRIRERELCountryCodeParamValue countryParam = new BRIRERELCountryCodeParamValue();
                countryParam.countryCode = countryCode;
                // Only on Android is the native controller asked whether the phone supports 5G;
                // every other platform reports support.
                if (Application.platform == RuntimePlatform.Android)
                {
                    countryParam.isSupport5G = BRIRERELControllerManager.Instance().GetNativeController().GetIsMobileSupport5G();
                }
                else
                {
                    countryParam.isSupport5G = true;
                }
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELAirLinkCountryCode, countryParam, null);
                Debuger.Log("log_ver1.0", "设置国家码为:" + countryCode);
            }
        }

        /// <summary>
        /// Registers callback on the local RobotListener, then, for a key with a branch below,
        /// opens a service subscription whose handler turns the raw value into typed arguments and
        /// sends them through the RobotListener under that key. The owner defaults to this
        /// controller, and RemoveListener must get the same owner to close it. A key with no branch
        /// only registers the local callback and opens no subscription.
        /// </summary>
        public override void AddListener(BRIRERELKeys key, OnEvent callback, object listener)
        {
            Listener.Add(key, callback);
            if (listener == null)
                listener = this;
            if (key == BRIRERELKeys.BRIRERELRobomasterSystemSerialNumber)
            {
                // The serial number is sent to listeners as a string read through StringValue.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemSerialNumber, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemSerialNumber, result.Value.StringValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraIsRecording)
            {
                // Recording state is sent as bool.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraIsRecording, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELCameraIsRecording, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemFirmwareVersion)
            {
                // The firmware version is sent as a raw long, not split into parts.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemFirmwareVersion, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemFirmwareVersion, result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELAirLinkSignalQuality)
            {
                // Signal quality is sent as int.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELAirLinkSignalQuality, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELAirLinkSignalQuality, result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELWiFiLinkMode)
            {
                // This is the only writer of mLinkMode. The int is cast to LinkMode, cached, and
                // then sent, so GetLinkMode tracks the robot only while this subscription is open.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELWiFiLinkMode, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        mLinkMode = (LinkMode)result.Value.IntValue;
                        Listener.Send(BRIRERELKeys.BRIRERELWiFiLinkMode, mLinkMode);
                        Debuger.Log("log_ver1.0", "RealController----->BRIRERELWiFiLinkMode mLinkMode: " + mLinkMode);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELWiFiLinkCurrentChannelNumber)
            {
                // Current channel number is sent as int; SendWiFiLinkCurrentChannelNumber writes
                // the same key.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELWiFiLinkCurrentChannelNumber, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELWiFiLinkCurrentChannelNumber, result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent)
            {
                // Robot battery percent is sent as int, while the gamepad battery below is sent as
                // long, so handlers must cast each one to its own type.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadBatteryPercent)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryPercent, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryPercent, result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemTotalMileage)
            {
                // Total mileage and total driving time are both sent as raw longs.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemTotalMileage, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemTotalMileage, result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemTotalDrivingTime)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemTotalDrivingTime, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemTotalDrivingTime, result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELWiFiLinkSSID)
            {
                // The SSID and password pushes must carry a BRIRERELStringParamValue; its value
                // field is sent as a string.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELWiFiLinkSSID, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELStringParamValue stringParam = result.Value as BRIRERELStringParamValue;
                        Listener.Send(BRIRERELKeys.BRIRERELWiFiLinkSSID, stringParam.value);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELWiFiLinkPassword)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELWiFiLinkPassword, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELStringParamValue stringParam = result.Value as BRIRERELStringParamValue;
                        Listener.Send(BRIRERELKeys.BRIRERELWiFiLinkPassword, stringParam.value);
                    }
                }, true);
            }else if(key == BRIRERELKeys.BRIRERELVisionDetectionEnable)
            {
                // Sends the detection type the robot currently has enabled; SendDetectionEnable
                // writes this key.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELVisionDetectionEnable, listener,
                    delegate (BRIRERELResult result)
                    {
                    if (result.Succeeded)
                    {
                        BRIRERELDetectionEnableParamValue paramValue = result.Value as BRIRERELDetectionEnableParamValue;
                        Listener.Send(BRIRERELKeys.BRIRERELVisionDetectionEnable, paramValue.type);
                        Debuger.Log("log_ver1.0", "RealController:-----> 当前的视觉功能为：" +paramValue.type);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionMarkerRunningStatus)
            {
                // The marker, head-and-shoulder and aimbot pushes send only the rectangles. Human
                // detection and tracking also send status and exception code. Pushes of another
                // param type are dropped.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELVisionMarkerRunningStatus, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            BRIRERELVisionRunningStatusParamValue paramValue = result.Value as BRIRERELVisionRunningStatusParamValue;
                            if (paramValue != null)
                            {
                                Listener.Send(BRIRERELKeys.BRIRERELVisionMarkerRunningStatus, paramValue.Rects);
                            }
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionHeadAndShoulderStatus)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELVisionHeadAndShoulderStatus, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            BRIRERELVisionRunningStatusParamValue paramValue = result.Value as BRIRERELVisionRunningStatusParamValue;
                            if (paramValue != null)
                            {
                                Listener.Send(BRIRERELKeys.BRIRERELVisionHeadAndShoulderStatus, paramValue.Rects);
                            }
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionHumanDetectionRunningStatus)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELVisionHumanDetectionRunningStatus, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            BRIRERELVisionRunningStatusParamValue paramValue = result.Value as BRIRERELVisionRunningStatusParamValue;
                            if (paramValue != null)
                            {
                                Listener.Send(BRIRERELKeys.BRIRERELVisionHumanDetectionRunningStatus, paramValue.Rects, paramValue.Status,paramValue.ExceptionCode);
                            }
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionTrackingRunningStatus)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELVisionTrackingRunningStatus, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            BRIRERELVisionRunningStatusParamValue paramValue = result.Value as BRIRERELVisionRunningStatusParamValue;
                            if (paramValue != null)
                            {
                                Listener.Send(BRIRERELKeys.BRIRERELVisionTrackingRunningStatus, paramValue.Rects, paramValue.Status, paramValue.ExceptionCode);
                            }
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionAimbotRunningStatus)
            {
                // Subscribed with false as the last argument, unlike most keys in this method.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELVisionAimbotRunningStatus, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            BRIRERELVisionRunningStatusParamValue paramValue = result.Value as BRIRERELVisionRunningStatusParamValue;
                            if (paramValue != null)
                            {
                                Listener.Send(BRIRERELKeys.BRIRERELVisionAimbotRunningStatus, paramValue.Rects);
                            }
                        }
                    }, false);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionUserConfirm)
            {
                // Confirm and cancel come through separate keys, each sent as bool;
                // SendUserConfirmAutoAim triggers the matching action.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELVisionUserConfirm, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELVisionUserConfirm, result.Value.BoolValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionUserCancel)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELVisionUserCancel, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELVisionUserCancel, result.Value.BoolValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELArmorResetStatus)
            {
                // Armor reset state is sent as bool; the enter, cancel and skip actions further
                // down drive it.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELArmorResetStatus, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELArmorResetStatus, result.Value.BoolValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELArmorResetStatus)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELArmorResetStatus, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELArmorResetStatus, result.Value.BoolValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELArmorResetStatus)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELArmorResetStatus, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELArmorResetStatus, result.Value.BoolValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELArmorResetStatus)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELArmorResetStatus, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELArmorResetStatus, result.Value.BoolValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELArmorResetStatus)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELArmorResetStatus, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELArmorResetStatus, result.Value.LongValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterClawConnection)
            {
                // Connection pushes for the claw, arm, ToF, servo and sensor adapter are each sent
                // as bool and logged.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterClawConnection, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterClawConnection, result.Value.BoolValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterClawConnection " + result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterArmConnection)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterArmConnection, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterArmConnection, result.Value.BoolValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterArmConnection " + result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterTOFConnection)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterTOFConnection, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterTOFConnection, result.Value.BoolValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterTOFConnection " + result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterServoConnection)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterServoConnection, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterServoConnection, result.Value.BoolValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterServoConnection " + result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSensorAdapterConnection)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSensorAdapterConnection, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSensorAdapterConnection, result.Value.BoolValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterSensorAdapterConnection " + result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterTOFOnlineModules)
            {
                // The online-module pushes use a direct cast, so a different param type raises
                // InvalidCastException in the handler. The raw module list is sent unchanged.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterTOFOnlineModules, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELListParamValue temp = (BRIRERELListParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterTOFOnlineModules, temp.list);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterTOFOnlineModules " + temp.list.Count);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterServoOnlineModules)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELListParamValue temp = (BRIRERELListParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, temp.list);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterServoOnlineModules " + temp.list.Count);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSensorAdapterOnlineModules)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSensorAdapterOnlineModules, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELListParamValue temp = (BRIRERELListParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSensorAdapterOnlineModules, temp.list);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterSensorAdapterOnlineModules " + temp.list.Count);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterTOFInfoSubscribe)
            {
                // ToF readings are sent as the param's DistanceDatas collection, again through a
                // direct cast.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterTOFInfoSubscribe, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        DJITOFDistanceParamValue temp = (DJITOFDistanceParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterTOFInfoSubscribe, temp.DistanceDatas);
                    }
                }, true);
            }
            else if(key == BRIRERELKeys.BRIRERELRobomasterArmPositionSubscribe)
            {
                // The arm position arrives as integers and is sent as a Vector2 built from X and
                // Y, with no scaling.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterArmPositionSubscribe, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELVector2DIntParamValue temp = (BRIRERELVector2DIntParamValue)result.Value;
                        Vector2 tv2 = new Vector2(temp.X, temp.Y);
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterArmPositionSubscribe, tv2);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterArmReachLimitX)
            {
                // Reach-limit flags for X and for Y come through separate keys, each sent as bool.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterArmReachLimitX, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterArmReachLimitX, result.Value.BoolValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterArmReachLimitX " + result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterArmReachLimitY)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterArmReachLimitY, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterArmReachLimitY, result.Value.BoolValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterArmReachLimitY " + result.Value.BoolValue);
                    }
                }, true);
            }
            else if(key == BRIRERELKeys.BRIRERELRobomasterArmControlMode)
            {
                // The long value is narrowed to int and then cast to the arm control mode enum;
                // SendRoboticArmControlMode writes the same key.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterArmControlMode, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELArmControlMode tMode = (BRIRERELArmControlMode)(int)result.Value.LongValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterArmControlMode, tMode);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterArmControlMode " + tMode);
                    }
                }, true);
            }
            else if(key == BRIRERELKeys.BRIRERELRobomasterClawInfoSubscribe)
            {
                // Claw info is sent as a raw long.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterClawInfoSubscribe, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterClawInfoSubscribe, result.Value.LongValue);
                        Debuger.Log("log_ver1.0", "BRIRERELRobomasterArmPositionSubscribe " + result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterServoInfoSubscribe)
            {
                // Servo info is sent as the param's Datas collection.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterServoInfoSubscribe, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELServoInfoSubscribeParamValue temp = (BRIRERELServoInfoSubscribeParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterServoInfoSubscribe, temp.Datas);
                    }
                }, true);
            }
            else if(key == BRIRERELKeys.BRIRERELRobomasterSensorAdapterInfoSubscribe)
            {
                // Sensor adapter readings are sent as the param's SensorAdapterData.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSensorAdapterInfoSubscribe, listener, 
                delegate (BRIRERELResult result) 
                {
                    if (result.Succeeded)
                    {
                        BRIRERELSensorAdapterDataSubscribeParamValue temp = (BRIRERELSensorAdapterDataSubscribeParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSensorAdapterInfoSubscribe, temp.SensorAdapterData);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELMainControllerArmServoID)
            {
                // The whole servo-ID param is sent, the same type that SendRoboticArmInstall and
                // SendRoboticArmUnInstall write.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELMainControllerArmServoID, listener,
                delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELArmServoIDParamValue temp = (BRIRERELArmServoIDParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELMainControllerArmServoID, temp);
                        Debuger.Log("log_ver1.0", "BRIRERELMainControllerArmServoID:  MainServoID:" + temp.MainServoID+",ViceServoID:" + temp.ViceServoID);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraVideoFormat)
            {
                // The raw int is cast to the video format enum; SendVideoResolution writes this
                // key.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraVideoFormat, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELCameraVideoFormat, (BRIRERELCameraVideoFormat)result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraAntiFlicker)
            {
                // The raw int is cast to the anti-flicker enum; SendAntiFlicker writes this key,
                // and PullValue reads it back as a plain int.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraAntiFlicker, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELCameraAntiFlicker, (BRIRERELCameraAntiFlickerType)result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraVideoTransRate)
            {
                // Video transmission rate is sent as int.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraVideoTransRate, listener,
                    delegate (BRIRERELResult result)
                    {
                        if (result.Succeeded)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELCameraVideoTransRate, result.Value.IntValue);
                        }
                    }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraIsShootingPhoto)
            {
                // Photo-in-progress, camera connection and the SD card flags are each sent as
                // bool.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraIsShootingPhoto, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        bool b = result.Value.BoolValue;
                        Listener.Send(BRIRERELKeys.BRIRERELCameraIsShootingPhoto, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraConnection)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraConnection, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        bool b = result.Value.BoolValue;
                        Listener.Send(BRIRERELKeys.BRIRERELCameraConnection, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraSDCardHasError)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraSDCardHasError, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        bool b = result.Value.BoolValue;
                        Listener.Send(BRIRERELKeys.BRIRERELCameraSDCardHasError, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraSDCardAvailablePhotoCount)
            {
                // Available photo count and available recording seconds are sent as long.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraSDCardAvailablePhotoCount, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        long b = result.Value.LongValue;
                        Listener.Send(BRIRERELKeys.BRIRERELCameraSDCardAvailablePhotoCount, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraSDCardAvailableRecordingTimeInSeconds)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraSDCardAvailableRecordingTimeInSeconds, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        long b = result.Value.LongValue;
                        Listener.Send(BRIRERELKeys.BRIRERELCameraSDCardAvailableRecordingTimeInSeconds, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraSDCardIsInserted)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraSDCardIsInserted, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        bool b = result.Value.BoolValue;
                        Listener.Send(BRIRERELKeys.BRIRERELCameraSDCardIsInserted, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraSDCardIsFull)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraSDCardIsFull, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        bool b = result.Value.BoolValue;
                        Listener.Send(BRIRERELKeys.BRIRERELCameraSDCardIsFull, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSafeMode)
            {
                // The int is cast to the system mode enum; SendSystemSafeMode writes this key.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemSafeMode, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemSafeMode, (BRIRERELSystemSafeMode)result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELArmorUnderAttack)
            {
                // Sent as armor index, damage narrowed to int, attacking player and attack type.
                // Subscribed with false as the last argument.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELArmorUnderAttack, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELArmorUnderAttackParamValue armorParam = result.Value as BRIRERELArmorUnderAttackParamValue;
                        if (armorParam != null)
                        {
                            Debuger.Warning("log_ver1.0", "BRIRERELArmorUnderAttackParamValue index: " + armorParam.index + "\tPlayer: " + armorParam.playerID);
                            Listener.Send(BRIRERELKeys.BRIRERELArmorUnderAttack, armorParam.index, (int)armorParam.damage, armorParam.playerID, armorParam.attackType);
                        }
                    }
                }, false);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCurrentBullets)
            {
                // Current bullet count is sent as int from IntValue, subscribed with false as the
                // last argument.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCurrentBullets, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCurrentBullets, result.Value.IntValue);
                    }
                }, false);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionLaserPosition)
            {
                // The laser position's X and Y become a Vector2, with no scaling.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELVisionLaserPosition, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLaserPositionParamValue laserParam = result.Value as BRIRERELLaserPositionParamValue;
                        Listener.Send(BRIRERELKeys.BRIRERELVisionLaserPosition, new UnityEngine.Vector2(laserParam.X, laserParam.Y));
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraDigitalZoomFactor)
            {
                // Digital zoom factor is sent as int; SendCameraDigitalZoom writes this key.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor, result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSoundEnabled)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemSoundEnabled, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemSoundEnabled, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemUnderAbilitiesAttack)
            {
                // Sent as the attacking player, skill and device ids.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemUnderAbilitiesAttack, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELAbilitiesAttackParamValue attackParam = result.Value as BRIRERELAbilitiesAttackParamValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemUnderAbilitiesAttack, attackParam.playerID, attackParam.skillID, attackParam.deviceID);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemScratchState)
            {
                // Besides forwarding, this handler updates the running-script state that
                // GetRunningSkillKey and SendCustomSkill read.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELScratchStateParamValue paramValue = result.Value as BRIRERELScratchStateParamValue;
                        if (paramValue != null)
                        {
                            // Only Running and the idle state change mRunningSkillId; any other
                            // state keeps the previous key.
                            if (paramValue.state == BRIRERELScratchState.Running)
                            {
                                mRunningSkillId = paramValue.key;
                            }
                            else if (paramValue.state == BRIRERELScratchState.BRIREREL_SCRATCH_RUN_STATE_IDLE)
                            {
                                mRunningSkillId = null;
                            }
                            // Recomputed on every push, so any state other than CustomSkillRunning
                            // makes it false.
                            mIsRunningCustomSkill = paramValue.state == BRIRERELScratchState.CustomSkillRunning;
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, paramValue.state, paramValue.key, paramValue.blockId, paramValue.variables, paramValue.lists, paramValue.blockExecuteState);
                        }
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCustomUIAttribute)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCustomUIAttribute, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELCustomUIAttributeInfoParamValue paramValue = result.Value as BRIRERELCustomUIAttributeInfoParamValue;
                        if (paramValue != null)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCustomUIAttribute, paramValue);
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
                // Every push is logged, failed ones included, before success is checked.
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
            else if (key == BRIRERELKeys.BRIRERELRobomasterChassisSpeed)
            {
                // Chassis speed and chassis mode subscribe with this controller as owner, whatever
                // owner the caller passed.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterChassisSpeed, (object)this, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        RMRobomasterChassisSpeedParamValue paramValue = result.Value as RMRobomasterChassisSpeedParamValue;
                        if (paramValue != null)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterChassisSpeed, paramValue.xSpeed, paramValue.ySpeed, paramValue.zSpeed);
                        }
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterChassisMode)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterChassisMode, (object)this, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELChassisModeParamValue paramValue = result.Value as BRIRERELChassisModeParamValue;
                        if (paramValue != null)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterChassisMode, paramValue);
                        }
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodingStatus)
            {
                // ESC encoding status is sent as the whole param; SendEscEncodingFlag writes the
                // related flag key.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodingStatus, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELEscEncodingStatusParamValue paramValue = result.Value as BRIRERELEscEncodingStatusParamValue;
                        if (paramValue != null)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodingStatus, paramValue);
                        }
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP)
            {
                // Current and total HP are sent as float. GetAvailableValue reads the same two
                // keys synchronously.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Debuger.Warning("log_ver1.0", "BRIRERELRobomasterSystemCurrentHP" + result.Value.FloatValue);
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCurrentHP, result.Value.FloatValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemTotalHP)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, result.Value.FloatValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemGunCoolDown)
            {
                // Gun cooldown is sent as int.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemGunCoolDown, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemGunCoolDown, result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemGunCoolDown)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemGunCoolDown, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemGunCoolDown, result.Value.IntValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemTotalBullets)
            {
                // Total bullet count is sent as int.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemTotalBullets, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        int b = result.Value.IntValue;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemTotalBullets, b);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig)
            {
                // Color channels arrive as 0 to 255 and are divided by 255 into Unity's 0 to 1
                // range: R 255, G 128, B 0 becomes about (1, 0.502, 0). SendRobotColor applies the
                // reverse scaling.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELGameColorConfigParamValue color = (BRIRERELGameColorConfigParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig, new UnityEngine.Color(color.R / 255.0f, color.G / 255.0f, color.B / 255.0f));
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemGameRoleConfig)
            {
                // Role config is sent as the raw param value, without a cast; SendBattleBegin
                // writes it.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemGameRoleConfig, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemGameRoleConfig, result.Value);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraMode)
            {
                // The long value is narrowed to int and cast to the camera mode enum.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELCameraMode, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELCameraMode, (BRIRERELCameraMode)(int)result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemBuffs)
            {
                // Turns the full buff list of each push into single add and remove events by
                // comparing it with the previous push. A push with another param type leaves the
                // baseline unchanged.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemBuffs, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELGameBuffsParamValue paramValue = result.Value as BRIRERELGameBuffsParamValue;
                        if (paramValue == null)
                            return;
                        List<BRIRERELBuffInfoParamValue> currBuffs = paramValue.Buffs;
                        // First pass: each old buff with no match in the new list is reported as
                        // removed (last argument false). A match needs equal buffID, fromSkill and
                        // fromPlayer, so the same buff from another player counts as a different
                        // buff. Entries with buffID 0 are skipped on both sides.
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
                        // Second pass reports new buffs (true). Example: old {buff 3 from player
                        // 1}, new {buff 3 from player 2}. The first pass removes 3/player 1 and
                        // this pass adds 3/player 2. Removals always go out before additions.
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
                        // The pushed list itself becomes the baseline for the next comparison.
                        mOldBuffs = currBuffs;
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemIsGameRunning)
            {
                // Game-running state is sent as bool.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemIsGameRunning, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemIsGameRunning, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadMouseLeftButton)
            {
                // Gamepad buttons, C1, C2, fire, Fn and the mouse and keyboard presence flags are
                // each sent as bool.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterGamePadMouseLeftButton, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterGamePadMouseLeftButton, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadMouseRightButton)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterGamePadMouseRightButton, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterGamePadMouseRightButton, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadC1)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterGamePadC1, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterGamePadC1, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadC2)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterGamePadC2, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterGamePadC2, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadFire)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterGamePadFire, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterGamePadFire, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadFn)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterGamePadFn, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterGamePadFn, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadHasMouse)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterGamePadHasMouse, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterGamePadHasMouse, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadHasKeyboard)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterGamePadHasKeyboard, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterGamePadHasKeyboard, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadBatteryWarning)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryWarning, listener, delegate (BRIRERELResult result)
                {
                    // Only a raised warning is handed on: its listeners warn on every call.
                    if (result.Succeeded && result.Value.BoolValue)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryWarning, result.Value.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCurrentBullets)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemCurrentBullets, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemCurrentBullets, (int)result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSkillStatus)
            {
                // One event per skill, with the skill id and the cooldown multiplied by 0.001, so
                // a skillCD of 2500 arrives as 2.5.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemSkillStatus, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELSkillStatusParamValue paramValue = (BRIRERELSkillStatusParamValue)result.Value;
                        foreach (BRIRERELSkillInfo i in paramValue.skillStatus)
                        {
                            Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemSkillStatus, i.skillID, (float)i.skillCD * 0.001f);
                        }
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition)
            {
                // Positions arrive on a 0 to 10000 scale per axis and are mapped to -1..1 by
                // multiplying by 0.0001, doubling and subtracting 1: 5000 becomes 0, 0 becomes -1,
                // 10000 becomes 1. The zoomed-out point is sent first, the zoomed-in point second.
                // SendSightRect does the reverse.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELSightBeadPositionParamValue paramValue = (BRIRERELSightBeadPositionParamValue)result.Value;
                        Vector2 rectOut = new Vector2(paramValue.zoomOutSightBeadPositionX * 1.0E-4f, paramValue.zoomOutSightBeadPositionY * 1.0E-4f) * 2 - Vector2.one;
                        Vector2 rectIn = new Vector2(paramValue.zoomInSightBeadPositionX * 1.0E-4f, paramValue.zoomInSightBeadPositionY * 1.0E-4f) * 2 - Vector2.one;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition, rectOut, rectIn);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSpeakerLanguage)
            {
                // Speaker language, speaker volume and chassis speed level are each sent as raw
                // longs; the matching Send methods write these keys.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemSpeakerLanguage, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemSpeakerLanguage, result.Value.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSpeakerVolumn)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemSpeakerVolumn, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemSpeakerVolumn, result.Value.LongValue);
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
                // Return-on-disconnect is sent as bool; SendAutoBackWhenDisconnect writes it.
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
                // Script output is sent as info type, level and content.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemScratchOutputInfo, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELScratchOutputInfoParamValue paramValue = (BRIRERELScratchOutputInfoParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemScratchOutputInfo, paramValue.infoType, paramValue.infoLevel, paramValue.infoContent);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemEnableAcceleratorSubscribe)
            {
                // The three phone-sensor switches send whether pushing is on. The accelerator one
                // uses the caller's owner; the two gyro ones use the RobotListener object as
                // owner.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemEnableAcceleratorSubscribe, (object)listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELBoolParamValue paramValue = (BRIRERELBoolParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemEnableAcceleratorSubscribe, paramValue.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemEnableGyroAttitudeAngleSubscribe)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemEnableGyroAttitudeAngleSubscribe, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELBoolParamValue paramValue = (BRIRERELBoolParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemEnableGyroAttitudeAngleSubscribe, paramValue.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemEnableGyroRotationRateSubscribe)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemEnableGyroRotationRateSubscribe, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELBoolParamValue paramValue = (BRIRERELBoolParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemEnableGyroRotationRateSubscribe, paramValue.BoolValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationState)
            {
                // IMU calibration state, current side, progress, fail code and finish flag come
                // through separate keys, all with the RobotListener as owner. State and finish
                // flag are subscribed with false as the last argument.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationState, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        DJIIMUCalibrateStatusParamValue paramValue = (DJIIMUCalibrateStatusParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationState, paramValue.status);
                    }
                }, false);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationCurrSide)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationCurrSide, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        DJIIMUCalibrateCurrSideParamValue paramValue = (DJIIMUCalibrateCurrSideParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationCurrSide, paramValue.curr_side);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationProgress)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationProgress, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLongParamValue paramValue = (BRIRERELLongParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationProgress, paramValue.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFailCode)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFailCode, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLongParamValue paramValue = (BRIRERELLongParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFailCode, paramValue.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFinishFlag)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFinishFlag, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLongParamValue paramValue = (BRIRERELLongParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFinishFlag, paramValue.LongValue);
                    }
                }, false);
            }
            else if (key == BRIRERELKeys.BRIRERELGimbalCalibrationStatus)
            {
                // Gimbal calibration status and progress also use the RobotListener as owner;
                // StartGimbalAutoCalibrate starts the process they report on.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELGimbalCalibrationStatus, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELGimbalCalibrateStatusParamValue paramValue = (BRIRERELGimbalCalibrateStatusParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELGimbalCalibrationStatus, paramValue.status);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELGimbalCalibrationProgress)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELGimbalCalibrationProgress, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLongParamValue paramValue = (BRIRERELLongParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELGimbalCalibrationProgress, paramValue.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELWiFiLinkChannelSelectionMode)
            {
                // Channel selection mode is sent as long; SendwifiChannelSelectionMode writes it.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELWiFiLinkChannelSelectionMode, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLongParamValue paramValue = (BRIRERELLongParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELWiFiLinkChannelSelectionMode, paramValue.LongValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELWiFiLinkSNR)
            {
                // The SNR param is sent whole; SendWiFiLinkSNRPushEnabled turns these pushes on or
                // off.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELWiFiLinkSNR, (object)Listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELWiFiSNRParamValue paramValue = (BRIRERELWiFiSNRParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELWiFiLinkSNR, paramValue);
                    }
                }, true);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption)
            {
                // Low-power settings are sent as the enable flag and the time; the separate
                // IsLowPowerConsumption key sends the current state as bool.
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLowPowerConsumptionParamValue tempValue = (BRIRERELLowPowerConsumptionParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption, tempValue.enable, tempValue.time);
                    }
                }, true);
            }else if(key == BRIRERELKeys.BRIRERELRobomasterSystemIsLowPowerConsumption)
            {
                BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemIsLowPowerConsumption, listener, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELBoolParamValue tempValue = (BRIRERELBoolParamValue)result.Value;
                        Listener.Send(BRIRERELKeys.BRIRERELRobomasterSystemIsLowPowerConsumption, tempValue.BoolValue);
                    }
                }, true);
            }
        }

        /// <summary>
        /// Mirror of AddListener: closes the service subscription for the key under the given
        /// owner, or this controller when null, then removes the callback from the local
        /// RobotListener. For a key with no branch here only the local callback is removed.
        /// </summary>
        public override void RemoveListener(BRIRERELKeys key, OnEvent callback, object listener)
        {
            if (listener == null)
                listener = this;
            if (key == BRIRERELKeys.BRIRERELRobomasterSystemSerialNumber)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemSerialNumber, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraIsRecording)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELCameraIsRecording, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemFirmwareVersion)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemFirmwareVersion, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELAirLinkSignalQuality)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELAirLinkSignalQuality, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELWiFiLinkMode)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELWiFiLinkMode, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELWiFiLinkCurrentChannelNumber)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELWiFiLinkCurrentChannelNumber, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadBatteryPercent)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryPercent, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemTotalMileage)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemTotalMileage, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemTotalDrivingTime)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemTotalDrivingTime, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELWiFiLinkSSID)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELWiFiLinkSSID, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELWiFiLinkPassword)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELWiFiLinkPassword, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionDetectionEnable)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELVisionDetectionEnable, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionMarkerRunningStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELVisionMarkerRunningStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionHeadAndShoulderStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELVisionHeadAndShoulderStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionHumanDetectionRunningStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELVisionHumanDetectionRunningStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionTrackingRunningStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELVisionTrackingRunningStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionAimbotRunningStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELVisionAimbotRunningStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionUserConfirm)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELVisionUserConfirm, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionUserCancel)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELVisionUserCancel, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELArmorResetStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELArmorResetStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELArmorResetStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELArmorResetStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELArmorResetStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELArmorResetStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterArmConnection)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterArmConnection, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterClawConnection)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterClawConnection, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSensorAdapterConnection)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSensorAdapterConnection, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterTOFConnection)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterTOFConnection, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterServoConnection)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterServoConnection, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterTOFOnlineModules)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterTOFOnlineModules, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterServoOnlineModules)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSensorAdapterOnlineModules)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSensorAdapterOnlineModules, listener);
            }
            else if(key == BRIRERELKeys.BRIRERELRobomasterTOFInfoSubscribe)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterTOFInfoSubscribe, listener);
            }
            else if(key == BRIRERELKeys.BRIRERELRobomasterArmPositionSubscribe)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterArmPositionSubscribe, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterArmReachLimitX)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterArmReachLimitX, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterArmReachLimitY)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterArmReachLimitY, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterArmControlMode)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterArmControlMode, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterClawInfoSubscribe)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterClawInfoSubscribe, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterServoInfoSubscribe)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterServoInfoSubscribe, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSensorAdapterInfoSubscribe)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSensorAdapterInfoSubscribe, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELMainControllerArmServoID)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELMainControllerArmServoID, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELArmorResetStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELArmorResetStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELArmorResetStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELArmorResetStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraSDCardIsInserted)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELCameraSDCardIsInserted, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraSDCardIsFull)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELCameraSDCardIsFull, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraVideoFormat)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELCameraVideoFormat, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraAntiFlicker)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELCameraAntiFlicker, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraVideoTransRate)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELCameraVideoTransRate, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraIsShootingPhoto)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELCameraIsShootingPhoto, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraConnection)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELCameraConnection, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraSDCardHasError)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELCameraSDCardHasError, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraSDCardAvailablePhotoCount)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELCameraSDCardAvailablePhotoCount, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraSDCardAvailableRecordingTimeInSeconds)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELCameraSDCardAvailableRecordingTimeInSeconds, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraDigitalZoomFactor)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterChassisMode)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterChassisMode, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSoundEnabled)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemSoundEnabled, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemUnderAbilitiesAttack)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemUnderAbilitiesAttack, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemScratchState)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCustomUIAttribute)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemCustomUIAttribute, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemScratchExecuteState)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemScratchExecuteState, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodingStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodingStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSafeMode)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemSafeMode, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELArmorUnderAttack)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELArmorUnderAttack, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCurrentBullets)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemCurrentBullets, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELVisionLaserPosition)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELVisionLaserPosition, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELCameraMode)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELCameraMode, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemBuffs)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemBuffs, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemIsGameRunning)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemIsGameRunning, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadMouseLeftButton)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterGamePadMouseLeftButton, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadMouseRightButton)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterGamePadMouseRightButton, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadC1)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterGamePadC1, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadC2)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterGamePadC2, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadFire)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterGamePadFire, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadFn)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterGamePadFn, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadHasMouse)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterGamePadHasMouse, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadHasKeyboard)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterGamePadHasKeyboard, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterGamePadBatteryWarning)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryWarning, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemCurrentBullets)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemCurrentBullets, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSkillStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemSkillStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSpeakerLanguage)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemSpeakerLanguage, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemSpeakerVolumn)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemSpeakerVolumn, listener);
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
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemTotalHP)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemTotalHP, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemGunCoolDown)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemGunCoolDown, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemGunCoolDown)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemGunCoolDown, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemTotalBullets)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemTotalBullets, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemGameRoleConfig)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemGameRoleConfig, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterChassisSpeed)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterChassisSpeed, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationState)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationState, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationCurrSide)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationCurrSide, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationProgress)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationProgress, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFailCode)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFailCode, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFinishFlag)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFinishFlag, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELGimbalCalibrationStatus)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELGimbalCalibrationStatus, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELGimbalCalibrationProgress)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELGimbalCalibrationProgress, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELWiFiLinkSNR)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELWiFiLinkSNR, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELWiFiLinkChannelSelectionMode)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELWiFiLinkChannelSelectionMode, listener);
            }
            else if (key == BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemLowPowerConsumption, listener);
            }else if(key == BRIRERELKeys.BRIRERELRobomasterSystemIsLowPowerConsumption)
            {
                BRIRERELServiceManager.Instance.Command.StopListening(BRIRERELKeys.BRIRERELRobomasterSystemIsLowPowerConsumption, listener);
            }

            // Runs for every key after the service side, so the local callback is dropped even
            // when no subscription was open.
            Listener.Remove(key, callback);
        }

        /// <summary>
        /// Created lazily, so push handlers that run before any caller has touched it still have a
        /// RobotListener to send through.
        /// </summary>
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
        /// Synchronous read of the service's current value for key. Only current and total HP are
        /// handled, both passed as float; for any other key, or a failed read, the callback is
        /// never called.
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
                else if (key == BRIRERELKeys.BRIRERELRobomasterSystemTotalHP)
                {
                    callback(result.Value.FloatValue);
                }
            }
        }

        /// <summary>
        /// Asynchronous read. The reply is converted according to the key the result reports. The
        /// typed branches call the callback directly; only the final branch, which hands over the
        /// raw result, first checks that the callback's target is still alive. A failed read never
        /// reaches the callback.
        /// </summary>
        public override void PullValue(BRIRERELKeys key, OnEvent callback)
        {
            BRIRERELServiceManager.Instance.Command.GetValueForKey(key, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig)
                    {
                        BRIRERELGameColorConfigParamValue color = (BRIRERELGameColorConfigParamValue)result.Value;
                        // Same 0..255 to 0..1 scaling as the color push.
                        callback(new UnityEngine.Color(color.R / 255f, color.G / 255f, color.B / 255f));
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemSoundEnabled)
                    {
                        callback(result.Value.BoolValue);
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemLeftHeadlightBrightness)
                    {
                        // Brightness comes back as a long; SendRobotHeadLightBrightness writes one
                        // value to both lamps.
                        callback(result.Value.LongValue);
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELCameraAntiFlicker)
                    {
                        // The stored value is narrowed to a plain int here; the push sends the
                        // anti-flicker enum instead.
                        callback((int)result.Value.LongValue);
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition)
                    {
                        BRIRERELSightBeadPositionParamValue paramValue = (BRIRERELSightBeadPositionParamValue)result.Value;
                        Vector2 rectOut = new Vector2(paramValue.zoomOutSightBeadPositionX * 1.0E-4f, paramValue.zoomOutSightBeadPositionY * 1.0E-4f) * 2 - Vector2.one;
                        Vector2 rectIn = new Vector2(paramValue.zoomInSightBeadPositionX * 1.0E-4f, paramValue.zoomInSightBeadPositionY * 1.0E-4f) * 2 - Vector2.one;
                        // Same -1..1 mapping as the sight-bead push, zoomed-out point first.
                        callback(rectOut, rectIn);
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemConnection || result.Key == BRIRERELKeys.BRIRERELRobomasterSystemIsGameRunning)
                    {
                        callback(result.Value.BoolValue);
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFinishFlag)
                    {
                        callback(result.Value.BoolValue);
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELGimbalCalibrationStatus)
                    {
                        if (result.Succeeded)
                        {
                            callback(result.Value.BoolValue);
                        }
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELRobomasterSystemSerialNumber)
                    {
                        if (result.Succeeded)
                        {
                            callback(result.Value.StringValue);
                        }
                    }
                    else if (result.Key == BRIRERELKeys.BRIRERELGimbalAttitude)
                    {
                        if (result.Succeeded)
                        {
                            BRIRERELGimbalAttitudeParamValue paramValue = result.Value as BRIRERELGimbalAttitudeParamValue;
                            if (paramValue != null)
                            {
                                // Reading the attitude also refreshes the cached angles that
                                // GetGimbalAttitude returns.
                                mGimbalAttitude.Pitch = paramValue.pitch;
                                mGimbalAttitude.Yaw = paramValue.yaw;
                                mGimbalAttitude.YawOpposite = paramValue.yawOpposite;
                                callback(paramValue.pitch, paramValue.yaw, paramValue.roll, paramValue.yawOpposite, paramValue.pitchSpeed, paramValue.yawSpeed, paramValue.rollSpeed);
                            }
                        }
                    }
                    else if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                    {
                        // A destroyed Unity object returns "null" from ToString, so this skips
                        // callbacks whose owning object has been destroyed; callbacks with no
                        // target, such as static methods, are skipped too.
                        callback(result);
                    }
                }
            });
        }

        /// <summary>
        /// Packs two stick pairs into one 64-bit virtual-stick value sent without a reply. Each
        /// axis in -1..1 maps to 364..1684 with 1024 at rest: (v+1)/2 feeds Lerp(-660, 660) and
        /// 1024 is added, so -1 gives 364, 0 gives 1024 and 1 gives 1684. Lerp clamps its factor,
        /// so inputs past ±1 stay at the ends.
        /// </summary>
        public override void SendPose(float lv, float lh, float rv, float rh, bool isLeftCtl, bool isRightCtl, ulong ctrlMode, ulong reserved)
        {
            // A control lock centers all four axes but still sends the frame, so the robot
            // receives a rest value rather than the previous stick position.
            if (ControlLock)
            {
                lv = 0;
                lh = 0;
                rv = 0;
                rh = 0;
            }
            // Through the property setter this also sends gimbal mode 0 on every call.
            GimbalControlMode = 0;
            ulong vx = (ulong)(Mathf.Lerp(-660, 660, (lv + 1) * 0.5f) + 1024);
            ulong vy = (ulong)(Mathf.Lerp(-660, 660, (lh + 1) * 0.5f) + 1024);
            ulong vxBack = (ulong)(isLeftCtl ? 1 : 0);
            ulong gYaw = (ulong)(Mathf.Lerp(-660, 660, (rv + 1) * 0.5f) + 1024);
            ulong gPitch = (ulong)(Mathf.Lerp(-660, 660, (rh + 1) * 0.5f) + 1024);
            ulong gYawBack = (ulong)(isRightCtl ? 1 : 0);

            BRIRERELPlayerSkillConfigs psc = new BRIRERELPlayerSkillConfigs(8, 0);
            // Bit layout: lv as vx in bits 0-10, lh as vy in 11-21, rv as yaw in 22-32, rh as
            // pitch in 33-43, the left and right flags in bits 44 and 45, ctrlMode from bit 46.
            // Each 11-bit field holds up to 2047, above the maximum 1684. With all sticks
            // centered, each of the four fields holds 1024.
            ulong param = vx;
            param |= vy << 11;
            param |= gYaw << 22;
            param |= gPitch << 33;
            param |= vxBack << 44;
            param |= gYawBack << 45;
            param |= ctrlMode << 46;

            BRIRERELServiceManager.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELMainControllerVirtualStick, param);
        }

        /// <summary>
        /// Sends a fire value on every call. While ControlLock, GunLock or the countdown is active,
        /// the id is replaced by 0, so the robot gets a no-fire value rather than nothing.
        /// Listeners hear an id of 1 at most once per mFireClock seconds while it keeps arriving.
        /// </summary>
        public override void SendFire(long id, int isFromRecorder = 0)
        {
            if (ControlLock || GunLock || GunLockCoundown > 0)
                id = 0;
            BRIRERELServiceManager.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire, (ulong)id);
            // Trace with mFireClock 0.12 and 0.03 s frames: a held trigger reports when mFireTime
            // equals 0.12, then the timer falls by 0.03 each frame until it is 0 or less, is reset
            // to 0.12 on that frame, and reports again on the next one. Any other id resets the
            // timer to 0.12, so the next press reports at once.
            if (id == 1)
            {
                if (mFireTime == mFireClock)
                {
                    Listener.Send(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire, (int)id);
                }
                mFireTime = mFireTime <= 0 ? mFireClock : mFireTime -= Time.deltaTime;
            }
            else
            {
                mFireTime = mFireClock;
            }
        }

        /// <summary>
        /// All four channels use the same clamped 364..1684 mapping as SendPose. They are encoded
        /// into one number with the valid flags and mode and sent without a reply.
        /// </summary>
        public override void SendRobotArmPose(bool valid_x, bool valid_y, bool valid_z, bool valid_claw, bool mode, float chanel1, float chanel2, float chanel3, float chanel4)
        {
            armControlParamValue.Valid_x = valid_x;
            armControlParamValue.Valid_y = valid_y;
            armControlParamValue.Valid_z = valid_z;
            armControlParamValue.Valid_claw = valid_claw;
            armControlParamValue.Mode = mode;
            armControlParamValue.Channel1 = (int)(Mathf.Lerp(-660, 660, (chanel1 + 1) * 0.5f) + 1024);
            armControlParamValue.Channel2 = (int)(Mathf.Lerp(-660, 660, (chanel2 + 1) * 0.5f) + 1024);
            armControlParamValue.Channel3 = (int)(Mathf.Lerp(-660, 660, (chanel3 + 1) * 0.5f) + 1024);
            armControlParamValue.Channel4 = (int)(Mathf.Lerp(-660, 660, (chanel4 + 1) * 0.5f) + 1024);
            BRIRERELServiceManager.Instance.Command.directSendValue(BRIRERELKeys.BRIRERELRobomasterArmCtrl, armControlParamValue.EncodeNumber());
        }

        /// <summary>
        /// The result is passed on only when the callback's target is still alive, using the same
        /// "null" check as PullValue.
        /// </summary>
        public override void SendRoboticArmCalibrate(Action<bool> callback)
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterArmCalibration, delegate(BRIRERELResult res)
            {
                if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                {
                    callback(res.Succeeded);
                }
            });
        }

        /// <summary>
        /// Writes the main and vice servo IDs in one param; the servo-ID push reports the stored
        /// pair back.
        /// </summary>
        public override void SendRoboticArmInstall(int mainServoID, int viceServoID, Action<bool> callback)
        {
            BRIRERELArmServoIDParamValue paramValue = new BRIRERELArmServoIDParamValue();
            paramValue.MainServoID = mainServoID;
            paramValue.ViceServoID = viceServoID;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELMainControllerArmServoID, paramValue, delegate (BRIRERELResult res)
            {
                if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                {
                    callback(res.Succeeded);
                }
            });
        }

        /// <summary>
        /// Uninstalling writes kInvalidServoID into both slots of the same key rather than calling
        /// a separate action.
        /// </summary>
        public override void SendRoboticArmUnInstall(Action<bool> callback)
        {
            BRIRERELArmServoIDParamValue paramValue = new BRIRERELArmServoIDParamValue();
            paramValue.MainServoID = BRIRERELArmServoIDParamValue.kInvalidServoID;
            paramValue.ViceServoID = BRIRERELArmServoIDParamValue.kInvalidServoID;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELMainControllerArmServoID, paramValue, delegate (BRIRERELResult res)
            {
                if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                {
                    callback(res.Succeeded);
                }
            });
        }

        /// <summary>
        /// The enum's integer value goes into the long param; the arm control mode push reports it
        /// back as the enum.
        /// </summary>
        public override void SendRoboticArmControlMode(BRIRERELArmControlMode mode, Action<bool> callback)
        {
            BRIRERELLongParamValue paramValue = new BRIRERELLongParamValue();
            paramValue.value = (int)mode;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterArmControlMode, paramValue, delegate (BRIRERELResult res)
            {
                if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                {
                    callback(res.Succeeded);
                }
            });
        }

        /// <summary>
        /// Routes one LED color param to the LED key of the sensor hub, the servo or the ToF
        /// device. Any other device type only logs an error and sends nothing.
        /// </summary>
        public override void SendDeviceLEDColor(BRIRERELRobotDeviceType deviceType, DJILEDColorParamValue colorParamValue)
        {
            if (deviceType == BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_SENSOR_HUB)
            {
                //ArmLED
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSensorAdapterLEDColor, colorParamValue, null);
            }
            else if (deviceType == BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO)
            {
                //ClawLED
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterServoLEDColor, colorParamValue, null);
            }
            else if (deviceType == BRIRERELRobotDeviceType.ROBOT_DEVICE_TOF)
            {
                //ToFLED
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterTOFLEDColor, colorParamValue, null);
            }
            else
            {
                Debuger.Error("SendDeviceLEDColor : UnSupported deviceType:" + deviceType);
            }
        }

        /// <summary>
        /// The skill id travels as a long param on the same action key that SendCustomSkill uses
        /// with its fixed id.
        /// </summary>
        public override void SendInfraredRay(int skillID)
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemAbilitiesAttack, new BRIRERELLongParamValue(skillID));
            Debuger.Warning("log_ver1.0", "BRIRERELRobomasterSystemAbilitiesAttack : [" + skillID + "]");
        }

        /// <summary>
        /// Both start at 100. mTargetZoom is the value being approached and mCurrZoom the last
        /// value sent.
        /// </summary>
        private long mTargetZoom = 100;
        private long mCurrZoom = 100;
        /// <summary>
        /// A direct call sets both fields equal, which also ends a running smooth loop at its next
        /// check. A smooth call only moves the target and starts a loop that sends a value every
        /// frame until it arrives.
        /// </summary>
        public override void SendCameraDigitalZoom(long zoom, bool isSmooth)
        {
            mTargetZoom = zoom;
            if (isSmooth)
            {
                StartCoroutine(LerpCameraDigitalZoom());
            }
            else
            {
                mCurrZoom = zoom;
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor, zoom);
            }
        }

        private IEnumerator LerpCameraDigitalZoom()
        {
            while (mTargetZoom != mCurrZoom)
            {
                // The zoom eases toward the target at a rate of deltaTime*10 per frame. Casting to
                // long truncates the result, so a step of zero becomes one unit toward the target.
                long nextZoom = (long)Mathf.Lerp(mCurrZoom, mTargetZoom, Time.deltaTime * 10f);
                mCurrZoom = nextZoom == mCurrZoom ? mCurrZoom + Math.Sign(mTargetZoom - mCurrZoom) : nextZoom;
                // Within 6 units the target is sent outright. Trace from 100 to 200 at deltaTime
                // 0.016: the factor is 0.16, so 100 steps to 116, then to 129, each step smaller,
                // until the gap falls below 6 and 200 is sent.
                mCurrZoom = Mathf.Abs(mTargetZoom - mCurrZoom) < 6 ? mTargetZoom : mCurrZoom;
                Debuger.Log("log_ver1.0", "LerpCameraDigitalZoom:" + mCurrZoom);
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraDigitalZoomFactor, mCurrZoom);
                // Waits one frame between steps.
                yield return true;
            }
        }

        /// <summary>
        /// The role config is written first and the start action issued right after, with no
        /// callback for either request.
        /// </summary>
        public override void SendBattleBegin(int teamNum, int playerID)
        {
            Debuger.Warning("log_ver1.0", "BRIRERELRobomasterSystemGameRoleConfig:[" + playerID + "]\tTeamNUM:[" + teamNum + "]");
            BRIRERELGameRoleConfigParamValue paramValue = new BRIRERELGameRoleConfigParamValue();
            paramValue.numberOfTeams = teamNum;
            paramValue.playerID = playerID;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemGameRoleConfig, paramValue);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemGameStart);
        }

        /// <summary>
        /// The result code travels as a long param.
        /// </summary>
        public override void SendBattleEnd(int result)
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemGameEnd, new BRIRERELLongParamValue(result));
        }

        /// <summary>
        /// Builds a table of ten player entries, ids 0 to 9, each with BarrelHeat as skill A and
        /// Ammunition as skill B, and sends it in one write.
        /// </summary>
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
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemConfigSkillTable, skillTable);
        }

        /// <summary>
        /// Reverse of the color push scaling, truncating: 0.5 becomes 127 and 1 becomes 255.
        /// </summary>
        public override void SendRobotColor(UnityEngine.Color color)
        {
            BRIRERELGameColorConfigParamValue paramValue = new BRIRERELGameColorConfigParamValue();
            paramValue.R = (int)(color.r * 255);
            paramValue.G = (int)(color.g * 255);
            paramValue.B = (int)(color.b * 255);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemGameColorConfig, paramValue);
        }

        /// <summary>
        /// The float is truncated to a whole number and the same value is written to the left and
        /// right lamps in two requests.
        /// </summary>
        public override void SendRobotHeadLightBrightness(float brightness)
        {
            BRIRERELLongParamValue paramValue = new BRIRERELLongParamValue((long)brightness);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemLeftHeadlightBrightness, paramValue);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemRightHeadlightBrightness, paramValue);
        }

        /// <summary>
        /// Sets one armor LED to a short-release flash in the given color. time is split evenly
        /// into the two phase fields with integer division, so 1001 gives 500 and 500.
        /// </summary>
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
            tParam.time1 = (ushort)(time / 2);
            tParam.time2 = (ushort)(time / 2);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemLEDColor, tParam);
        }

        /// <summary>
        /// Same param shape as SendLEDColor, with flash mode off and color and times zero, for the
        /// given LED.
        /// </summary>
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

        /// <summary>
        /// Sends one fixed color with the always-on flash mode to device id 255; the time fields
        /// stay at their defaults.
        /// </summary>
        public override void SendLEDReset()
        {
            Color controlColor = new Color(0 / 255f, 255 / 255f, 70 / 255f);
            DJILEDColorParamValue tParam = new DJILEDColorParamValue();
            tParam.R = (byte)(controlColor.r * 255);
            tParam.G = (byte)(controlColor.g * 255);
            tParam.B = (byte)(controlColor.b * 255);
            tParam.deviceID = (int)255;
            tParam.controlMode = DJILEDControlMode.kVisionLed;
            tParam.flashMode = DJILEDFlashMode.FlashMode_Always;
            tParam.loopCount = (byte)0;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemLEDColor, tParam);
        }

        /// <summary>
        /// Same gimbal recenter action that the connection handlers in Start trigger.
        /// </summary>
        public override void SendGimbalReset()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELGimbalResetPosition);
        }

        /// <summary>
        /// Enables speed rotation first, then sends the speed multiplied by 10 on one axis: axis 0
        /// drives pitch, axis 1 yaw, and any other value sends zero on both. Example: speed 30 on
        /// axis 1 sends yaw 300.
        /// </summary>
        public override void SendGimbalSpeedPose(int speed, int axis)
        {
            BRIRERELLongParamValue tcontrolParamValue = new BRIRERELLongParamValue(1);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELGimbalSpeedRotationEnabled, tcontrolParamValue);

            BRIRERELGimbalSpeedRotationParamValue inParamValue = new BRIRERELGimbalSpeedRotationParamValue();
            inParamValue.roll = (short)0;
            inParamValue.pitch = (short)(axis == 0 ? speed * 10 : 0);
            inParamValue.yaw = (short)(axis == 1 ? speed * 10 : 0);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELGimbalSpeedRotation, inParamValue);
        }

        /// <summary>
        /// Relative turn: the angle multiplied by 10 on the chosen axis, and the duration
        /// multiplied by 1000, so 0.5 becomes 500. The short field holds at most 32767, so
        /// durations up to 32.767 fit.
        /// </summary>
        public override void SendGimbalAnglePose(int angle, int axis, float duration)
        {
            BRIRERELGimbalAngleRotationParamValue inParamValue = new BRIRERELGimbalAngleRotationParamValue();
            inParamValue.pitch = (short)(axis == 0 ? angle * 10 : 0);
            inParamValue.yaw = (short)(axis == 1 ? angle * 10 : 0);
            inParamValue.time = (short)(duration * 1000);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELGimbalAngleIncrementRotation, inParamValue);
        }

        /// <summary>
        /// Absolute turn: axis 1 uses the front-yaw key and any other value the front-pitch key,
        /// each with the angle multiplied by 10 and the duration by 1000.
        /// </summary>
        public override void SendGimbalAbsoluteAnglePose(int angle, int axis, float duration)
        {

            if (axis == 1)
            {
                BRIRERELGimbalAngleRotationParamValue inParamValue = new BRIRERELGimbalAngleRotationParamValue();
                inParamValue.pitch = (short)(0);
                inParamValue.yaw = (short)(angle * 10);
                inParamValue.time = (short)(duration * 1000);
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELGimbalAngleFrontYawRotation, inParamValue);
            }
            else
            {
                BRIRERELGimbalAngleRotationParamValue inParamValue = new BRIRERELGimbalAngleRotationParamValue();
                inParamValue.pitch = (short)(angle * 10);
                inParamValue.yaw = (short)(0);
                inParamValue.time = (short)(duration * 1000);
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELGimbalAngleFrontPitchRotation, inParamValue);
            }
        }

        /// <summary>
        /// Zero speed is sent before speed rotation is disabled, so the stop reaches the gimbal
        /// while it is still in speed mode.
        /// </summary>
        public override void SendStopGimbal()
        {
            BRIRERELGimbalSpeedRotationParamValue inParamValue = new BRIRERELGimbalSpeedRotationParamValue();
            inParamValue.roll = (short)0;
            inParamValue.pitch = (short)0;
            inParamValue.yaw = (short)0;
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELGimbalSpeedRotation, inParamValue);

            BRIRERELLongParamValue paramValue = new BRIRERELLongParamValue(0);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELGimbalSpeedRotationEnabled, paramValue);
        }

        /// <summary>
        /// The mode is sent as its int value; the optional callback runs only on success.
        /// </summary>
        public override void SendUnderpanControlMode(ControlMode mode, System.Action sucessCallBack = null)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELMainControllerChassisCarControlMode, (int)mode, delegate (BRIRERELResult result)
            {
                if (result.Succeeded && sucessCallBack != null)
                {
                    sucessCallBack();
                }
            });
        }

        /// <summary>
        /// Set by SendUnderpanMode and read by every chassis call to choose between the speed-mode
        /// and follow-mode keys.
        /// </summary>
        UnderpanMode underpanMode = UnderpanMode.UnderpanModeAngularVelocity;
        /// <summary>
        /// Sends an enable frame with all speeds at their zero offsets, then schedules a disable
        /// frame 0.3 s later. The delayed call reads underpanMode when it fires, so a mode change
        /// within that time sends the disable to the newer key.
        /// </summary>
        public override void SendUnderpanMode(UnderpanMode mode)
        {
            underpanMode = mode;
            BRIRERELKeys key = mode == UnderpanMode.UnderpanModeAngularVelocity ? BRIRERELKeys.BRIRERELMainControllerChassisSpeedMode : BRIRERELKeys.BRIRERELMainControllerChassisFollowMode;
            // Frame layout: bit 0 enables, x speed starts at bit 2, y speed at bit 9, rotation at
            // bit 16. Zero speed is encoded as 35, 35 and 3600.
            uint param = 0x01;
            param |= (35 << 2);
            param |= (35 << 9);
            param |= (3600 << 16);
            BRIRERELServiceManager.Instance.Command.directSendValue(key, param);
            ClockMachine.Instance.CreateClock(0.3f, SendStopUnderpanMode);
        }

        /// <summary>
        /// Same frame as the enable frame above except that bit 0 is clear.
        /// </summary>
        private void SendStopUnderpanMode()
        {
            BRIRERELKeys key = underpanMode == UnderpanMode.UnderpanModeAngularVelocity ? BRIRERELKeys.BRIRERELMainControllerChassisSpeedMode : BRIRERELKeys.BRIRERELMainControllerChassisFollowMode;
            uint param = 0x00;
            param |= (35 << 2);
            param |= (35 << 9);
            param |= (3600 << 16);
            BRIRERELServiceManager.Instance.Command.directSendValue(key, param);
        }

        /// <summary>
        /// Each speed is multiplied by 10, truncated and offset. Example: speedX 1.5 becomes 15 +
        /// 35 = 50 from bit 2, and speedZ -10 becomes -100 + 3600 = 3500 from bit 16. The x and y
        /// fields start seven bits apart.
        /// </summary>
        public override void SendUnderpanMove(float speedX, float speedY, float speedZ)
        {
            BRIRERELKeys key = underpanMode == UnderpanMode.UnderpanModeAngularVelocity ? BRIRERELKeys.BRIRERELMainControllerChassisSpeedMode : BRIRERELKeys.BRIRERELMainControllerChassisFollowMode;
            uint param = 0x01;
            param |= (uint)(((int)(speedX * 10) + 35) << 2);
            param |= (uint)(((int)(speedY * 10) + 35) << 9);
            param |= (uint)(((int)(speedZ * 10) + 3600) << 16);
            BRIRERELServiceManager.Instance.Command.directSendValue(key, param);
        }

        /// <summary>
        /// Starts a chassis position task and marks it running so SendUnderpanStop can cancel it.
        /// controlMode is 1 in angular-velocity mode and 0 in follow mode.
        /// </summary>
        public override void SendUnderpanPosition(float pX, float pY, float pYaw)
        {
            int tempMode = underpanMode == UnderpanMode.UnderpanModeAngularVelocity ? 1 : 0;
            BRIRERELChassisPositionParamValue paramValue = new BRIRERELChassisPositionParamValue();
            paramValue.taskId = (int)BRIRERELTaskType.kUnderpanControlModeTaskId;
            paramValue.isCancel = 0;
            paramValue.controlMode = tempMode;
            paramValue.positionX = pX;
            paramValue.positionY = pY;
            paramValue.positionYaw = pYaw;
            isUnderpanPositionMove = true;
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELMainControllerChassisPosition, paramValue);
        }

        /// <summary>
        /// Always sends a disable frame with zero speeds. A position task still marked running also
        /// gets a cancel request with the same mode rule; the flag itself is cleared only by the
        /// task status push.
        /// </summary>
        public override void SendUnderpanStop()
        {
            BRIRERELKeys key = underpanMode == UnderpanMode.UnderpanModeAngularVelocity ? BRIRERELKeys.BRIRERELMainControllerChassisSpeedMode : BRIRERELKeys.BRIRERELMainControllerChassisFollowMode;
            uint param = 0x00;
            param |= (35 << 2);
            param |= (35 << 9);
            param |= (3600 << 16);
            BRIRERELServiceManager.Instance.Command.directSendValue(key, param);

            if (isUnderpanPositionMove)
            {
                int tempMode = underpanMode == UnderpanMode.UnderpanModeAngularVelocity ? 1 : 0;
                BRIRERELChassisPositionParamValue paramValue = new BRIRERELChassisPositionParamValue();
                paramValue.isCancel = 1;
                paramValue.controlMode = tempMode;
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELMainControllerChassisPosition, paramValue);
            }
        }

        /// <summary>
        /// The shot count travels as a long param.
        /// </summary>
        public override void SendWaterGunFire(int times)
        {
            BRIRERELLongParamValue temp = new BRIRERELLongParamValue((long)times);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFireWithTimes, temp);
        }

        /// <summary>
        /// Toggles the fixed custom skill 1200 using mIsRunningCustomSkill from the last scratch
        /// push. When it is not running, the skill is started and CallbackAction gets the result;
        /// when it is running, the skill is stopped and CallbackAction is not called.
        /// </summary>
        public override void SendCustomSkill(Action<bool> CallbackAction = null)
        {
            int skillID = 1200;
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
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemStopSinglePlayerCustomSkill, skillID);
            }
        }

        /// <summary>
        /// Always sends a stop for skill 1200; the optional callback gets the result.
        /// </summary>
        public override void StopCustomSkill(Action<bool> sucessAction = null)
        {
            int skillID = 1200;
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemStopSinglePlayerCustomSkill, skillID, delegate(BRIRERELResult result)
            {
                if (sucessAction != null)
                {
                    sucessAction(result.Succeeded);
                }
            });
        }

        /// <summary>
        /// Null unless the last scratch push that changed it reported Running.
        /// </summary>
        public override string GetRunningSkillKey()
        {
            return mRunningSkillId;
        }

        /// <summary>
        /// start chooses kStart or kCancel, and key becomes the script guid. The callback runs only
        /// when a result object arrives.
        /// </summary>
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

        /// <summary>
        /// The state's numeric value is sent on the revive action key.
        /// </summary>
        public override void SetRobotState(RobotState robotState)
        {
            BRIRERELLongParamValue temp = new BRIRERELLongParamValue((long)robotState);
            Debug.LogWarning("设置小车状态:" + robotState);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemRevive, temp);
        }

        /// <summary>
        /// A kill action with no parameters and no callback.
        /// </summary>
        public override void SendKill()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemKill);
        }

        /// <summary>
        /// Always switches detection off first, then sets the requested type whatever the
        /// switch-off returned. The set is tried up to three times, each retry sent only after the
        /// previous try failed. The callback runs after a success on the first or second try, or
        /// after the third try either way, and receives the switch-off request's Succeeded value.
        /// </summary>
        public override void SendDetectionEnable(BRIRERELDetectionType type,Action<bool> callback)
        {
            BRIRERELDetectionEnableParamValue paramValueOff = new BRIRERELDetectionEnableParamValue();
            paramValueOff.type = BRIRERELDetectionType.kAppOff;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELVisionDetectionEnable, paramValueOff, (result) =>
            {
                Debuger.Log("log_ver1.0", "RealController:-----> SendDetectionEnable：" + paramValueOff.type + ",result:" + result.Succeeded);
                BRIRERELDetectionEnableParamValue paramValue = new BRIRERELDetectionEnableParamValue();
                paramValue.type = type;
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELVisionDetectionEnable, paramValue,
                    delegate(BRIRERELResult res1) 
                    {
                        if (res1.Succeeded)
                        {
                            Debuger.Log("log_ver1.0", "RealController:-----> SendDetectionEnable：第一次" + paramValue.type + ",result:" + res1.Succeeded);
                            if (callback != null)
                            {
                                callback(result.Succeeded);
                            }
                        }
                        else
                        {
                            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELVisionDetectionEnable, paramValue,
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
                                        BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELVisionDetectionEnable, paramValue,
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

        /// <summary>
        /// isActive picks the confirm or cancel action, and the detection type travels as a long.
        /// The callback runs on either outcome.
        /// </summary>
        public override void SendUserConfirmAutoAim(BRIRERELDetectionType type, bool isActive, Action<bool> callback)
        {
            Debuger.Warning("log_ver1.0", "-------------->ConfirmFollow : " + type);
            BRIRERELServiceManager.Instance.Command.performAction(isActive ? BRIRERELKeys.BRIRERELVisionUserConfirm : BRIRERELKeys.BRIRERELVisionUserCancel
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

        /// <summary>
        /// The tracking point is sent as a rectangle with zero width and height; the callback runs
        /// on either outcome.
        /// </summary>
        public override void SendAutoFollowTracking(Vector2 point, Action<bool> callback)
        {
            Debuger.Log("log_ver1.0", "-------------->SendAutoFollowTracking : " + point.ToString());
            BRIRERELTrackingRectParamValue paramValue = new BRIRERELTrackingRectParamValue();
            paramValue.X = point.x;
            paramValue.Y = point.y;
            paramValue.Width = 0.0f;
            paramValue.Height = 0.0f;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELVisionUserTrackingRect, paramValue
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

        /// <summary>
        /// The value is multiplied by 100 and truncated, so 1.25 is sent as 125. The reply handler
        /// is empty.
        /// </summary>
        public override void SendVisionTrackingDistance(float value)
        {
            Debuger.Warning("log_ver1.0", "-------------->SendVisionTrackingDistance : " + value);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELVisionTrackingDistance, new BRIRERELLongParamValue((long)(value*100.0f))
                ,delegate(BRIRERELResult result)
                {
                });
        }

        /// <summary>
        /// Never returns null. When no list exists an empty one is returned but not stored, so
        /// adding to it changes nothing.
        /// </summary>
        public override List<BRIRERELRobotDeviceType> GetWorkingDeviceIDList()
        {
            if (WorkingDeviceList == null)
            {
                return new List<BRIRERELRobotDeviceType>();
            }
            return WorkingDeviceList;
        }

        /// <summary>
        /// Built once with an empty list for each device type enum value. The exceptions push
        /// clears and refills these lists in place, so a caller holding the dictionary sees later
        /// pushes.
        /// </summary>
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

        /// <summary>
        /// Created on first use and stored, unlike the device list above; the exceptions push
        /// clears and refills it.
        /// </summary>
        public override List<int> GetWorkingDeviceMessageList()
        {
            if (WorkingDeviceMessageList == null)
            {
                WorkingDeviceMessageList = new List<int>();
            }
            return WorkingDeviceMessageList;
        }

        /// <summary>
        /// Taking a photo needs the photography camera mode. The current mode is read and switched
        /// if needed; the local album starts the photo after a successful switch or when the mode
        /// already matched. A failed read or failed switch takes no photo.
        /// </summary>
        public override void TakePhoto()
        {
            BRIRERELServiceManager.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELCameraMode, delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    if (result.Value.LongValue != (long)BRIRERELCameraMode.BRIRERELCameraModePhotography)
                    {
                        BRIRERELLongParamValue instanceCameraMode = new BRIRERELLongParamValue((long)BRIRERELCameraMode.BRIRERELCameraModePhotography);
                        BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraMode, instanceCameraMode, delegate (BRIRERELResult result1)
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

        /// <summary>
        /// Local recording starts at once, before the camera mode is checked. The camera's own
        /// recording starts only once the mode is video, switching first if needed.
        /// </summary>
        public override void StartRecordVideo()
        {
            Debuger.Log("log_ver1.0", "开始录像");
            BRIRERELControllerManager.Instance().GetLocalAlbumController().StartRecording();
            BRIRERELServiceManager.Instance.Command.GetValueForKey(BRIRERELKeys.BRIRERELCameraMode, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        if (result.Value.LongValue != (long)BRIRERELCameraMode.BRIRERELCameraModeVideo)
                        {
                            BRIRERELLongParamValue instanceCameraMode = new BRIRERELLongParamValue((long)BRIRERELCameraMode.BRIRERELCameraModeVideo);
                            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraMode, instanceCameraMode, delegate (BRIRERELResult result1)
                            {
                                if (result1.Succeeded)
                                {
                                    Debuger.Log("log_ver1.0", "BRIRERELCameraStartRecordVideo");
                                    BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELCameraStartRecordVideo);
                                }
                            });
                        }
                        else
                        {
                            Debuger.Log("log_ver1.0", "BRIRERELCameraStartRecordVideo");
                            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELCameraStartRecordVideo);
                        }
                    }
                });
        }

        /// <summary>
        /// Local recording stops in the reply handler whatever the result.
        /// </summary>
        public override void StopRecordVideo()
        {
            Debuger.Log("log_ver1.0", "结束录像");
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELCameraStopRecordVideo, delegate (BRIRERELResult result)
            {
                Debuger.Log("log_ver1.0", "结束相机录像的回调:" + result);
                BRIRERELControllerManager.Instance().GetLocalAlbumController().StopRecording();
            });
        }

        /// <summary>
        /// Flag 1 writes 2, then writes 1 once that first write succeeds. Flag 2 writes 2 only. Any
        /// other flag sends nothing.
        /// </summary>
        public override void SendEscEncodingFlag(int flag)
        {
            if (flag == 1)
            {
                BRIRERELLongParamValue instance = new BRIRERELLongParamValue(2);
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodeFlag, instance, delegate (BRIRERELResult result)
                {
                    if (result.Succeeded)
                    {
                        BRIRERELLongParamValue instance1 = new BRIRERELLongParamValue(1);
                        BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodeFlag, instance1);
                    }
                });
            }
            else if (flag == 2)
            {
                BRIRERELLongParamValue instance = new BRIRERELLongParamValue(2);
                BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterMainControllerEscEncodeFlag, instance);
            }
        }

        /// <summary>
        /// Only sensor hubs and servos can be addressed, each through its own action key. The
        /// callback runs only when a result arrives and its target is alive; any other device type
        /// logs an error.
        /// </summary>
        public override void SendAddressing(BRIRERELRobotDeviceType deviceType, BRIRERELAddressingParamValue addressingParamValue, Action<bool> callback)
        {
            if (deviceType == BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_MIXBOARD_SENSOR_HUB)
            {
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemAddressing, addressingParamValue, delegate (BRIRERELResult result)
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
            else if (deviceType == BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO)
            {
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELMainControllerServoAddressing, addressingParamValue, delegate (BRIRERELResult result)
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

        /// <summary>
        /// The wheel speed param is written as given, without a callback.
        /// </summary>
        public override void SendMainControllerWheelSpeed(BRIRERELChassisWheelSpeedParamValue value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELMainControllerWheelSpeed, value);
        }

        /// <summary>
        /// The type travels as a long; the video format push reports it back as the enum.
        /// </summary>
        public override void SendVideoResolution(int type)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraVideoFormat, new BRIRERELLongParamValue((long)type));
        }

        /// <summary>
        /// Written as long; PullValue returns it as int.
        /// </summary>
        public override void SendAntiFlicker(int type)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELCameraAntiFlicker, new BRIRERELLongParamValue((long)type));
        }

        /// <summary>
        /// Sound switch written as bool; the sound push and PullValue report it back.
        /// </summary>
        public override void SendAudio(bool value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemSoundEnabled, new BRIRERELBoolParamValue(value));
        }

        public override void SendFirmwareUpgrade()
        {
        }

        /// <summary>
        /// Format request with no callback, so no result reaches the caller.
        /// </summary>
        public override void SendSDCardFormat()
        {
            Debuger.Log("log_ver1.0", "Format SD Card!");
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELCameraFormatSDCard);
        }

        /// <summary>
        /// kControllingPage until SendCurrState runs; resent on every reconnect.
        /// </summary>
        private BRIRERELAppPage mAppPage = BRIRERELAppPage.kControllingPage;
        /// <summary>
        /// Caches page and scene before sending, so the connection handler in Start can resend them
        /// after a reconnect.
        /// </summary>
        public override void SendCurrState(BRIRERELAppPage state, BRIRERELAppScene scene)
        {
            mAppPage = state;
            mAppScene = scene;
            BRIRERELAppStatusParamValue paramValue = new BRIRERELAppStatusParamValue(BRIRERELAppSupportedDevice.kRobomaster);
            paramValue.currentPage = state;
            paramValue.currentScene = scene;
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemAppStatus, paramValue);
            Debuger.Log("log_ver1.0", "SendCurrState:" + state + " Scene:" + scene);
        }

        /// <summary>
        /// Resends every function flag merged so far; the reply is ignored.
        /// </summary>
        private void SendRobomasterSystemFunctionEnableCache()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemFunctionEnable, mFunctionEnableCache,delegate(BRIRERELResult result) 
            {
                
            });
        }

        /// <summary>
        /// Returns the cached page, not a value read from the robot.
        /// </summary>
        public override BRIRERELAppPage GetCurrState()
        {
            return mAppPage;
        }

        /// <summary>
        /// Sends the current page as a common-device status once per second for as long as the
        /// coroutine runs; the scene is not included.
        /// </summary>
        IEnumerator SendAppStatus()
        {
            while (true)
            {
                BRIRERELAppStatusParamValue paramValue = new BRIRERELAppStatusParamValue(BRIRERELAppSupportedDevice.kCommon);
                paramValue.currentPage = mAppPage;
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemAppStatus, paramValue);
                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// The mode is sent as a long; the reply handler only reads the result and passes nothing
        /// on.
        /// </summary>
        public override void SendSystemSafeMode(BRIRERELSystemSafeMode mode)
        {
            BRIRERELLongParamValue paramValue = new BRIRERELLongParamValue((long)mode);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemSafeMode, paramValue, delegate (BRIRERELResult result)
            {
                bool Succeeded = result.Succeeded;
            });
        }

        /// <summary>
        /// Maps claw and height from -1..1 to 364..1684. The input is not clamped before the ushort
        /// cast, unlike the Lerp-based mappings.
        /// </summary>
        public override void SendControlClaw(float claw,float height)
        {
            BRIRERELClawControlParamValue value = new BRIRERELClawControlParamValue();
            value.OpenAndClose = (ushort)(1024 + claw * 660);
            value.UpAndDown = (ushort)(1024 + height * 660);
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterClawCtrl, value);
        }

        /// <summary>
        /// Lowers GunLockCoundown by each frame's time and holds it at zero; runs for the
        /// controller's lifetime from Start.
        /// </summary>
        private IEnumerator GunLockCountdown()
        {
            while (true)
            {
                GunLockCoundown = Mathf.Max(GunLockCoundown - Time.deltaTime, 0);
                yield return true;
            }
        }

        /// <summary>
        /// Enter, cancel and skip are separate fire-and-forget actions; their effect comes back
        /// through the armor reset push.
        /// </summary>
        public override void SendArmorEnterResetID()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELArmorEnterResetID);
        }

        public override void SendArmorCancelResetID()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELArmorCancelResetID);
        }

        public override void SendArmorResetIDSkip()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELArmorSkipCurrentID);
        }

        /// <summary>
        /// Writes any key with any param; the caller chooses both, and no reply is handled.
        /// </summary>
        public override void SendGamePadParameter(BRIRERELKeys key, BRIRERELParamValue paramValue)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(key, paramValue);
        }

        /// <summary>
        /// Parses a comma-separated list of integers, dropping the last piece: "1,2,3," gives [1,
        /// 2, 3], while "1,2,3" gives [1, 2]. int.Parse throws on a non-numeric piece. The callback
        /// runs only on success.
        /// </summary>
        public override void SendJudgeConfiguration(string value, Action<bool> callback)
        {
            string[] strs = value.Split(',');
            List<int> tempValue = new List<int>();
            for (int i = 0; i < strs.Length - 1; i++)
            {
                tempValue.Add(int.Parse(strs[i]));
            }
            BRIRERELListParamValue JudgeValue = new BRIRERELListParamValue();
            JudgeValue.list = tempValue;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemGameConfigList, JudgeValue, delegate (BRIRERELResult result)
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

        /// <summary>
        /// Same parsing as SendJudgeConfiguration, written to the car-and-skill key; the callback
        /// runs only on success.
        /// </summary>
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
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemCarAndSkillID, JudgeValue, delegate (BRIRERELResult result)
            {
                if (result.Succeeded && callback != null)
                {
                    callback(result.Succeeded);
                }
            });
        }

        /// <summary>
        /// Reverse of the sight-bead push: -1..1 becomes 0..10000, so 0 becomes 5000. The same
        /// point is written for both zoomed-in and zoomed-out.
        /// </summary>
        public override void SendSightRect(UnityEngine.Vector2 value)
        {
            Debuger.Warning("log_ver1.0", "[UC] Send SightRect: " + value);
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

        /// <summary>
        /// The app's language value is converted to the robot's language type before sending.
        /// </summary>
        public override void SendDeviceSpeakerLanguage(COMMON.BRIRERELLanguageType value)
        {
            value = COMMON.Languages.AppLanguageType2RobotLanguageType(value);
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemSpeakerLanguage, new BRIRERELLongParamValue((long)value), delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Warning("log_ver1.0", "[UC] SendDeviceSpeakerLanguage Success");
                }
            });
        }

        /// <summary>
        /// Volume and chassis speed level are written as longs and only logged on success.
        /// </summary>
        public override void SendDeviceSpeakerVolumn(long value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemSpeakerVolumn, new BRIRERELLongParamValue(value), delegate (BRIRERELResult result)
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

        /// <summary>
        /// Writes any chassis key as a float and logs success or failure.
        /// </summary>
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

        /// <summary>
        /// Written as bool; the return-enabled push reports it back.
        /// </summary>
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

        /// <summary>
        /// Phone sensor readings go out one write per call, with no reply handled.
        /// </summary>
        public override void SendAcceleratorInfo(float x,float y,float z)
        {
            BRIRERELMobileAcceleratorInfoParamValue paramValue = new BRIRERELMobileAcceleratorInfoParamValue();
            paramValue.X = x;
            paramValue.Y = y;
            paramValue.Z = z;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemMobileAccelerInfo, paramValue);
        }

        public override void SendGyroRotationRate(float x, float y, float z)
        {
            BRIRERELMobileGyroRotationRateParamValue paramValue = new BRIRERELMobileGyroRotationRateParamValue();
            paramValue.X = x;
            paramValue.Y = y;
            paramValue.Z = z;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemMobileGyroRotationRateInfo, paramValue);
        }

        public override void SendGyroAttitudeAngle(float x, float y, float z)
        {
            BRIRERELMobileGyroAttitudeAngleParamValue paramValue = new BRIRERELMobileGyroAttitudeAngleParamValue();
            paramValue.X = x;
            paramValue.Y = y;
            paramValue.Z = z;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemMobileGyroAttitudeAngleInfo, paramValue);
        }

        /// <summary>
        /// Turns the robot's accelerator push on or off; the matching AddListener branch forwards
        /// its state.
        /// </summary>
        public override void EnableAccelerometerInfoPush(bool enable)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemEnableAcceleratorSubscribe, new BRIRERELBoolParamValue(enable));
        }

        public override void EnableGyroAttitudeAnglePush(bool enable)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemEnableGyroAttitudeAngleSubscribe, new BRIRERELBoolParamValue(enable));
        }

        public override void EnableGyroRotationRatePush(bool enable)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELRobomasterSystemEnableGyroRotationRateSubscribe, new BRIRERELBoolParamValue(enable));
        }

        /// <summary>
        /// Barrel cooldown and overheat reset are separate actions, logged only on success.
        /// </summary>
        public override void SendRobomasterSystemBarrelCoolDown()
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemBarrelCoolDown, delegate (BRIRERELResult result)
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

        /// <summary>
        /// A live callback always gets true once the action replies, whatever the result.
        /// </summary>
        public override void StartGimbalAutoCalibrate(Action<bool> callback)
        {
            Debuger.Log("log_ver1.0", "开始云台校准");
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELGimbalAutoCalibrate, delegate (BRIRERELResult result)
            {
                if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                {
                    callback(true);
                }
            });
        }

        /// <summary>
        /// Start and stop both pass the reply's success to a live callback.
        /// </summary>
        public override void StartMainControllerIMUCalibrate( Action<bool> callback)
        {
            Debuger.Log("log_ver1.0", "开始底盘校准");
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterMainControllerStartIMUCalibration, delegate (BRIRERELResult result) {
                if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                {
                    callback(result.Succeeded);
                }
            });
        }

        public override void StopMainControllerIMUCalibrate( Action<bool> callback)
        {
            Debuger.Log("log_ver1.0", "停止底盘校准");
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterMainControllerStopIMUCalibration, delegate (BRIRERELResult result) {
                if (callback != null && callback.Target != null && callback.Target.ToString() != "null")
                {
                    callback(result.Succeeded);
                }
            });
        }

        /// <summary>
        /// Accumulates every function flag ever set, so a reconnect restores all of them, not only
        /// the last batch.
        /// </summary>
        private BRIRERELFunctionEnableParamValue mFunctionEnableCache = new BRIRERELFunctionEnableParamValue();
        /// <summary>
        /// Merges each item into the cache first, then sends only the given items.
        /// </summary>
        public override void SendRobomasterSystemFunctionEnable(BRIRERELFunctionEnableParamValue pFunctionEnableParam)
        {
            foreach (BRIRERELFunctionEnableInfo item in pFunctionEnableParam.list)
            {
                mFunctionEnableCache.SetFunctionEnable(item.id, item.enable);
            }
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemFunctionEnable, pFunctionEnableParam, delegate(BRIRERELResult result) 
            {
                Debuger.Warning("log_ver1.0", "[UC] SendRobomasterSystemFunctionEnable return:" + result.Succeeded + " errorcode: " + result.ErrorCode);
            });
        }

        /// <summary>
        /// Battery shutdown; the callback gets the reply's success.
        /// </summary>
        public override void SendRobotShutdown(Action<bool> callback)
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterBatteryShutdown, delegate (BRIRERELResult result)
            {
                if (callback != null)
                {
                    callback(result.Succeeded);
                }
            });
        }

        /// <summary>
        /// Both branches write the same param apart from enable; the time is sent even when
        /// disabling. The default time is 300.
        /// </summary>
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

        /// <summary>
        /// Entering and leaving low power are separate actions; the callback gets the reply's
        /// success.
        /// </summary>
        public override void SetLowPowerConsumptionEnterOrExit(bool isEnter, Action<bool> callback = null)
        {
            if (isEnter)
            {
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemEnterLowPowerConsumption,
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
                BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemExitLowPowerConsumption,
                    delegate (BRIRERELResult result)
                    {
                        if (callback != null)
                        {
                            callback(result.Succeeded);
                        }
                    });
            }
        }

        /// <summary>
        /// The enum is sent as its integer value in a long param.
        /// </summary>
        public override void SendwifiChannelSelectionMode(BRIRERELWiFiChannelSelectionMode mode)
        {
            long paramValue = (int)mode;
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELWiFiLinkChannelSelectionMode, new BRIRERELLongParamValue(paramValue), delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Warning("log_ver1.0", "[UC] BRIRERELWiFiLinkChannelSelectionMode Success");
                }
            });
        }

        /// <summary>
        /// Turns SNR pushes on or off; the AddListener branch for the SNR key forwards them.
        /// </summary>
        public override void SendWiFiLinkSNRPushEnabled(bool value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELWiFiLinkSNRPushEnabled, new BRIRERELBoolParamValue(value),delegate(BRIRERELResult result) 
            {
                if (result.Succeeded)
                {
                    Debuger.Warning("log_ver1.0", "[UC] BRIRERELWiFiLinkSNRPushEnabled Success");
                }
            });
        }

        /// <summary>
        /// Channel number written as long; success is only logged.
        /// </summary>
        public override void SendWiFiLinkCurrentChannelNumber(long value)
        {
            BRIRERELServiceManager.Instance.Command.SetValueForKey(BRIRERELKeys.BRIRERELWiFiLinkCurrentChannelNumber, new BRIRERELLongParamValue(value), delegate (BRIRERELResult result)
            {
                if (result.Succeeded)
                {
                    Debuger.Warning("log_ver1.0", "[UC] BRIRERELWiFiLinkCurrentChannelNumber Success");
                }
            });
        }

        /// <summary>
        /// Custom UI events are sent as given; the reply handler is empty.
        /// </summary>
        public override void SendCustomUIFunctionEventInfo(BRIRERELCustomUIFunctionEventInfoParamValue functionEventInfoParamValue)
        {
            BRIRERELServiceManager.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterSystemCustomUIFunctionEvent, functionEventInfoParamValue, delegate (BRIRERELResult res)
            {
            });
        }
    }
}

/*
 * A Unity component that passes device motion sensor data to the robot control interface. Awake
 * chooses the simulator or real control, then listens for three enable keys; each handler stores
 * its flag and turns the matching push on or off in mControl. Every frame, Update sends the
 * current gyro attitude angles and rotation rate while those pushes are enabled. Input.gyro is
 * shared by both gyro subscriptions, so mGyroReferenceMap records which ones are active: the first
 * subscription saves the previous gyro state, and RefreshGyroState restores it when the last one
 * ends. Accelerometer text pushes arriving through OnEventCallback are parsed into
 * mCurrentAccelerometerInfo.
 */
using COMMON;
using BRIREREL.Robot.Service.Internal;
using System;
using System.Collections.Generic;
using UnityEngine;

using BRIREREL;
using BRIREREL.Foundations;

namespace BRIREREL
{
    public class BRIRERELSubscribeController : MonoBehaviour, IEventHandler
    {
        private bool mSubscribeAcceleratorInfo = false;
        private bool mSubscribeGyroAttitudeAngle = false;
        private bool mSubscribeGyroRotationRate = false;

        bool mSubscribeGPSInfo = false;
        /// <summary>
        /// Chosen once in Awake and used for all later listening and sending.
        /// </summary>
        global::Base.CONTROL.IControl mControl;

        Vector3 mCurrentAccelerometerInfo;
        Vector3 mCurrentGyroAttitudeAngle;
        Vector3 mCurrentGyroRotationRate;

        /// <summary>
        /// Tracks which gyro subscriptions are active; NeedEnableGyro is true while any entry is
        /// true.
        /// </summary>
        Dictionary<BRIRERELRemoteSubscribeGyroInfoType, bool> mGyroReferenceMap;
        /// <summary>
        /// The Input.gyro enabled state captured when the first gyro subscription starts, and put
        /// back when none remain.
        /// </summary>
        bool mPreActionGyroState;

        void Awake()
        {
            mSubscribeAcceleratorInfo = false;
            mSubscribeGyroAttitudeAngle = false;
            mSubscribeGyroRotationRate = false;

            mGyroReferenceMap = new Dictionary<BRIRERELRemoteSubscribeGyroInfoType, bool>();

            // GlobeValue.IsSimulator selects the UnReal connect mode; otherwise Real is used.
            mControl = global::Base.CONTROL.ControllerFactory.GetControl(GlobeValue.IsSimulator ? global::Base.CONTROL.ConnectMode.UnReal : global::Base.CONTROL.ConnectMode.Real);
            StartListen();
        }

        void OnDestroy()
        {
        }

        void Update()
        {
            UpdateAcceleratorInfo();
            UpdateGyroAttitudeAngle();
            UpdateGyroRotationRate();
        }

        #region Private Method
        void StartListen()
        {
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemEnableAcceleratorSubscribe, OnUpdateSubscribeAcceleratorInfoStatus, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemEnableGyroAttitudeAngleSubscribe, OnUpdateEnableGyroAttitudeAnglePush, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemEnableGyroRotationRateSubscribe, OnUpdateEnableGyroRotationRatePush, this);
        }

        /// <summary>
        /// The first argument must be a bool, or the cast throws InvalidCastException. With no
        /// arguments the flag stays as it was and only the log runs. The accelerometer subscription
        /// never touches Input.gyro.
        /// </summary>
        void OnUpdateSubscribeAcceleratorInfoStatus(params object[] args)
        {
            if (args.Length > 0)
            {
                mSubscribeAcceleratorInfo = (bool)args[0];
                mControl.EnableAccelerometerInfoPush(mSubscribeAcceleratorInfo);
            }
            Debuger.Log("log_ver1.0", new string[] { "subscribe controller : update subscribe accelerometer enable to " + mSubscribeAcceleratorInfo.ToString() });
        }

        void OnUpdateEnableGyroAttitudeAnglePush(params object[] args)
        {
            if (args.Length > 0)
            {
                mSubscribeGyroAttitudeAngle = (bool)args[0];
                mControl.EnableGyroAttitudeAnglePush(mSubscribeGyroAttitudeAngle);
            }
            // This tests the stored flag, so a call with no arguments repeats the last subscribe
            // or unsubscribe step.
            if (mSubscribeGyroAttitudeAngle)
            {
                Debuger.Log("log_ver1.0", "subscribe controller : subscribe attitude info");
                // Checked before this type is marked, so the prior state is saved only when no
                // other gyro subscription is active. For example, with the gyro off: attitude on
                // saves false, rotation on keeps it, attitude off leaves the gyro on, and rotation
                // off restores false.
                if (!NeedEnableGyro())
                {
                    Debuger.Log("log_ver1.0", "subscribe controller : frist subscribe. need enable gyro,preaction gyro status:" + Input.gyro.enabled.ToString());
                    mPreActionGyroState = Input.gyro.enabled;
                }
                mGyroReferenceMap[BRIRERELRemoteSubscribeGyroInfoType.Attidude] = true;
                Input.gyro.enabled = true;
                // The 0.1 second interval is set on every subscribe and is not put back on
                // unsubscribe.
                Input.gyro.updateInterval = 0.1f;

            }
            else
            {
                Debuger.Log("log_ver1.0", "subscribe controller : unsubscribe attitude info");
                mGyroReferenceMap[BRIRERELRemoteSubscribeGyroInfoType.Attidude] = false;
                // The gyro is switched back only if the rotation subscription is also inactive.
                RefreshGyroState();
            }
        }

        void OnUpdateEnableGyroRotationRatePush(params object[] args)
        {
            if (args.Length > 0)
            {
                mSubscribeGyroRotationRate = (bool)args[0];
                mControl.EnableGyroRotationRatePush(mSubscribeGyroRotationRate);
            }
            if (mSubscribeGyroRotationRate)
            {
                Debuger.Log("log_ver1.0", "subscribe controller : subscribe rotation info");
                if (!NeedEnableGyro())
                {
                    Debuger.Log("log_ver1.0", "subscribe controller : frist subscribe. need enable gyro,preaction gyro status:" + Input.gyro.enabled.ToString());
                    mPreActionGyroState = Input.gyro.enabled;
                }
                mGyroReferenceMap[BRIRERELRemoteSubscribeGyroInfoType.Rotation] = true;

                Input.gyro.enabled = true; 
                Input.gyro.updateInterval = 0.1f;
            }
            else
            {
                Debuger.Log("log_ver1.0", "subscribe controller : unsubscribe rotation info");
                mGyroReferenceMap[BRIRERELRemoteSubscribeGyroInfoType.Rotation] = false;
                RefreshGyroState();
            }
        }

        void UpdateAcceleratorInfo()
        {
        }

        /// <summary>
        /// The angles are sent every frame while subscribed, changed or not. Unity's Vector3
        /// inequality ignores differences below a small tolerance, so a very small change keeps the
        /// previously stored value.
        /// </summary>
        void UpdateGyroAttitudeAngle()
        {
            if (mSubscribeGyroAttitudeAngle)
            {
                if (mCurrentGyroAttitudeAngle != Input.gyro.attitude.eulerAngles)
                {
                    // eulerAngles gives degrees in the 0 to 360 range.
                    mCurrentGyroAttitudeAngle = Input.gyro.attitude.eulerAngles;
                }
                mControl.SendGyroAttitudeAngle(mCurrentGyroAttitudeAngle.x, mCurrentGyroAttitudeAngle.y, mCurrentGyroAttitudeAngle.z);
            }
        }

        void UpdateGyroRotationRate()
        {
            if (mSubscribeGyroRotationRate)
            {
                if (mCurrentGyroRotationRate != Input.gyro.rotationRate)
                {
                    mCurrentGyroRotationRate = Input.gyro.rotationRate;
                }
                mControl.SendGyroRotationRate(mCurrentGyroRotationRate.x, mCurrentGyroRotationRate.y, mCurrentGyroRotationRate.z);
            }
        }
        #endregion
        #region Events Method

        /// <summary>
        /// Only the sub-type is checked, not the event type. The text is expected as "x,y,z", so
        /// "0.1,0.2,9.8" gives (0.1, 0.2, 9.8); fewer than three parts leave the value unchanged,
        /// and extra parts are ignored. float.Parse uses the current culture and throws
        /// FormatException on text it cannot read.
        /// </summary>
        public void OnEventCallback(BRIRERELUnityEvent e, IntPtr ptr, Int32 length, UInt64 tag)
        {
            if (e.SubType == (uint)RemoteLink_Sub.AccelerometerStatus_Push)
            {
                string content = "";
                // A null pointer leaves content empty, which splits into one part and is then
                // ignored.
                if (ptr != IntPtr.Zero)
                {
                    content = BRIRERELTextCoding.StringFromPtr(ptr);
                }

                string[] point = content.Split(',');
                if (point.Length > 2)
                {
                    mCurrentAccelerometerInfo.x = float.Parse(point[0]);
                    mCurrentAccelerometerInfo.y = float.Parse(point[1]);
                    mCurrentAccelerometerInfo.z = float.Parse(point[2]);
                }
            }
        }
        #endregion
        void RefreshGyroState()
        {
            if (!NeedEnableGyro())
            {
                Debuger.Log("log_ver1.0", "subscribe controller : all gyro function unsubscribed." +
                    "recover gyro state : " + mPreActionGyroState.ToString());
                Input.gyro.enabled = mPreActionGyroState;
            }
        }

        /// <summary>
        /// An empty map gives false, which is the case before any gyro subscription.
        /// </summary>
        bool NeedEnableGyro()
        {
            foreach (var item in mGyroReferenceMap.Values)
            {
                if (item)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

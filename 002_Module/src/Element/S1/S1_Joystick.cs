/*
 * Each frame reads the two on-screen joysticks, scales their deltas by JoystickSize and sends them
 * to the robot controller as a pose, then publishes the unscaled deltas in Event_JoystickValue.
 * Enabling or disabling the object switches the robot's simulator stick input, and lock control
 * events hide the object through a counter.
 */
using COMMON;
using Base.TOOL;
using BRIREREL;
using static BRIREREL.Foundations.BaseEventMachine;
using UnityEngine;
using Base.CONTROL;

namespace Element.S1
{
    public class S1_Joystick : U3DSingleton<S1_Joystick>
    {
        IControl mController;
        /// <summary>
        /// x and y hold the left stick delta and z and w the right, before scaling.
        /// </summary>
        Vector4 mJoystickValue = Vector4.zero;
        /// <summary>
        /// Per-axis multipliers, 1 by default, so deltas are sent unchanged.
        /// </summary>
        Vector4 mJoystickSize = Vector4.one;
        RightJoystick mRightJoystick;
        LeftJoystick mLeftJoystick;

        public Vector4 JoystickValue
        {
            get
            {
                return mJoystickValue;
            }
        }

        public Vector4 JoystickSize
        {
            get
            {
                return mJoystickSize;
            }

            set
            {
                mJoystickSize = value;
            }
        }

        IControl Controller
        {
            get
            {
                if (mController == null)
                {
                    mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
                }
                return mController;
            }
        }

        RightJoystick RJoystick
        {
            get
            {
                if(mRightJoystick == null)
                {
                    mRightJoystick = transform.Find("RightJoystick").GetComponent<RightJoystick>();
                }
                return mRightJoystick;
            }
        }

        LeftJoystick LJoystick
        {
            get
            {
                if(mLeftJoystick == null)
                {
                    mLeftJoystick = transform.Find("LeftJoystick").GetComponent<LeftJoystick>();
                }
                return mLeftJoystick;
            }
        }

        bool JoystickEnable
        {
            set
            {
                var eventEnableParam = new BRIRERELFunctionEnableParamValue();
                eventEnableParam.SetFunctionEnable(BRIRERELRmEnableFunctionType.SIMULATOR_STICK_INPUT, value);
                Controller.SendRobomasterSystemFunctionEnable(eventEnableParam);
            }
        }

        int _Count;
        private void Awake()
        {
            EventMachine.Register(CommonEventID.Event_RobotLockControl, OnLockControl);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(CommonEventID.Event_RobotLockControl, OnLockControl);
        }

        void OnEnable()
        {
            JoystickEnable = true;
        }

        void OnDisable()
        {
            JoystickEnable = false;
        }

        void Update()
        {
           // Y comes before x for each stick, and the right stick uses w for y and z for x. For
           // example, a left delta of (0.5, -1) with size (2, 3, 1, 1) sends -3 and then 1.
           Controller.SendPose(LJoystick.Delta.y * mJoystickSize.y, LJoystick.Delta.x * mJoystickSize.x, RJoystick.Delta.y * mJoystickSize.w, RJoystick.Delta.x * mJoystickSize.z, LJoystick.IsTouch, RJoystick.IsTouch, 0, 0);
            mJoystickValue.x = LJoystick.Delta.x;
            mJoystickValue.y = LJoystick.Delta.y;
            mJoystickValue.z = RJoystick.Delta.x;
            mJoystickValue.w = RJoystick.Delta.y;

            EventMachine.SendEvent(ElementEventID.Event_JoystickValue, mJoystickValue);
        }

        /// <summary>
        /// True adds a lock and false removes one, floored at 0. The joysticks show only at zero,
        /// and OnDisable turns stick input off while they are hidden.
        /// </summary>
        void OnLockControl(params object[] args)
        {
            _Count += (bool)args[0] ? 1 : -1;
            _Count = Mathf.Max(0, _Count);
            gameObject.SetActive(_Count == 0 ? true : false);
        }
    }
}

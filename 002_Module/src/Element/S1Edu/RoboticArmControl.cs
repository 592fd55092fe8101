/*
 * Drives a robotic arm and claw from three on-screen sliders or, while arm control mode is on,
 * from keyboard and mouse, sending a pose through the controller chosen for simulator or real
 * mode. Controller callbacks report connection, reach limits, claw info and arm position. The
 * limits mark the sliders, and the position is turned into two joint angles that rotate an
 * on-screen arm model. Space presses broadcast Event_RoboticArmControlMode, which this component
 * hears through its own listener while it is enabled. Pose commands pause while the settings view
 * is open, and closing it re-enables the arm and claw info subscriptions.
 */
using Base.CONTROL;
using BRIREREL;
using Base.TOOL;
using BRIREREL.Foundations;
using UnityEngine;
using UnityEngine.UI;
using COMMON;
using UnityEngineEx;

namespace Element.S1Edu
{
    public class RoboticArmControl : MonoBehaviour
    {
        /// <summary>
        /// Obtained once in Awake; each listener added there is removed in OnDestroy with the same
        /// key, handler and owner.
        /// </summary>
        private IControl mController;

        //pc
        private float speed = 1f;

        //slider
        private ControlSlider controlSliderFrontBack;
        /// <summary>
        /// The three sliders are found by child name in Awake; Update, SetPCControlInfoTextStatus
        /// and SetPositionHeight use them without null checks.
        /// </summary>
        private ControlSlider controlSliderUpDown;
        private ControlSlider controlSliderClaw;

        /// <summary>
        /// Set and cleared only by settings view open and close events; while true, Update returns
        /// before any pose is sent.
        /// </summary>
        private bool isSettingPageOpen;

        private bool IsClawConnect = false;

        private bool IsArmConnect = false;

        //机械臂控制模式
        private bool isInRoboticArmControlMode = false;

        //机械臂显示
        private bool isShowRoboticArmStatus = false;

        //机械臂臂长
        private const float ArmLen1 = 120f;
        /// <summary>
        /// Both segment lengths feed the law-of-cosines solve in GetRoboticArmTheta; with two 120
        /// segments the straight-arm reach is 240.
        /// </summary>
        private const float ArmLen2 = 120f;

        /// <summary>
        /// Kept as fields, but the keyboard branch resets each channel to zero before use, so a
        /// released key contributes nothing on the next frame.
        /// </summary>
        float chanel1;
        float chanel2;
        float chanel4;

        private void Awake()
        {
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);

            //slider
            controlSliderFrontBack = transform.Find("ControlSliderFrontBack").GetComponent<ControlSlider>();
            controlSliderUpDown = transform.Find("ControlSliderUpDown").GetComponent<ControlSlider>();
            controlSliderClaw = transform.Find("ControlSliderClaw").GetComponent<ControlSlider>();

            // Only the settings module matters to these handlers; they track whether control must
            // pause.
            EventMachine.Register(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            EventMachine.Register(CommonEventID.Event_UIView_Close, OnUIViewClose);

            // Each listener is added with this as owner, matching the RemoveListener calls in
            // OnDestroy.
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterClawConnection, OnClawConnection, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterArmConnection, OnArmConnection, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterArmReachLimitX, OnArmReachLimitX, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterArmReachLimitY, OnArmReachLimitY, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterClawInfoSubscribe, OnClawInfoSubscribe, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterArmPositionSubscribe, OnRoboticArmPostion, this);

            // Turns on the arm and claw info subscriptions; OnUIViewClose sends the same two
            // commands again after settings close.
            Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterEnableArmInfoSubscribe, new BRIRERELBoolParamValue(true));

            Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterEnableClawInfoSubscribe, new BRIRERELBoolParamValue(true));

            // A height of zero still applies the horizontal notch offset to both sliders.
            SetPositionHeight(0);

            //PC提示文字
            SetPCControlInfoTextStatus(true);

            //展示机械臂
            bool isShow = SettingManager.GetValue<bool>("Display", "FPVRoboticArmStatus");
            // Applies the saved display setting now and then listens for changes; the listener is
            // stopped in OnDestroy.
            OnFPVRoboticArmStatus(isShow);
            SettingManager.GetSettingData("Display", "FPVRoboticArmStatus").StartListener(OnFPVRoboticArmStatus);
        }

        private void OnEnable()
        {
            // The mode flag follows Event_RoboticArmControlMode only while this component is
            // enabled, and Update's Space handling reaches the flag through this listener.
            EventMachine.Register(CommonEventID.Event_RoboticArmControlMode, OnRoboticArmControlMode);
        }

        private void OnDisable()
        {
            EventMachine.Unregister(CommonEventID.Event_RoboticArmControlMode, OnRoboticArmControlMode);
            // Sent after unregistering, so this component's own handler does not receive it and
            // isInRoboticArmControlMode keeps its last value; other listeners learn that the mode
            // ended.
            EventMachine.SendEvent(CommonEventID.Event_RoboticArmControlMode, false);
        }

        /// <summary>
        /// Shows or hides the six direction hint labels under the sliders, found by child name;
        /// Awake calls it with true.
        /// </summary>
        private void SetPCControlInfoTextStatus(bool status)
        {
            
            controlSliderFrontBack.transform.Find("InfoTextFront").gameObject.SetActive(status);
            controlSliderFrontBack.transform.Find("InfoTextBack").gameObject.SetActive(status);

            controlSliderUpDown.transform.Find("InfoTextUp").gameObject.SetActive(status);
            controlSliderUpDown.transform.Find("InfoTextDown").gameObject.SetActive(status);

            controlSliderClaw.transform.Find("InfoTextOpen").gameObject.SetActive(status);
            controlSliderClaw.transform.Find("InfoTextClose").gameObject.SetActive(status);
        }

        /// <summary>
        /// Moves the front/back slider right by NotchHeight and the up/down slider left by it, and
        /// moves both down by pHeight. The offsets add to the current position, so two calls with
        /// 20 move the sliders down 40 and apply the notch offset twice.
        /// </summary>
        public void SetPositionHeight(int pHeight)
        {
            Vector2 temp = controlSliderFrontBack.GetComponent<RectTransform>().anchoredPosition;
            controlSliderFrontBack.GetComponent<RectTransform>().anchoredPosition = new Vector2(temp.x + GlobeValue.NotchHeight, temp.y - pHeight);

            temp = controlSliderUpDown.GetComponent<RectTransform>().anchoredPosition;
            controlSliderUpDown.GetComponent<RectTransform>().anchoredPosition = new Vector2(temp.x - GlobeValue.NotchHeight, temp.y - pHeight);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnUIViewClose);

            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterClawConnection, OnClawConnection, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterArmConnection, OnArmConnection, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterArmReachLimitX, OnArmReachLimitX, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterArmReachLimitY, OnArmReachLimitY, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterClawInfoSubscribe, OnClawInfoSubscribe, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterArmPositionSubscribe, OnRoboticArmPostion, this);

            //FPV机械臂显示
            SettingManager.GetSettingData("Display", "FPVRoboticArmStatus").StopListener(OnFPVRoboticArmStatus);
        }

        /// <summary>
        /// Other module types leave the flag unchanged.
        /// </summary>
        private void OnUIViewOpen(params object[] args)
        {
            ModuleType type = (ModuleType)args[0];
            if (type == ModuleType.MT_Setting)
            {
                isSettingPageOpen = true;
            }
        }

        private void OnUIViewClose(params object[] args)
        {
            ModuleType type = (ModuleType)args[0];
            if (type == ModuleType.MT_Setting)
            {
                isSettingPageOpen = false;

                // Repeats the subscription commands from Awake once settings close.
                Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterEnableArmInfoSubscribe, new BRIRERELBoolParamValue(true));

                Singleton<BRIRERELServiceManager>.Instance.Command.performAction(BRIRERELKeys.BRIRERELRobomasterEnableClawInfoSubscribe, new BRIRERELBoolParamValue(true));
            }
        }

        private void OnClawConnection(params object[] args)
        {
            bool isConnection = (bool)args[0];
            IsClawConnect = isConnection;
        }

        /// <summary>
        /// The arm model is shown only when the arm is connected and the display setting cached by
        /// OnFPVRoboticArmStatus is on; a disconnect always hides it.
        /// </summary>
        private void OnArmConnection(params object[] args)
        {
            bool isConnection = (bool)args[0];
            if (isConnection)
            {
                if (isShowRoboticArmStatus)
                {
                    transform.Find("RoboticArm").SetActive(true);
                }
                else
                {
                    transform.Find("RoboticArm").SetActive(false);
                }
            }
            else
            {
                transform.Find("RoboticArm").SetActive(false);
            }
            IsArmConnect = isConnection;
        }

        private void OnArmReachLimitX(params object[] args)
        {
            bool reachLimit = (bool)args[0];
            if (controlSliderFrontBack != null)
            {
                controlSliderFrontBack.SetLimitedStatus(reachLimit);
            }
        }

        private void OnArmReachLimitY(params object[] args)
        {
            bool reachLimit = (bool)args[0];
            if (controlSliderUpDown != null)
            {
                controlSliderUpDown.SetLimitedStatus(reachLimit);
            }
        }

        /// <summary>
        /// Any non-zero code puts the claw slider into its limited state, and zero clears it.
        /// </summary>
        private void OnClawInfoSubscribe(params object[] args)
        {
            long code = (long)args[0];
            if (controlSliderClaw != null)
            {
                controlSliderClaw.SetLimitedStatus(code != 0L);
            }
        }

        private void OnRoboticArmControlMode(params object[] args)
        {
            bool isOpen = (bool)args[0];
            isInRoboticArmControlMode = isOpen;
        }

        /// <summary>
        /// The setting value arrives as a boxed bool. Showing the model needs both the setting and
        /// the arm among the controller's working devices. The setting is cached so that later
        /// connection changes in OnArmConnection follow it.
        /// </summary>
        private void OnFPVRoboticArmStatus(object type)
        {
            bool status = (bool)type;
            Debuger.Log("log_ver1.0", "OnFPVRoboticArmStatus:" + status.ToString());
            if (status)
            {
                if(mController.GetWorkingDeviceIDList().Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_ARM))
                {
                    transform.Find("RoboticArm").SetActive(true);
                }
                else
                {
                    transform.Find("RoboticArm").SetActive(false);
                }
            }
            else
            {
                transform.Find("RoboticArm").SetActive(false);
            }
            isShowRoboticArmStatus = status;
        }

        private void OnRoboticArmPostion(params object[] args)
        {
            Vector2 pos = (Vector2)args[0];
            // A zero position makes the distance zero, and the sine divide in GetRoboticArmTheta
            // would give NaN; nudging x to 0.01 keeps the angles finite.
            if (pos == Vector2.zero)
            {
                pos.x = 0.01f;
            }
            Vector2 theta = GetRoboticArmTheta(pos);
            // Arm2 gets the shoulder angle less 90 degrees and its child Arm1 gets the elbow
            // angle. ArmTop is then reset in world space so it stays level whatever the two joints
            // do.
            transform.Find("RoboticArm/ArmBottom/Arm2").transform.localRotation = Quaternion.Euler(0, 0, theta.x - 90);
            transform.Find("RoboticArm/ArmBottom/Arm2/Arm1").transform.localRotation = Quaternion.Euler(0, 0, theta.y);
            transform.Find("RoboticArm/ArmBottom/Arm2/Arm1/ArmTop").transform.rotation = Quaternion.Euler(0, 0, 0);
        }

        /// <summary>
        /// Two-link inverse kinematics: the law of cosines gives the interior elbow angle theta2,
        /// the law of sines gives the angle theta1 between the first segment and the target line,
        /// and atan2 gives the target's direction. For pos (120,120): dis is about 169.7, theta2 =
        /// acos(0) = 90 degrees, theta1 = asin(0.707) = 45 degrees and atan2 = 45, so the result is
        /// (90, -90). A fully stretched pos of (240,0) gives (0, 0).
        /// </summary>
        private Vector2 GetRoboticArmTheta(Vector2 pos)
        {
            float dis =pos.magnitude;
            // Clamping keeps acos and asin in range when the target lies beyond the 240 reach or
            // float error pushes the ratio past plus or minus one.
            float theta2 = Mathf.Acos(Mathf.Clamp((ArmLen1 * ArmLen1 + ArmLen2 * ArmLen2 - dis * dis) / (2 * ArmLen1 * ArmLen2), -1, 1));//角度
            float theta1 = Mathf.Asin(Mathf.Clamp(ArmLen2 * Mathf.Sin(theta2) / dis, -1, 1));

            // x is the shoulder angle in degrees; y turns the interior angle into a bend from
            // straight, so a straight arm gives 0.
            return new Vector2((Mathf.Atan2(pos[1], pos[0]) + theta1) * Mathf.Rad2Deg, (theta2 - Mathf.PI) * Mathf.Rad2Deg);
        }

        private void Update()
        {
            // Reset every frame so each slider updates its handle by default; the keyboard branch
            // clears the flag only for the axes it drives.
            controlSliderFrontBack.isNeedUpdateHandlePosition = true;
            controlSliderUpDown.isNeedUpdateHandlePosition = true;
            controlSliderClaw.isNeedUpdateHandlePosition = true;

            //PC专用
            if (Input.GetKeyDown(KeyCode.Space))
            {
                // Press and release broadcast the mode to this and other listeners. This runs
                // before the settings check, so the mode still toggles while settings are open.
                EventMachine.SendEvent(CommonEventID.Event_RoboticArmControlMode, true);
            }
            if (Input.GetKeyUp(KeyCode.Space))
            {
                EventMachine.SendEvent(CommonEventID.Event_RoboticArmControlMode, false);
            }

            //设置界面弹出时，不发送控制
            if (isSettingPageOpen)
            {
                return;
            }

            // The keyboard branch applies only while mode is on and a key or button is held;
            // otherwise the sliders drive the arm as usual.
            if (isInRoboticArmControlMode)
            {
                //PC控制模式
                controlSliderFrontBack.SetPCControlFlag(false);
                // The PC flag is cleared on all three sliders first, so only axes with a held
                // input get marked below.
                controlSliderUpDown.SetPCControlFlag(false);
                controlSliderClaw.SetPCControlFlag(false);

                if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D) || Input.GetMouseButton(0) || Input.GetMouseButton(1))
                {
                    //前后
                    chanel1 = 0f;
                    // S takes priority over W and D over A because of the else-if chains.
                    if (Input.GetKey(KeyCode.S))
                    {
                        chanel1 += -speed;
                        controlSliderFrontBack.isNeedUpdateHandlePosition = false;
                        controlSliderFrontBack.SetHandleTransformPostion(false);
                        controlSliderFrontBack.SetPCControlFlag(true);
                    }
                    else if (Input.GetKey(KeyCode.W))
                    {
                        chanel1 += speed;
                        controlSliderFrontBack.isNeedUpdateHandlePosition = false;
                        controlSliderFrontBack.SetHandleTransformPostion(true);
                        controlSliderFrontBack.SetPCControlFlag(true);
                    }
                    //上下
                    chanel2 = 0f;
                    if (Input.GetKey(KeyCode.D))
                    {
                        chanel2 += -speed;
                        controlSliderUpDown.isNeedUpdateHandlePosition = false;
                        controlSliderUpDown.SetHandleTransformPostion(false);
                        controlSliderUpDown.SetPCControlFlag(true);
                    }
                    else if (Input.GetKey(KeyCode.A))
                    {
                        chanel2 += speed;
                        controlSliderUpDown.isNeedUpdateHandlePosition = false;
                        controlSliderUpDown.SetHandleTransformPostion(true);
                        controlSliderUpDown.SetPCControlFlag(true);
                    }
                    //夹取
                    chanel4 = 0f;
                    // Left button gives -speed and right gives +speed. Holding both sums to zero
                    // but still marks the claw slider as PC driven.
                    if (Input.GetMouseButton(0))
                    {
                        chanel4 += -speed;
                        controlSliderClaw.isNeedUpdateHandlePosition = false;
                        controlSliderClaw.SetHandleTransformPostion(false);
                        controlSliderClaw.SetPCControlFlag(true);
                    }
                    if (Input.GetMouseButton(1))
                    {
                        chanel4 += speed;
                        controlSliderClaw.isNeedUpdateHandlePosition = false;
                        controlSliderClaw.SetHandleTransformPostion(true);
                        controlSliderClaw.SetPCControlFlag(true);
                    }
                    //发送控制信号
                    mController.SendRobotArmPose(true, true, true, true, false, chanel1, chanel2, 0, chanel4);
                }
                else
                {
                    //slider控制机械臂
                    SliderControlRoboticArm();
                }
            } 
            else
            {
                //slider控制机械臂
                SliderControlRoboticArm();
            }
        }

        /// <summary>
        /// Sends the sliders' Delta values. While any slider is touched, the first four flags are
        /// true and the claw Delta is included; otherwise the flags are false and the claw value is
        /// forced to 0.
        /// </summary>
        private void SliderControlRoboticArm()
        {
            if (controlSliderFrontBack.IsTouch || controlSliderUpDown.IsTouch || controlSliderClaw.IsTouch)
            {
                mController.SendRobotArmPose(true, true, true, true, false,
                    controlSliderFrontBack.Delta, controlSliderUpDown.Delta, 0, controlSliderClaw.Delta);
            }
            else
            {
                mController.SendRobotArmPose(false, false, false, false, false,
                    controlSliderFrontBack.Delta, controlSliderUpDown.Delta, 0, 0);
            }
        }
    }
}

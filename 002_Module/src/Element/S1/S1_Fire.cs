/*
 * Turns fire input from on-screen buttons, force touch, a joystick, the mouse or a gamepad into a
 * fire command sent to the robot controller every frame. A state machine picks the input scheme
 * from the Control/Controller setting. Each state's Execute or event handlers set the press flags,
 * and Update ORs them, blocks firing while the safe-mode lock holds, and calls SendFire. Awake
 * starts a listener on each setting node and also calls its handler once with the current value,
 * so the UI matches the settings before any change arrives. Lock events share one counter that
 * hides the object, and enabling or disabling the object toggles virtual weapon mode on the robot.
 */
using System.Collections;
using BRIREREL;
using BRIREREL.Foundations;
using static BRIREREL.Foundations.BaseEventMachine;
using System;
using COMMON;
using UnityEngine;
using UnityEngine.UI;
using Base.TOOL;
using Base.CONTROL;

namespace Element.S1
{
    public class S1_Fire : U3DSingleton<S1_Fire>
    {
        IDataNode mControllerType;
        IDataNode mIsForceTouchData;
        IDataNode mForceTouchSensitivity;
        IDataNode mSafeMode;
        IDataNode mGuntype;
        IControl mController;
        RectTransform mLeftButton;
        RectTransform mRightButton;
        /// <summary>
        /// Chooses which configuration supplies the gun type. It should be set before Awake runs,
        /// because Guntype reads it on first access and then caches the node. Lab mode also forces
        /// the standard sprite set.
        /// </summary>
        public Mode mMode;
        /// <summary>
        /// True while a safe-mode toast is showing, so Update starts at most one CreateToast
        /// coroutine per second instead of one per frame.
        /// </summary>
        bool _ToastLock;
        /// <summary>
        /// The four press flags are written by input handlers and states and read together in
        /// Update; any one of them being true requests fire.
        /// </summary>
        bool mIsLeftButtonFire;
        bool mIsRightButtonFire;
        bool mIsPadClick;
        bool mIsMouseClick;
        Sprite mFire_L_Nor_Sprite;
        Sprite mFire_L_Prs_Sprite;
        Sprite mFire_M_Nor_Sprite;
        Sprite mFire_M_Prs_Sprite;
        Sprite mFireNormal;
        Sprite mFirePress;
        /// <summary>
        /// Nesting count of lock requests from OnLockControl; the object stays hidden while the
        /// count is above zero.
        /// </summary>
        int _Count;
        /// <summary>
        /// Safe-lock result from the previous frame, kept so that Event_SafeModeLock is sent only
        /// when the lock changes.
        /// </summary>
        bool mSafeLock;
        /// <summary>
        /// Latest gimbal pitch from OnGimbalUpdate, compared against 10 in Update and reset to 0 on
        /// disconnect.
        /// </summary>
        float _GimbalPitch;
        IStateMachine<S1_Fire, State> mStateMachine;

        /// <summary>
        /// The setting nodes are fetched lazily on first access and then reused, so StartListener
        /// and StopListener act on the same node.
        /// </summary>
        IDataNode ControllerTpye
        {
            get
            {
                if (mControllerType == null)
                {
                    mControllerType = SettingManager.GetSettingData("Control", "Controller");
                }
                return mControllerType;
            }
        }
        IDataNode IsForceTouchData
        {
            get
            {
                if (mIsForceTouchData == null)
                {
                    mIsForceTouchData = SettingManager.GetSettingData("Control", "ForceTouch");
                }
                return mIsForceTouchData;
            }
        }
        /// <summary>
        /// Returns the stored value rather than the node; StateTouch subtracts it from 7 to get the
        /// pressure threshold.
        /// </summary>
        int ForceTouchSensitivity
        {
            get
            {
                if (mForceTouchSensitivity == null)
                {
                    mForceTouchSensitivity = SettingManager.GetSettingData("Control", "ForceTouchSensitivity");
                }
                return mForceTouchSensitivity.GetValue<int>();
            }
        }
        IDataNode SafeMode
        {
            get
            {
                if (mSafeMode == null)
                {
                    mSafeMode = SettingManager.GetSettingData("Control", "SafeMode");
                }
                return mSafeMode;
            }
        }
        IDataNode Guntype
        {
            get
            {
                if (mGuntype == null)
                {
                    // Resolved once from mMode. Battle reads the multiplayer configuration, while
                    // SinglePlayer, Lab and any other value read the single-player one. Later
                    // changes to mMode do not replace the cached node.
                    switch (mMode)
                    {
                        case Mode.SinglePlayer:
                            {
                                mGuntype = ConfigurationManager.GetSettingData("SinglePlayerConfigurationData", "JudgeConfiguration", "Gun", "value");
                            }
                            break;
                        case Mode.Battle:
                            {
                                mGuntype = ConfigurationManager.GetSettingData("MultiPlayerConfigurationData", "JudgeConfiguration", "Gun", "value");
                            }
                            break;
                        default:
                            {
                                mGuntype = ConfigurationManager.GetSettingData("SinglePlayerConfigurationData", "JudgeConfiguration", "Gun", "value");
                            }
                            break;
                    }
                }
                return mGuntype;
            }
        }

        IControl Controller
        {
            get
            {
                if (mController == null)
                {
                    // Uses the simulator connection when GlobeValue.IsSimulator is true and the
                    // real one otherwise. The instance is kept for all later calls, including
                    // listener removal in OnDestroy.
                    mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
                }
                return mController;
            }
        }

        RectTransform LeftButton
        {
            get
            {
                if (mLeftButton == null)
                {
                    mLeftButton = transform.Find("LeftFire").GetComponent<RectTransform>();
                }
                return mLeftButton;
            }
        }

        RectTransform RightButton
        {
            get
            {
                if (mRightButton == null)
                {
                    mRightButton = transform.Find("RightFire").GetComponent<RectTransform>();
                }
                return mRightButton;
            }
        }

        Vector2 mCanvasScale = Vector2.zero;
        /// <summary>
        /// Scale that turns the buttons' sizeDelta into screen units for touch hit tests. It is
        /// found by walking up from this transform to the first CanvasScaler and taking its
        /// RectTransform localScale. Zero means not found yet, so the search repeats on each access
        /// until a non-zero scale is stored.
        /// </summary>
        Vector2 CanvasScale
        {
            get
            {
                if (mCanvasScale == Vector2.zero)
                {
                    var current = transform;
                    var scaler = current.GetComponent<CanvasScaler>();
                    while (current != null && scaler == null)
                    {
                        current = current.parent;
                        scaler = current.GetComponent<CanvasScaler>();
                    }
                    if (scaler != null)
                    {
                        mCanvasScale = (Vector2)scaler.GetComponent<RectTransform>().localScale;
                    }
                }

                return mCanvasScale;
            }
        }

        private void Awake()
        {
            // Must exist before SetControllerType below calls ChangeState.
            mStateMachine = new IStateMachine<S1_Fire, State>(this);
            Guntype.StartListener(OnGunTypeChange);
            // Lab mode passes 0, the standard sprite set, whatever gun type is configured.
            SetGunType(mMode == Mode.Lab ? 0 : Guntype.GetValue<int>());
            IsForceTouchData.StartListener(Set3DTouchSetting);
            Set3DTouchSetting(IsForceTouchData.GetValue<bool>());
            ControllerTpye.StartListener(SetControllerType);
            SetControllerType(ControllerTpye.GetValue<int>());
            SafeMode.StartListener(SetSafeMode);
            SetSafeMode(SafeMode.GetValue<bool>());
            // Lock control and lock gun share OnLockControl and its single counter. These handlers
            // are registered in Awake rather than OnEnable, so they keep running while the object
            // is hidden and can show it again.
            EventMachine.Register(CommonEventID.Event_RobotLockControl, OnLockControl);
            EventMachine.Register(CommonEventID.Event_RobotLockGun, OnLockControl);
            EventMachine.Register(CommonEventID.Event_RobotIsConnect, OnRobotConnect);

            Controller.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, OnGamePadConnect, this);
            Controller.AddListener(BRIRERELKeys.BRIRERELGimbalAttitude, OnGimbalUpdate, this);
        }

        private void OnDestroy()
        {
            Guntype.StopListener(OnGunTypeChange);
            IsForceTouchData.StopListener(Set3DTouchSetting);
            ControllerTpye.StopListener(SetControllerType);
            SafeMode.StopListener(SetSafeMode);
            // Handing the state machine to the empty None state means the active input scheme is
            // left before the object goes away.
            mStateMachine.ChangeState(State.None);
            EventMachine.Unregister(CommonEventID.Event_RobotLockControl, OnLockControl);
            EventMachine.Unregister(CommonEventID.Event_RobotLockGun, OnLockControl);
            EventMachine.Unregister(CommonEventID.Event_RobotIsConnect, OnRobotConnect);
            Controller.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, OnGamePadConnect, this);
            Controller.RemoveListener(BRIRERELKeys.BRIRERELGimbalAttitude, OnGimbalUpdate, this);
        }

        private void OnEnable()
        {
            FireEnalbe = true;
            // Unity stops coroutines when the object is deactivated, so a CreateToast cut off
            // mid-wait would leave the toast lock set. Clearing it here and restoring the normal
            // sprites drops any press state left from before.
            _ToastLock = false;
            RightButton.GetComponent<Image>().sprite = mFireNormal;
            LeftButton.GetComponent<Image>().sprite = mFireNormal;
        }

        private void OnDisable()
        {
            FireEnalbe = false;
        }

        void Update()
        {
            // The lock holds only when the pitch is above 10, the SafeMode setting is on and the
            // gun type is 0. For example, pitch 12 with safe mode on and gun type 1 leaves the
            // lock off.
            var safeLock = _GimbalPitch > 10f && SafeMode.GetValue<bool>() && Guntype.GetValue<int>() == 0;
            if (safeLock != mSafeLock)
            {
                EventMachine.SendEvent(ElementEventID.Event_SafeModeLock, safeLock);
            }
            mSafeLock = safeLock;

            // A toast appears only when fire is attempted during the lock.
            if (mSafeLock && !_ToastLock)
            {
                if (mIsLeftButtonFire || mIsRightButtonFire || mIsPadClick || mIsMouseClick)
                {
                    StartCoroutine(CreateToast());
                }
            }

            // Sent every frame, so releasing all inputs or entering the lock stops firing on the
            // next frame. Because && binds before ?:, the whole condition picks 1 or 0.
            Controller.SendFire((mIsLeftButtonFire || mIsRightButtonFire || mIsPadClick || mIsMouseClick)
                && (!mSafeLock) ? 1 : 0, 0);
            // The state machine is updated after SendFire, so flags a state sets during this
            // update are sent on the next frame.
            mStateMachine.Update();
        }

        IEnumerator CreateToast()
        {
            _ToastLock = true;
            Toast.MakeMessage(Languages.GetTextByKey("fpv_fire_safemode_toast"), ToastSheme.Warning);
            yield return new WaitForSeconds(1f);
            _ToastLock = false;
        }

        bool FireEnalbe
        {
            set
            {
                // Disabling clears every press flag and sends fire 0 at once, because Update does
                // not run while the object is disabled and would not send the release.
                if (value == false)
                {
                    mIsLeftButtonFire = false;
                    mIsRightButtonFire = false;
                    mIsPadClick = false;
                    mIsMouseClick = false;
                    Controller.SendFire(0, 0);
                }
                // Enabling and disabling both tell the robot to switch virtual weapon mode to
                // match.
                var virtualWeaponMode = new BRIREREL.BRIRERELFunctionEnableParamValue();
                virtualWeaponMode.SetFunctionEnable(BRIREREL.BRIRERELRmEnableFunctionType.VIRTUAL_WEAPON_MODE, value);
                Controller.SendRobomasterSystemFunctionEnable(virtualWeaponMode);
            }
        }

        /// <summary>
        /// With force touch on, the buttons are hidden and pressure replaces them. With it off, the
        /// buttons show only if the controller lists a water gun among its working devices.
        /// </summary>
        void Set3DTouchSetting(object value)
        {
            if ((bool)value)
            {
                ShowFireButton(false);
            }
            else
            {
                if (Controller.GetWorkingDeviceIDList().Contains(BRIREREL.BRIRERELRobotDeviceType.WATER_GUN))
                {
                    ShowFireButton(true);
                }
                else
                {
                    ShowFireButton(false);
                }
            }
        }

        void ShowFireButton(bool value)
        {
            // Refuses to show the buttons while force touch is enabled on a device that supports
            // pressure, so callers such as state Exit methods cannot bring them back in that mode.
            // Hiding is always allowed.
            if (IsForceTouchData.GetValue<bool>() && Input.touchPressureSupported && value)
            {
                return;
            }
            RightButton.gameObject.SetActive(value);
            LeftButton.gameObject.SetActive(value);
        }

        void SetControllerType(object value)
        {
            // The setting maps to State by enum position: 0 Touch, 1 Joystick, 2 KeyboardMouse, 3
            // GamePad, 4 None.
            var state = (State)(int)value;
            mStateMachine.ChangeState(state);
        }

        void SetSafeMode(object value)
        {
            // The new value is not used here because Update reads SafeMode every frame. Pulling
            // the gimbal attitude refreshes _GimbalPitch so the lock is judged on a current pitch.
            Controller.PullValue(BRIRERELKeys.BRIRERELGimbalAttitude, OnGimbalUpdate);
        }

        void OnGunTypeChange(object type)
        {
            SetGunType((int)type);
        }

        void SetGunType(int type)
        {
            // Type 0 uses the standard shooting sprites and any other value uses the virtual
            // attack ones. Both buttons are reset to the normal sprite of the new set.
            if (type == 0)
            {
                mFireNormal = Fire_L_Nor_Sprite;
                mFirePress = Fire_L_Prs_Sprite;
                LeftButton.GetComponent<Image>().sprite = mFireNormal;
                RightButton.GetComponent<Image>().sprite = mFireNormal;
            }
            else
            {
                mFireNormal = Fire_M_Nor_Sprite;
                mFirePress = Fire_M_Prs_Sprite;
                LeftButton.GetComponent<Image>().sprite = mFireNormal;
                RightButton.GetComponent<Image>().sprite = mFireNormal;
            }
        }

        Sprite Fire_L_Nor_Sprite
        {
            get
            {
                if (mFire_L_Nor_Sprite == null)
                {
                    mFire_L_Nor_Sprite = Resources.Load<Sprite>("UI/Common/FPV/shooting/ic-FPV-shooting-standard");
                }
                return mFire_L_Nor_Sprite;
            }
        }
        Sprite Fire_L_Prs_Sprite
        {
            get
            {
                if (mFire_L_Prs_Sprite == null)
                {
                    mFire_L_Prs_Sprite = Resources.Load<Sprite>("UI/Common/FPV/shooting/ic-FPV-shooting-press");
                }
                return mFire_L_Prs_Sprite;
            }
        }
        Sprite Fire_M_Nor_Sprite
        {
            get
            {
                if (mFire_M_Nor_Sprite == null)
                {
                    mFire_M_Nor_Sprite = Resources.Load<Sprite>("UI/Common/FPV/shooting/ic-FPV-virtualattack_standard");
                }
                return mFire_M_Nor_Sprite;
            }
        }
        Sprite Fire_M_Prs_Sprite
        {
            get
            {
                if (mFire_M_Prs_Sprite == null)
                {
                    mFire_M_Prs_Sprite = Resources.Load<Sprite>("UI/Common/FPV/shooting/ic-FPV-virtualattack_press");
                }
                return mFire_M_Prs_Sprite;
            }
        }

        void OnLockControl(params object[] args)
        {
            // True adds a lock and false removes one, floored at 0. For example, true, true, false
            // leaves 1 and the object hidden; a further false reaches 0 and shows it, and extra
            // falses stay at 0.
            _Count += (bool)args[0] ? 1 : -1;
            _Count = Mathf.Max(0, _Count);
            gameObject.SetActive(_Count == 0 ? true : false);
        }

        void OnRobotConnect(params object[] args)
        {
            if ((bool)args[0])
            {
                // On reconnect, the robot is told the weapon mode again, enabled only if this
                // object is active.
                FireEnalbe = gameObject.activeSelf;
            }
            else
            {
                // On disconnect, the pitch drops to 0 so the safe lock releases.
                _GimbalPitch = 0f;
            }

        }

        void OnLeftButtonTouch(params object[] args)
        {
            // With force touch active the on-screen buttons are not used, so touch events are
            // ignored.
            if (Input.touchPressureSupported && IsForceTouchData.GetValue<bool>())
            {
                return;
            }
            // The args carry the press state and the screen position of the touch. A press counts
            // only inside the button, while a release anywhere lets go.
            var sign = (bool)args[0];
            var touchPos = (Vector2)args[1];
            // The hit box extends right and up from the button's position by its size in screen
            // units. For example, sizeDelta 200x200 with canvas scale 0.5 at position (50, 60)
            // accepts x between 50 and 150 and y between 60 and 160, edges excluded.
            var size = LeftButton.sizeDelta * CanvasScale;
            var pos = (Vector2)LeftButton.position;
            var maxvec = new Vector2(pos.x + size.x, pos.y + size.y);
            var minvec = new Vector2(pos.x, pos.y);
            if (sign)
            {
                if (touchPos.x < maxvec.x && touchPos.x > minvec.x && touchPos.y < maxvec.y && touchPos.y > minvec.y)
                {
                    mIsLeftButtonFire = true;
                    LeftButton.GetComponent<Image>().sprite = mFirePress;
                }
            }
            else
            {
                mIsLeftButtonFire = false;
                LeftButton.GetComponent<Image>().sprite = mFireNormal;
            }
        }

        void OnRightButtonTouch(params object[] args)
        {
            if (Input.touchPressureSupported && IsForceTouchData.GetValue<bool>())
            {
                return;
            }
            var sign = (bool)args[0];
            var touchPos = (Vector2)args[1];
            var size = RightButton.sizeDelta * CanvasScale;
            var pos = (Vector2)RightButton.position;

            // Unlike the left button, this box extends left from the position. At (900, 60) with a
            // scaled size of 100x100, it accepts x between 800 and 900 and y between 60 and 160.
            var maxvec = new Vector2(pos.x, pos.y + size.y);
            var minvec = new Vector2(pos.x - size.x, pos.y);
            if (sign)
            {
                if (touchPos.x < maxvec.x && touchPos.x > minvec.x && touchPos.y < maxvec.y && touchPos.y > minvec.y)
                {
                    mIsRightButtonFire = true;
                    RightButton.GetComponent<Image>().sprite = mFirePress;
                }
            }
            else
            {
                mIsRightButtonFire = false;
                RightButton.GetComponent<Image>().sprite = mFireNormal;
            }
        }

        /// <summary>
        /// Registered by StateGamePad for the gamepad mouse-left-button event while that state is
        /// active.
        /// </summary>
        public void OnFireMouseButton(params object[] args)
        {
            mIsMouseClick = (bool)args[0];
        }

        public void OnPadFireButton(params object[] args)
        {
            mIsPadClick = (bool)args[0];
        }

        void OnGamePadConnect(params object[] args)
        {
            // A disconnect clears the pad flag, because no release event would follow and Update
            // would keep firing.
            if (!((bool)args[0]))
            {
                mIsPadClick = false;
            }
        }

        private void OnGimbalUpdate(params object[] args)
        {
            // The first argument is unboxed as a float pitch.
            _GimbalPitch = (float)args[0];
        }

        #region 状态机
        public enum Mode
        {
            SinglePlayer,
            Battle,
            Lab
        }

        /// <summary>
        /// SetControllerType casts the integer setting straight into this enum, so reordering it
        /// changes which scheme each setting value selects.
        /// </summary>
        enum State
        {
            Touch,
            Joystick,
            KeyboardMouse,
            GamePad,
            None
        }

        /// <summary>
        /// Overrides nothing, so while None is active no input scheme sets the fire flags.
        /// </summary>
        class StateNone : IState<S1_Fire>
        {

        }

        class StateTouch : IState<S1_Fire>
        {
            public override void Enter()
            {
                // Touch events feed the two hit-tested buttons, and water gun connection shows or
                // hides them. Enter applies the current device list at once.
                EventMachine.Register(ElementEventID.Event_RightJoystickTouch, Root.OnRightButtonTouch);
                EventMachine.Register(ElementEventID.Event_LeftJoystickTouch, Root.OnLeftButtonTouch);
                EventMachine.Register(CommonEventID.Event_RobotWaterGunConnect, OnWaterGunConnect);
                OnWaterGunConnect(Root.Controller.GetWorkingDeviceIDList().Contains(BRIREREL.BRIRERELRobotDeviceType.WATER_GUN));
            }

            public override void Execute()
            {
                //3D Touch力度设置
                if (Input.touchPressureSupported && Root.IsForceTouchData.GetValue<bool>())
                {
                    // The pressure threshold is 7 minus ForceTouchSensitivity, so with sensitivity
                    // 3 a touch pressing harder than 4 fires. Any one touch over the threshold
                    // sets the right-button flag and ends the loop; otherwise the last touch
                    // leaves it false.
                    foreach (var touch in Input.touches)
                    {
                        var max = 7f;
                        var count = max - Root.ForceTouchSensitivity;
                        if (count < touch.pressure)
                        {
                            Root.mIsRightButtonFire = true;
                            break;
                        }
                        else
                        {
                            Root.mIsRightButtonFire = false;
                        }
                    }
                    // With no touches the loop never runs, so the flag is cleared here.
                    if (Input.touches.Length == 0)
                    {
                        Root.mIsRightButtonFire = false;
                    }
                }

            }

            public override void Exit()
            {
                // Clearing on exit stops a held press from firing under the next scheme.
                Root.mIsRightButtonFire = false;
                EventMachine.Unregister(ElementEventID.Event_RightJoystickTouch, Root.OnRightButtonTouch);
                EventMachine.Unregister(ElementEventID.Event_LeftJoystickTouch, Root.OnLeftButtonTouch);
                EventMachine.Unregister(CommonEventID.Event_RobotWaterGunConnect, OnWaterGunConnect);
            }

            void OnWaterGunConnect(params object[] args)
            {
                var value = (bool)args[0];
                if (value)
                {
                    Root.ShowFireButton(true);
                }
                else
                {
                    Root.ShowFireButton(false);
                }
                Debuger.Log("log_ver1.0", "S1_Fire: OnWaterGunConnect: " + value.ToString());
            }
        }

        class StateJoystick : IState<S1_Fire>
        {
            public override void Execute()
            {
                // Reads the Unity input button named Fire each frame.
                Root.mIsRightButtonFire = Input.GetButton("Fire");
            }

            public override void Exit()
            {
                Root.mIsRightButtonFire = false;
            }
        }

        class StateKeyboardMouse : IState<S1_Fire>
        {
            /// <summary>
            /// Set from Event_RoboticArmControlMode; while it is true, Execute returns before
            /// touching the flag, so the flag keeps its last value.
            /// </summary>
            private bool isInRoboticArmControlMode;

            public override void Enter()
            {
                //隐藏按钮
                Root.ShowFireButton(false);
                EventMachine.Register(CommonEventID.Event_RoboticArmControlMode, OnRoboticArmControlMode);

            }

            public override void Execute()
            {
                if (isInRoboticArmControlMode)
                {
                    return;
                }
                // Fires on the left mouse button only when no touch is active and the cursor is
                // hidden.
                Root.mIsRightButtonFire = Input.GetMouseButton(0) && Input.touchCount == 0 && !Cursor.visible;
            }

            public override void Exit()
            {
                Root.mIsRightButtonFire = false;
                Root.ShowFireButton(true);
                EventMachine.Unregister(CommonEventID.Event_RoboticArmControlMode, OnRoboticArmControlMode);
            }

            void OnRoboticArmControlMode(params object[] args)
            {
                var isInControlMode = (bool)args[0];
                isInRoboticArmControlMode = isInControlMode;
            }
        }

        class StateGamePad : IState<S1_Fire>
        {
            public override void Enter()
            {
                //隐藏按钮
                Root.ShowFireButton(false);
                //鼠标左键事件
                EventMachine.Register(CommonEventID.Event_GamePadMouseLeftButton, Root.OnFireMouseButton);
                // Gamepad firing arrives through events instead of polling: the mouse-left event
                // sets mIsMouseClick and the pad fire event sets mIsPadClick.
                EventMachine.Register(CommonEventID.Event_GamePadFire, Root.OnPadFireButton);
            }
            public override void Exit()
            {
                Root.ShowFireButton(true);
                Root.mIsRightButtonFire = false;
                EventMachine.Unregister(CommonEventID.Event_GamePadMouseLeftButton, Root.OnFireMouseButton);
                EventMachine.Unregister(CommonEventID.Event_GamePadFire, Root.OnPadFireButton);
            }
        }
        #endregion

    }
}

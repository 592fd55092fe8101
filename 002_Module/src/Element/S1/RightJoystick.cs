/*
 * Turns touch drags, the right gamepad stick, the mouse with the arrow keys, or the gyroscope into
 * a per-frame camera-turn delta, read by others through Delta and IsTouch. Start records the Fire
 * widget's position as the stick's rest point, rebinds the gyro setting listener and builds a
 * state machine keyed by the "Control/Controller" setting. Update runs the current state each
 * frame, and that state writes the raw mDelta. EventSystem pointer events reach the touch state
 * through two delegate fields it subscribes to in Enter. Delta then scales mDelta by percent
 * sensitivity settings and adds any gyro offset.
 */
using UnityEngine;
using UnityEngine.UI;
using BRIREREL.Foundations;
using UnityEngine.EventSystems;
using Base.TOOL;

namespace Element.S1
{
    /// <summary>
    /// Implements the pointer down/up handlers, so this component only gets presses while its Image
    /// is a raycast target, which Lock switches off.
    /// </summary>
    public class RightJoystick : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler
    {
        /// <summary>
        /// Held as multicast fields so a state can add its handlers on Enter and remove them on
        /// Exit without the component knowing which state is active.
        /// </summary>
        private delegate void DelegatePointerDown(PointerEventData eventData);
        private delegate void DelegatePointerUp(PointerEventData eventData);

        /// <summary>
        /// The controller setting is cast straight to this enum, so its int values follow
        /// declaration order: Touch 0, Joystick 1, KeyboardMouse 2, GamePad 3.
        /// </summary>
        private enum State
        {
            Touch,
            Joystick,
            KeyboardMouse,
            GamePad
        }

        private RectTransform mFireTran;
        private RectTransform mStickTran;
        private RectTransform mArrowTran;
        private RectTransform mFireLockTran;
        private Image mBulletImage;
        private Image mTemperatureImage;
        private Image mOverheatingImage;

        /// <summary>
        /// Each child lookup is cached after the first call; the named child must exist under this
        /// transform, or the chained GetComponent call fails.
        /// </summary>
        private RectTransform FireTran
        {
            get
            {
                if (mFireTran == null) {
                    mFireTran = transform.Find("Fire").GetComponent<RectTransform>();
                }
                return mFireTran;
            }
        }
        private RectTransform StickTran
        {
            get {
                if (mStickTran == null) {
                    mStickTran = transform.Find("Stick").GetComponent<RectTransform>();
                }
                return mStickTran;
            }
        }
        private RectTransform ArrowTran
        {
            get
            {
                if (mArrowTran == null) {
                    mArrowTran = transform.Find("Stick/arrow").GetComponent<RectTransform>();
                }
                return mArrowTran;
            }
        }
        private RectTransform FireLockTran
        {
            get
            {
                if (mFireLockTran == null) {
                    mFireLockTran = transform.Find("Fire/image").GetComponent<RectTransform>();
                }
                return mFireLockTran;
            }
        }
        private Image BulletImage
        {
            get
            {
                if (mBulletImage == null) {
                    mBulletImage = transform.Find("Fire/Bullet").GetComponent<Image>();
                }
                return mBulletImage;
            }
        }
        private Image TemperatureImage
        {
            get
            {
                if (mTemperatureImage == null) {
                    mTemperatureImage = transform.Find("Fire/temperature").GetComponent<Image>();
                }
                return mTemperatureImage;
            }
        }
        private Image OverheatingImage
        {
            get
            {
                if (mOverheatingImage == null) {
                    mOverheatingImage = transform.Find("overheating").GetComponent<Image>();
                }
                return mOverheatingImage;
            }
        }

        /// <summary>
        /// Screen-space rest position of the stick, taken from the Fire widget in Start and
        /// restored whenever no finger holds the stick.
        /// </summary>
        private Vector2 mDefaultPos;

        /// <summary>
        /// Virtual pointer position; the touch state adds each frame's finger movement to it rather
        /// than reading the finger directly.
        /// </summary>
        private Vector2 mCurrPointerPos;
        private Vector2 mLastPointerPos;
        /// <summary>
        /// Anchor where the current press began; the arrow stretches from here toward
        /// mCurrPointerPos.
        /// </summary>
        private Vector2 mCurrStick;
        /// <summary>
        /// Raw per-frame turn before sensitivity scaling; every state's Execute resets it to zero.
        /// </summary>
        private Vector2 mDelta;

        private DelegatePointerDown mPointerDownListener;
        private DelegatePointerUp mPointerUpListener;

        private void Start () {
            mDefaultPos = FireTran.position;
            mCurrStick = mDefaultPos;
            mCurrPointerPos = mDefaultPos;
            ResetSetting();
            InitilizeState();
        }
        void Update()
        {
            m_StateMachine.Update();
        }

        private void OnDestroy()
        {
            if (FindObjectsOfType<RightJoystick>().Length == 0) {
                Input.gyro.enabled = false;
            }
        }
        /// <summary>
        /// Clears the input so IsTouch and Delta report no movement while the object is inactive.
        /// </summary>
        private void OnDisable()
        {
            mDelta = Vector2.zero;
            mIsTouch = false;
        }
        /// <summary>
        /// Lets the subscribed state move the stick anchor first, then broadcasts the touch flag
        /// and screen position to other listeners.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (mPointerUpListener != null) {
                mPointerDownListener(eventData);
            }
            mIsTouch = true;
            COMMON.EventMachine.SendEvent(ElementEventID.Event_RightJoystickTouch, new object[] { mIsTouch, eventData.position });
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            if (mPointerUpListener != null) {
                mPointerUpListener(eventData);
            }
            mIsTouch = false;
            COMMON.EventMachine.SendEvent(ElementEventID.Event_RightJoystickTouch, new object[] { mIsTouch, eventData.position });
        }

        /// <summary>
        /// Unsubscribes from the old gyro node and clears the cache, so the IsGyro read re-fetches
        /// the node and mIsGyro is populated again for StartListener. The other cleared nodes are
        /// fetched again on their next read. ControllerTpye is left cached.
        /// </summary>
        private void ResetSetting()
        {
            if (mIsGyro != null) {
                mIsGyro.StopListener(IsGyroListener);
            }
            mIsGyro = null;
            Input.gyro.enabled = IsGyro;
            mIsGyro.StartListener(IsGyroListener);
            mGyroSensitivity = null;
            mIsHandbeldVibrate = null;
            mGimbalPitchSensitivity = null;
            mGimbalYawSensitivity = null;
        }

        private IDataNode mControllerType;
        private IDataNode ControllerTpye
        {
            get {
                if (mControllerType == null) {
                    mControllerType = COMMON.SettingManager.GetSettingData("Control", "Controller");
                }
                return mControllerType;
            }
        }
        private IDataNode mIsGyro;
        private bool IsGyro
        {
            get
            {
                if (mIsGyro == null) {
                    mIsGyro = COMMON.SettingManager.GetSettingData("Control", "Gyro");
                }
                return mIsGyro.GetValue<bool>();
            }
        }
        /// <summary>
        /// The setting node passes the new value boxed as object; it must hold a bool for this cast
        /// to succeed.
        /// </summary>
        private void IsGyroListener(object value)
        {
            Input.gyro.enabled = (bool)value;
        }
        private IDataNode mGyroSensitivity;
        private int GyroSensitivity
        {
            get
            {
                if (mGyroSensitivity == null) {
                    mGyroSensitivity = COMMON.SettingManager.GetSettingData("Control", "GyroSensitivity");
                }
                return mGyroSensitivity.GetValue<int>();
            }
        }
        private IDataNode mIsHandbeldVibrate;
        private bool IsHandbeldVibrate
        {
            get
            {
                if (mIsHandbeldVibrate == null) {
                    mIsHandbeldVibrate = COMMON.SettingManager.GetSettingData("Control", "HandheldVibrate");
                }
                return mIsHandbeldVibrate.GetValue<bool>();
            }
        }
        private IDataNode mGimbalPitchSensitivity;
        private int GimbalPitchSensitivity
        {
            get
            {
                if (mGimbalPitchSensitivity == null) {
                    // The key includes the controller type, so each scheme has its own value; type
                    // 2 reads "GimbalPitchSensitivity2". The node stays cached after a controller
                    // change until ResetSetting clears it.
                    mGimbalPitchSensitivity = COMMON.SettingManager.GetSettingData("Control", "GimbalPitchSensitivity" + ControllerTpye.GetValue<int>());
                }
                return mGimbalPitchSensitivity.GetValue<int>();
            }
        }
        private IDataNode mGimbalYawSensitivity;
        private int GimbalYawSensitivity
        {
            get
            {
                if (mGimbalYawSensitivity == null) {
                    mGimbalYawSensitivity = COMMON.SettingManager.GetSettingData("Control", "GimbalYawSensitivity" + ControllerTpye.GetValue<int>());
                }
                return mGimbalYawSensitivity.GetValue<int>();
            }
        }

        private bool mIsTouch;
        /// <summary>
        /// Gyro on means always true. Touch and GamePad report whether a pointer is held down.
        /// KeyboardMouse reports whether the last Delta read produced movement. Joystick is always
        /// true.
        /// </summary>
        public bool IsTouch
        {
            get
            {
                if (IsGyro) {
                    return true;
                }
                State type = (State)ControllerTpye.GetValue<int>();
                if (type == State.Touch || type == State.GamePad) {
                    return mIsTouch;
                }
                else if (type == State.KeyboardMouse) {
                    // In this mode mDelta is written only by the Delta getter and zeroed by
                    // StateKeyboardMouse.Execute each Update, so the result depends on which ran
                    // last.
                    return mDelta.y != 0 || mDelta.x != 0;
                }
                return true;
            }
        }
        private bool mLock;
        private Vector3 mGyroOffset = Vector3.zero;
        /// <summary>
        /// Turning raycastTarget off stops pointer presses reaching this control; while locked,
        /// Delta returns zero.
        /// </summary>
        public bool Lock
        {
            get { return mLock; }
            set
            {
                mLock = value;
                GetComponent<Image>().raycastTarget = !value;
            }
        }

        /// <summary>
        /// Sensitivities are percents. In Touch mode, mDelta.x = 2 with yaw sensitivity 50 gives 2
        /// * 50 * 0.01 = 1.0, plus the gyro offset. Joystick mode reads the
        /// "Horizontal_R"/"Vertical_R" axes, inverting vertical, and returns zero when no joystick
        /// name is reported.
        /// </summary>
        public Vector2 Delta
        {
            get {
                if (mLock) {
                    return Vector2.zero;
                }
                State type = (State)ControllerTpye.GetValue<int>();
                if (type == State.Touch || type == State.GamePad) {
                    Vector2 outResult=new Vector2();
                    outResult.x = mDelta.x * GimbalYawSensitivity * 0.01f + mGyroOffset.x;
                    outResult.y = mDelta.y * GimbalPitchSensitivity * 0.01f + mGyroOffset.y;
                    return outResult;
                }
                else if (type == State.Joystick) {
                    if (Input.GetJoystickNames().Length > 0) {
                        mDelta.x = Input.GetAxis("Horizontal_R") * GimbalYawSensitivity * 0.01f;
                        mDelta.y = -Input.GetAxis("Vertical_R") * GimbalPitchSensitivity * 0.01f;
                        Vector2 outResult=new Vector2();
                        outResult.x = mDelta.x;
                        outResult.y = mDelta.y;
                        return outResult;
                    }
                }
                else if (type == State.KeyboardMouse) {
                    mDelta.x = Input.GetAxis("Mouse X") * GimbalYawSensitivity * 0.01f;
                    mDelta.y = Input.GetAxis("Mouse Y") * GimbalPitchSensitivity * 0.01f;

                    // Each held arrow key adds a fixed 0.6 step scaled the same way; yaw
                    // sensitivity 50 gives 0.3 per read, and opposite keys cancel.
                    float offsetX = 0.6f * GimbalYawSensitivity * 0.01f;
                    float offsetY = 0.6f * GimbalPitchSensitivity * 0.01f;

                    if (Input.GetKey(KeyCode.UpArrow)) {
                        mDelta.y += offsetY;
                    }
                    if (Input.GetKey(KeyCode.DownArrow)) {
                        mDelta.y -= offsetY;
                    }
                    if (Input.GetKey(KeyCode.LeftArrow)) {
                        mDelta.x -= offsetX;
                    }
                    if (Input.GetKey(KeyCode.RightArrow)) {
                        mDelta.x += offsetX;
                    }

                    Vector2 outResult=new Vector2();
                    outResult.x = mDelta.x;
                    outResult.y = mDelta.y;
                    // While the cursor is visible, mouse and key input are dropped, so the view
                    // does not turn while the pointer is free.
                    if (Cursor.visible) {
                        outResult = Vector2.zero;
                    }
                    return outResult;
                }
                return Vector2.zero;
            }
        }

        /// <summary>
        /// Expects a boxed int holding the controller setting and switches the machine to the
        /// matching state.
        /// </summary>
        private void SetControllerType(object value)
        {
            int type = (int)value;
            State state = (State)type;
            m_StateMachine.ChangeState(state);
        }
        private StateMachine<RightJoystick> m_StateMachine;
        /// <summary>
        /// Drag-to-turn handling, registered as separate instances for both Touch and GamePad.
        /// Finger movement comes from Input.touches matched by pointer id; the arrow is drawn from
        /// the press anchor.
        /// </summary>
        private class StateTouch : BRIREREL.Foundations.State<RightJoystick>
        {
            private RightJoystick _root;
            private Vector2 mOldTouchPos;
            private Vector2 mCurrTouchPos;

            /// <summary>
            /// -2 means no active press; the check below uses &lt; -1 so that EventSystem's mouse
            /// id -1 still counts as pressed.
            /// </summary>
            private int mTouchId = -2;
            public override void Enter(RightJoystick root)
            {
                _root = root;
                root.mPointerDownListener += OnPointerDown;
                root.mPointerUpListener += OnPointerUp;
            }

            public override void Execute(RightJoystick root)
            {
                // Zeroed first so a frame with no movement yields no turn.
                root.mDelta = Vector2.zero;
                if (root.IsTouch == false || mTouchId < -1) {
                    // Snaps the stick back to rest when nothing is pressed.
                    root.StickTran.position = root.mDefaultPos;
                    root.ArrowTran.localScale = Vector3.one;
                }
                if (root.IsGyro) {
                    float sensitivity = root.GyroSensitivity * 0.1f;
                    Vector3 dir = Input.gyro.rotationRateUnbiased;
                    // Casting to int truncates to two decimals (0.4567 becomes 0.45), so tiny
                    // sensor jitter does not turn the view.
                    dir.x = ((int)(dir.x * 100)) * 0.01f;
                    dir.y = ((int)(dir.y * 100)) * 0.01f;
                    // Device y rotation drives horizontal turn (negated and scaled 1.4) and x
                    // drives vertical. Multiplying by deltaTime turns the rad/s rate into this
                    // frame's amount.
                    root.mGyroOffset.x = -(dir.y * 1.4f) * sensitivity * Time.deltaTime;
                    root.mGyroOffset.y = dir.x * sensitivity * Time.deltaTime;
                }
                else {
                    root.mGyroOffset = Vector3.zero;
                }
                if (root.IsTouch) {
                    // After release the id is -2, so the position is held, and the delta becomes
                    // zero. A mouse id matches no touch, so GetTouchPosition returns zero.
                    mCurrTouchPos = mTouchId == -2 ? mCurrTouchPos : GetTouchPosition();
                    Vector2 delta = mCurrTouchPos - mOldTouchPos;
                    mOldTouchPos = mCurrTouchPos;
                    root.mCurrPointerPos = root.mCurrPointerPos + delta;
                    Vector2 dir = root.mCurrPointerPos - root.mCurrStick;
                    // Points the arrow's x axis opposite the drag. Length equals the drag distance
                    // and thickness is half of it capped at 50: distance 80 gives scale (80, 40,
                    // 1), distance 200 gives (200, 50, 1).
                    root.ArrowTran.right = -dir.normalized;
                    root.ArrowTran.localScale = new Vector3(dir.magnitude, Mathf.Min(dir.magnitude * 0.5f, 50), 1);
                    //帧率补偿
                    root.mDelta = (delta / 33) * 1.5f;
                }
            }
            public override void Exit(RightJoystick root)
            {
                root.mPointerDownListener -= OnPointerDown;
                root.mPointerUpListener -= OnPointerUp;
            }

            /// <summary>
            /// Anchors the stick at the press point and seeds mOldTouchPos, so the first Execute
            /// after the press sees no jump.
            /// </summary>
            private void OnPointerDown(PointerEventData eventData)
            {
                _root.mCurrPointerPos = eventData.position;
                _root.mCurrStick = _root.mCurrPointerPos;
                mTouchId = eventData.pointerId;
                _root.StickTran.position = _root.mCurrStick;
                mOldTouchPos = GetTouchPosition();
            }
            /// <summary>
            /// Only resets the id; Execute snaps the stick back on the next frame.
            /// </summary>
            private void OnPointerUp(PointerEventData eventData)
            {
                mTouchId = -2;
            }

            /// <summary>
            /// Returns Vector2.zero when no current touch has the stored id.
            /// </summary>
            private Vector2 GetTouchPosition()
            {
                foreach (Touch touch in Input.touches) {
                    if (touch.fingerId == mTouchId) {
                        return touch.position;
                    }
                }
                return Vector2.zero;
            }
        }
        /// <summary>
        /// Keeps mDelta at zero each frame because the Delta getter reads the stick axes itself in
        /// this mode.
        /// </summary>
        private class StateJoystick : BRIREREL.Foundations.State<RightJoystick>
        {
            public override void Execute(RightJoystick root)
            {
                root.mDelta = Vector2.zero;
            }
        }
        /// <summary>
        /// Hides the on-screen fire and stick widgets while the mouse drives the view; Exit shows
        /// them again.
        /// </summary>
        private class StateKeyboardMouse : BRIREREL.Foundations.State<RightJoystick>
        {
            public override void Enter(RightJoystick root)
            {
                root.FireTran.gameObject.SetActive(false);
                root.StickTran.gameObject.SetActive(false);
            }
            public override void Execute(RightJoystick root)
            {
                root.mDelta = Vector2.zero;
            }
            public override void Exit(RightJoystick root)
            {
                root.FireTran.gameObject.SetActive(true);
                root.StickTran.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Must run before the first Update, which forwards to m_StateMachine. The starting state
        /// comes from the controller setting at this moment.
        /// </summary>
        private void InitilizeState()
        {
            m_StateMachine = new StateMachine<RightJoystick>(this);
            m_StateMachine.Add(State.Touch, new StateTouch());
            m_StateMachine.Add(State.Joystick, new StateJoystick());
            m_StateMachine.Add(State.KeyboardMouse, new StateKeyboardMouse());
            m_StateMachine.Add(State.GamePad, new StateTouch());
            m_StateMachine.SetCurrentState((State)ControllerTpye.GetValue<int>());
        }
    }
}

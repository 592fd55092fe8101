/*
 * Turns one of four input modes (touch drag, joystick axes, WASD keys, gamepad) into a left-stick
 * direction, and draws a reticle over the first-person view. In LeftJoystick, a state machine is
 * picked from the integer "Control"/"Controller" setting and switched whenever that setting
 * changes. Each state's Execute writes mCurrRockerPos and mCurrStickPos, and the Delta getter
 * turns them into a clamped, normalized offset. Awake must build the state machine before the
 * setting listener can fire. Reticle shows one of two images and flashes it on fire events, easing
 * back each frame. It places the reticle from a sight offset scaled by FPV size and zoom, and
 * announces every change through Event_ReticleTypeChange.
 */
using COMMON;

using BRIREREL.Foundations;

using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Base.TOOL;
using System.Collections.Generic;

namespace Element.S1 {
    /// <summary>
    /// The pointer handlers run whatever the active state has hooked into the pointer delegates, so
    /// the rocker only reacts to presses in modes that subscribe.
    /// </summary>
    public class LeftJoystick : MonoBehaviour , IPointerDownHandler , IPointerUpHandler {

        private RectTransform mHandleRocker;
        private RectTransform mStick;
        private RectTransform mArrow;
        private Image mRockImage;
        private Image mStickImage;
        private Image mArrowImage;

        /// <summary>
        /// Screen-space positions. The rocker is the stick's center, and the stick is the point
        /// whose offset from the rocker becomes Delta.
        /// </summary>
        private Vector2 mCurrRockerPos;
        private Vector2 mCurrStickPos;
        /// <summary>
        /// The rocker's world position at Start. Every state and reset returns the stick and rocker
        /// here.
        /// </summary>
        private Vector2 mDefaultPos;

        /// <summary>
        /// Only StateTouch subscribes. It is invoked from OnDisable and when the application
        /// regains focus.
        /// </summary>
        private Action ResetCallback;

        private DelegatePointerDown mPointerDownListener;
        private DelegatePointerUp mPointerUpListener;

        /// <summary>
        /// Setting nodes are fetched lazily by the properties below and then cached.
        /// </summary>
        private IDataNode mControllerType;
        private IDataNode mMoveLRSensitivity;
        private IDataNode mMoveFBSensitivity;

        /// <summary>
        /// Written by StateTouch and StateKeyboardMouse. IsTouch returns it directly in the Touch
        /// and GamePad modes.
        /// </summary>
        private bool mIsTouch;

        /// <summary>
        /// Maximum stick travel in screen units. Start recomputes it from the UI root's scale.
        /// </summary>
        private float mOffset = 57;
        /// <summary>
        /// Holds the clamped offset from the last Delta read. StateTouch.Execute draws from this
        /// cached value rather than recomputing it.
        /// </summary>
        private Vector2 mDelta;

        private StateMachine<LeftJoystick> m_StateMachine;

        private void Awake() {
            mHandleRocker = transform.Find("HandleRocker").GetComponent<RectTransform>();
            mStick = transform.Find("Stick").GetComponent<RectTransform>();
            mArrow = transform.Find("Arrow").GetComponent<RectTransform>();

            mRockImage = mHandleRocker.gameObject.GetComponent<Image>();
            mStickImage = mStick.gameObject.GetComponent<Image>();
            mArrowImage = mArrow.Find("Image").GetComponent<Image>();

            // Must come before SetControllerType, which calls m_StateMachine.ChangeState.
            InitilizeState();

            ControllerTpye.StartListener(SetControllerType);

            // Applies the current value at once, because the listener only reports later changes.
            SetControllerType(ControllerTpye.GetValue<int>());

        }

        void Start() {

            var _Scale = UnityEngine.GameObject.Find("UIViewRoot").GetComponent<RectTransform>().localScale;
            // Screens wider than 16:9 use the vertical scale, all others the horizontal. For
            // example, a scale of 0.5 gives mOffset = 0.5 * 57 = 28.5.
            if ((float)Screen.width / Screen.height > (16f/9f))
                mOffset = _Scale.y*(60-3);
            else {
                mOffset = _Scale.x*(60-3);
            }

            mDefaultPos = mHandleRocker.position;
            mCurrRockerPos = mDefaultPos;
            mCurrStickPos = mDefaultPos;

        }


        /// <summary>
        /// Clears the offset and recenters both positions so a re-enabled joystick starts idle.
        /// ResetCallback also lets the touch state drop its tracked finger.
        /// </summary>
        void OnDisable() {
            mDelta = Vector2.zero;
            mCurrRockerPos = mDefaultPos;
            mCurrStickPos = mDefaultPos;
            if (ResetCallback != null) {
                ResetCallback();
            }
        }

        void OnDestroy() {
            ControllerTpye.StopListener(SetControllerType);
        }

        void OnApplicationFocus(bool focus) {
            if (focus) {
                if (ResetCallback != null) {
                    ResetCallback();
                }
            }
        }

        private void Update() {
            m_StateMachine.Update();
        }


        /// <summary>
        /// The values match the integer stored in the Controller setting, which is cast to State in
        /// IsTouch, SetControllerType and InitilizeState.
        /// </summary>
        private enum State {
            Touch = 0,
            Joystick = 1,
            KeyboardMouse = 2,
            GamePad = 3,
        }

        /// <summary>
        /// Forwards the press to the touch state if it is subscribed, then broadcasts
        /// Event_LeftJoystickTouch with true and the screen position, whatever the mode.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData) {
            if (mPointerDownListener != null) {
                mPointerDownListener(eventData);
            }
            EventMachine.SendEvent(ElementEventID.Event_LeftJoystickTouch, true, eventData.position);
        }

        /// <summary>
        /// Mirrors OnPointerDown and broadcasts false on release.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData) {
            if (mPointerUpListener != null) {
                mPointerUpListener(eventData);
            }
            EventMachine.SendEvent(ElementEventID.Event_LeftJoystickTouch, false, eventData.position);
        }

        #region Propety

        private IDataNode ControllerTpye {
            get {
                if (mControllerType == null) {
                    mControllerType = SettingManager.GetSettingData("Control", "Controller");
                }
                return mControllerType;
            }
        }

        /// <summary>
        /// The key is suffixed with the controller type seen at first read, for example type 0
        /// gives "MoveLRSensitivity0". The cached node stays bound to that type until ResetSetting
        /// clears it. The integer value is returned as a float.
        /// </summary>
        private float MoveLRSensitivity {
            get {
                if (mMoveLRSensitivity == null) {
                    mMoveLRSensitivity = SettingManager.GetSettingData("Control", "MoveLRSensitivity" + ControllerTpye.GetValue<int>());
                }
                return mMoveLRSensitivity.GetValue<int>();
            }
        }

        private float MoveFBSensitivity {
            get {
                if (mMoveFBSensitivity == null) {
                    mMoveFBSensitivity = SettingManager.GetSettingData("Control", "MoveFBSensitivity" + ControllerTpye.GetValue<int>());
                }
                return mMoveFBSensitivity.GetValue<int>();
            }
        }

        /// <summary>
        /// Reports whether movement input is active in the current mode. Joystick mode checks for
        /// any nonzero axis, keyboard mode for any WASD key held, and an unrecognized mode gives
        /// false.
        /// </summary>
        public bool IsTouch {
            get {
                State state = (State) ControllerTpye.GetValue<int>();
                switch (state) {
                    case State.Touch:
                        return mIsTouch;
                    case State.Joystick:
                        return (Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0);
                    case State.KeyboardMouse:
                        return Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D);
                    case State.GamePad:
                        return mIsTouch;
                }
                return false;
            }
        }

        public Vector2 Delta {
            get {
                // Clamps the stick's distance from the rocker to mOffset, then divides by mOffset,
                // so the result has length 0 to 1. With the rocker at (100,100), the stick at
                // (200,100) and mOffset 57, the distance of 100 clamps to 57, giving mDelta (57,0)
                // and a return of (1,0). Equal positions give zero.
                mDelta = (mCurrStickPos - mCurrRockerPos).normalized * Mathf.Min(Vector2.Distance(mCurrRockerPos , mCurrStickPos) , mOffset);
                return mDelta / mOffset;
            }
        }

        /// <summary>
        /// Drops the cached sensitivity nodes so the next read fetches them again under the current
        /// controller type.
        /// </summary>
        private void ResetSetting() {
            mMoveLRSensitivity = null;
            mMoveFBSensitivity = null;
        }

        #endregion

        #region Event

        private void SetControllerType(object value) {
            // The listener delivers the setting as a boxed int, which is unboxed and cast to
            // State.
            State state = (State) ((int) value);
            m_StateMachine.ChangeState(state);
        }

        #endregion

        #region Machine

        private void InitilizeState() {
            // Registers all four states by enum key and starts in the one the setting names.
            m_StateMachine = new StateMachine<LeftJoystick>(this);
            m_StateMachine.Add(State.Touch , new StateTouch());
            m_StateMachine.Add(State.Joystick , new StateJoystick());
            m_StateMachine.Add(State.KeyboardMouse , new StateKeyboardMouse());
            m_StateMachine.Add(State.GamePad , new StateGamePad());
            m_StateMachine.SetCurrentState((State)ControllerTpye.GetValue<int>());
        }

        /// <summary>
        /// Moves the stick by the tracked finger's frame-to-frame motion, scaled by sensitivity,
        /// while the rocker stays at mDefaultPos. A _PointID of -2 means no finger is tracked.
        /// </summary>
        class StateTouch : BRIREREL.Foundations.State<LeftJoystick> {
            /// <summary>
            /// Captured in Enter because the pointer and reset callbacks receive no root.
            /// </summary>
            private LeftJoystick _Root;

            private Color _ArrowCol = Color.white;

            private int _PointID = -2;
            private Vector2 _OldTouchPos;
            private Vector2 _CurrTouchPos;

            public override void Enter(LeftJoystick root) {
                _Root = root;
                // Exit removes exactly these three handlers. The two lists must stay paired, or
                // handlers accumulate on the multicast delegates across state changes.
                root.mPointerDownListener += OnPointerDown;
                root.mPointerUpListener += OnPointerUp;
                root.ResetCallback += Reset;
            }

            public override void Execute(LeftJoystick root) {
                // Draws from mDelta as last computed by the Delta getter, not from the raw stick
                // position.
                root.mHandleRocker.position = root.mCurrRockerPos;
                root.mStick.position = root.mCurrRockerPos + root.mDelta;
                root.mArrow.position = root.mCurrRockerPos;
                root.mArrow.up = root.mDelta.normalized;
                // Alpha rises 0.02 per unit of offset. For example, an mDelta of length 28.5 gives
                // alpha 0.57.
                _ArrowCol.a = root.mDelta.magnitude * 0.02f;
                root.mArrowImage.color = _ArrowCol;

                if (root.IsTouch) {
                    _CurrTouchPos = GetTouchPosition();
                    // Incremental motion since the last frame. For example, a 10 px finger move
                    // with an LR sensitivity of 50 adds 10 * 50 * 0.01 = 5 to the stick's x. The
                    // stick itself is unbounded here, and Delta clamps it when read.
                    var _Delta = _CurrTouchPos - _OldTouchPos;
                    _OldTouchPos = _CurrTouchPos;
                    root.mCurrStickPos.x += _Delta.x * root.MoveLRSensitivity * 0.01f;
                    root.mCurrStickPos.y += _Delta.y * root.MoveFBSensitivity * 0.01f;
                }
                else {
                    _PointID = -2;
                }
            }

            public override void Exit(LeftJoystick root) {
                root.mPointerDownListener -= OnPointerDown;
                root.mPointerUpListener -= OnPointerUp;
                root.ResetCallback -= Reset;
            }

            /// <summary>
            /// Recenters both positions and dims both images to half alpha instantly, with a
            /// duration of 0.
            /// </summary>
            private void Reset() {
                _PointID = -2;
                _Root.mCurrRockerPos = _Root.mDefaultPos;
                _Root.mCurrStickPos = _Root.mDefaultPos;
                _Root.mRockImage.CrossFadeAlpha(0.5f , 0.0f , false);
                _Root.mStickImage.CrossFadeAlpha(0.5f , 0.0f , false);
                _Root.mIsTouch = false;
            }

            /// <summary>
            /// Performs the same reset as Reset. The bool argument is not read.
            /// </summary>
            private void OnLock(bool value) {
                _PointID = -2;
                _Root.mCurrRockerPos = _Root.mDefaultPos;
                _Root.mCurrStickPos = _Root.mDefaultPos;
                _Root.mRockImage.CrossFadeAlpha(0.5f , 0.0f , false);
                _Root.mStickImage.CrossFadeAlpha(0.5f , 0.0f , false);
                _Root.mIsTouch = false;
            }

            private void OnPointerDown(PointerEventData eventData) {
                Debuger.Log("log_ver1.0" , "Touch!!!!!");
                // Only the first pointer is captured. Further presses are ignored until that
                // pointer is released or reset.
                if (_PointID != -2)
                    return;

                // The pointer id is matched against Touch.fingerId in GetTouchPosition.
                _PointID = eventData.pointerId;
                _Root.mCurrRockerPos = _Root.mDefaultPos;
                _Root.mCurrStickPos = _Root.mCurrRockerPos;
                _Root.mRockImage.CrossFadeAlpha(1.0f , 0.0f , false);
                _Root.mStickImage.CrossFadeAlpha(1.0f , 0.0f , false);
                _Root.mIsTouch = true;
                // Sets the baseline so the first Execute only adds motion made since the press.
                _OldTouchPos = GetTouchPosition();
            }

            private void OnPointerUp(PointerEventData eventData) {
                // Releases of any pointer other than the tracked one are ignored.
                if (_PointID != eventData.pointerId) {
                    return;
                }

                _PointID = -2;
                _Root.mCurrRockerPos = _Root.mDefaultPos;
                _Root.mCurrStickPos = _Root.mDefaultPos;
                _Root.mRockImage.CrossFadeAlpha(0.5f , 0.0f , false);
                _Root.mStickImage.CrossFadeAlpha(0.5f , 0.0f , false);
                _Root.mIsTouch = false;
            }

            /// <summary>
            /// Returns Vector2.zero when no current touch has the tracked finger id.
            /// </summary>
            private Vector2 GetTouchPosition() {
                foreach (var _Touch in Input.touches) {
                    if (_Touch.fingerId == _PointID)
                        return _Touch.position;
                }
                return Vector2.zero;
            }
        }

        /// <summary>
        /// Places the stick absolutely from the axes, with full deflection at mOffset. With mOffset
        /// 57, axes (0.5,0) put the stick 28.5 right and Delta reads (0.5,0). Axes (1,1) give a
        /// distance of about 80.6, clamped to 57, so Delta reads about (0.707,0.707).
        /// </summary>
        class StateJoystick : BRIREREL.Foundations.State<LeftJoystick> {
            public override void Execute(LeftJoystick root) {
                var _Pos = root.mDefaultPos;
                // With no joystick connected, this returns early and leaves the positions as they
                // were.
                if(Input.GetJoystickNames().Length == 0)
                    return;
                _Pos.y += Input.GetAxis("Vertical") * root.mOffset;
                _Pos.x += Input.GetAxis("Horizontal") * root.mOffset;
                root.mCurrStickPos = _Pos;
                root.mCurrRockerPos = root.mDefaultPos;
            }
        }

        /// <summary>
        /// Hides the on-screen stick and builds the stick position from WASD, with Left Shift
        /// switching between half and full deflection.
        /// </summary>
        class StateKeyboardMouse : BRIREREL.Foundations.State<LeftJoystick> {
            private bool _IsShift = false;
            /// <summary>
            /// Set from Event_RoboticArmControlMode. While true, Execute returns early and the last
            /// positions stay in place.
            /// </summary>
            private bool isInRoboticArmControlMode = false;
            public override void Enter(LeftJoystick root) {
                root.mHandleRocker.gameObject.SetActive(false);
                root.mStick.gameObject.SetActive(false);
                root.mArrow.gameObject.SetActive(false);

                EventMachine.Register(CommonEventID.Event_RoboticArmControlMode , OnRoboticArmControlMode);
            }

            public override void Execute(LeftJoystick root) {
                if(isInRoboticArmControlMode) {
                    return;
                }

                if (Input.GetKeyDown(KeyCode.LeftShift)) {
                    _IsShift = true;
                }
                if (Input.GetKeyUp(KeyCode.LeftShift)) {
                    _IsShift = false;
                }

                var _Pos = root.mDefaultPos;
                // For example, with mOffset 57, W alone moves the stick up 28.5, so Delta reads
                // (0,0.5). Shift+W+D gives (57,57), which Delta clamps to about (0.707,0.707).
                // Opposite keys cancel out.
                float _CurrMoveLRSensitivity = root.mOffset * (_IsShift ? 1.0f : 0.5f);
                float _CurrMoveFBSensitivity = root.mOffset * (_IsShift ? 1.0f : 0.5f);

                if (Input.GetKey(KeyCode.W)) {
                    _Pos.y += _CurrMoveFBSensitivity;
                }
                if (Input.GetKey(KeyCode.S)) {
                    _Pos.y -= _CurrMoveFBSensitivity;
                }
                if (Input.GetKey(KeyCode.A)) {
                    _Pos.x -= _CurrMoveLRSensitivity;
                }
                if (Input.GetKey(KeyCode.D)) {
                    _Pos.x += _CurrMoveLRSensitivity;
                }

                root.mCurrStickPos = _Pos;
                root.mCurrRockerPos = root.mDefaultPos;
                // True whenever the keys leave any net offset, so W and S held together count as
                // not touching.
                root.mIsTouch = (_Pos.y != root.mDefaultPos.y || _Pos.x != root.mDefaultPos.x);
            }

            public override void Exit(LeftJoystick root) {
                root.mHandleRocker.gameObject.SetActive(true);
                root.mStick.gameObject.SetActive(true);
                root.mArrow.gameObject.SetActive(true);

                EventMachine.Unregister(CommonEventID.Event_RoboticArmControlMode , OnRoboticArmControlMode);
            }

            private void OnRoboticArmControlMode(params object[] args) {
                // args[0] is expected to be a bool.
                bool state = (bool) args[0];
                isInRoboticArmControlMode = state;
            }
        }

        /// <summary>
        /// Only hides the on-screen stick on Enter and restores it on Exit, with no Execute
        /// override of its own.
        /// </summary>
        class StateGamePad : BRIREREL.Foundations.State<LeftJoystick> {

            public override void Enter(LeftJoystick root) {
                root.mHandleRocker.gameObject.SetActive(false);
                root.mStick.gameObject.SetActive(false);
                root.mArrow.gameObject.SetActive(false);
            }

            public override void Exit(LeftJoystick root) {
                root.mHandleRocker.gameObject.SetActive(true);
                root.mStick.gameObject.SetActive(true);
                root.mArrow.gameObject.SetActive(true);
            }
        }


        #endregion


        private delegate void DelegatePointerDown(PointerEventData eventData);

        private delegate void DelegatePointerUp(PointerEventData eventData);
    }

    /// <summary>
    /// Shows the current reticle image, flashes it on fire events and positions it from the robot's
    /// sight offset.
    /// </summary>
    public class Reticle : MonoBehaviour {
        private Image mReticleA;

        /// <summary>
        /// Child images are found on first use and cached.
        /// </summary>
        private Image ReticleA {
            get {
                if (mReticleA == null) {
                    mReticleA = transform.Find("reticleA").GetComponent<Image>();
                }
                return mReticleA;
            }
        }

        private Image mReticleB;

        private Image ReticleB {
            get {
                if (mReticleB == null) {
                    mReticleB = transform.Find("reticleB").GetComponent<Image>();
                }
                return mReticleB;
            }
        }

        /// <summary>
        /// The resting color that Update eases the reticle back toward.
        /// </summary>
        private Color mReticleCol = new Color(1.0f , 1.0f , 1.0f , 0.8f);
        private Color mHitedCol = new Color(1.0f , 0.0f , 0.0f , 0.0f);
        /// <summary>
        /// The image currently shown. Update dereferences it every frame, so Awake's SetReticleType
        /// call must have set it first.
        /// </summary>
        private Image mCurrReticle;

        private Base.CONTROL.IControl mController;

        private IDataNode mSafeMode;

        private IDataNode SafeMode {
            get {
                if (mSafeMode == null) {
                    mSafeMode = SettingManager.GetSettingData("Control" , "SafeMode");
                }
                return mSafeMode;
            }
        }

        /// <summary>
        /// Zoom as a percentage, where 100 means a factor of 1.
        /// </summary>
        private int mZoom = 100;

        private IDataNode mReticleTypeData;

        private void Awake() {
            EventMachine.Register(CommonEventID.Event_RobotFire , OnRobotFire);
            EventMachine.Register(CommonEventID.Event_RobotCameraDigitalZoom , OnRobotCameraDigitalZoom);
            EventMachine.Register(ElementEventID.Event_SafeModeLock , OnSafeModeChange);
            // The controller is chosen by simulator versus real connection and must exist before
            // the sight-position listener is added.
            mController = Base.CONTROL.ControllerFactory.GetControl(GlobeValue.IsSimulator ? Base.CONTROL.ConnectMode.UnReal : Base.CONTROL.ConnectMode.Real);
            mController.AddListener(BRIREREL.BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition , OnSightPositionUpdate , this);
            // Both images are hidden first, so SetReticleType leaves exactly one visible.
            ReticleA.gameObject.SetActive(false);
            ReticleB.gameObject.SetActive(false);

            // Applies the current reticle type, then listens for changes. The FPV size is handled
            // the same way.
            SetReticleType(ReticleTypeData.GetValue<int>());
            ReticleTypeData.StartListener(OnReticleTypeData);

            IDataNode _FPVFullDisplay = SettingManager.GetSettingData("Display" , "FPVFullDisplay");
            SetFPVSize(_FPVFullDisplay.GetValue<bool>());
            _FPVFullDisplay.StartListener(OnFPVFullDisplay);
        }

        private void OnReticleTypeData(object i) {
            SetReticleType((int) i);
        }

        private void OnFPVFullDisplay(object i) {
            SetFPVSize((bool) i);
        }


        /// <summary>
        /// Undoes every registration made in Awake. The FPVFullDisplay node is fetched again here
        /// rather than cached.
        /// </summary>
        private void OnDestroy() {
            ReticleTypeData.StopListener(OnReticleTypeData);
            SettingManager.GetSettingData("Display" , "FPVFullDisplay").StopListener(OnFPVFullDisplay);
            EventMachine.Unregister(CommonEventID.Event_RobotFire , OnRobotFire);
            EventMachine.Unregister(CommonEventID.Event_RobotCameraDigitalZoom , OnRobotCameraDigitalZoom);
            EventMachine.Unregister(ElementEventID.Event_SafeModeLock , OnSafeModeChange);
            mController.RemoveListener(BRIREREL.BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition , OnSightPositionUpdate , this);
        }

        private void Update() {
            // Eases the color and scale back to rest at a rate of deltaTime * 10. At 60 fps, each
            // frame closes about a sixth of the remaining gap.
            mCurrReticle.color = Color.Lerp(mCurrReticle.color , mReticleCol , Time.deltaTime * 10.0f);
            mCurrReticle.transform.localScale = Vector3.Lerp(mCurrReticle.transform.localScale , Vector3.one , Time.deltaTime * 10.0f);
        }

        private void OnRobotFire(params object[] args) {
            // Flashes red at 1.5x scale, and Update then eases it back.
            mCurrReticle.color = Color.red;
            mCurrReticle.transform.localScale = Vector3.one * 1.5f;
        }

        private void OnSafeModeChange(params object[] args) {
            // Hides the reticle while args[0] is true.
            mCurrReticle.gameObject.SetActive(!((bool) args[0]));
        }

        private IDataNode ReticleTypeData {
            get {
                if (mReticleTypeData == null) {
                    mReticleTypeData = SettingManager.GetSettingData("Display" , "ReticleType");
                }
                return mReticleTypeData;
            }
        }

        public void SetReticleType(int i) {
            if (mCurrReticle != null) {
                mCurrReticle.gameObject.SetActive(false);
            }
            // 0 selects A, 1 selects B and any other value falls back to A. The event still
            // carries the raw i cast to ReticleType.
            if (i == 0) {
                mCurrReticle = ReticleA;
            }
            else if (i == 1) {
                mCurrReticle = ReticleB;
            }
            else {
                mCurrReticle = ReticleA;
            }
            mCurrReticle.gameObject.SetActive(true);
            EventMachine.SendEvent(CommonEventID.Event_ReticleTypeChange , (ReticleType) i , mCurrReticle.transform);
        }

        private void OnRobotCameraDigitalZoom(params object[] args) {
            int zoom = (int) args[0];
            SetZoomReticle(zoom);
        }

        private void OnSightPositionUpdate(params object[] args) {
            Vector2 value = (Vector2) args[0];
            SetReticleOffset(value);
        }

        /// <summary>
        /// Polls every 0.25 s until a real command channel exists or, in the simulator, an object
        /// tagged VirtualCamera appears. It then pulls the current sight position once.
        /// </summary>
        private System.Collections.IEnumerator Connect() {
            if (!GlobeValue.IsSimulator) {
                while (BRIRERELServiceManager.Instance.Command == null) {
                    yield return new WaitForSeconds(0.25f);
                }
            }
            else {
                var camobj = GameObject.FindGameObjectWithTag("VirtualCamera");
                while (camobj == null) {
                    yield return new WaitForSeconds(0.25f);
                    camobj = GameObject.FindGameObjectWithTag("VirtualCamera");
                }
            }


            mController.PullValue(BRIREREL.BRIRERELKeys.BRIRERELRobomasterSystemSightBeadPosition , OnSightPositionUpdate);
        }

        private Vector2 mFPVSize;

        /// <summary>
        /// The offset is scaled by half the FPV size and by the zoom factor. For example, an offset
        /// of (0.1,0) with a width of 1280 at zoom 100 gives x = 0.1 * 1280 * 0.5 * 1 = 64. Both
        /// images are moved so switching type keeps the position.
        /// </summary>
        public void SetFPVSize(bool value) {
            mFPVSize = COMMON.Common.GetFPVSize(value);
            GetComponent<RectTransform>().sizeDelta = mFPVSize;
            ReticleA.GetComponent<RectTransform>().anchoredPosition = new Vector2(mReticleOffeset.x * mFPVSize.x * 0.5f * (mZoom / 100.0f) , mReticleOffeset.y * mFPVSize.y * 0.5f * (mZoom / 100.0f));
            ReticleB.GetComponent<RectTransform>().anchoredPosition = new Vector2(mReticleOffeset.x * mFPVSize.x * 0.5f * (mZoom / 100.0f) , mReticleOffeset.y * mFPVSize.y * 0.5f * (mZoom / 100.0f));
        }

        public void SetZoomReticle(int zoom) {
            // Values under 100 are multiplied by ten. For example, 20 becomes 200, a factor of 2,
            // which moves the 64 px example above to 128.
            if (zoom < 100) {
                zoom *= 10;
            }
            mZoom = zoom;
            ReticleA.GetComponent<RectTransform>().anchoredPosition = new Vector2(mReticleOffeset.x * mFPVSize.x * 0.5f * (mZoom / 100.0f) , mReticleOffeset.y * mFPVSize.y * 0.5f * (mZoom / 100.0f));
            ReticleB.GetComponent<RectTransform>().anchoredPosition = new Vector2(mReticleOffeset.x * mFPVSize.x * 0.5f * (mZoom / 100.0f) , mReticleOffeset.y * mFPVSize.y * 0.5f * (mZoom / 100.0f));

            // Re-announces the reticle so listeners pick up its moved transform. This is skipped
            // until a reticle has been chosen.
            if (mCurrReticle != null) {
                EventMachine.SendEvent(CommonEventID.Event_ReticleTypeChange , (ReticleType) ReticleTypeData.GetValue<int>() , mCurrReticle.transform);
            }
        }

        private Vector2 mReticleOffeset;
        public void SetReticleOffset(Vector2 value) {
            mReticleOffeset = value;
            ReticleA.GetComponent<RectTransform>().anchoredPosition = new Vector2(mReticleOffeset.x * mFPVSize.x * 0.5f * (mZoom / 100.0f) , mReticleOffeset.y * mFPVSize.y * 0.5f * (mZoom / 100.0f));
            ReticleB.GetComponent<RectTransform>().anchoredPosition = new Vector2(mReticleOffeset.x * mFPVSize.x * 0.5f * (mZoom / 100.0f) , mReticleOffeset.y * mFPVSize.y * 0.5f * (mZoom / 100.0f));
            if (mCurrReticle != null) {
                // Here the type is derived from which image is current (0 for A, otherwise 1), not
                // from the setting as SetZoomReticle does.
                EventMachine.SendEvent(CommonEventID.Event_ReticleTypeChange , (ReticleType) (mCurrReticle == mReticleA ? 0 : 1) , mCurrReticle.transform);
            }
        }
    }
}

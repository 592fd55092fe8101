/*
 * Drives the battle screen's first-person video panel. It gets a controller for the simulator or
 * the real robot, then listens for connection changes, expand/collapse events and the FPV tool
 * view closing. In response it switches the embedded FPVToolScreen between its normal and wait
 * states and sends the fuzzy-effect flag. Expanding unlocks movement, shows the joystick, hint and
 * back UI, and broadcasts entering first-person view; collapsing reverses this. Handlers
 * registered in Awake are unregistered in OnDestroy.
 */
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using Modules.FPVTool;
using UnityEngine;
using Base.CONTROL;
using Module.Battle;

namespace Modules.Battle.View
{
    public class ViewBattleFPVPanel : MonoBehaviour
    {
        IControl mController;
        Transform _Joystick;
        FPVToolScreen _FpvScreen;

        /// <summary>
        /// Each handler updates one of these flags and reads the other, and together they decide
        /// which fuzzy-effect flag is sent.
        /// </summary>
        bool IsConnect = false;
        bool IsFPVScreenExpand = false;
        private void Awake()
        {
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            mController.CreateConnect("Robot", "none");
            _Joystick = transform.Find("JoystickPanel");
            _FpvScreen = transform.Find("FPVScreen").GetComponent<FPVToolScreen>();
            EventMachine.Register(BattleEventID.EventID_FPVPanelExpand, OnFPVExpand);
            EventMachine.Register(CommonEventID.Event_UIView_Close, OnUIViewClose);
            // Connection changes arrive as a bool in args[0] through OnIsRobotConenct.
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnIsRobotConenct, this);

            // The panel starts at the collapsed size with the joystick hidden, matching the
            // collapsed branch of OnFPVExpand.
            _FpvScreen.GetComponent<RectTransform>().sizeDelta = Common.GetFPVSize(false);
            _Joystick.gameObject.SetActive(false);
        }
        // Start is called before the first frame update
        void Start()
        {
            // The current connection is read once here, so the screen state is right even if no
            // connection event fires later.
            OnIsRobotConenct(mController.IsConnect());
        }
        private void OnDestroy()
        {
            EventMachine.Unregister(BattleEventID.EventID_FPVPanelExpand, OnFPVExpand);
            EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnUIViewClose);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnIsRobotConenct, this);
        }
        // Update is called once per frame
        void Update()
        {

        }
        /// <summary>
        /// When connected, the screen goes to wait, and the fuzzy effect is on only while
        /// collapsed. When disconnected, the screen goes back to normal. Example: connected and
        /// expanded sends false, so the wait state's noise and colour targets fade to 0.
        /// </summary>
        private void OnIsRobotConenct(params object[] args)
        {
            bool b = (bool)args[0];
            IsConnect = b;
            if (IsConnect)
            {
                _FpvScreen.SetStateWait();
                if (!IsFPVScreenExpand)
                {
                    EventMachine.SendEvent(CommonEventID.Event_Effect_FPVFnuzzy, true);
                }
                else {
                    EventMachine.SendEvent(CommonEventID.Event_Effect_FPVFnuzzy, false);
                }
            }
            if (!IsConnect)
            {
                _FpvScreen.SetStateNormal();
            }
        }
        private void OnRobotControl(params object[] args)
        {
            mController.SendPose((float)args[1], (float)args[2], (float)args[3], (float)args[4],
                (bool)args[5], (bool)args[6], 0, 0);
            bool isLeftTrigger = (bool)args[0];
            mController.SendFire(isLeftTrigger ? 1 : 0, 0);
        }

        /// <summary>
        /// This only requests a collapse; IsFPVScreenExpand changes when EventID_FPVPanelExpand
        /// reaches OnFPVExpand.
        /// </summary>
        public void OnExistButtonClick()
        {
            EventMachine.SendEvent(BattleEventID.EventID_FPVPanelExpandUI, false);
        }
        /// <summary>
        /// args[0] true expands and false collapses. GunLock is set to true in both branches, so
        /// only movement is unlocked by expanding.
        /// </summary>
        private void OnFPVExpand(params object[] args)
        {
            bool v = (bool)args[0];
            IsFPVScreenExpand = v;
            if (IsFPVScreenExpand)
            {
                Input.multiTouchEnabled = true;
                mController.ControlLock = false;
                mController.GunLock = true;
                _Joystick.gameObject.SetActive(true);
                transform.Find("HintText").gameObject.SetActive(true);
                transform.Find("BackImage").gameObject.SetActive(true);

                // The flag is sent after SetStateWait, so the listener that the wait state adds in
                // its Enter is already in place. The flag is skipped while disconnected, when the
                // screen stays in normal.
                if (IsConnect)
                {
                    _FpvScreen.SetStateWait();
                    EventMachine.SendEvent(CommonEventID.Event_Effect_FPVFnuzzy, false);
                }
                EventMachine.SendEvent(CommonEventID.Event_RobotEnterFPV, true);
            }
            else
            {
                Input.multiTouchEnabled = false;
                mController.ControlLock = true;
                mController.GunLock = true;
                _Joystick.gameObject.SetActive(false);
                transform.Find("HintText").gameObject.SetActive(false);
                transform.Find("BackImage").gameObject.SetActive(false);
                if (IsConnect)
                {
                    _FpvScreen.SetStateWait();
                    EventMachine.SendEvent(CommonEventID.Event_Effect_FPVFnuzzy, true);
                }
                EventMachine.SendEvent(CommonEventID.Event_RobotEnterFPV, false);
            }
        }

        /// <summary>
        /// Forcing normal and then wait re-runs the wait state's Enter, which a plain SetStateWait
        /// would skip if the screen were already waiting. Fuzz is then turned on regardless of
        /// IsConnect.
        /// </summary>
        private void OnUIViewClose(params object[] args)
        {
            if((ModuleType)args[0] == ModuleType.MT_FPVTool)
            {
                _FpvScreen.SetStateNormal();
                _FpvScreen.SetStateWait();
                EventMachine.SendEvent(CommonEventID.Event_Effect_FPVFnuzzy, true);
            }
        }
    }
}

/*
 * Runs the full FPV tool view. Awake saves the controller locks, the frame rate and the
 * multi-touch setting, locks the controller while loading, forces 60 fps, and hooks settings and
 * gamepad events. The loading bar is set to full after 0.3 seconds, and when the loading view
 * closes the controls unlock. The cursor is locked, and holding Tab frees it. OnDestroy unhooks
 * the events and restores every saved value.
 */
using UnityEngine;
using UnityEngine.UI;
using Base.TOOL;
using Base.CONTROL;
using UI;
using BRIREREL;
using COMMON;
using BRIREREL.Foundations;

namespace Modules.FPVTool
{
    public class ViewFPVTool : UIView
    {
        IControl mController;
        /// <summary>
        /// These values are saved in Awake and restored on exit and in OnDestroy.
        /// </summary>
        bool ControlLock;
        int FrameRate;
        bool GunLock;

        bool multiTouchEnabledValue;
        void Awake()
        {
            // OnLoadingEnd reacts to this close event only for MT_Loading.
            EventMachine.Register(CommonEventID.Event_UIView_Close, OnLoadingEnd);

            Loading.Enable = true;
            Loading.SetValue(0);
            Loading.SetTipInfo(ModuleType.MT_FPVTool);
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            mController.CreateConnect("Robot", "none");
            ControlLock = mController.ControlLock;
            GunLock = mController.GunLock;
            // Both locks stay on until the loading view closes.
            mController.ControlLock = true;
            mController.GunLock = true;
            ClockMachine.Instance.CreateClock(0.3f, () =>
            {
                Loading.SetValue(1);
            });
            FrameRate = Application.targetFrameRate;
            Application.targetFrameRate = 60;
            EventMachine.Register(CommonEventID.Event_UIFPVTools_Type, OnUIFPVToolsType);
            EventMachine.Register(CommonEventID.Event_RobotIsConnect, OnIsRobotConenct);

            EventMachine.Register(CommonEventID.Event_GamePadMouseRightButton, OnGamePadMouseRightButton);
            EventMachine.Register(CommonEventID.Event_GamePadC2, OnGamePadC2);
            EventMachine.Register(CommonEventID.Event_GamePadFn, OnGamePadFn);

            multiTouchEnabledValue = Input.multiTouchEnabled;
            Input.multiTouchEnabled = true;

            // The same child check in OnDestroy keeps the settings listener's add and remove
            // paired.
            if (transform.Find("FPVScreen/Screen") != null)
            {
                // The Display/FPVFullDisplay setting is applied now and again on each change
                // through SetFPVSize.
                IDataNode data = SettingManager.GetSettingData(new string[2] { "Display", "FPVFullDisplay" });
                SetFPVSize(data.GetValue<bool>());
                data.StartListener(SetFPVSize);
            }
        }
        private void Start()
        {
            // Asks for the connection state; the reply comes back as Event_RobotIsConnect to
            // OnIsRobotConenct.
            EventMachine.SendEvent(CommonEventID.Event_GetRobotIsConnect);

            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        private void Update()
        {
            // Pressing Tab frees and shows the cursor; releasing it locks and hides the cursor
            // again.
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
            else if (Input.GetKeyUp(KeyCode.Tab))
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
        }
        private void OnDestroy()
        {
            // On leaving, the cursor is confined and visible, not returned to its earlier mode.
            Cursor.lockState = CursorLockMode.Confined;
            Cursor.visible = true;
            EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnLoadingEnd);

            EventMachine.Unregister(CommonEventID.Event_UIFPVTools_Type, OnUIFPVToolsType);
            EventMachine.Unregister(CommonEventID.Event_RobotIsConnect, OnIsRobotConenct);

            EventMachine.Unregister(CommonEventID.Event_GamePadMouseRightButton, OnGamePadMouseRightButton);
            EventMachine.Unregister(CommonEventID.Event_GamePadC2, OnGamePadC2);
            EventMachine.Unregister(CommonEventID.Event_GamePadFn, OnGamePadFn);
            Input.multiTouchEnabled = multiTouchEnabledValue;

            mController.ControlLock = ControlLock;
            Application.targetFrameRate = FrameRate;
            mController.GunLock = GunLock;
            if (transform.Find("FPVScreen/Screen") != null)
            {
                SettingManager.GetSettingData(new string[2] { "Display", "FPVFullDisplay" }).StopListener(SetFPVSize);
            }
        }
        /// <summary>
        /// Only a connected reply acts, setting the robot to Revive; a disconnected reply is
        /// ignored.
        /// </summary>
        private void OnIsRobotConenct(params object[] args)
        {
            bool isConnected = (bool)args[0];
            if (isConnected)
            {
                mController.SetRobotState(RobotState.Revive);
            }
        }
        private void OnUIFPVToolsType(params object[] args)
        {
            // Inside the reticle setting view the info, back and setting UI are hidden and the
            // fire panel is shown.
            if (gameObject.activeSelf && (OpenFPVToolType)args[0] == OpenFPVToolType.EReticleSettingView)
            {
                transform.Find("RobotInfoNode").gameObject.SetActive(false);
                transform.Find("FirePanel").gameObject.SetActive(true);
                transform.Find("BackImage").gameObject.SetActive(false);
                transform.Find("SettingButton").gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Both locks are opened, whatever values were saved in Awake.
        /// </summary>
        private void OnLoadingEnd(params object[] args)
        {
            if ((ModuleType)args[0] == ModuleType.MT_Loading)
            {
                mController.ControlLock = false;
                mController.GunLock = false;
            }
        }
        private void OnRobotControl(params object[] args)
        {
            mController.SendPose((float)args[1], (float)args[2], (float)args[3], (float)args[4],
                (bool)args[5], (bool)args[6], 0, 0);
            bool isLeftTrigger = (bool)args[0];
            mController.SendFire(isLeftTrigger ? 1 : 0, 0);
        }
        void SetFPVSize(object value)
        {
            bool value1 = (bool)value;
            transform.Find("FPVScreen/Screen").GetComponent<RectTransform>().sizeDelta = Common.GetFPVSize(value1);
        }
        /// <summary>
        /// Restores the saved values, then asks for this module to close. OnDestroy restores the
        /// same values again.
        /// </summary>
        public void OnExistButtonClick()
        {
            mController.ControlLock = ControlLock;
            Application.targetFrameRate = FrameRate;
            mController.GunLock = GunLock;
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_FPVTool);
        }
        void OnGamePadMouseRightButton(params object[] arg)
        {
            Debuger.Log("log_ver1.0", "OnGamePadMouseRightButton");
        }
        void OnGamePadC1(params object[] arg)
        {
            Debuger.Log("log_ver1.0", "OnGamePadC1");
        }
        void OnGamePadC2(params object[] arg)
        {
            Debuger.Log("log_ver1.0", "OnGamePadC2");
        }
        void OnGamePadFn(params object[] arg)
        {
            Debuger.Log("log_ver1.0", "OnGamePadFn");
        }
    }
}

/*
 * Shows or hides the first-person-view controls (joystick, fire panel, reticle, robotic-arm panel)
 * when an expand event arrives, and relays robot notifications to the shared event bus. Awake
 * finds the child panels, picks the real or simulated controller and subscribes to connection
 * changes for the object's whole lifetime. OnEnable and OnDisable add and remove the event-bus and
 * controller subscriptions together, so those handlers run only while the panel is active.
 * Expanding turns on multi-touch, lifts the gun lock and clears the toast hook; collapsing puts
 * back the saved multi-touch value, locks the gun and routes toasts to the web toast.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BRIREREL;
using Base.CONTROL;
using Base.TOOL;
using COMMON;
using BRIREREL.Foundations;
using Module.LAB.Virtual;

namespace Module.LAB.View
{
    public class LABFPVPanel : MonoBehaviour
    {
        private Transform _JoystickPanel = null;
        private GameObject _reticle = null;
        private Transform _firePanel = null;
        private IControl mController;
        private Transform _roboticArmControlPanel = null;

        private bool gunLock;
        private bool IsConnect;
        /// <summary>
        /// Holds Input.multiTouchEnabled as it was just before an expand, so a collapse can restore
        /// it. It is only written on expand, so a collapse that comes before any expand restores
        /// false.
        /// </summary>
        private bool multiTouchEnabledValue;
        /// <summary>
        /// Kept so that a later expand leaves the fire panel hidden while the robotic-arm panel is
        /// open.
        /// </summary>
        private bool isRoboticArmControlPanelOpen;
        private bool isRuningBlock = false;
        /// <summary>
        /// Gates OnOpenRoboticArmControlPanel: arm-panel events are ignored while the view is
        /// collapsed.
        /// </summary>
        private bool isFPVExpand = false;
        private bool isWebPageExpand = false;

        private void Awake()
        {
            // The controller is chosen once per instance from the simulator flag, and every later
            // robot call and subscription goes through it.
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            _JoystickPanel = transform.Find("JoystickPanel");
            _firePanel = transform.Find("FirePanel");
            // The joystick, fire and arm panels start hidden; only OnModuleFPVExpand with true
            // shows them.
            _JoystickPanel.gameObject.SetActive(false);
            _reticle = transform.Find("ReticlePanel/Reticle").gameObject;
            _firePanel.gameObject.SetActive(false);
            _roboticArmControlPanel = transform.Find("RoboticArmControlPanelRoot/RoboticArmControlPanel");
            _roboticArmControlPanel.gameObject.SetActive(false);
            // This subscription stays until OnDestroy, unlike the ones added in OnEnable. The
            // direct call right after it handles a robot that is already connected, which raises
            // no new connection event.
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect, this);
            OnRobotIsConnect(mController.IsConnect());
            // The arm-panel root is shown only for this product type. The inner arm panel is still
            // toggled by expand and collapse.
            if (ProductIdentifyManager.defaultManager().ProductType == BRIRERELProductType.RoboMaster)
            {
                transform.Find("RoboticArmControlPanelRoot").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("RoboticArmControlPanelRoot").gameObject.SetActive(false);
            }
        }

        private void Start()
        {
            // The reticle starts hidden and appears only on expand.
            _reticle.SetActive(false);
        }

        private void OnEnable()
        {
            EventMachine.Register(LABEventID.ModuleFPVExpand, OnModuleFPVExpand);
            EventMachine.Register(LABEventID.ModuleWebPageExpand, OnModuleWebPageExpand);
            EventMachine.Register(CommonEventID.Event_GamePadMouseRightButton, OnGamePadMouseRightButton);
            EventMachine.Register(CommonEventID.Event_GamePadC2, OnGamePadC2);
            EventMachine.Register(CommonEventID.Event_GamePadFn, OnGamePadFn);
            EventMachine.Register(CommonEventID.Event_RoboticArmControlPanel, OnOpenRoboticArmControlPanel);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, OnIsScratchRunning, this);
            mController.AddListener(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire, OnGunFire, this);
            // The controller's lock is saved each time the panel is enabled and written back in
            // OnDisable. This undoes the false or true that expand or collapse set while the panel
            // was active.
            gunLock = mController.GunLock;
        }

        private void OnDisable()
        {
            EventMachine.Unregister(LABEventID.ModuleFPVExpand, OnModuleFPVExpand);
            EventMachine.Unregister(LABEventID.ModuleWebPageExpand, OnModuleWebPageExpand);
            EventMachine.Unregister(CommonEventID.Event_GamePadMouseRightButton, OnGamePadMouseRightButton);
            EventMachine.Unregister(CommonEventID.Event_GamePadC2, OnGamePadC2);
            EventMachine.Unregister(CommonEventID.Event_GamePadFn, OnGamePadFn);
            EventMachine.Unregister(CommonEventID.Event_RoboticArmControlPanel, OnOpenRoboticArmControlPanel);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, OnIsScratchRunning, this);
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterWaterGunWaterGunFire, OnGunFire, this);
            mController.GunLock = gunLock;
        }

        private void OnDestroy()
        {
            mController.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotIsConnect, this);
        }

        private void OnRobotControl(params object[] args)
        {
            // Argument layout: index 0 is the fire flag, 1 to 4 are floats and 5 to 6 are bools.
            // Each must be boxed as exactly that type, or the unboxing cast throws
            // InvalidCastException.
            mController.SendPose((float)args[1], (float)args[2], (float)args[3], (float)args[4], (bool)args[5], (bool)args[6], 0, 0);
            bool fire = (bool)args[0];
            // The fire flag is sent as 1 or 0.
            mController.SendFire(fire ? 1 : 0, 0);
        }

        private void OnRobotIsConnect(params global::System.Object[] args)
        {
            bool isConnect = (bool)args[0];
            if (isConnect)
            {
                // The LAB configuration table is pushed only when the connection flag is true. The
                // callback only logs the outcome, and nothing retries a failed push.
                mController.SendJudgeConfiguration(ConfigurationManager.GetConfigurationTable(ConfigurationType.LAB), (t) =>
                {
                    if (t)
                    {
                        Debuger.Log("log_ver1.0", "labfpvpanel----->：下发LAB配置表成功");
                    }
                    else
                    {
                        Debug.LogError("labfpvpanel----->：下发LAB配置表失败");
                    }

                });
            }
            IsConnect = isConnect;
        }

        private void OnGunFire(params global::System.Object[] args)
        {
            // Passes the robot's fire value on to the event bus. args[0] must be a boxed int.
            int v = (int)args[0];
            EventMachine.SendEvent(CommonEventID.Event_RobotFire, v);
        }

        private void OnModuleFPVExpand(params object[] args)
        {
            isFPVExpand = (bool)args[0];

            if (isFPVExpand)
            {
                // Saved before it is overridden, so collapse can restore the user's setting.
                multiTouchEnabledValue = Input.multiTouchEnabled;
                Input.multiTouchEnabled = true;
                Toast.ToastAction = null;
                mController.GunLock = false;
                _JoystickPanel.gameObject.SetActive(true);
                // If the arm panel was open when the view last collapsed, the fire panel stays
                // hidden. The two panels are shown alternately.
                if (!isRoboticArmControlPanelOpen)
                {
                    _firePanel.gameObject.SetActive(true);
                }
                _roboticArmControlPanel.gameObject.SetActive(true);
                _reticle.SetActive(true);
                EventMachine.SendEvent(CommonEventID.Event_RobotEnterFPV, true);
                // The analytics event is sent only on expand, with type lab_fpv_expand.
                Dictionary<string, string> extraData = new Dictionary<string, string>();
                extraData.Add("type", "lab_fpv_expand");
                EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_lab_function_usage", extraData);
            }
            else
            {
                Input.multiTouchEnabled = multiTouchEnabledValue;
                // On collapse, toasts go back to the web toast handler, and the gun is locked
                // again for as long as the panel stays enabled.
                Toast.ToastAction = U3DSingleton<VirtualControlManager>.Instance.WebToast;
                mController.GunLock = true;
                _JoystickPanel.gameObject.SetActive(false);
                _firePanel.gameObject.SetActive(false);
                _roboticArmControlPanel.gameObject.SetActive(false);
                _reticle.SetActive(false);
                EventMachine.SendEvent(CommonEventID.Event_RobotEnterFPV, false);
            }
        }

        private void OnOpenRoboticArmControlPanel(params object[] args)
        {
            // While collapsed the event is dropped before isRoboticArmControlPanelOpen is updated.
            // The next expand therefore uses the last value seen while expanded.
            if (!isFPVExpand)
                return;
            bool isOpen = (bool)args[0];
            if (isOpen)
            {
                _firePanel.gameObject.SetActive(false);
            }
            else
            {
                _firePanel.gameObject.SetActive(true);
            }
            isRoboticArmControlPanelOpen = isOpen;
        }

        private void OnModuleWebPageExpand(params object[] args)
        {
            isWebPageExpand = (bool)args[0];
        }

        private void OnIsScratchRunning(params object[] args)
        {
            BRIRERELScratchState state = (BRIRERELScratchState)args[0];
            // Every state other than idle counts as a running block program.
            if (state == BRIRERELScratchState.BRIREREL_SCRATCH_RUN_STATE_IDLE)
            {
                isRuningBlock = false;
            }
            else
            {
                isRuningBlock = true;
            }
        }

        private void OnGamePadMouseRightButton(params object[] args)
        {
            Debuger.Log("log_ver1.0", "OnGamePadMouseRightButton");
        }

        private void OnGamePadC1(params object[] args)
        {
            Debuger.Log("log_ver1.0", "OnGamePadC1");
        }

        private void OnGamePadC2(params object[] args)
        {
            Debuger.Log("log_ver1.0", "OnGamePadC2");
        }

        private void OnGamePadFn(params object[] args)
        {
            Debuger.Log("log_ver1.0", "OnGamePadFn");
        }
    }
}

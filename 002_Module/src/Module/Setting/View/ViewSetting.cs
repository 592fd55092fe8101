/*
 * Runs the settings screen. While it exists it turns off multi-touch, hides the resident toast,
 * disables the catch-in-connecting robot function, hides the camera named Main Camera and sends a
 * robot-lock event, and OnDestroy undoes each of these and saves settings to XML. Tab views are
 * prefabs loaded from Resources. Each is instantiated into RightBar the first time it is needed
 * and cached by view type. Switching tabs deactivates every cached view, then activates or loads
 * the chosen one. Product-type changes and a tutorial event show or hide children found by fixed
 * hierarchy paths.
 */
using System.Collections.Generic;
using BRIREREL;
using COMMON;
using UI;
using Base.CONTROL;

namespace Module.Setting.View
{
    public class ViewSetting : UIView
    {
        /// <summary>
        /// Cache of instantiated tab views keyed by view type. An entry is added only when LoadView
        /// instantiates a prefab, and views are hidden rather than destroyed on a tab change.
        /// </summary>
        Dictionary<ESettingViewType, UnityEngine.GameObject> mViewGameObjects = new Dictionary<ESettingViewType, UnityEngine.GameObject>();

        /// <summary>
        /// Multi-touch value found when Awake ran; OnDestroy writes it back so leaving settings
        /// restores the previous input mode.
        /// </summary>
        bool multiTouchEnabledValue;
        IControl mControl;
        /// <summary>
        /// Set only if an enabled camera named exactly Main Camera existed in Awake. It stays null
        /// otherwise, which OnDestroy checks before reactivating it.
        /// </summary>
        UnityEngine.Camera mMainCamera;

        private void Awake()
        {
            multiTouchEnabledValue = UnityEngine.Input.multiTouchEnabled;
            UnityEngine.Input.multiTouchEnabled = false;
            COMMON.Toast.HideResidentMessage(true);

            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_Logic_StateEnter, OnLogicStateChange);
            COMMON.EventMachine.Register(SettingEventID.ShowTutorialPanel, OnShowTutorialPanels);
            ProductIdentifyManager.defaultManager().OnProductChangedAction += OnProductTypeChanged;
            // Applies the current product once, because the subscription above reports only later
            // changes. It runs before LoadView, so no tab view exists yet at this point.
            OnProductTypeChanged(ProductIdentifyManager.defaultManager().Category, ProductIdentifyManager.defaultManager().ProductType);

            LoadView(ESettingViewType.SettingView_Device);

            // Kept in mControl so that OnDestroy sends the matching re-enable of CatchInConnecting
            // through the same object.
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            BRIRERELFunctionEnableParamValue functionEnable = new BRIRERELFunctionEnableParamValue();
            functionEnable.SetFunctionEnable(BRIRERELRmEnableFunctionType.CatchInConnecting, false);
            mControl.SendRobomasterSystemFunctionEnable(functionEnable);
            // Camera.allCameras lists only enabled cameras, so a Main Camera that is already
            // inactive is not found here and is not reactivated later.
            foreach (UnityEngine.Camera camera in UnityEngine.Camera.allCameras)
            {
                if (camera.name == "Main Camera")
                {
                    mMainCamera = camera;
                    mMainCamera.gameObject.SetActive(false);
                    break;
                }
            }
            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotLockControl, true);
        }

        void OnDestroy()
        {
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_Logic_StateEnter, OnLogicStateChange);
            COMMON.EventMachine.Unregister(SettingEventID.ShowTutorialPanel, OnShowTutorialPanels);
            ProductIdentifyManager.defaultManager().OnProductChangedAction -= OnProductTypeChanged;

            UnityEngine.Input.multiTouchEnabled = multiTouchEnabledValue;

            COMMON.SettingManager.SaveSettingToXML();
            COMMON.ConfigurationManager.SaveSinglePlayerSettingToXml();
            COMMON.Toast.HideResidentMessage(false);

            BRIRERELFunctionEnableParamValue functionEnable = new BRIRERELFunctionEnableParamValue();
            functionEnable.SetFunctionEnable(BRIRERELRmEnableFunctionType.CatchInConnecting, true);
            mControl.SendRobomasterSystemFunctionEnable(functionEnable);

            if (mMainCamera != null)
            {
                mMainCamera.gameObject.SetActive(true);
            }
            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotLockControl, false);
        }

        public void OnCloseSetting()
        {
            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_UIView_Close, ModuleType.MT_Setting);
        }

        public void OnConnectRobot()
        {
            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_UIView_Open, ModuleType.MT_RMConnection);
        }

        /// <summary>
        /// Unknown and companion-computer types hide the modules toggle, and also the modules view
        /// if one was instantiated. RoboMaster shows the toggle, and any other type leaves both as
        /// they are. Showing the toggle does not reactivate a modules view hidden earlier.
        /// </summary>
        void OnProductTypeChanged(BRIRERELProductCategory category, BRIRERELProductType productType)
        {
            switch (productType)
            {
                case BRIRERELProductType.BRIREREL_Unknown:
                case BRIRERELProductType.COMPANION_COMPUTER:
                    transform.Find("LeftBar/Viewport/Content/ModulesToggle").gameObject.SetActive(false);
                    // The lookup matches the instance name that LoadView copies from its prefab,
                    // so it returns null until the modules tab has been opened.
                    if (transform.Find("RightBar/ModulesScrollView") != null)
                    {
                        transform.Find("RightBar/ModulesScrollView").gameObject.SetActive(false);
                    }
                    break;
                case BRIRERELProductType.RoboMaster:
                    transform.Find("LeftBar/Viewport/Content/ModulesToggle").gameObject.SetActive(true);
                    break;
            }
        }

        public void OnMessageCenterButtonClick()
        {
            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_UIView_Open, ModuleType.MT_MessageCenter);
        }

        /// <summary>
        /// Receives the view type as an int from the UI. Every cached view is hidden first, so
        /// afterwards only the chosen view is active.
        /// </summary>
        public void OnToggleChange(int type)
        {
            foreach (KeyValuePair<ESettingViewType, UnityEngine.GameObject> item in mViewGameObjects)
            {
                item.Value.SetActive(false);
            }

            var viewType = (ESettingViewType)type;
            LoadView(viewType);
        }

        private void OnLogicStateChange(params object[] args)
        {
            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_UIView_Close, ModuleType.MT_Setting);
        }

        private void OnShowTutorialPanels(params object[] args)
        {
            // args[0] must be a boxed int. 1 opens the move-and-control tutorial, 2 the
            // gamepad-connect tutorial and 3 the PC move-and-control tutorial; any other value
            // does nothing.
            int type = (int)args[0];
            var tsf = transform.Find("TutorialPanels");
            if (tsf == null)
            {
                UnityEngine.Debug.LogError("OnShowTutorialPanels: TutorialPanels is null");
                return;
            }
            if (type == 1)
            {
                tsf.Find("MoveAndControlTutorial/TutorialViewSingleMoveAndControl").gameObject.SetActive(true);
            }
            else if (type == 2)
            {
                tsf.Find("GamePadConnectTutorial/TutorialViewGamePadConnect").gameObject.SetActive(true);
            }
            else if (type == 3)
            {
                tsf.Find("MoveAndControlPCTutorial/TutorialViewSingleMoveAndControlPC").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Reactivates the cached view for pType if there is one. Otherwise it resolves a Resources
        /// path, instantiates the prefab under RightBar, names the instance after the prefab so
        /// that path lookups like the one in OnProductTypeChanged match, and caches it.
        /// </summary>
        private void LoadView(ESettingViewType pType)
        {
            if (mViewGameObjects.ContainsKey(pType))
            {
                mViewGameObjects[pType].SetActive(true);
                return;
            }

            string path;
            switch (pType)
            {
                case ESettingViewType.SettingView_Device:
                    path = "Views/DeviceScrollView";
                    break;
                case ESettingViewType.SettingView_Connect:
                    path = "Views/ConnectionScrollView";
                    break;
                case ESettingViewType.SettingView_Display:
                    path = "Views/DisplayScrollView";
                    break;
                case ESettingViewType.SettingView_Control:
                    path = "Views/ControlScrollView";
                    break;
                case ESettingViewType.SettingView_System:
                    path = "Views/SystemScrollView";
                    break;
                case ESettingViewType.SettingView_Modules:
                    path = "Views/ModulesScrollView";
                    break;
                // Unlisted types load the device prefab but are cached under their own key, so
                // each such type gets its own separate instance.
                default:
                    path = "Views/DeviceScrollView";
                    break;
            }
            var prefab = UnityEngine.Resources.Load<UnityEngine.GameObject>(path);
            UnityEngine.GameObject go = UnityEngine.Object.Instantiate(prefab, transform.Find("RightBar"));
            go.name = prefab.name;
            mViewGameObjects.Add(pType, go);
        }
    }
}

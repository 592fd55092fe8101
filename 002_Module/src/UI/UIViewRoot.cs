using System;
using System.Collections.Generic;
using Base.TOOL;
using COMMON;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// The canvas the views live on. Event_UIView_Open with a ModuleType loads the prefab
    /// "Views/" + view class name, places it under this root (or under the GameObject given as the
    /// second argument) named after the class, and takes its view component; Event_UIView_Close
    /// destroys it. The root outlives scene loads, so each view stays until it is closed.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class UIViewRoot : U3DSingleton<UIViewRoot>
    {
        private const string kViewFolder = "Views/";

        /// <summary>
        /// Views whose class is not Module.X.View.ViewX for ModuleType MT_X.
        /// </summary>
        private static readonly Dictionary<ModuleType, string> mViewClasses = new Dictionary<ModuleType, string>
        {
            { ModuleType.MT_InfoShow, "UI.ViewInfoShow" },
            { ModuleType.MT_Toast, "UI.ViewToast" },
            { ModuleType.MT_FPVTool, "Modules.FPVTool.ViewFPVTool" },
            { ModuleType.MT_GimbalChassisCalibrate, "Module.GimbalAndChassisCalibrate.View.ViewGimbalAndChassisCalibrate" },
            { ModuleType.MT_ServoAddress, "Module.ServoAddress.ViewServoAddress1" },
            { ModuleType.MT_TOFAddress, "Module.TOFAddress.ViewTOFAddress" },
            { ModuleType.MT_SensorAdapterAddress, "Module.SensorAdapterAddress.ViewSensorAdapterAddress" },
            { ModuleType.MT_RoboticArmInstall, "Module.RoboticArmAcess.ViewRoboticArmInstall" },
            { ModuleType.MT_RoboticArmUnInstall, "Module.RoboticArmAcess.ViewRoboticArmUnInstall" },
            { ModuleType.MT_GripperInstall, "Module.GripperInstall.ViewGripperInstall" }
        };

        private readonly Dictionary<ModuleType, GameObject> mViews = new Dictionary<ModuleType, GameObject>();

        private void Awake()
        {
            if (!IsSingle)
            {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
            // A screen-space canvas spans the screen.
            GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);

            EventMachine.Register(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            EventMachine.Register(CommonEventID.Event_UIView_Close, OnUIViewClose);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnUIViewOpen);
            EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnUIViewClose);
        }

        public bool ViewIsExist(ModuleType type)
        {
            GameObject view;
            return mViews.TryGetValue(type, out view) && view != null;
        }

        private void OnUIViewOpen(params object[] args)
        {
            ModuleType type = (ModuleType)args[0];
            GameObject view;
            // A view that is already open stays as it is and comes to the front.
            if (mViews.TryGetValue(type, out view) && view != null)
            {
                view.transform.SetAsLastSibling();
                return;
            }

            string className;
            if (!mViewClasses.TryGetValue(type, out className))
            {
                string name = type.ToString().Substring("MT_".Length);
                className = "Module." + name + ".View.View" + name;
            }
            Type viewType = Type.GetType(className);
            if (viewType == null)
            {
                Debug.LogWarning("UIViewRoot: no view class " + className + " for " + type);
                return;
            }

            Transform parent = transform;
            if (args.Length > 1 && args[1] is GameObject)
            {
                parent = ((GameObject)args[1]).transform;
            }
            view = Instantiate(Resources.Load<GameObject>(kViewFolder + viewType.Name), parent);
            view.name = viewType.Name;
            // Registered before the component wakes, so a view that closes itself in Awake is
            // found.
            mViews[type] = view;
            view.GetComponent(viewType);
        }

        private void OnUIViewClose(params object[] args)
        {
            ModuleType type = (ModuleType)args[0];
            GameObject view;
            if (mViews.TryGetValue(type, out view))
            {
                mViews.Remove(type);
                if (view != null)
                {
                    Destroy(view);
                }
            }
        }
    }
}

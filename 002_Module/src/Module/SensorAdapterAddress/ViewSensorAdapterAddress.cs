/*
 * A Unity view for the sensor adapter address screen: Awake picks the simulated or real controller
 * from GlobeValue.IsSimulator and subscribes to system connection changes, OnDestroy unsubscribes,
 * and the back button closes the view by sending a close event for MT_SensorAdapterAddress.
 */
using BRIREREL;
using BRIREREL.Foundations;
using BRIREREL.CoreNative;
using UnityEngine;
using Base.CONTROL;
using UnityEngine.UI;
using COMMON;

namespace Module.SensorAdapterAddress
{
    /// <summary>
    /// sensor adapter module address setting
    /// </summary>
    public class ViewSensorAdapterAddress : MonoBehaviour
    {
        private IControl mControl;
        private bool isConnect;

        void Awake()
        {
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection,OnRobotConnect,this);
        }

        void OnDestroy()
        {
            // Removal must use the same key, handler and owner as the AddListener call in Awake.
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection,OnRobotConnect,this);
        }
        
        void OnRobotConnect(params object[] args)
        {
        }

        public void OnBackButtonClick()
        {
            Quit();
        }

        void Quit()
        {
            // The view is closed through the event system rather than being destroyed here, and
            // the module type selects which view closes.
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close,ModuleType.MT_SensorAdapterAddress);
        }
    }
}

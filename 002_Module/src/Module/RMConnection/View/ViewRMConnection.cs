/*
 * Desktop host for the connection screen. Awake instantiates the "ViewRMConnectionPCNew" prefab as
 * a child, saves the controller's ControlLock and GunLock, forces both on, hides the resident
 * toast and broadcasts that robot control is locked. OnDestroy restores the saved flags and
 * reverses those broadcasts. Any logic-state entry while the screen is open requests that the
 * RMConnection view close.
 */
using COMMON;
using BRIREREL.Foundations;
using BRIREREL;
using Base.CONTROL;
using UnityEngine;

namespace Module.RMConnection.View
{
    public class ViewRMConnection : MonoBehaviour
    {
        IControl mController;
        bool ControlLock = false;
        bool GunLock = false;

        void Awake()
        {
            string name = "ViewRMConnection";
            name += "PCNew";
            var obj = GameObject.Instantiate(Resources.Load<GameObject>(name), transform);
            obj.transform.localScale = Vector3.one;
            obj.name = name;
            mController = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);

            // Saved before being overwritten, so OnDestroy can restore whatever locks were set
            // before the screen opened.
            ControlLock = mController.ControlLock;
            GunLock = mController.GunLock;
            mController.ControlLock = true;
            mController.GunLock = true;
            Debuger.Log("log_ver1.0", "关闭控制");

            Toast.HideResidentMessage(true);
            EventMachine.SendEvent(CommonEventID.Event_RobotLockControl, true);
            EventMachine.SendEvent(CommonEventID.Event_RobotLockHP, false);
            EventMachine.Register(CommonEventID.Event_Logic_StateEnter, OnLogicStateChange);
        }

        void OnDestroy()
        {
            mController.ControlLock = ControlLock;
            mController.GunLock = GunLock;
            Debuger.Log("log_ver1.0", "恢复控制");

            Toast.HideResidentMessage(false);
            EventMachine.Unregister(CommonEventID.Event_Logic_StateEnter, OnLogicStateChange);
            EventMachine.SendEvent(CommonEventID.Event_RobotLockControl, false);
        }

        void Start()
        {
        }

        void Update()
        {

        }

        void OnLogicStateChange(params object[] args)
        {
            // A logic state change while this screen is up closes the connection module.
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_RMConnection);
        }
    }
}

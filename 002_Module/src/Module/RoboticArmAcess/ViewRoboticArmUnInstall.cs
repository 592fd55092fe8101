/*
 * Uninstalls the robotic arm after a single button press. The view closes if the robot
 * disconnects. It also closes if the arm goes offline, unless an uninstall has been started and
 * not yet failed. The hasUnInstall flag is shared between the button handler and the
 * arm-connection handler.
 */
using Base.CONTROL;
using COMMON;
using BRIREREL;
using static BRIREREL.Foundations.BaseEventMachine;
using System.Collections.Generic;
using UnityEngine;

namespace Module.RoboticArmAcess
{
    public class ViewRoboticArmUnInstall : MonoBehaviour
    {
        private IControl mControl;

        private List<int> OnlineIDs = new List<int>();
        private int mCurStep;
        private bool isConnect;
        /// <summary>
        /// Set while an uninstall is in progress or has succeeded. It stops OnRoboticArmConnection
        /// from closing the view with the arm-offline prompt during that time.
        /// </summary>
        private bool hasUnInstall;

        private void Awake()
        {
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterArmConnection, OnRoboticArmConnection, this);
        }

        private void OnDestroy()
        {
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterArmConnection, OnRoboticArmConnection, this);
        }

        // 收到机器人在线离线信息
        private void OnRobotConnect(params object[] args)
        {
            bool connect = (bool)args[0];
            if (!connect)
            {
                Quit();
                InfoShow.ShowPrompt(Languages.GetTextByKey("motor_address_disconnect_info"));
            }
        }

        // 收到机械臂在线离线信息
        private void OnRoboticArmConnection(params object[] args)
        {
            bool connect = (bool)args[0];
            // Closes only when the arm goes offline while no uninstall is pending; connect events
            // are ignored.
            if (!connect && !hasUnInstall)
            {
                Quit();
                InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_uninstall_arm_offline"));
            }
        }

        // 返回
        public void OnBackButtonClick()
        {
            InfoShow.ShowSelectPrompt(Languages.GetTextByKey("setting_system_robotic_arm_uninstall_quit_desc"), () =>
            {
                Quit();
            });
        }

        // 机械臂卸载
        public void OnSetRoboticArmUnInstall()
        {
            COMMON.Waitting.Value = true;
            // Set before the request is sent, so an arm-offline event that arrives during the
            // request does not trigger the offline prompt.
            hasUnInstall = true;
            SendRoboticArmUnInstall((res) =>
            {
                COMMON.Waitting.Value = false;
                if (res)
                {
                    InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_unintsall_arm_sucess"), () =>
                    {
                        Quit();
                    });
                }
                else
                {
                    InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_uninstall_arm_fail"));
                    // Cleared on failure, so a later arm disconnect closes the view again.
                    hasUnInstall = false;
                }
            });
        }

        private void Quit()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_RoboticArmUnInstall);
        }

        /// <summary>
        /// 发起机械臂卸载
        /// </summary>
        /// <param name="callback">操作结果</param>
        private void SendRoboticArmUnInstall(System.Action<bool> callback)
        {
            // When mControl is null, no request is sent and the callback never runs, so the
            // waiting flag raised by the caller stays set.
            if (mControl != null)
            {
                mControl.SendRoboticArmUnInstall(callback);
            }
        }
    }

}

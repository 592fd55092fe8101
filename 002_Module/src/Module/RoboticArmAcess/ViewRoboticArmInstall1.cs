/*
 * Lets the user assign servos by hand on two panels of toggles for IDs 1 to 3: Panel1 picks the
 * vice servo and Panel2 picks the main servo. Online-module reports enable only the toggles whose
 * IDs are present, and arm-servo-ID reports tick the IDs currently assigned on the device. Turning
 * a toggle on lights that servo green. The left confirm button stores the vice ID and disables the
 * same ID on Panel2. The right confirm button sends the install and, on success, closes this view
 * and opens calibration.
 */
using Base.CONTROL;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using static BRIREREL.Foundations.BaseEventMachine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Module.RoboticArmAcess
{
    public class ViewRoboticArmInstall1 : MonoBehaviour
    {
        private IControl mControl;
        private List<int> OnlineIDs = new List<int>();
        /// <summary>
        /// Defaults to vice 1 and main 2 until the confirm buttons overwrite them.
        /// </summary>
        private int ViceServoID = 1;
        private int MainServoID = 2;
        private int mCurStep;
        private bool isConnect;

        private void Awake()
        {
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, OnServoOnlineModules, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELMainControllerArmServoID, OnArmServoID, this);
        }

        private void OnDestroy()
        {
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, OnServoOnlineModules, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELMainControllerArmServoID, OnArmServoID, this);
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

        // 收到服务器在线模块信息（机械臂模块||夹爪模块）
        private void OnServoOnlineModules(params object[] args)
        {
            List<int> ids = (List<int>)args[0];
            // The loop covers exactly IDs 1 to 3; i is widened to int for the List<int>.Contains
            // check.
            for (byte i = 1; i <= 3; i++)
            {
                // Find returns null when an item is missing from the hierarchy, so every toggle
                // access below is null-checked.
                Transform left = transform.Find($"InstallPanel/Panel1/ItemsPanel/Item{i}");
                Transform right = transform.Find($"InstallPanel/Panel2/ItemsPanel/Item{i}");
                // A toggle is interactable only while its ID is in the latest report, on both
                // panels at once.
                if (ids.Contains(i))
                {
                    if (left != null)
                    {
                        left.GetComponent<Toggle>().interactable = true;
                    }
                    if (right != null)
                    {
                        right.GetComponent<Toggle>().interactable = true;
                    }
                }
                else
                {
                    if (left != null)
                    {
                        left.GetComponent<Toggle>().interactable = false;
                    }
                    if (right != null)
                    {
                        right.GetComponent<Toggle>().interactable = false;
                    }
                }
            }
            OnlineIDs = ids;
        }

        // 收到机械臂所有舵机ID
        private void OnArmServoID(params object[] args)
        {
            BRIRERELArmServoIDParamValue ids = (BRIRERELArmServoIDParamValue)args[0];
            // Ticks the current vice ID on Panel1 and the current main ID on Panel2; an ID outside
            // 1..3 matches no item and is skipped.
            if (transform.Find($"InstallPanel/Panel1/ItemsPanel/Item{ids.ViceServoID}") != null)
            {
                transform.Find($"InstallPanel/Panel1/ItemsPanel/Item{ids.ViceServoID}").GetComponent<Toggle>().isOn = true;
            }
            if (transform.Find($"InstallPanel/Panel2/ItemsPanel/Item{ids.MainServoID}") != null)
            {
                transform.Find($"InstallPanel/Panel2/ItemsPanel/Item{ids.MainServoID}").GetComponent<Toggle>().isOn = true;
            }
        }

        // 返回
        public void OnBackButtonClick()
        {
            InfoShow.ShowSelectPrompt("是否退出机械臂接入?", () =>
            {
                Quit();
            });
        }

        // 录入左侧伺服舵机ID
        public void OnSetArmLeftIDButtonClick()
        {
            // 100 marks that nothing is selected. The loop keeps the last match, so if items 1 and
            // 3 are both on and enabled, 3 is chosen.
            byte index = 100;
            for (byte j = 1; j <= 3; j++)
            {
                Transform item = transform.Find($"InstallPanel/Panel1/ItemsPanel/Item{j}");
                if (item != null && item.GetComponent<Toggle>().interactable && item.GetComponent<Toggle>().isOn)
                {
                    index = j;
                }
            }
            if (index != 100)
            {
                ViceServoID = index;
                // Disabling the chosen vice ID on Panel2 keeps the main ID from being set to the
                // same servo.
                if (transform.Find($"InstallPanel/Panel2/ItemsPanel/Item{ViceServoID}") != null)
                {
                    transform.Find($"InstallPanel/Panel2/ItemsPanel/Item{ViceServoID}").GetComponent<Toggle>().interactable = false;
                }


                transform.Find("InstallPanel/Panel1").gameObject.SetActive(false);
                transform.Find("InstallPanel/Panel2").gameObject.SetActive(true);
            }
            else
            {
                Toast.MakeMessage(Languages.GetTextByKey("setting_system_robotic_arm_install_hint_desc1"), ToastSheme.Warning);
            }
        }

        // 录入右侧伺服舵机ID
        public void OnSetArmRightIDButtonClick()
        {
            byte index = 100;
            for (byte j = 1; j <= 3; j++)
            {
                Transform item = transform.Find($"InstallPanel/Panel2/ItemsPanel/Item{j}");
                if (item != null && item.GetComponent<Toggle>().interactable && item.GetComponent<Toggle>().isOn)
                {
                    index = j;
                }
            }
            if (index != 100)
            {
                MainServoID = index;
                // The waiting flag is raised before sending and lowered at the start of the
                // callback, whatever the result.
                COMMON.Waitting.Value = true;
                SendRoboticArmInstall(MainServoID, ViceServoID, (res) =>
                {
                    COMMON.Waitting.Value = false;
                    if (res)
                    {
                        // When the user dismisses the success prompt, this view closes and the
                        // calibration view opens, in that order.
                        InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_install_sucess_popup_desc"), () =>
                        {
                            Quit();
                            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_RoboticArmCalibrate);
                        }, Languages.GetTextByKey("common_popup_title_tip"), Languages.GetTextByKey("setting_sysytem_robotic_arm_calibrate"));
                    }
                    else
                    {
                        InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_install_hint_desc2"));
                    }

                });
            }
            else
            {
                Toast.MakeMessage(Languages.GetTextByKey("setting_system_robotic_arm_install_hint_desc1"), ToastSheme.Warning);
            }
        }

        // 左侧伺服舵机选项框
        public void OnLeftItemsToggleValueChanged(bool value)
        {
            // Acts only when a toggle turns on, then lights the highest enabled toggle that is on.
            if (value)
            {
                byte index = 100;
                for (byte j = 1; j <= 3; j++)
                {
                    Transform item = transform.Find($"InstallPanel/Panel1/ItemsPanel/Item{j}");
                    if (item != null && item.GetComponent<Toggle>().interactable && item.GetComponent<Toggle>().isOn)
                    {
                        index = j;
                    }
                }
                if (index != 100)
                {
                    SendLightOn((int)index, null);
                }
            }
        }

        // 右侧伺服舵机选项框
        public void OnRightItemsToggleValueChanged(bool value)
        {
            // Unlike the left handler, this runs on every change, including a toggle turning off,
            // and lights whichever enabled toggle is still on.
            byte index = 100;
            for (byte j = 1; j <= 3; j++)
            {
                Transform item = transform.Find($"InstallPanel/Panel2/ItemsPanel/Item{j}");
                if (item != null && item.GetComponent<Toggle>().interactable && item.GetComponent<Toggle>().isOn)
                {
                    index = j;
                }
            }
            if (index != 100)
            {
                SendLightOn((int)index, null);
            }
        }

        /// <summary>
        /// Only closes the view; this flow never enters addressing, so there is nothing to leave.
        /// </summary>
        private void Quit()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_RoboticArmInstall);
        }

        private void SendRoboticArmInstall(int mainServoID, int viceServoID, System.Action<bool> callback)
        {
            if (mControl != null)
            {
                mControl.SendRoboticArmInstall(mainServoID, viceServoID, callback);
            }
        }

        private void SendLightOn(int id, System.Action<bool> callback)
        {
            if (mControl != null)
            {
                // First sends green with FlashMode_Forever, then after 3 seconds sends green again
                // with FlashMode_Always, through a control fetched again by the same simulator
                // rule.
                DJILEDColorParamValue value = new DJILEDColorParamValue();
                value.deviceID = id;
                value.R = 0;
                value.G = 255;
                value.B = 0;
                value.flashMode = DJILEDFlashMode.FlashMode_Forever;
                value.loopCount = 0;
                value.time1 = 0;
                value.time2 = 0;
                mControl.SendDeviceLEDColor(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO, value);
                // Relies on Singleton<ClockMachine> rather than a coroutine on this view, so the
                // follow-up LED command is scheduled outside this component's lifetime.
                Singleton<ClockMachine>.Instance.CreateClock(3, () =>
                {
                    DJILEDColorParamValue value1 = new DJILEDColorParamValue();
                    value1.deviceID = id;
                    value1.R = 0;
                    value1.G = 255;
                    value1.B = 0;
                    value1.flashMode = DJILEDFlashMode.FlashMode_Always;
                    value1.loopCount = 0;
                    value1.time1 = 0;
                    value1.time2 = 0;
                    IControl control = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
                    control.SendDeviceLEDColor(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO, value1);
                });
                // The callback reports true as soon as the first command has been sent, without
                // waiting for any reply from the device.
                callback?.Invoke(true);
            }
        }
    }
}

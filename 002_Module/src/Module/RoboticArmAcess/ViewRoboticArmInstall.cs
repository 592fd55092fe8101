/*
 * Runs a timed, step-by-step servo install wizard across five panels, with mCurStep recording
 * which panel is active. Awake fetches the control and subscribes to connection and servo-online
 * events. InitUI then returns the view to step 1 and puts the servos into addressing mode.
 * OnServoOnlineModules compares each new online-ID list with the previous one: step 1 only records
 * the list, step 2 takes the newly attached servo as the vice ID, and step 3 takes the next one as
 * the main ID, renumbering it if it clashes. The panel 3 button leaves addressing and sends the
 * install with both IDs, and panel 5 starts calibration; Quit leaves addressing and closes the
 * view.
 */
using Base.CONTROL;
using COMMON;
using DG.Tweening;
using BRIREREL;
using BRIREREL.Foundations;
using static BRIREREL.Foundations.BaseEventMachine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Module.RoboticArmAcess
{
    public class ViewRoboticArmInstall : MonoBehaviour
    {
        /// <summary>
        /// Chosen once in Awake by GlobeValue.IsSimulator and used for every request and listener
        /// in this view.
        /// </summary>
        private IControl mControl;
        /// <summary>
        /// The previous online-ID list, used as the baseline for spotting which servo was just
        /// attached; it is replaced after every report, whatever the step.
        /// </summary>
        private List<int> OnlineServoIDs = new List<int>();
        /// <summary>
        /// Defaults to 1 and 2 until steps 2 and 3 overwrite them; both are passed to
        /// SendRoboticArmInstall in OnPanel3NextButtonClick.
        /// </summary>
        private int MainServoID = 1;
        private int ViceServoID = 2;
        /// <summary>
        /// Set to 1 by InitUI and then to 2, 3, 4 and 5 by the panel buttons; OnServoOnlineModules
        /// and OnGripperConnect act only at specific step values.
        /// </summary>
        private int mCurStep;
        private bool isRobotConnect;
        private bool ArmConnect;
        private bool GripperConnect;

        private void Awake()
        {
            // This must be assigned before InitUI, because SetServoSlience does nothing while
            // mControl is null.
            mControl = ControllerFactory.GetControl(GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            InitUI();
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterArmConnection, OnRoboticArmConnect, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterClawConnection, OnGripperConnect, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, OnServoOnlineModules, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELMainControllerArmServoID, OnArmServoID, this);

        }

        private void OnDestroy()
        {
            // Uses the same keys, handlers and owner as the AddListener calls in Awake, so every
            // subscription made there is undone.
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemConnection, OnRobotConnect, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterArmConnection, OnRoboticArmConnect, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterClawConnection, OnGripperConnect, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterServoOnlineModules, OnServoOnlineModules, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELMainControllerArmServoID, OnArmServoID, this);
        }

        /// <summary>
        /// Also used by OnReStartButtonClick to restart. It hides and disables all five OK buttons,
        /// shows only panel 1, and enables the panel 1 button after a delay.
        /// </summary>
        private void InitUI()
        {
            // Sends the StartAddressing request with no callback, so nothing here checks whether
            // it succeeded.
            SetServoSlience(null);
            mCurStep = 1;

            transform.Find("InstallPanel/Panel1/OkButton").GetComponent<CanvasGroup>().alpha = 0;
            transform.Find("InstallPanel/Panel1/OkButton").GetComponent<Button>().interactable = false;

            transform.Find("InstallPanel/Panel2/OkButton").GetComponent<CanvasGroup>().alpha = 0;
            transform.Find("InstallPanel/Panel2/OkButton").GetComponent<Button>().interactable = false;

            transform.Find("InstallPanel/Panel3/OkButton").GetComponent<CanvasGroup>().alpha = 0;
            transform.Find("InstallPanel/Panel3/OkButton").GetComponent<Button>().interactable = false;

            transform.Find("InstallPanel/Panel4/OkButton").GetComponent<CanvasGroup>().alpha = 0;
            transform.Find("InstallPanel/Panel4/OkButton").GetComponent<Button>().interactable = false;

            transform.Find("InstallPanel/Panel5/OkButton").GetComponent<CanvasGroup>().alpha = 0;
            transform.Find("InstallPanel/Panel5/OkButton").GetComponent<Button>().interactable = false;

            transform.Find("InstallPanel/Panel1").gameObject.SetActive(true);
            transform.Find("InstallPanel/Panel2").gameObject.SetActive(false);
            transform.Find("InstallPanel/Panel3").gameObject.SetActive(false);
            transform.Find("InstallPanel/Panel4").gameObject.SetActive(false);
            transform.Find("InstallPanel/Panel5").gameObject.SetActive(false);

            // The panel 1 OK button appears 3 seconds later; the delay runs on scaled time through
            // CreateClock.
            CreateClock(3, () =>
            {
                transform.Find("InstallPanel/Panel1/OkButton").GetComponent<CanvasGroup>().DOFade(1, 0.3f);
                transform.Find("InstallPanel/Panel1/OkButton").GetComponent<Button>().interactable = true;
            });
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
            // The cast throws if args[0] is not a List<int>.
            List<int> ids = (List<int>)args[0];
            // At step 1 nothing is detected; the shared assignment at the end of the method stores
            // the list as the baseline.
            if (mCurStep == 1)
            {
                // 上报发现的新ID
                OnlineServoIDs = ids;
            }
            else if (mCurStep == 2)
            {
                // Acts only when the list has grown. For example, with a baseline of [1] and a
                // report of [1,2], the loop finds 2 and stores it as the vice ID.
                if (ids.Count > OnlineServoIDs.Count)
                {
                    // If every reported ID is already in the baseline even though the count grew,
                    // the first reported ID is used.
                    int item = ids[0];
                    for (int i = 0; i < ids.Count; i++)
                    {
                        if (!OnlineServoIDs.Contains(ids[i]))
                        {
                            item = ids[i];
                            break;
                        }
                    }
                    Debuger.Log("log_ver1.0", $"接入的第1个舵机ID为:{item}");
                    ViceServoID = item;
                    transform.Find("InstallPanel/Panel2/OkButton").GetComponent<CanvasGroup>().DOFade(1, 0.3f);
                    transform.Find("InstallPanel/Panel2/OkButton").GetComponent<Button>().interactable = true;
                    // Sends StartAddressing again after the vice servo has been found; the result
                    // is not checked.
                    SetServoSlience(null);
                }
            }
            else if (mCurStep == 3)
            {
                if (ids.Count > OnlineServoIDs.Count)
                {
                    int item = ids[0];
                    for (int i = 0; i < ids.Count; i++)
                    {
                        if (!OnlineServoIDs.Contains(ids[i]))
                        {
                            item = ids[i];
                            break;
                        }
                    }
                    // A clash happens when the second servo reports the same ID as the vice servo.
                    // The new ID is the vice ID plus 1, wrapped into 1..3: a vice ID of 3 gives 4,
                    // which becomes 1, and a vice ID of 1 gives 2.
                    if (item == ViceServoID)
                    {
                        Debuger.Log("log_ver1.0", $"第2个接入的舵机ID冲突,它的ID为:{item}");
                        int modifyID = ViceServoID + 1;
                        if (modifyID > 3)
                        {
                            modifyID = modifyID - 3;
                        }
                        // The AuthenticationID request is sent without a callback, and MainServoID
                        // takes the new value right away without waiting for the device to
                        // confirm.
                        SetServoID((byte)modifyID, null);
                        MainServoID = modifyID;
                        Debuger.Log("log_ver1.0", $"接入的第2个舵机ID被修改为:{modifyID}");
                        transform.Find("InstallPanel/Panel3/OkButton").GetComponent<CanvasGroup>().DOFade(1, 0.3f);
                        transform.Find("InstallPanel/Panel3/OkButton").GetComponent<Button>().interactable = true;
                    }
                    else
                    {
                        MainServoID = item;
                        Debuger.Log("log_ver1.0", $"接入的第2个舵机ID为:{item}");
                        transform.Find("InstallPanel/Panel3/OkButton").GetComponent<CanvasGroup>().DOFade(1, 0.3f);
                        transform.Find("InstallPanel/Panel3/OkButton").GetComponent<Button>().interactable = true;
                    }
                }
            }
            // Runs at every step so that the next step compares against the most recent report.
            OnlineServoIDs = ids;
        }

        // 收到机械臂在线离线信息
        private void OnRoboticArmConnect(params object[] args)
        {
            bool connect = (bool)args[0];
            ArmConnect = connect;
        }

        // 收到机械臂所有舵机ID
        private void OnArmServoID(params object[] args)
        {
            BRIRERELArmServoIDParamValue ids = (BRIRERELArmServoIDParamValue)args[0];
        }

        // 收到夹爪在线离线信息
        private void OnGripperConnect(params object[] args)
        {
            bool connect = (bool)args[0];
            // Only a connect event during step 4 enables the panel 4 OK button; disconnects and
            // events at other steps only update GripperConnect.
            if (mCurStep == 4)
            {
                if (connect)
                {
                    transform.Find("InstallPanel/Panel4/OkButton").GetComponent<CanvasGroup>().DOFade(1, 0.3f);
                    transform.Find("InstallPanel/Panel4/OkButton").GetComponent<Button>().interactable = true;
                }
            }
            GripperConnect = connect;
        }

        // 返回
        public void OnBackButtonClick()
        {
            // Quit runs only if the user confirms the selection prompt.
            InfoShow.ShowSelectPrompt(Languages.GetTextByKey("setting_system_robotic_arm_install_quit_desc"), () =>
            {
                Quit();
            });
        }

        public void OnBackButtonClickInCalibrate()
        {
            InfoShow.ShowSelectPrompt(Languages.GetTextByKey("setting_system_robotic_arm_calibrate_quit_desc"), () =>
            {
                Quit();
            });
        }

        // 录入第1个机械臂到位了
        public void OnPanel1NextButtonClick()
        {
            // mCurStep changes only when the 4-second timer fires, so servo reports that arrive
            // during the wait are still stored as the step-1 baseline.
            COMMON.Waitting.ShowWaitting(Languages.GetTextByKey("setting_system_servo_address_dispose"));
            CreateClock(4, () =>
            {
                COMMON.Waitting.CloseWitting();
                mCurStep = 2;
                transform.Find("InstallPanel/Panel1").gameObject.SetActive(false);
                transform.Find("InstallPanel/Panel2").gameObject.SetActive(true);
            });
        }

        // 录入下一个机械臂到位了
        public void OnPanel2NextButtonClick()
        {
            // Step 3 starts only after the 4-second wait, so the step-3 conflict check does not
            // see reports that arrive during the wait.
            COMMON.Waitting.ShowWaitting(Languages.GetTextByKey("setting_system_servo_address_dispose"));
            CreateClock(4, () =>
            {
                COMMON.Waitting.CloseWitting();
                mCurStep = 3;
                transform.Find("InstallPanel/Panel2").gameObject.SetActive(false);
                transform.Find("InstallPanel/Panel3").gameObject.SetActive(true);
            });
        }

        // 录入下一个机械臂读取到位了
        public void OnPanel3NextButtonClick()
        {
            COMMON.Waitting.ShowWaitting(Languages.GetTextByKey("setting_system_servo_address_dispose"));
            // mCurStep is set to 4 before addressing ends, so later online-module reports no
            // longer go through the step-3 branch.
            mCurStep = 4;
            // Each stage runs only if the one before it succeeds: quit addressing, then install,
            // then wait 4 seconds and show panel 5, then wait another 4 seconds and enable its OK
            // button.
            RemoveServoSlience(result2 =>
            {
                if (result2)
                {
                    SendRoboticArmInstall(MainServoID, ViceServoID, res =>
                    {
                        if (res)
                        {
                            CreateClock(4, () =>
                            {
                                COMMON.Waitting.CloseWitting();
                                mCurStep = 5;
                                transform.Find("InstallPanel/Panel3").gameObject.SetActive(false);
                                transform.Find("InstallPanel/Panel5").gameObject.SetActive(true);
                                CreateClock(4, () =>
                                {
                                    transform.Find("InstallPanel/Panel5/OkButton").GetComponent<CanvasGroup>().DOFade(1, 0.3f);
                                    transform.Find("InstallPanel/Panel5/OkButton").GetComponent<Button>().interactable = true;
                                });
                            });
                        }
                        else
                        {
                            // On failure the overlay closes and the user stays on panel 3, with
                            // mCurStep still set to 4.
                            COMMON.Waitting.CloseWitting();
                            Debug.LogError("机械臂接入失败，请重试");
                            InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_install_failed_desc"));
                        }
                    });
                }
                else
                {
                    COMMON.Waitting.CloseWitting();
                    Debug.LogError("退出静默状态失败");
                }
            });
        }

        // 失败重试
        public void OnReStartButtonClick()
        {
            // Goes back to step 1 and enters addressing again; OnlineServoIDs is not cleared, but
            // the next report overwrites it.
            InitUI();
        }

        // 第四步，完成夹爪录入，这个点击没逻辑，点击按钮直接跳转
        public void OnPanel4NextButtonClick()
        {
            // Moves from panel 4 to panel 5; its OK button fades in after 3 seconds.
            mCurStep = 5;
            transform.Find("InstallPanel/Panel4").gameObject.SetActive(false);
            transform.Find("InstallPanel/Panel5").gameObject.SetActive(true);
            CreateClock(3, () =>
            {
                transform.Find("InstallPanel/Panel5/OkButton").GetComponent<CanvasGroup>().DOFade(1, 0.3f);
            });
        }

        // 第4步，跳过
        public void OnPanel4StepOverButtonCLick()
        {

        }

        // 机械臂设置校准按钮
        public void OnPanel5NextButtonClick()
        {
            // On success the view closes once the prompt is dismissed; on failure it stays open so
            // calibration can be tried again.
            Action<bool> callback = (res) =>
            {
                if (res)
                {
                    InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_calibrate_arm_sucess"), () =>
                    {
                        Quit();
                    });
                }
                else
                {
                    InfoShow.ShowPrompt(Languages.GetTextByKey("setting_system_robotic_arm_calibrate_arm_fail"));
                }
            };
            SendRoboticArmCalibrate(callback);
        }

        private void Quit()
        {
            // Sends QuitAddressing without waiting for a reply, then asks for this view to be
            // closed.
            RemoveServoSlience(null);
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_RoboticArmInstall);
        }

        /// <summary>
        /// 设置舵机静默
        /// </summary>
        /// <param name="callback">舵机模块落实到位</param>
        private void SetServoSlience(Action<bool> callback)
        {
            if (mControl != null)
            {
                // All four Send helpers do nothing when mControl is null, so in that case the
                // callback is never invoked.
                BRIRERELAddressingParamValue value = new BRIRERELAddressingParamValue();
                value.Step = BRIRERELAddressingStep.StartAddressing;
                mControl.SendAddressing(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO, value, callback);
            }
        }

        /// <summary>
        /// 设置舵机id
        /// </summary>
        /// <param name="id">舵机ID</param>
        /// <param name="callback">回调</param>
        private void SetServoID(byte id, Action<bool> callback)
        {
            if (mControl != null)
            {
                BRIRERELAddressingParamValue value = new BRIRERELAddressingParamValue();
                value.Step = BRIRERELAddressingStep.AuthenticationID;
                // The caller passes an ID already wrapped into 1..3, so the byte cast cannot
                // overflow.
                value.ID = id;
                mControl.SendAddressing(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO, value, callback);
            }
        }

        /// <summary>
        /// 退出静默
        /// </summary>
        /// <param name="callback">舵机模块落实到位</param>
        private void RemoveServoSlience(Action<bool> callback)
        {
            if (mControl != null)
            {
                BRIRERELAddressingParamValue value = new BRIRERELAddressingParamValue();
                value.Step = BRIRERELAddressingStep.QuitAddressing;
                mControl.SendAddressing(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_SERVO, value, callback);
            }
        }

        /// <summary>
        /// 发起机械臂安装
        /// </summary>
        /// <param name="mainServoID">主机械臂ID</param>
        /// <param name="viceServoID">次机械臂ID</param>
        /// <param name="callback">操作结果</param>
        private void SendRoboticArmInstall(int mainServoID, int viceServoID, Action<bool> callback)
        {
            if (mControl != null)
            {
                mControl.SendRoboticArmInstall(mainServoID, viceServoID, callback);
            }
        }

        // 校准主机械臂
        private void SendRoboticArmCalibrate(Action<bool> callback)
        {
            if (mControl != null)
            {
                mControl.SendRoboticArmCalibrate(callback);
            }
        }

        //创建一个定时器，但是受Time.timeScale影响
        private void CreateClock(float duration, Action action)
        {
            // The coroutine belongs to this MonoBehaviour, so a pending action is dropped if the
            // object is destroyed or deactivated.
            StartCoroutine(ICreateClock(duration, action));
        }
        private IEnumerator ICreateClock(float duration, Action action)
        {
            // WaitForSeconds counts scaled time, so a Time.timeScale of 0 holds the action back
            // indefinitely.
            yield return new WaitForSeconds(duration);
            // A null action is allowed and is simply skipped.
            action?.Invoke();
        }

    }
}

/*
 * Drives the three-stage wheel addressing screen: Stage0 plays an intro, Stage1 shows addressing
 * progress for four wheels, and Stage2 tests each wheel by holding its button. Awake blacklists
 * some message IDs, subscribes to connection and progress events, and starts the intro coroutine;
 * OnDestroy undoes all of this and sends the stop flag. Progress percent from the system maps to
 * AddressStep 1 to 5, whose setter redraws Stage1 and sends the start or stop flag. Reaching step
 * 5 after the intro finishes moves to Stage2 after a clock. In Stage2, each held wheel runs its
 * own one-second countdown that drives it through SendMotorTest, and the Back and OK buttons
 * appear when all four wheels are done.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BRIREREL;
using BRIREREL.Foundations;
using COMMON;

namespace Module.MotorAddress.View
{
    public class ViewMotorAddress : MonoBehaviour
    {
        /// <summary>
        /// The initializer bypasses the setter, so no Start flag is sent until AddressStep is first
        /// assigned.
        /// </summary>
        int m_AddressStep = 1;
        /// <summary>
        /// 编址状态，1-5 对应页面5个步骤
        /// </summary>
        private int AddressStep
        {
            get
            {
                return m_AddressStep;
            }
            set
            {
                // Every assignment redraws and resends, even an unchanged value. Assigning 1
                // always sends Start and assigning 5 always sends Stop; steps 2 to 4 send no flag.
                m_AddressStep = value;
                SetStage1HighlightUI(m_AddressStep);

                switch (m_AddressStep)
                {
                    case 1:
                        EventMachine.SendEvent(MotorAddressEventID.SendAddressFlag, true);
                        break;
                    case 5:
                        EventMachine.SendEvent(MotorAddressEventID.SendAddressFlag, false);
                        break;
                }
            }
        }

        /// <summary>
        /// Sent to the message center in Awake to block these IDs while the screen is open, and
        /// replaced with null in OnDestroy.
        /// </summary>
        List<int> blackListMessageIDs = new List<int>
        {
          RMMessageID.OnSystemWorkingDevices,
          RMMessageID.UpdateFPVLinkStatus,
          RMMessageID.AppMuteData,
          RMGamepadMessageID.RCToAPPDataForReceive,
          RMGamepadMessageID.GamepadBtnData,
          RMGamepadMessageID.FPVAsixStickData,
          RMGamepadMessageID.GamepadAsixStickData,
          RMGamepadMessageID.ApplicationAsixStickDataForExSdk,
        };

        /// <summary>
        /// 当前机器人是否与app连接
        /// </summary>
        bool IsConnect = false;

        void Awake()
        {
            // 屏蔽一些消息
            EventMachine.SendEvent(CommonEventID.Event_MessageCenterBlackList, blackListMessageIDs);
            // Registered before the connection query below, so the reply can reach
            // OnRobotIsConnect.
            EventMachine.Register(CommonEventID.Event_RobotIsConnect, OnRobotIsConnect);
            // 监听编址进度消息
            EventMachine.Register(MotorAddressEventID.AddressProgress, OnRobomasterEscEncodingStatus);
            // 获取机器人是否连接
            EventMachine.SendEvent(CommonEventID.Event_GetRobotIsConnect);

            StartCoroutine(AutoPlay0());
        }

        void OnDestroy()
        {
            // Null clears the blacklist set in Awake.
            EventMachine.SendEvent(CommonEventID.Event_MessageCenterBlackList, null);
            // The stop flag is sent even if the view closes partway through addressing.
            EventMachine.SendEvent(MotorAddressEventID.SendAddressFlag, false);
            EventMachine.Unregister(CommonEventID.Event_RobotIsConnect, OnRobotIsConnect);
            EventMachine.Unregister(MotorAddressEventID.AddressProgress, OnRobomasterEscEncodingStatus);
            // Destroys any pending auto-advance clock, so it cannot call into this destroyed view.
            Singleton<ClockMachine>.Instance.DestroyClock(nameof(ViewMotorAddress));
        }

        void OnRobotIsConnect(params object[] args)
        {
            IsConnect = (bool)args[0];
            // On disconnect the view closes itself; the system's OnUIViewClose then switches the
            // chassis to FPV.
            if (!IsConnect)
            {
                EventMachine.SendEvent(CommonEventID.Event_UIView_Close, COMMON.ModuleType.MT_MotorAddress);
                InfoShow.ShowPrompt(Languages.GetTextByKey("motor_address_disconnect_info"));
            }
        }

        /// <summary>
        /// 轮子编址进度
        /// </summary>
        void OnRobomasterEscEncodingStatus(params object[] args)
        {
            BRIREREL.BRIRERELEscEncodingStatusParamValue value = (BRIREREL.BRIRERELEscEncodingStatusParamValue)args[0];


            Debuger.Log("log_ver1.0", "address------>OnRobomasterEscEncodingStatus: value.percent" + value.percent);

            if (value.state == BRIRERELEscEncodingStatusState.Working)
            {
                // Integer division maps percent to step: 0 to 24 gives 1, 25 gives 2, 60 gives 3,
                // 99 gives 4, and 100 gives 5. At 100 the setter sends Stop and may schedule the
                // move to Stage2.
                AddressStep = value.percent / 25 + 1;

                if (value.percent == 100)
                {
                    Debuger.Log("log_ver1.0", "MotorAddress----->完成编址");
                    //退出轮子编址回到fpv模式
                    EventMachine.SendEvent(MotorAddressEventID.SendUnderpanControlMode, (int)ControlMode.FPV);
                }
            }
            else
            {
                // Any state other than Working also leaves addressing through FPV, with the step
                // frozen at the last reported percent.
                AddressStep = value.percent / 25 + 1;
                //退出轮子编址回到fpv模式
                EventMachine.SendEvent(MotorAddressEventID.SendUnderpanControlMode, (int)ControlMode.FPV);
            }
        }

        /// <summary>
        /// 开始编址
        /// </summary>
        public void OnStage0Step0ButtonClick()
        {
            // Addressing itself only starts when AutoPlay1 assigns AddressStep after its wait.
            StartCoroutine(AutoPlay1());
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void OnCloseButtonClick()
        {
            // The close event is sent only from the confirm callback of the prompt.
            InfoShow.ShowSelectPrompt(Languages.GetTextByKey("motor_address_popup_desc"), () =>
            {
                EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_MotorAddress);
            }, null, Languages.GetTextByKey("common_popup_normal"));
        }

        /// <summary>
        /// 第一步上一步按钮点击事件
        /// </summary>
        public void OnStage1ResetButtonClick()
        {
            AddressStep = 1;
        }

        /// <summary>
        /// 第一步下一步按钮点击事件
        /// </summary>
        public void OnStage1NextStepButtonClick()
        {
            transform.Find("Stage0").gameObject.SetActive(false);
            transform.Find("Stage1").gameObject.SetActive(false);
            transform.Find("Stage2").gameObject.SetActive(true);
            // Any value other than 0 or 1 selects the "3/3" title, so 4 shows the last stage.
            SetTopBarTittle(4);
        }

        /// <summary>
        /// 轮子测试页面返回
        /// </summary>
        public void OnStage2BackButtonClick()
        {
            // Resets the test page, goes back to Stage1 and restarts addressing.
            SetTopBarTittle(1);
            for (int i = 1; i <= 4; i++)
            {
                transform.Find("Stage2/RobotImage/Motor" + i + "/TestImage").gameObject.SetActive(true);
                transform.Find("Stage2/RobotImage/Motor" + i + "/OkImage").gameObject.SetActive(false);
            }
            transform.Find("Stage2/BackButton").gameObject.SetActive(false);
            transform.Find("Stage2/OkButton").gameObject.SetActive(false);

            transform.Find("Stage0").gameObject.SetActive(false);
            transform.Find("Stage1").gameObject.SetActive(true);
            transform.Find("Stage2").gameObject.SetActive(false);

            // Sends Start again, so addressing is redone from the first wheel.
            AddressStep = 1;

            // Stops every wheel whose countdown is still running and sends zero speed for it.
            // Wheels already finished are skipped.
            OnTestMotorButtonUp(1);
            OnTestMotorButtonUp(2);
            OnTestMotorButtonUp(3);
            OnTestMotorButtonUp(4);
        }

        /// <summary>
        /// 轮子测试页面完成按钮
        /// </summary>
        public void OnStage2OkButtonClick()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_MotorAddress);
        }

        /// <summary>
        /// 轮子按下回调
        /// </summary>
        /// <param name="montorID">轮子id</param>
        public void OnTestMotorButtonPress(int montorID)
        {
            // These Find paths depend on the child names Stage2/RobotImage/MotorN with N from 1 to
            // 4.
            transform.Find("Stage2/RobotImage/Motor" + montorID + "/TestImage").GetComponent<Animator>().Play("Test");
            transform.Find("Stage2/RobotImage/Motor" + montorID + "/TestImage").GetComponent<Image>().color = Color.gray;
            transform.Find("Stage2/RobotImage/Motor" + montorID + "/Rate").gameObject.SetActive(true);
            // Each wheel keeps its own countdown, so releasing one wheel stops only that wheel.
            mTestCountDown = TestCountDown(montorID);
            // StartCoroutine runs the countdown up to its first yield immediately, so the wheel is
            // told to spin during this press.
            mTestCountDowns[montorID] = mTestCountDown;
            StartCoroutine(mTestCountDown);
        }

        /// <summary>
        /// 轮子松开回调
        /// </summary>
        /// <param name="montorID"></param>
        public void OnTestMotorButtonUp(int montorID)
        {
            transform.Find("Stage2/RobotImage/Motor" + montorID + "/TestImage").GetComponent<Animator>().Play("Standy");
            transform.Find("Stage2/RobotImage/Motor" + montorID + "/TestImage").GetComponent<Image>().color = Color.white;
            transform.Find("Stage2/RobotImage/Motor" + montorID + "/Rate").gameObject.SetActive(false);
            // Stopping early skips the end of TestCountDown, so the wheel is not marked ready; the
            // zero-speed message is sent here instead.
            IEnumerator countDown;
            // Only a countdown that is still running is found here. A finished one has already
            // removed itself and sent its own stop.
            if (mTestCountDowns.TryGetValue(montorID, out countDown))
            {
                StopCoroutine(countDown);
                mTestCountDowns.Remove(montorID);
                EventMachine.SendEvent(MotorAddressEventID.SendMotorTest, montorID, false);
            }
        }

        /// <summary>
        /// 不同编址进度下页面表现
        /// </summary>
        /// <param name="step"></param>
        void SetStage1HighlightUI(int step)
        {
            // For example, step 3 marks wheels 1 and 2 done, highlights wheel 3 and shows its
            // guide Image3, and leaves wheel 4 plain. Step 5 marks all four done.
            for (int i = 1; i <= 4; i++)
            {
                if (i < step)
                {
                    transform.Find("Stage1/RobotImage/Motor" + i + "/BgImage").gameObject.SetActive(false);
                    transform.Find("Stage1/RobotImage/Motor" + i + "/HighlightImage").gameObject.SetActive(false);
                    transform.Find("Stage1/RobotImage/Motor" + i + "/Text").gameObject.SetActive(false);
                    transform.Find("Stage1/RobotImage/Motor" + i + "/OkImage").gameObject.SetActive(true);
                    transform.Find("Stage1/RobotImage/Image" + i).gameObject.SetActive(false);
                    continue;
                }
                if (i == step)
                {
                    transform.Find("Stage1/RobotImage/Motor" + i + "/BgImage").gameObject.SetActive(false);
                    transform.Find("Stage1/RobotImage/Motor" + i + "/HighlightImage").gameObject.SetActive(true);
                    transform.Find("Stage1/RobotImage/Motor" + i + "/Text").gameObject.SetActive(true);
                    transform.Find("Stage1/RobotImage/Motor" + i + "/OkImage").gameObject.SetActive(false);
                    transform.Find("Stage1/RobotImage/Image" + i).gameObject.SetActive(true);
                    continue;
                }
                if (i > step)
                {
                    transform.Find("Stage1/RobotImage/Motor" + i + "/BgImage").gameObject.SetActive(true);
                    transform.Find("Stage1/RobotImage/Motor" + i + "/HighlightImage").gameObject.SetActive(false);
                    transform.Find("Stage1/RobotImage/Motor" + i + "/Text").gameObject.SetActive(true);
                    transform.Find("Stage1/RobotImage/Motor" + i + "/OkImage").gameObject.SetActive(false);
                    transform.Find("Stage1/RobotImage/Image" + i).gameObject.SetActive(false);
                    continue;
                }
            }
            // 到达第五步自动跳转
            if (step == 5 && mIsVideoFinish)
            {
                // Gated on mIsVideoFinish, so progress reaching 100 during the intro does not skip
                // ahead. The clock is keyed by this class's name, which is the key OnDestroy
                // destroys.
                Singleton<ClockMachine>.Instance.CreateClock(nameof(ViewMotorAddress), 1, () => 
                {
                    OnStage1NextStepButtonClick();
                });
            }
        }

        private void SetTopBarTittle(int i)
        {
            // Each branch registers a callback on the title's TextLanguages that fills the XXX
            // placeholder of motor_address_title with the stage fraction.
            if(i == 0)
            {
                transform.Find("TopBar/Title").GetComponent<TextLanguages>().SetChangeCallback(() =>
                {
                    transform.Find("TopBar/Title").GetComponent<Text>().text = COMMON.Languages.GetTextByKey("motor_address_title").Replace("XXX", "1/3");
                });
            }
            else if(i ==1)
            {
                transform.Find("TopBar/Title").GetComponent<TextLanguages>().SetChangeCallback(() =>
                {
                    transform.Find("TopBar/Title").GetComponent<Text>().text = COMMON.Languages.GetTextByKey("motor_address_title").Replace("XXX","2/3");
                });
            }
            else
            {
                transform.Find("TopBar/Title").GetComponent<TextLanguages>().SetChangeCallback(() =>
                {
                    transform.Find("TopBar/Title").GetComponent<Text>().text = COMMON.Languages.GetTextByKey("motor_address_title").Replace("XXX","3/3");
                });
            }
        }
        #region 自动播放
        bool mIsVideoFinish = false;
        /// <summary>
        /// 自动播放动画
        /// </summary>
        IEnumerator AutoPlay0()
        {
            SetTopBarTittle(0);
            transform.Find("Stage0").gameObject.SetActive(true);
            transform.Find("Stage0/Step0").gameObject.SetActive(true);
            transform.Find("Stage0/Step1").gameObject.SetActive(false);

            // The start button stays hidden for the first 3 seconds of the intro.
            transform.Find("Stage0/Step0/OkButton").gameObject.SetActive(false);
            yield return new WaitForSeconds(3);        
            transform.Find("Stage0/Step0/OkButton").gameObject.SetActive(true);
        }

        IEnumerator AutoPlay1()
        {
            SetTopBarTittle(1);
            transform.Find("Stage0/Step0").gameObject.SetActive(false);
            transform.Find("Stage0/Step1").gameObject.SetActive(true);
            yield return new WaitForSeconds(4);
            // For an untouched screen this sends the first Start flag, so addressing begins only
            // after the 4-second intro.
            AddressStep = 1;
            SetTopBarTittle(1);
            transform.Find("Stage0").gameObject.SetActive(false);
            transform.Find("Stage1").gameObject.SetActive(true);
            transform.Find("Stage2").gameObject.SetActive(false);
            // Set after the step reset above, so only later progress reaching step 5 can
            // auto-advance to Stage2.
            mIsVideoFinish = true;
        }
        #endregion

        #region 轮子测试倒计时
        /// <summary>
        /// Holds the most recently started countdown. Stopping a wheel goes through mTestCountDowns
        /// instead.
        /// </summary>
        IEnumerator mTestCountDown = null;
        /// <summary>
        /// Maps each wheel id to its running countdown. An entry exists only while that countdown
        /// runs.
        /// </summary>
        Dictionary<int, IEnumerator> mTestCountDowns = new Dictionary<int, IEnumerator>();
        /// <summary>
        /// 轮子测试倒计时
        /// </summary>
        /// <returns></returns>
        IEnumerator TestCountDown(int id)
        {
            // Tells the system to spin this wheel at the test speed.
            EventMachine.SendEvent(MotorAddressEventID.SendMotorTest, id, true);
            Slider rate = transform.Find("Stage2/RobotImage/Motor" + id + "/Rate").GetComponent<Slider>();
            Text ratetext = transform.Find("Stage2/RobotImage/Motor" + id + "/Rate/Text").GetComponent<Text>();
            // The loop runs until at least one second of frame time has passed. For example, after
            // 0.4 s, clock is 0.6 and the bar and text show 0.4s; f is clamped so it never exceeds
            // 1.
            float clock = 1f;
            while (clock >= 0)
            {
                yield return null;
                clock -= Time.deltaTime;
                float f = 1 - Mathf.Max(0, clock);
                rate.value = f;
                ratetext.text = f.ToString("F1") + "s";
            }
            rate.gameObject.SetActive(false);
            transform.Find("Stage2/RobotImage/Motor" + id + "/TestImage").gameObject.SetActive(false);
            transform.Find("Stage2/RobotImage/Motor" + id + "/OkImage").gameObject.SetActive(true);

            // Filled lazily with four false entries, and emptied again once all four are true so
            // the next round starts fresh.
            if (mIsWheelReady.Count == 0)
            {
                mIsWheelReady.Add(false);
                mIsWheelReady.Add(false);
                mIsWheelReady.Add(false);
                mIsWheelReady.Add(false);
            }
            // Wheel ids 1 to 4 map to indexes 0 to 3.
            mIsWheelReady[id - 1] = true;
            if (mIsWheelReady[0] && mIsWheelReady[1] && mIsWheelReady[2] && mIsWheelReady[3])
            {
                transform.Find("Stage2/BackButton").gameObject.SetActive(true);
                transform.Find("Stage2/OkButton").gameObject.SetActive(true);
                mIsWheelReady.Clear();
            }
            // The entry is removed before the stop is sent, so a later button release finds
            // nothing and does not send a second stop.
            mTestCountDowns.Remove(id);
            EventMachine.SendEvent(MotorAddressEventID.SendMotorTest, id, false);
        }

        /// <summary>
        /// Completion flags for the four wheels in the current test round; empty between rounds.
        /// </summary>
        List<bool> mIsWheelReady = new List<bool>();
        #endregion
    }
}

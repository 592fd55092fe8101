/*
 * Runs a two-stage calibration screen: the robot's chassis IMU is calibrated first, and then the
 * gimbal. Device callbacks report status, the current side, progress and a finish bitmask, and the
 * view switches between its Start, Waitting and Calibratting panels. The two status fields decide
 * which callbacks act, and mCalibrateStateDic holds per-side completion taken from the bitmask.
 * Awake registers the side listener and stops any running chassis calibration. Starting
 * calibration pulls the device state, and only a good pull adds the other listeners. Chassis
 * success can start gimbal calibration, and each outcome ends in a prompt that closes the module.
 */
using System.Collections;
using System.Collections.Generic;
using COMMON;
using DG.Tweening;
using BRIREREL;
using Base.CONTROL;
using BRIREREL.Foundations;
using UnityEngine;
using UnityEngine.UI;
using UnityEngineEx;

namespace Module.GimbalAndChassisCalibrate.View
{
    /// <summary>
    /// Every panel is found by path under this transform each time it is used, so the child names
    /// Start, Waitting, Calibratting, step and CarSideStatus must match the scene hierarchy.
    /// </summary>
    public class ViewGimbalAndChassisCalibrate : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake and used for every device command and listener registration, so
        /// nothing here may run before Awake.
        /// </summary>
        IControl mControl;

        /// <summary>
        /// Per-side completion flags. Awake fills them with false for every enum value, and
        /// CaculateCalibrateSideStatus rewrites them. WaitingCalibrate and ShowCarSideStatus index
        /// the dictionary directly, so every enum value must stay present.
        /// </summary>
        Dictionary<ECalibrateStepType, bool> mCalibrateStateDic = new Dictionary<ECalibrateStepType, bool>();
        /// <summary>
        /// Last reported gimbal progress. It is kept so that Calibratting can restore the slider
        /// when the gimbal panel is shown again.
        /// </summary>
        int mGimbalCalibrateProgress;//云台校准进度
        /// <summary>
        /// Blocks a second start request while one is pending. It is cleared only when the chassis
        /// or gimbal start fails, and the chassis status and progress callbacks ignore events while
        /// it is false.
        /// </summary>
        bool mStartingCalibrate;
        /// <summary>
        /// Number of finished sides plus one, always set through CalibrateStepNum. A value of 1
        /// means no side has finished, and 6 is set when the gimbal starts.
        /// </summary>
        int mCalibrateStepNum = 0;//校准进度

        //总校准进度
        ECalibrateStatus mChassisCalibrateStatus = ECalibrateStatus.EInit;
        /// <summary>
        /// Chassis status moves EInit, EWait (start accepted), EProgress (progress of 94 or more),
        /// then EFinish (device success). Gimbal status moves from EInit to EWait or EProgress,
        /// then to EFinish.
        /// </summary>
        ECalibrateStatus mGimbalCalibrateStatus = ECalibrateStatus.EInit;
        /// <summary>
        /// Sent to the message center as a blacklist in Awake and cleared again in OnDestroy.
        /// </summary>
        List<int> blackListMessageIDs = new List<int>
        {
            50364823,
            50364824,
        };//消息中心黑名单

        /// <summary>
        /// Setting the step also refreshes the side images and the two step highlights. step1 stays
        /// lit. step2 lights once the value is above 5, so five finished sides give 6 and light
        /// both.
        /// </summary>
        private int CalibrateStepNum
        {
            get => mCalibrateStepNum;
            set
            {
                // Device callbacks can reach this setter after the view is destroyed. Unity's
                // overloaded == reports a destroyed object as null, so the setter returns before
                // touching the transform.
                if (this == null || this.gameObject == null) return;
                this.mCalibrateStepNum = value;
                ShowCarSideStatus();
                Transform step1 = this.transform.Find("step/step1");
                Transform step2 = this.transform.Find("step/step2");
                if (mCalibrateStepNum <= 5)
                {

                    step1.Find("HighLightImage").SetActive(true);
                    step2.Find("HighLightImage").SetActive(false);

                }
                else
                {
                    step1.Find("HighLightImage").SetActive(true);
                    step2.Find("HighLightImage").SetActive(true);
                }
            }
        }
        /// <summary>
        /// Written only by OnRobotIsConnect from the event argument.
        /// </summary>
        private bool IsConnect;
        IMUCalibrationStatus mIMUCalibrationStatus;//底盘校准状态
        /// <summary>
        /// Starts as HORIZONTAL, so before the first side callback the chassis counts as lying
        /// flat. This matters because gimbal calibration starts only on the horizontal side.
        /// </summary>
        IMUCalibrationCurrSide mIMUCalibrateCurrSide = IMUCalibrationCurrSide.HORIZONTAL;//底盘校准面

        /// <summary>
        /// Bitmask of finished sides. A nonzero value while the step is still 1 makes
        /// ChangeCalibrateStep end in failure.
        /// </summary>
        long mChassisCalibrateFinishCode;
        /// <summary>
        /// Seconds, compared against Time.realtimeSinceStartup, which ignores Time.timeScale.
        /// </summary>
        int mGimbalTimeOut = 100; //云台校准超时时间
        float mGimbalStartTime;
        /// <summary>
        /// Kept so that CalibrateEndStatus can stop the timeout check before it shows a result.
        /// </summary>
        Coroutine mCheckTimeOutIEnumerator;
        /// <summary>
        /// The looping blink on one side image. It is killed before a new one starts, so at most
        /// one side blinks at a time.
        /// </summary>
        Sequence mSideSequence;

        private void Awake()
        {
            //消息中心黑名单机制：屏蔽部分无效消息，进入相关模块后生效
            for (int i = 50364673; i <= 50364772; i++) { blackListMessageIDs.Add(i); }
            // The two loops add 100 and then 50 consecutive IDs, which with the two initial
            // entries gives 152 blacklisted IDs.
            for (int i = 50364773; i <= 50364822; i++) { blackListMessageIDs.Add(i); }
            // Every step type is given a false entry so that direct dictionary indexing elsewhere
            // never throws before the first finish flag arrives.
            foreach (ECalibrateStepType enums in global::System.Enum.GetValues(typeof(ECalibrateStepType)))
            {
                mCalibrateStateDic[enums] = false;
            }
            //屏蔽消息中心
            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_MessageCenterBlackList, blackListMessageIDs);
            #region 注册事件
            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_RobotIsConnect, OnRobotIsConnect);
            #endregion 注册事件
            // The simulator flag chooses the UnReal connection mode and otherwise the Real one.
            mControl = ControllerFactory.GetControl(COMMON.GlobeValue.IsSimulator ? ConnectMode.UnReal : ConnectMode.Real);
            // The side listener is registered here, ahead of the others. The remaining listeners
            // are added only after the initial status pull succeeds in
            // OnGetBRIRERELCalibrateStatus.
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationCurrSide, OnChassisCalibrateCurrSideCallBack, this);
            //停止底盘校准，防止再进入模块时校准中
            mControl.StopMainControllerIMUCalibrate((b) => { });
        }


        /// <summary>
        /// All seven device listeners are removed here, whether or not the status pull ever added
        /// them, and sending null clears the message-center blacklist set in Awake.
        /// </summary>
        private void OnDestroy()
        {
            #region 删除事件
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_RobotIsConnect, OnRobotIsConnect);
            #endregion 删除事件
            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_MessageCenterBlackList, null);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationState, OnChassisCalibrateStatusCallback, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationCurrSide, OnChassisCalibrateCurrSideCallBack, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationProgress, OnChassisCalibrateProgressCallBack, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFailCode, OnChassisCalibrateFaidCodeCallBack, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFinishFlag, OnChassisCalibrateFinishFlagCallBack, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELGimbalCalibrationStatus, OnGimbalCalibrateStatusCallBack, this);
            mControl.RemoveListener(BRIRERELKeys.BRIRERELGimbalCalibrationProgress, OnGimbalCalibrateProgressCallBack, this);
        }

        /// <summary>
        /// Asks for confirmation. On confirm it stops chassis calibration and closes the module,
        /// and the null argument gives no cancel action.
        /// </summary>
        public void OnCloseButtonClick()
        {
            InfoShow.ShowSelectPrompt(Languages.GetTextByKey("calibrate_popup_back_desc"), () =>
            {
                mControl.StopMainControllerIMUCalibrate((b) => { });
                COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_UIView_Close, COMMON.ModuleType.MT_GimbalChassisCalibrate);
            }, null, Languages.GetTextByKey("common_popup_normal"), "", "");
        }

        /// <summary>
        /// Both statuses return to EInit before the request, and the device's answer arrives in
        /// OnChassisStartStateCallback.
        /// </summary>
        public void StartGimbalChassisCalibrate()
        {
            if (mStartingCalibrate) return;
            mStartingCalibrate = true;
            mChassisCalibrateStatus = ECalibrateStatus.EInit;
            mGimbalCalibrateStatus = ECalibrateStatus.EInit;
            mControl.StartMainControllerIMUCalibrate(OnChassisStartStateCallback);
        }

        /// <summary>
        /// Closes the module. The result prompts in CalibrateEndStatus use it as their button
        /// action.
        /// </summary>
        public void OnOkClick()
        {
            COMMON.EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_GimbalChassisCalibrate);
        }

        /// <summary>
        /// args[0] must be a bool. A disconnect shows a prompt whose button closes the module, and
        /// a reconnect only updates IsConnect.
        /// </summary>
        private void OnRobotIsConnect(params object[] args)
        {
            IsConnect = (bool)args[0];
            if (!IsConnect)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("calibrate_popup_disconnect_desc"), () =>
                {
                    COMMON.EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_GimbalChassisCalibrate);

                }, Languages.GetTextByKey("common_popup_disconect"), "");
            }
        }

        /// <summary>
        /// Handles the device's answer to the chassis start request, which may arrive after the
        /// view has been destroyed.
        /// </summary>
        private void OnChassisStartStateCallback(bool status)
        {
            if (this == null || this.gameObject == null) return;
            Debuger.Log("log_ver1.0", "开始底盘校准返回:" + status.ToString());
            // On refusal the start guard is cleared so the user can press start again.
            if (!status)
            {
                mStartingCalibrate = false;
                Toast.MakeMessage(Languages.GetTextByKey("calibrate_start_faild_desc"), ToastSheme.Error);//开始底盘校准失败
                return;
            }
            //清离当前校准状态
            mControl.PullValue(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationState, OnGetBRIRERELCalibrateStatus);
            //校准等待界面
            CalibrateStepNum = 1;;
            transform.Find("Start/StartButton").SetActive(false);
            transform.Find("Start/InfoTexts").GetComponent<RectTransform>().anchoredPosition = new Vector2(960, -550);
            transform.Find("Start/InfoTexts/TitleText").GetComponent<Text>().text = Languages.GetTextByKey("calibrate_start_wait_title");//开始底盘校准-标题
            transform.Find("Start/InfoTexts/Text2").SetActive(false);
            transform.Find("Start/InfoTexts/Text3").SetActive(false);
            transform.Find("Start/InfoTexts/Text1").GetComponent<Text>().text = Languages.GetTextByKey("calibrate_start_wait_desc");//开始底盘校准-描述
            transform.Find("Start/WaitProgress").SetActive(true);
            // The waiting bar restarts from 0, and OnChassisCalibrateProgressCallBack drives it
            // from here.
            transform.Find("Start/WaitProgress").GetComponent<Slider>().value = 0;
            // EWait lets the side, progress and finish-flag callbacks begin acting on the UI.
            mChassisCalibrateStatus = ECalibrateStatus.EWait;
            transform.Find("step").SetActive(true);
        }

        //获取底盘状态
        private void OnGetBRIRERELCalibrateStatus(params object[] args)
        {
            // Result of the state pull made in OnChassisStartStateCallback; its Value is cast to
            // the status type.
            BRIRERELResult result = (BRIRERELResult)args[0];
            DJIIMUCalibrateStatusParamValue status = (DJIIMUCalibrateStatusParamValue)(result.Value);
            // A status value of 255 ends the run as failed and adds no listeners, so none of the
            // progress or finish events are handled.
            if ((int)status.status == 255)
            {
                CalibrateEndStatus(ECalibrateEndStatus.eFaild);
                return;
            }
            // Six listeners are added here. The side listener is not among them because Awake
            // already registered it.
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationState, OnChassisCalibrateStatusCallback, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationProgress, OnChassisCalibrateProgressCallBack, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFailCode, OnChassisCalibrateFaidCodeCallBack, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELRobomasterMainControllerIMUCalibrationFinishFlag, OnChassisCalibrateFinishFlagCallBack, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELGimbalCalibrationStatus, OnGimbalCalibrateStatusCallBack, this);
            mControl.AddListener(BRIRERELKeys.BRIRERELGimbalCalibrationProgress, OnGimbalCalibrateProgressCallBack, this);
        }

        //底盘校准状态回调
        private void OnChassisCalibrateStatusCallback(params object[] args)
        {
            // Ignores status events unless a start request was accepted or is pending.
            if (!mStartingCalibrate) return;
            mIMUCalibrationStatus = (IMUCalibrationStatus)args[0];
            Debuger.Log("log_ver1.0", "底盘校准状态返回:" + mIMUCalibrationStatus);
            if (mIMUCalibrationStatus == IMUCalibrationStatus.FINISH_SUCCESS)
            {
                // On success the finish code is set to 31 and decoded the same way as a
                // device-reported flag. The decode also updates CalibrateStepNum while chassis
                // status is still EWait or EProgress.
                mChassisCalibrateFinishCode = 31;
                CaculateCalibrateSideStatus((int)mChassisCalibrateFinishCode);
                //底盘校准成功，等待云台校准
                mChassisCalibrateStatus = ECalibrateStatus.EFinish;
                // Without a working gimbal device the whole run ends in success at once.
                if (!mControl.GetWorkingDeviceIDList().Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL))
                {
                    mGimbalCalibrateStatus = ECalibrateStatus.EFinish;
                    CalibrateEndStatus(ECalibrateEndStatus.eSuccess);
                }
                else
                {
                    // Gimbal calibration starts only when the chassis reports HORIZONTAL and the
                    // gimbal has not started. Otherwise the waiting panel is shown, and the side
                    // callback starts the gimbal once HORIZONTAL is reported.
                    if (mIMUCalibrateCurrSide == IMUCalibrationCurrSide.HORIZONTAL && mGimbalCalibrateStatus == ECalibrateStatus.EInit)
                    {
                        mGimbalCalibrateStatus = ECalibrateStatus.EProgress;
                        StartCoroutine(startCalibrateGimbal());
                    }
                    else
                    {
                        WaitingCalibrate(CorverIMUSideToCalibrateStep(mIMUCalibrateCurrSide));
                    }
                }
            }
            else if (mIMUCalibrationStatus == IMUCalibrationStatus.FINISH_FAILD)
            {
                // A chassis failure status ends the run at once, whatever step the UI is on.
                CalibrateEndStatus(ECalibrateEndStatus.eFaild);
            }
        }

        //底盘校准面回调 在keys回调中的第一次调用了底盘校准面，当前方需要启动云台校准会调用到，为了不让它改变界面，判断是否是5个面校准完成
        private void OnChassisCalibrateCurrSideCallBack(params object[] args)
        {
            // This listener is registered from Awake, so the side is recorded even before a start.
            // The UI changes only in the two branches below.
            mIMUCalibrateCurrSide = (IMUCalibrationCurrSide)args[0];
            Debuger.Log("log_ver1.0", "OnChassisCalibrateCurrSideCallBack:" + mIMUCalibrateCurrSide + "  " + mChassisCalibrateStatus);
            //当底盘校准完成，把角度翻回为0度时底盘校准面就变成了1
            if (mChassisCalibrateStatus == ECalibrateStatus.EFinish)
            {
                // The EInit check means the gimbal is started once: the status becomes EWait here,
                // then EProgress after the gimbal start succeeds.
                if (mIMUCalibrateCurrSide == IMUCalibrationCurrSide.HORIZONTAL && mGimbalCalibrateStatus == ECalibrateStatus.EInit)
                {
                    mGimbalCalibrateStatus = ECalibrateStatus.EWait;
                    StartCoroutine(startCalibrateGimbal());
                }
            }
            else if (mChassisCalibrateStatus == ECalibrateStatus.EWait || mChassisCalibrateStatus == ECalibrateStatus.EProgress)
            {
                // While the chassis is waiting or in progress, each side change re-evaluates which
                // panel to show.
                ChangeCalibrateStep();
            }
        }

        /// <summary>
        /// Checks again for a working gimbal device, waits two seconds, then sends the gimbal start
        /// request, whose answer arrives in OnGimbalStartStateCallback. Without a gimbal device the
        /// run ends in success.
        /// </summary>
        private IEnumerator startCalibrateGimbal()
        {
            if (mControl.GetWorkingDeviceIDList().Contains(BRIRERELRobotDeviceType.BRIREREL_ROBOT_DEVICE_TYPE_GIMBAL))
            {
                yield return new WaitForSeconds(2);
                mControl.StartGimbalAutoCalibrate(OnGimbalStartStateCallback);
            }
            else
            {
                mGimbalCalibrateStatus = ECalibrateStatus.EFinish;
                CalibrateEndStatus(ECalibrateEndStatus.eSuccess);
            }

        }

        //底盘校准进度
        private void OnChassisCalibrateProgressCallBack(params object[] args)
        {
            if (!mStartingCalibrate) return;
            // The argument arrives boxed as a long. The slider shows it plus 6, so a report of 94
            // shows 100.
            long progress = (long)args[0];
            transform.Find("Start/WaitProgress").GetComponent<Slider>().value = progress + 6;
            // Only the EWait phase switches from the waiting bar to the per-side screen. The state
            // then moves to EProgress, so later reports of 94 or more do not redraw that screen.
            if (progress >= 94 && mChassisCalibrateStatus == ECalibrateStatus.EWait)
            {
                mChassisCalibrateStatus = ECalibrateStatus.EProgress;
                // Called after the status change to EProgress, so CarSideStatus now becomes
                // visible.
                ShowCarSideStatus();
                Calibratting(CorverIMUSideToCalibrateStep(mIMUCalibrateCurrSide));
            }
        }
        //底盘校准错误码
        private void OnChassisCalibrateFaidCodeCallBack(params object[] args)
        {
            if (!mStartingCalibrate) return;
        }

        //底盘校准完成
        private void OnChassisCalibrateFinishFlagCallBack(params object[] args)
        {
            Debuger.Log("log_ver1.0", "OnChassisCalibrateFinishFlagCallBack:" + mStartingCalibrate);
            // The boxed long is cast to int before decoding. The decode updates per-side flags and
            // CalibrateStepNum.
            mChassisCalibrateFinishCode = (long)args[0];
            CaculateCalibrateSideStatus((int)mChassisCalibrateFinishCode);
            ShowCarSideStatus();
            // The calibrate step UI is refreshed only while chassis calibration is waiting or in
            // progress, not before a start or after success.
            if (mChassisCalibrateStatus != ECalibrateStatus.EInit && mChassisCalibrateStatus != ECalibrateStatus.EFinish)
            {
                ChangeCalibrateStep();
            }
        }

        /// <summary>
        /// Polls once per second, so failure can be reported up to about a second after
        /// mGimbalTimeOut. It fails the run only if the gimbal is still EProgress.
        /// OnGimbalStartStateCallback starts it, and CalibrateEndStatus stops it.
        /// </summary>
        IEnumerator CheckGimbalTimeOut()
        {
            while (Time.realtimeSinceStartup - mGimbalStartTime < mGimbalTimeOut)
            {
                yield return new WaitForSeconds(1);
            }
            if (Time.realtimeSinceStartup - mGimbalStartTime >= mGimbalTimeOut && mGimbalCalibrateStatus == ECalibrateStatus.EProgress)
            {
                mGimbalCalibrateStatus = ECalibrateStatus.EFinish;
                CalibrateEndStatus(ECalibrateEndStatus.eFaild);
            }
        }

        /// <summary>
        /// Handles the gimbal start answer, which may arrive after the view has been destroyed.
        /// </summary>
        private void OnGimbalStartStateCallback(bool status)
        {
            if (this == null || this.gameObject == null) return;
            if (status)
            {
                // Resetting progress first means the gimbal slider shown by Calibratting starts at
                // 0. Step 6 lights the second step highlight.
                mGimbalCalibrateProgress = 0;
                CalibrateStepNum = 6;
                mGimbalCalibrateStatus = ECalibrateStatus.EProgress;
                Calibratting(ECalibrateStepType.EStepGimbal);
                // The start time is recorded before the coroutine starts, because the timeout loop
                // measures from it.
                mGimbalStartTime = Time.realtimeSinceStartup;
                mCheckTimeOutIEnumerator = StartCoroutine(CheckGimbalTimeOut());
            }
            else
            {
                // A refused gimbal start clears the guard and ends the run as failed.
                mStartingCalibrate = false;
                CalibrateEndStatus(ECalibrateEndStatus.eFaild);
            }
        }

        private void OnGimbalCalibrateStatusCallBack(params object[] args)
        {
            // Only the first final status seen during progress is handled. A REQUESTING status
            // keeps the state at EProgress, so later statuses and the timeout check still apply.
            if (mGimbalCalibrateStatus != ECalibrateStatus.EProgress) return;
            // Status is set to EFinish before the value is read, so REQUESTING is the only status
            // that puts it back to EProgress.
            mGimbalCalibrateStatus = ECalibrateStatus.EFinish;
            GimbalCalibrationStatus status = (GimbalCalibrationStatus)args[0];
            if (status == GimbalCalibrationStatus.REQUESTING)
            {
                mGimbalCalibrateStatus = ECalibrateStatus.EProgress;
            }
            else if (status == GimbalCalibrationStatus.FINISH_FAILD)
            {
                CalibrateEndStatus(ECalibrateEndStatus.eFaild);
            }
            else if (status == GimbalCalibrationStatus.FINISH_SUCCESS)
            {
                CalibrateEndStatus(ECalibrateEndStatus.eSuccess);
            }
        }

        private void OnGimbalCalibrateProgressCallBack(params object[] args)
        {
            // The value is unboxed as long, then narrowed to int. It is written to the slider
            // whatever the state, and kept for Calibratting.
            mGimbalCalibrateProgress = (int)(long)args[0];
            this.transform.Find("Calibratting").Find("Gimbal").GetComponent<Slider>().value = mGimbalCalibrateProgress;
        }

        //校准步骤界面刷新
        private void ChangeCalibrateStep()
        {
            //当前换面
            ECalibrateStepType currentCalibrateSide = CorverIMUSideToCalibrateStep(mIMUCalibrateCurrSide);
            //校准开始如果进度<6
            if (mCalibrateStepNum == 1 && mChassisCalibrateFinishCode != 0)
            {
                CalibrateEndStatus(ECalibrateEndStatus.eFaild);
                return;
            }
            Debuger.Log("log_ver1.0", "ChangeCalibrateStep:" + mCalibrateStepNum + " " + currentCalibrateSide);
            // Step 1 means no side has finished, so the current side is always shown as being
            // calibrated.
            if (mCalibrateStepNum == 1)//总进度1,首先是进入第一步水平方向校准
            {
                Calibratting(currentCalibrateSide);
                return;
            }
            bool currentSideStatus = false;
            if (mCalibrateStateDic.ContainsKey(currentCalibrateSide))
            {
                currentSideStatus = mCalibrateStateDic[currentCalibrateSide];
            }
            Debuger.Log("log_ver1.0", "ChangeCalibrateStep:------------------>currentsidestatus " + currentSideStatus);
            // A side that has already finished means the user must turn the chassis, so the
            // waiting panel points to the next unfinished side. An unfinished side is shown as
            // calibrating.
            if (currentSideStatus)
            {
                WaitingCalibrate(currentCalibrateSide);
            }
            else
            {
                Calibratting(currentCalibrateSide);
            }
        }

        //等待换面
        private void WaitingCalibrate(ECalibrateStepType stepType)
        {
            Debuger.Log("log_ver1.0", "WaitingCalibrate:" + stepType);
            this.transform.Find("Start").SetActive(false);
            this.transform.Find("Calibratting").SetActive(false);
            Transform waitting = this.transform.Find("Waitting");
            waitting.SetActive(true);
            //通过当前的校准面找到下一个没校准面
            ECalibrateStepType nextStep = stepType;
            // Walks GetNextCalibrateSide while the side is finished, and breaks at the seventh
            // check. For example, if Front is finished and Left is not, nextStep ends as Left.
            for (int i = 0; mCalibrateStateDic[nextStep]; i++, nextStep = GetNextCalibrateSide(nextStep))
            {
                if (i > 5) break;
            }
            // The walk cycles Front, Left, Back and Right and never reaches Horizontal. If every
            // side it visits is finished, an unfinished Horizontal is chosen, and otherwise the
            // gimbal.
            if (mCalibrateStateDic[nextStep])
            {
                if (!mCalibrateStateDic[ECalibrateStepType.EStepChassisHorizontal])
                {
                    nextStep = ECalibrateStepType.EStepChassisHorizontal;
                }
                else
                {
                    nextStep = ECalibrateStepType.EStepGimbal;
                }
            }
            Debuger.Log("log_ver1.0", "WaitingCalibrate: neststep:" + nextStep);
            switch (nextStep)
            {
                case ECalibrateStepType.EStepChassisHorizontal:
                    waitting.Find("InfoTexts/TitleText").GetComponent<Text>().text = Languages.GetTextByKey("calibrate_waitting_horizongtal_title");//等待水平方向校准-标题
                    break;
                case ECalibrateStepType.EStepChassisFront:
                    waitting.Find("InfoTexts/TitleText").GetComponent<Text>().text = Languages.GetTextByKey("calibrate_waitting_front_title");//等待前面方向方向校准-标题
                    break;
                case ECalibrateStepType.EStepChassisLeft:
                    waitting.Find("InfoTexts/TitleText").GetComponent<Text>().text = Languages.GetTextByKey("calibrate_waitting_left_title");//等待左侧方向方向校准-标题
                    break;
                case ECalibrateStepType.EStepChassisBack:
                    waitting.Find("InfoTexts/TitleText").GetComponent<Text>().text = Languages.GetTextByKey("calibrate_waitting_back_title");//等待后面方向方向校准-标题
                    break;
                case ECalibrateStepType.EStepChassisRight:
                    waitting.Find("InfoTexts/TitleText").GetComponent<Text>().text = Languages.GetTextByKey("calibrate_waitting_right_title");//等待右侧方向方向校准-标题
                    break;
                case ECalibrateStepType.EStepGimbal:
                    waitting.Find("InfoTexts/TitleText").GetComponent<Text>().text = Languages.GetTextByKey("calibrate_waitting_gimbal_title");//等待校准方向方向校准-标题
                    break;
            }
            // The image and blink follow nextStep, not the side the chassis is on.
            waitting.Find("RobotImage").GetComponent<Image>().sprite = GetCalibrateImageByCalibrateSide(nextStep);

            SideFade(nextStep);
        }

        /// <summary>
        /// Maps a step to a Resources path. Horizontal, gimbal and any other value share the
        /// default image, and one product type adds an "-ep" suffix. Resources.Load returns null if
        /// the path has no sprite.
        /// </summary>
        private Sprite GetCalibrateImageByCalibrateSide(ECalibrateStepType stepType)
        {
            string path = "UIs/img-setting-calibration-nor";
            switch (stepType)
            {
                case ECalibrateStepType.EStepChassisHorizontal:
                    path = "UIs/img-setting-calibration-nor";
                    break;
                case ECalibrateStepType.EStepChassisFront:
                    path = "UIs/img-setting-calibration-front";
                    break;
                case ECalibrateStepType.EStepChassisLeft:
                    path = "UIs/img-setting-calibration-left";
                    break;
                case ECalibrateStepType.EStepChassisBack:
                    path = "UIs/img-setting-calibration-back";
                    break;
                case ECalibrateStepType.EStepChassisRight:
                    path = "UIs/img-setting-calibration-right";
                    break;
                case ECalibrateStepType.EStepGimbal:
                    path = "UIs/img-setting-calibration-nor";
                    break;
            }
            if (ProductIdentifyManager.defaultManager().ProductType == BRIRERELProductType.kBRIRERELInspire1EP)
            {
                path += "-ep";
            }
            return Resources.Load<Sprite>(path);
        }
        /// <summary>
        /// Order Horizontal, Front, Left, Back, Right, then back to Front. Any other value,
        /// including EStepGimbal, returns itself.
        /// </summary>
        private ECalibrateStepType GetNextCalibrateSide(ECalibrateStepType stepType)
        {

            ECalibrateStepType nextStep = stepType;
            switch (stepType)
            {
                case ECalibrateStepType.EStepChassisHorizontal:
                    nextStep = ECalibrateStepType.EStepChassisFront;
                    break;
                case ECalibrateStepType.EStepChassisFront:
                    nextStep = ECalibrateStepType.EStepChassisLeft;
                    break;
                case ECalibrateStepType.EStepChassisLeft:
                    nextStep = ECalibrateStepType.EStepChassisBack;
                    break;
                case ECalibrateStepType.EStepChassisBack:
                    nextStep = ECalibrateStepType.EStepChassisRight;
                    break;
                case ECalibrateStepType.EStepChassisRight:
                    nextStep = ECalibrateStepType.EStepChassisFront;
                    break;
            }
            return nextStep;
        }
        //校准中
        private void Calibratting(ECalibrateStepType stepType)
        {
            Debuger.Log("log_ver1.0", "Calibratting:" + stepType);
            this.transform.Find("Start").SetActive(false);
            Transform calibratting = this.transform.Find("Calibratting");
            this.transform.Find("Waitting").SetActive(false);
            calibratting.SetActive(true);
            calibratting.Find("Gimbal").SetActive(false);
            if (stepType == ECalibrateStepType.EStepGimbal)//云台校准中
            {
                calibratting.Find("Gimbal").SetActive(true);
                calibratting.Find("InfoTexts/TitleText").GetComponent<Text>().text = Languages.GetTextByKey("calibrate_calibratting_common_title") + Languages.GetTextByKey("calibrate_calibratting_gimbal_title");
                // Restores the last stored gimbal progress, so redrawing the panel does not reset
                // the bar.
                calibratting.Find("Gimbal").GetComponent<Slider>().value = mGimbalCalibrateProgress;
            }
            else
            {
                string title = Languages.GetTextByKey("calibrate_calibratting_horizontal_title");;
                switch (stepType)
                {
                    case ECalibrateStepType.EStepChassisFront:
                        title = Languages.GetTextByKey("calibrate_calibratting_front_title");
                        break;
                    case ECalibrateStepType.EStepChassisLeft:
                        title = Languages.GetTextByKey("calibrate_calibratting_left_title");
                        break;
                    case ECalibrateStepType.EStepChassisBack:
                        title = Languages.GetTextByKey("calibrate_calibratting_back_title");
                        break;
                    case ECalibrateStepType.EStepChassisRight:
                        title = Languages.GetTextByKey("calibrate_calibratting_right_title");
                        break;
                    case ECalibrateStepType.EStepChassisHorizontal:
                        title = Languages.GetTextByKey("calibrate_calibratting_horizontal_title");
                        break;
                }
                calibratting.Find("InfoTexts/TitleText").GetComponent<Text>().text = Languages.GetTextByKey("calibrate_calibratting_common_title") + title;
            }
            calibratting.Find("RobotImage").GetComponent<Image>().sprite = GetCalibrateImageByCalibrateSide(stepType);
            // Only the four vertical sides blink. Horizontal and gimbal still kill any earlier
            // blink.
            SideFade(stepType);
        }


        //校准最终状态
        private void CalibrateEndStatus(ECalibrateEndStatus status)
        {
            if (mCheckTimeOutIEnumerator != null)
            {
                StopCoroutine(mCheckTimeOutIEnumerator);
            }
            Debuger.Log("log_ver1.0", "CalibrateEndStatus:" + status);
            if (status == ECalibrateEndStatus.eFaild)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("calibrate_popup_result_faild_desc"), () =>
                {
                    OnOkClick();
                }, Languages.GetTextByKey("calibrate_popup_result_faild_title"), Languages.GetTextByKey("calibrate_popup_result_faild_btn"));
            }
            else if (status == ECalibrateEndStatus.eSuccess)
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("calibrate_popup_result_suc_desc"), () =>
                {
                    OnOkClick();
                }, Languages.GetTextByKey("calibrate_popup_result_suc_title"), Languages.GetTextByKey("calibrate_popup_result_suc_btn"));
            }
        }

        //校准6个面完成情况
        private void CaculateCalibrateSideStatus(int finishFlag)
        {
            int hadCalibrateSideNum = 0;
            foreach (ECalibrateStepType stepstyle in global::System.Enum.GetValues(typeof(ECalibrateStepType)))
            {
                bool currentSideStatus = ((int)stepstyle & finishFlag) != 0;
                Debuger.Log("log_ver1.0", "CaculateCalibrateSideStatus: side:" + stepstyle + " status:" + currentSideStatus);
                mCalibrateStateDic[stepstyle] = currentSideStatus;
                if (currentSideStatus) hadCalibrateSideNum++;
            }
            // The property setter also refreshes the side images and the step highlights.
            CalibrateStepNum = hadCalibrateSideNum + 1;
        }

        //底盘校准面转换到当前校准面
        private ECalibrateStepType CorverIMUSideToCalibrateStep(IMUCalibrationCurrSide imuCalibrationCurrSide)
        {
            ECalibrateStepType step = ECalibrateStepType.EStepChassisHorizontal;
            switch (imuCalibrationCurrSide)
            {
                case IMUCalibrationCurrSide.HORIZONTAL:
                    step = ECalibrateStepType.EStepChassisHorizontal;
                    break;
                case IMUCalibrationCurrSide.FRONT_UP:
                    step = ECalibrateStepType.EStepChassisFront;
                    break;
                case IMUCalibrationCurrSide.LEFT_UP:
                    step = ECalibrateStepType.EStepChassisLeft;
                    break;
                case IMUCalibrationCurrSide.BACK_UP:
                    step = ECalibrateStepType.EStepChassisBack;
                    break;
                case IMUCalibrationCurrSide.RIGHT_UP:
                    step = ECalibrateStepType.EStepChassisRight;
                    break;
            }
            return step;
        }

        /// <summary>
        /// CarSideStatus is hidden before the start and after chassis success. In between, each of
        /// the four side images is active only if its side has finished.
        /// </summary>
        private void ShowCarSideStatus()
        {
            Debuger.Log("log_ver1.0", "ShowCarSideStatus:" + mChassisCalibrateStatus);

            if (mChassisCalibrateStatus == ECalibrateStatus.EInit || mChassisCalibrateStatus == ECalibrateStatus.EFinish)
            {
                this.transform.Find("CarSideStatus").SetActive(false);
            }
            else
            {
                this.transform.Find("CarSideStatus").SetActive(true);
                foreach (ECalibrateStepType stepstyle in global::System.Enum.GetValues(typeof(ECalibrateStepType)))
                {
                    if (stepstyle == ECalibrateStepType.EStepChassisFront)
                    {
                        if (mCalibrateStateDic[stepstyle])
                        {
                            this.transform.Find("CarSideStatus/front").SetActive(true);
                        }
                        else
                        {
                            this.transform.Find("CarSideStatus/front").SetActive(false);
                        }
                        // Resetting to opaque white undoes any alpha left partway through a killed
                        // blink sequence.
                        this.transform.Find("CarSideStatus/front").GetComponent<Image>().color = Color.white;
                    }
                    else if (stepstyle == ECalibrateStepType.EStepChassisBack)
                    {
                        if (mCalibrateStateDic[stepstyle])
                        {
                            this.transform.Find("CarSideStatus/back").SetActive(true);
                        }
                        else
                        {
                            this.transform.Find("CarSideStatus/back").SetActive(false);
                        }
                        this.transform.Find("CarSideStatus/back").GetComponent<Image>().color = Color.white;
                    }
                    else if (stepstyle == ECalibrateStepType.EStepChassisLeft)
                    {
                        if (mCalibrateStateDic[stepstyle])
                        {
                            this.transform.Find("CarSideStatus/left").SetActive(true);
                        }
                        else
                        {
                            this.transform.Find("CarSideStatus/left").SetActive(false);
                        }
                        this.transform.Find("CarSideStatus/left").GetComponent<Image>().color = Color.white;
                    }
                    else if (stepstyle == ECalibrateStepType.EStepChassisRight)
                    {
                        if (mCalibrateStateDic[stepstyle])
                        {
                            this.transform.Find("CarSideStatus/right").SetActive(true);
                        }
                        else
                        {
                            this.transform.Find("CarSideStatus/right").SetActive(false);
                        }
                        this.transform.Find("CarSideStatus/right").GetComponent<Image>().color = Color.white;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the side images first, which restores their alpha, then kills the old blink.
        /// It activates the chosen side even if that side is unfinished.
        /// </summary>
        private void SideFade(ECalibrateStepType stepType)
        {
            ShowCarSideStatus();
            if (mSideSequence != null)
            {
                mSideSequence.Kill();
            }
            Debuger.Log("log_ver1.0", "SideFade: " + stepType);
            Image tmpImg = null;
            if (stepType == ECalibrateStepType.EStepChassisFront)
            {
                this.transform.Find("CarSideStatus/front").SetActive(true);
                tmpImg = this.transform.Find("CarSideStatus/front").GetComponent<Image>();
            }
            else if (stepType == ECalibrateStepType.EStepChassisBack)
            {
                this.transform.Find("CarSideStatus/back").SetActive(true);
                tmpImg = this.transform.Find("CarSideStatus/back").GetComponent<Image>();
            }
            else if (stepType == ECalibrateStepType.EStepChassisLeft)
            {
                this.transform.Find("CarSideStatus/left").SetActive(true);
                tmpImg = this.transform.Find("CarSideStatus/left").GetComponent<Image>();
            }
            else if (stepType == ECalibrateStepType.EStepChassisRight)
            {
                this.transform.Find("CarSideStatus/right").SetActive(true);
                tmpImg = this.transform.Find("CarSideStatus/right").GetComponent<Image>();
            }
            if (tmpImg != null)
            {
                // Fades to full over 0.2 seconds, then to clear over 0.3 seconds. SetLoops(-1)
                // repeats this until the next SideFade kills it.
                mSideSequence = DOTween.Sequence();
                Tweener faceIn = tmpImg.DOFade(1, 0.2f);
                mSideSequence.Append(faceIn);
                Tweener faceOut = tmpImg.DOFade(0, 0.3f);
                mSideSequence.Append(faceOut);
                mSideSequence.SetLoops(-1);
            }
        }
    }
}

/*
 * Runs device activation as an event-driven system. start subscribes to the robot's
 * activate-request callback and to UI and guidance events; stop removes them and destroys the
 * coroutine host. A robot request sets a flag and reports guidance step 1. When the
 * "DeviceActivation" guidance event then finds activation needed, the speaker language is sent and
 * coroutines open the view and watch for a robot change. A UI request runs
 * RequestDeviceActivation, which chains an internet check, server validation and robot activation,
 * each looping on retry prompts. All coroutines share one CoroutineTool, so StopAllCoroutines from
 * any cancel callback ends the whole flow.
 */
using COMMON;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BRIREREL;
using LOGIC;
using UnityEngine;
using Base.CONTROL;
using Base.TOOL;
using BRIREREL.Foundations;
using BRIREREL.Base.Service;
using Base.AppService;
using UnityEngine.Networking;
namespace Module.DeviceActivation.System
{
    public class SystemDeviceActivation : ISystem
    {
        /// <summary>
        /// 控制器
        /// </summary>
        protected IControl mController;

        /// <summary>
        /// 激活控制器
        /// </summary>
        BRIRERELActivationController mActivationController;
        
        /// <summary>
        /// 协程辅助工具
        /// </summary>
        protected CoroutineTool mCoroutineTool;

        /// <summary>
        /// Set by OnRecVRobotActivateCallback and polled by CreateDeviceActivationView to decide
        /// whether the activation view opens.
        /// </summary>
        private bool mIsRecVRobotActivate;

        /// <summary>
        /// Gate for OnStartDeviceActivation; set by a robot activate request or by
        /// Event_NeedDeviceAction.
        /// </summary>
        private bool mIsNeedDeviceActivation;


        public void start()
        {
            // Always the Real controller, whatever the simulator setting.
            mController = ControllerFactory.GetControl(ConnectMode.Real);
            mActivationController = BRIRERELControllerManager.Instance().GetActivationController();
            mActivationController.GetRobotActivation().OnRecvRobotActivateRequest += OnRecVRobotActivateCallback;
            EventMachine.Register(DeviceActivationEventID.Event_UI2DeviceActivation, OnRequestDeviceActivation);
            EventMachine.Register(DeviceActivationEventID.Event_UI2Exit, OnCloseDeviceActivation);
            EventMachine.Register(CommonEventID.Event_Guidance, OnStartDeviceActivation);
            EventMachine.Register(CommonEventID.Event_NeedDeviceAction, OnNeedDeviceAction);
        }

        public void stop()
        {
            // start must have run first, since mActivationController is assigned there; otherwise
            // this line throws NullReferenceException.
            mActivationController.GetRobotActivation().OnRecvRobotActivateRequest -= OnRecVRobotActivateCallback;
            EventMachine.Unregister(DeviceActivationEventID.Event_UI2DeviceActivation, OnRequestDeviceActivation);
            EventMachine.Unregister(DeviceActivationEventID.Event_UI2Exit, OnCloseDeviceActivation);
            EventMachine.Unregister(CommonEventID.Event_Guidance, OnStartDeviceActivation);
            EventMachine.Unregister(CommonEventID.Event_NeedDeviceAction, OnNeedDeviceAction);

            // The host is created lazily in OnStartDeviceActivation, so it may not exist yet.
            if (mCoroutineTool != null)
            {
                GameObject.Destroy(mCoroutineTool.gameObject);
            }
        }

        public void update()
        {

        }

        /// <summary>
        /// 设备激活请求
        /// </summary>
        void OnRecVRobotActivateCallback(string str)
        {
            GlobeValue.IsInGuidanceState = true;
            mIsNeedDeviceActivation = true;
            // The guidance step statistic is reset to 0 and step 1 is reported before the received
            // flag is set; the waiting coroutine sees the flag at its next one-second check.
            StatisticManager.Set(StatisticType.GuidanceStep, 0);
            EventMachine.SendEvent(CommonEventID.Event_GuidanceStep, "DeviceActivation", 1);
            mIsRecVRobotActivate = true;
        }

        void OnNeedDeviceAction(params object[] args) 
        {
            mIsNeedDeviceActivation = true;
        } 

        /// <summary>
        /// 开始设备激活流程
        /// </summary>
        void OnStartDeviceActivation(params object[] args)
        {
            // args[0] must be a string; any other guidance name is ignored, and an empty argument
            // list throws IndexOutOfRangeException.
            if( ((string)args[0]) != "DeviceActivation")
            {
                return;
            }

            if (mIsNeedDeviceActivation)
            {
                BRIRERELLanguageType curLangType = Languages.CurrentLanguageType;
                // Traditional Chinese is sent to the device speaker as zh.
                if (curLangType == BRIRERELLanguageType.zhHant)
                {
                    curLangType = BRIRERELLanguageType.zh;
                }
                mController.SendDeviceSpeakerLanguage(curLangType);
                // An existing host is reused; a new one is parented under the LogicRoot singleton.
                if (mCoroutineTool == null)
                {
                    mCoroutineTool = new GameObject("DeviceActivationObj").AddComponent<CoroutineTool>();
                    mCoroutineTool.transform.parent = U3DSingleton<LogicRoot>.Instance.transform;
                }
                // Both coroutines run side by side on the same host; RobotChange keeps polling
                // through the whole flow until the host's coroutines are stopped.
                mCoroutineTool.StartCoroutine(RobotChange());
                mCoroutineTool.StartCoroutine(CreateDeviceActivationView());
            }
        }

        /// <summary>
        /// 创建设备激活界面
        /// </summary>
        IEnumerator CreateDeviceActivationView()
        {
            COMMON.Waitting.ShowWaitting(Languages.GetTextByKey("deviceActivation_waiting_info1"));
            // Waits up to ten one-second ticks, about 10 seconds. If the request arrives after 3.5
            // seconds, the loop exits at the fourth check.
            int clock = 10;
            while (!mIsRecVRobotActivate && clock > 0)
            {
                yield return new WaitForSeconds(1f);
                clock--;
            }
            COMMON.Waitting.CloseWitting();
            // Without a robot request the view is not opened; only a prompt is shown.
            if (mIsRecVRobotActivate)
            {
                EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_DeviceActivation);
                string username = AccountManager.Instance.GetCurrentUserName();
                string sn = mActivationController.GetRobotActivation().SerialNumber;
                // Sends 0, the current user name and the robot's serial number as event arguments.
                EventMachine.SendEvent(DeviceActivationEventID.Event_DeviceActivationInfo, 0, username, sn);
            }
            else
            {
                InfoShow.ShowPrompt(Languages.GetTextByKey("deviceActivation_infoshow11_info"));            
            }
        }

        /// <summary>
        /// 删除设备激活界面
        /// </summary>
        void OnCloseDeviceActivation(params object[] args)
        {
            // The host must exist, as it does once OnStartDeviceActivation has run. Destroying its
            // GameObject ends every coroutine on it, and clearing the field makes the next start
            // create a new host.
            GameObject.Destroy(mCoroutineTool.gameObject);
            mCoroutineTool = null;
            mActivationController.GetRobotActivation().CancelRobotActivate();
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_DeviceActivation);
            // Guidance step 3 marks an exit, against step 2 for success.
            EventMachine.SendEvent(CommonEventID.Event_GuidanceStep, "DeviceActivation", 3);
        }

        #region 激活相关
        /// <summary>
        /// 请求设备激活
        /// </summary>
        void OnRequestDeviceActivation(params object[] args)
        {
            // Uses the same host, so it needs OnStartDeviceActivation to have created it.
            mCoroutineTool.StartCoroutine(RequestDeviceActivation());
        }

        /// <summary>
        /// 激活超时
        /// </summary>
        IEnumerator IsActivateTimeOut()
        {
            // Polls every 0.25 s until the error code becomes RobotActivateTimeout.
            while (mActivationController.GetRobotActivation().errorCode != RMActivationErrorCode.RobotActivateTimeout)
            {
                yield return new WaitForSeconds(0.25f);
            }
            // StopAllCoroutines also stops this coroutine, but the lines after it still run
            // because no further yield follows, so the prompt is shown.
            mCoroutineTool.StopAllCoroutines();
            InfoShow.ShowPrompt(GetMessageText(mActivationController.GetRobotActivation().errorCode), ()=> {
                OnCloseDeviceActivation();
            }, Languages.GetTextByKey("deviceActivation_infoshow10_title"), Languages.GetTextByKey("deviceActivation_infoshow10_button_action"));
        }

        /// <summary>
        /// 机器人改变
        /// </summary>
        private IEnumerator RobotChange()
        {
            // Polls every 0.25 s for RobotChanged for as long as the host lives.
            while (mActivationController.GetRobotActivation().errorCode != RMActivationErrorCode.RobotChanged)
            {
                yield return new WaitForSeconds(0.25f);
            }
            // Stops the view and activation coroutines; the prompt's confirm then closes
            // everything through OnCloseDeviceActivation.
            mCoroutineTool.StopAllCoroutines();
            InfoShow.ShowPrompt(GetMessageText(mActivationController.GetRobotActivation().errorCode), () => {
                OnCloseDeviceActivation();
            }, Languages.GetTextByKey("common_popup_title_tip"), Languages.GetTextByKey("common_confirm"));
        }

        #region 请求激活

        /// <summary>
        /// 请求激活和执行激活
        /// </summary>
        /// <returns>The device activation.</returns>
        IEnumerator RequestDeviceActivation()
        {
            //网络连接
            InfoShowConnect.Instance.ShowPrompt(InfoShowConnect.STATE_ConnectInternet);
            
            // Waits one frame after showing the connect prompt before the first step.
            yield return null;
            // Each step is yielded as a nested coroutine, so the next starts only after the
            // previous one ends. A cancel in any step stops this parent too, so the close event
            // below is not sent.
            yield return mCoroutineTool.StartCoroutine(ConnectToInternet());
            yield return new WaitForSeconds(0.1f);
            yield return mCoroutineTool.StartCoroutine(ServerValidation());
            yield return new WaitForSeconds(0.1f);
            #region 激活
            yield return mCoroutineTool.StartCoroutine(Activation());
            yield return new WaitForSeconds(0.1f);
           
            #endregion
            // Reached only after all three steps have finished.
            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_DeviceActivation);
           
        }
        #endregion

        #region 校验网络

        /// <summary>
        /// 校验网络，UnityWebRequest 方式
        /// </summary>
        /// <returns>The to internet.</returns>
        IEnumerator ConnectToInternet()
        {
            // Retry pattern: the flag is cleared at the top and set back to true only by the
            // confirm callback, which reruns the step.
            bool isReTest = true;
            while (isReTest)
            {
                isReTest = false;
                //网络连接
                InfoShowConnect.Instance.ShowPrompt(InfoShowConnect.STATE_WaitServerReminds);
                yield return new WaitForSeconds(1f);
                // Form fields are time, os and version. The signature is the MD5 of their values
                // joined in the dictionary's enumeration order plus a fixed suffix, lowercased.
                // For example, time "123" and version "1.0" hash "123android1.0" followed by the
                // suffix.
                Dictionary<string, string> formdic = new Dictionary<string, string>();
                formdic.Add("time", UserCenterManager.GetTimeStamp());
                formdic.Add("os", "android");
                formdic.Add("version", Application.version);
                StringBuilder sb = new StringBuilder();
                foreach (var kvp in formdic)
                {
                    sb.Append(kvp.Value);
                }
                sb.Append("FIRMWARE_SECRET_PLACEHOLDER");
                // The signature field is added after hashing, so it is not part of its own input.
                formdic.Add("signature", FilesHelper.md5(sb.ToString()).ToLower());

                // NetworkConst.isDebug selects which firmware address is used.
                string url = BRIRERELServerURLManager.defaultManager().GetURLString(BRIRERELServerURL.FirmwareAddress, NetworkConst.isDebug);

                UnityWebRequest request = UnityWebRequest.Post(url, formdic);
                // The request times out after 5 seconds.
                request.timeout = 5;

                request.certificateHandler = new BRIRERELWebRequestCertHandler();

                yield return request.SendWebRequest();
                // Only a network-level failure raises the retry prompt; once any response arrives,
                // the loop ends.
                if (request.isNetworkError)
                {
                    //网络连接
                    InfoShowConnect.Instance.ShowPrompt(InfoShowConnect.STATE_ErrorRecoveryConnectInternetr, () =>
                     { //确定
                         //打开系统设置界面
                         BRIRERELControllerManager.Instance().GetNativeController().OpenSettingsView(BRIRERELOpenAppSettingPage.Wifi);
                         // Confirm opens the Wi-Fi settings page and requests another attempt;
                         // cancel stops every coroutine on the host, ending the flow.
                         isReTest = true;
                     }, () =>
                     {
                         mCoroutineTool.StopAllCoroutines();
                     });//取消
                    // yield 0 waits one frame, like yield null, until the user picks an option.
                    while (!isReTest)
                    {
                        yield return 0;
                    }
                }
            }
        }

        #endregion


        #region 服务器验证激活信息
        /// <summary>
        /// 服务器验证激活信息
        /// </summary>
        /// <returns>The validation.</returns>
        IEnumerator ServerValidation()
        {
            bool isReTest = true;
            while (isReTest)
            {
                isReTest = false;
                // Each attempt restarts the server activation and polls every 0.1 s until it
                // reports completion.
                mActivationController.GetRobotActivation().StartServerActivate();
                //网络连接
                InfoShowConnect.Instance.ShowPrompt(InfoShowConnect.STATE_WaitServerReminds);
                while (!mActivationController.GetRobotActivation().isServerActivateCompleted)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                //服务器错误处理
                #region ServerNotReachable
                if (mActivationController.GetRobotActivation().errorCode == RMActivationErrorCode.ServerNotReachable)
                {
                    //网络连接
                    InfoShowConnect.Instance.ShowPrompt(InfoShowConnect.STATE_ErrorServerReminds, () =>
                    { //确定
                        isReTest = true;
                    }, () =>
                    {
                        mCoroutineTool.StopAllCoroutines();

                    });
                    while (!isReTest)
                    {
                        yield return 0;
                    }
                }
                #endregion

                #region ServerActivateFailed
                if (mActivationController.GetRobotActivation().errorCode == RMActivationErrorCode.ServerActivateFailed)
                {

                    // The failure checks run in order on the same error code, so at most one
                    // matches. This one and the three after it show a message and then a retry
                    // prompt; ServerNotReachable shows only the retry prompt.
                    InfoShow.ShowPrompt(GetMessageText(mActivationController.GetRobotActivation().errorCode));
                    //网络连接
                    InfoShowConnect.Instance.ShowPrompt(InfoShowConnect.STATE_ErrorServerReminds, () =>
                    { //确定
                        isReTest = true;
                    }, () =>
                    {
                        mCoroutineTool.StopAllCoroutines();

                    });
                    while (!isReTest)
                    {
                        yield return 0;
                    }
                }
                #endregion

                #region ServerResponseDataError
                if (mActivationController.GetRobotActivation().errorCode == RMActivationErrorCode.ServerResponseDataError)
                {
                    InfoShow.ShowPrompt(GetMessageText(mActivationController.GetRobotActivation().errorCode));
                    //网络连接
                    InfoShowConnect.Instance.ShowPrompt(InfoShowConnect.STATE_ErrorServerReminds, () =>
                    { //确定
                        isReTest = true;

                    }, () =>
                    {
                        mCoroutineTool.StopAllCoroutines();

                    });
                    while (!isReTest)
                    {
                        yield return 0;
                    }
                }
                #endregion

                #region ServerRequestParamError
                if (mActivationController.GetRobotActivation().errorCode == RMActivationErrorCode.ServerRequestParamError)
                {

                    InfoShow.ShowPrompt(GetMessageText(mActivationController.GetRobotActivation().errorCode));
                    //网络连接
                    InfoShowConnect.Instance.ShowPrompt(InfoShowConnect.STATE_ErrorServerReminds, () =>
                    { //确定
                        isReTest = true;
                    }, () =>
                    {
                        mCoroutineTool.StopAllCoroutines();

                    });
                    while (!isReTest)
                    {
                        yield return 0;
                    }
                }
                #endregion

                #region ServerUnknownError
                if (mActivationController.GetRobotActivation().errorCode == RMActivationErrorCode.ServerUnknownError)
                {
                    InfoShow.ShowPrompt(GetMessageText(mActivationController.GetRobotActivation().errorCode));
                    //网络连接
                    InfoShowConnect.Instance.ShowPrompt(InfoShowConnect.STATE_ErrorServerReminds, () =>
                    { //确定
                        isReTest = true;
                    }, () =>
                    {
                        mCoroutineTool.StopAllCoroutines();

                    });
                    while (!isReTest)
                    {
                        yield return 0;
                    }
                }
                #endregion

                // Any other non-None code, such as ServerActivating, is only logged; the loop then
                // ends and the flow goes on to Activation.
                if (mActivationController.GetRobotActivation().errorCode != RMActivationErrorCode.None)
                {
                    Debuger.Error("log_ver1.0", "Server Activation Info : " + mActivationController.GetRobotActivation().errorCode);
                }

            }

        }
        #endregion


        #region 激活操作

        /// <summary>
        /// 激活操作
        /// </summary>
        IEnumerator Activation()
        {
            #region 检查激活连接状态
            bool isReTest = true;
            while (isReTest)
            {
                isReTest = false;
                //机器人激活中
                InfoShowConnect.Instance.ShowPrompt(InfoShowConnect.STATE_ActivatingRobot);
                // Waits 4 seconds before checking the link. This prompt has only a confirm, so the
                // loop repeats until the controller reports a connection.
                yield return new WaitForSeconds(4);
                if (!mController.IsConnect())
                {
                    InfoShowConnect.Instance.ShowPrompt(InfoShowConnect.STATE_ErrorActivateFailedNoWIFI, () =>
                    {//确定
                        BRIRERELControllerManager.Instance().GetNativeController().OpenSettingsView(BRIRERELOpenAppSettingPage.Wifi);
                        isReTest = true;
                    });
                    while (!isReTest)
                    {
                        yield return 0;
                    }
                }
            }
            #endregion

            #region 执行激活
            isReTest = true;
            while (isReTest)
            {
                isReTest = false;
                
                // Each attempt restarts robot activation and polls every 0.1 s until it completes.
                mActivationController.GetRobotActivation().StartRobotActivate();
                //机器人激活中
                InfoShowConnect.Instance.ShowPrompt(InfoShowConnect.STATE_ActivatingRobot);
                while (!mActivationController.GetRobotActivation().isRobotActivateCompleted)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                #region RobotActivateTimeout
                // A timeout gets its own confirm-only prompt; confirming sets isReTest, so the
                // generic check below is skipped and the loop retries.
                if (mActivationController.GetRobotActivation().errorCode == RMActivationErrorCode.RobotActivateTimeout)
                {
                    Debuger.Log("log_ver1.0", "激活失败：" + GetMessageText(RMActivationErrorCode.RobotActivateTimeout));
                    InfoShowConnect.Instance.ShowPrompt(InfoShowConnect.STATE_FailActivationReminds, () =>
                     {//确定
                         isReTest = true;
                     });
                    while (!isReTest)
                    {
                        yield return null;
                    }
                }
                #endregion

                #region 重试
                // The !isReTest test keeps a handled timeout from showing a second prompt; any
                // other non-None code gets a retry-or-cancel choice.
                if (!isReTest && mActivationController.GetRobotActivation().errorCode != RMActivationErrorCode.None)
                {
                    Debuger.Log("log_ver1.0", "激活失败：" + GetMessageText(RMActivationErrorCode.RobotActivateTimeout));
                    InfoShowConnect.Instance.ShowPrompt(InfoShowConnect.STATE_ErrorActivateAndRetryByNet, () =>
                     {//确定
                         isReTest = true;
                     }, () =>
                     {
                         mCoroutineTool.StopAllCoroutines();
                     });
                    while (!isReTest)
                    {
                        yield return null;
                    }
                }
                #endregion
            }
            #endregion
            // The success prompt must be confirmed before step 2 and the analytics event are sent.
            bool isFinish = false;
            //激活成功
            InfoShowConnect.Instance.ShowPrompt(InfoShowConnect.STATE_ActivationSuccessful, () =>
            {
                isFinish = true;
            });

            while (!isFinish)
            {
                yield return 0;
            }

            Debuger.Log("log_ver1.0", "激活成功！");

            EventMachine.SendEvent(CommonEventID.Event_GuidanceStep, "DeviceActivation", 2);

            Dictionary<string, string> activationDict = new Dictionary<string, string>();
            string sn = mActivationController.GetRobotActivation().SerialNumber;
            activationDict.Add("sn", sn);
            // Reports the activation with the robot's serial number under the "sn" key.
            EventMachine.SendEvent(CommonEventID.Event_AnalyticEventWithDict, "rm_app_robot_activate", activationDict);

        }

        /// <summary>
        /// 获取消息文本
        /// </summary>
        /// <returns>The message text.</returns>
        /// <param name="errorCode">Error code.</param>
        string GetMessageText(RMActivationErrorCode errorCode)
        {
            // Maps each error code to a localized message key; Unknown and any unlisted code, None
            // included, share message14.
            switch (errorCode)
            {
                case RMActivationErrorCode.ServerActivateFailed:
                    return Languages.GetTextByKey("deviceActivation_message1");
                case RMActivationErrorCode.ServerNotReachable:
                    return Languages.GetTextByKey("deviceActivation_message2");
                case RMActivationErrorCode.ServerRequestParamError:
                    return Languages.GetTextByKey("deviceActivation_message3");
                case RMActivationErrorCode.ServerResponseDataError:
                    return Languages.GetTextByKey("deviceActivation_message4");
                case RMActivationErrorCode.ServerUnknownError:
                    return Languages.GetTextByKey("deviceActivation_message5");
                case RMActivationErrorCode.ServerActivating:
                    return Languages.GetTextByKey("deviceActivation_message6");

                case RMActivationErrorCode.RobotActivateFailed:
                    return Languages.GetTextByKey("deviceActivation_message7");
                case RMActivationErrorCode.RobotActivateDataError:
                    return Languages.GetTextByKey("deviceActivation_message8");
                case RMActivationErrorCode.RobotChanged:
                    return Languages.GetTextByKey("deviceActivation_message9");
                case RMActivationErrorCode.RobotActivating:
                    return Languages.GetTextByKey("deviceActivation_message10");
                case RMActivationErrorCode.RobotActivateTimeout:
                    return Languages.GetTextByKey("deviceActivation_message11");

                case RMActivationErrorCode.ActivationResultNotExist:
                    return Languages.GetTextByKey("deviceActivation_message12");

                case RMActivationErrorCode.ActivationRequestNotExist:
                    return Languages.GetTextByKey("deviceActivation_message13");

                case RMActivationErrorCode.Unknown:
                    return Languages.GetTextByKey("deviceActivation_message14");

                default:
                    return Languages.GetTextByKey("deviceActivation_message14");

            }
        }


        #endregion

        #endregion

    }
}

/*
 * Bridges the robot control layer and the LAB webview pages. On Awake the singleton gets the Real
 * control, unlocks it, and subscribes to robot state keys, EventMachine events and the native
 * file-open callback. Each handler repackages its data as a WebViewSubscribeEventType update,
 * which goes only to the code and course page controllers that are visible at that moment. Page
 * controllers are created lazily by LoadWebPageWithType and cached, with currentWebController
 * pointing at the last page loaded. Update drives its margin animation each frame. OnDestroy
 * removes every subscription before locking the control and uninitializing the controllers. Small
 * JSON parameter classes for token, toast and output payloads follow.
 */
using System;
using System.Collections.Generic;
using Base.TOOL;
using COMMON;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using BRIREREL;
using Base.CONTROL;
using BRIREREL.WebViewJsonData;
namespace Module.LAB.Virtual
{
    /// <summary>
    /// Unity singleton that owns the robot control handle and one controller per webview page type
    /// for as long as it lives.
    /// </summary>
    public class VirtualControlManager : U3DSingleton<VirtualControlManager>
    {
        /// <summary>
        /// Set by Connect, which Awake calls before StartListener, so it is non-null by the time
        /// any listener is added or removed.
        /// </summary>
        private Base.CONTROL.IControl realControl;
        /// <summary>
        /// Each page controller stays null until LoadWebPageWithType first asks for its page, then
        /// is reused until OnDestroy uninitializes it.
        /// </summary>
        private CodeModuleWebViewController codeModuleController;
        private CourseModuleWebViewController courseModuleController;
        private FeedbackModuleWebViewController feedbackModuleController;
        /// <summary>
        /// Null until the first LoadWebPageWithType call; SetMargins, SetWebviewAnimating and
        /// UpdateWebviewAnimatingMargins dereference it without a check.
        /// </summary>
        private BaseWebViewController currentWebController;
        //当前界面的类型
        private BRIREREL.DspCodeType m_currentCodePageType;

        #region lifecycle
        /// <summary>
        /// Listeners are removed first so that no robot or EventMachine callback can forward into a
        /// controller that is being uninitialized below.
        /// </summary>
        private void OnDestroy()
        {
            StopListener();
            this.realControl.ControlLock = true;
            if (this.codeModuleController != null)
            {
                this.codeModuleController.Uninitialize();
            }
            if (this.courseModuleController != null)
            {
                this.courseModuleController.Uninitialize();
            }

            if(this.feedbackModuleController != null)
            {
                this.feedbackModuleController.Uninitialize();
            }
        }
        /// <summary>
        /// Connect must come first: StartListener calls AddListener on realControl, which is only
        /// assigned inside Connect.
        /// </summary>
        private void Awake()
        {
            Connect(ConnectMode.Real, "LAB Unreal");
            StartListener();
        }

        private void OnApplicationFocus(bool focus)
        {
            //检测失去焦点和获取焦点，让Webview失去和获取焦点
            EventMachine.SendEvent(LABEventID.Event_InBackground, focus);


        }

        /// <summary>
        /// Runs every frame, but only touches the webview while the current page is flagged as
        /// animating by SetWebviewAnimating.
        /// </summary>
        private void Update()
        {
            if (this.currentWebController != null && this.currentWebController.IsWebviewAnimating)
            {
                this.currentWebController.updateAnimatingMargins();
            }
        }

        /// <summary>
        /// Connect机器人
        /// </summary>
        /// <param name="type"></param>
        public void Connect(ConnectMode type, string scene = "LAB Unreal")
        {
            // Whatever arguments are passed, this always requests the Real control and connects it
            // with fixed names; ControlLock false lets it act, and OnDestroy sets it back to true.
            this.realControl = ControllerFactory.GetControl(Base.CONTROL.ConnectMode.Real);
            this.realControl.CreateConnect("VirtualRobot", "Unreal Tournament");
            this.realControl.ControlLock = false;
        }
        public DspCodeType CurrentCodePageType
        {
            get
            {
                return m_currentCodePageType;
            }
            set
            {
                // The setter broadcasts on every assignment, even when the new value equals the
                // old one.
                m_currentCodePageType = value;
                UpdateEventToExistingController(WebViewSubscribeEventType.CodePageTypeDidChanged, value);
            }
        }

        //从unity toast 
        public void WebToast(string content, ToastSheme sheme)
        {
            // The enum cast maps by underlying integer value, so ToastSheme and WebToastType
            // members with the same number correspond.
            WebToastType type = (WebToastType)sheme;
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "WebToast----->:" + content);
            UpdateEventToExistingController(WebViewSubscribeEventType.ToastInfo, type, content);
        }

        //更新Webview的数据
        private void UpdateEventToExistingController(WebViewSubscribeEventType eventType, params object[] args)
        {
            // Only visible code and course controllers receive updates; a hidden page misses them,
            // and the feedback controller never receives them. When a handler passes its own
            // object[] here, C# hands that array through as args unchanged, whereas a single
            // non-array value such as a List is wrapped in a new one-element array.
            if (this.codeModuleController != null && this.codeModuleController.GetVisibility())
            {
                this.codeModuleController.UpdateSubscribedEvent(eventType, args);
            }

            if (this.courseModuleController != null && this.courseModuleController.GetVisibility())
            {
                this.courseModuleController.UpdateSubscribedEvent(eventType, args);
            }
        }

        #endregion
        #region webview-controller event handle
        /// <summary>
        /// Each registration here has a matching removal in StopListener using the same key and
        /// delegate; a new subscription needs both, or the handler would outlive this object.
        /// </summary>
        private void StartListener()
        {
            //监听gimbal状态
            realControl.AddListener(BRIRERELKeys.BRIRERELGimbalAttitude, OnUpdateGimbalAttitude, this);
            realControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, OnUpdateScratchState, this);
            realControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchExecuteState, onGetScratchExecuteLog, this);
            realControl.AddListener(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, onGetBatteryPercent, this);
            realControl.AddListener(BRIRERELKeys.BRIRERELAirLinkSignalQuality, onGetSignalQuality, this);


            EventMachine.Register(CommonEventID.Event_RobotIsConnect, onGetSystemConnection);

            EventMachine.Register(LABEventID.Event_DidUploadedScratch, OnDidUploadedScratch);
            realControl.AddListener(BRIRERELKeys.BRIRERELWiFiLinkMode, OnDidUploadWifiMode, this);

            realControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchErrorInfo, OnUpdateScratchErrorInfo, this);
            realControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchOutputInfo, OnUpdateScratchOutputInfo, this);
            // Also fires for projects imported through OnOpenFiles, which raises this same event,
            // so imported files reach the webviews by way of OnReceiveDsp.
            EventMachine.Register(DspReceiverEvent.GetDspPath, OnReceiveDsp);

            EventMachine.Register(LABEventID.EnterProgramList, OnEnterProgramList);


            realControl.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryPercent, onGetGamepadBatteryPercent, this);
            realControl.AddListener(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, onGetGamepadConnection, this);

            // Native file-open notifications arrive as a C# event rather than through
            // EventMachine, so they are removed with -= in StopListener.
            BRIRERELControllerManager.Instance().GetNativeController().OnOpenFiles += OnOpenFiles;

            realControl.AddListener(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, this.onGetOnlineModules, this);

        }

    /// <summary>
    /// Mirror of StartListener, called only from OnDestroy.
    /// </summary>
    private void StopListener(){
            realControl.RemoveListener(BRIRERELKeys.BRIRERELGimbalAttitude, OnUpdateGimbalAttitude, this);
            realControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchState, OnUpdateScratchState, this);
            realControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchExecuteState, onGetScratchExecuteLog, this);
            realControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterBatteryPowerPercent, onGetBatteryPercent, this);
            realControl.RemoveListener(BRIRERELKeys.BRIRERELAirLinkSignalQuality, onGetSignalQuality, this);


            EventMachine.Unregister(CommonEventID.Event_RobotIsConnect, onGetSystemConnection);

            EventMachine.Unregister(LABEventID.Event_DidUploadedScratch, OnDidUploadedScratch);
            realControl.RemoveListener(BRIRERELKeys.BRIRERELWiFiLinkMode, OnDidUploadWifiMode, this);

            realControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchErrorInfo, OnUpdateScratchErrorInfo, this);
            realControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemScratchOutputInfo, OnUpdateScratchOutputInfo, this);
            EventMachine.Unregister(DspReceiverEvent.GetDspPath, OnReceiveDsp);
            EventMachine.Unregister(LABEventID.EnterProgramList, OnEnterProgramList);

            realControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadBatteryPercent, onGetGamepadBatteryPercent, this);
            realControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterGamePadConnection, onGetGamepadConnection, this);

            BRIRERELControllerManager.Instance().GetNativeController().OnOpenFiles -= OnOpenFiles;

            realControl.RemoveListener(BRIRERELKeys.BRIRERELRobomasterSystemWorkingDevices, this.onGetOnlineModules, this);


        }

        /// <summary>
        /// The first argument must be a List of BRIRERELRobotDeviceType, or the cast throws.
        /// </summary>
        private void onGetOnlineModules(params object[] args)
        {
            // The cast throws InvalidCastException for any other type and IndexOutOfRangeException
            // for an empty array.
            List<BRIRERELRobotDeviceType> modules = (List<BRIRERELRobotDeviceType>)args[0];
            UpdateEventToExistingController(WebViewSubscribeEventType.OnlineModules, modules);
        }


        private void OnUpdateGimbalAttitude(params object[] args)
        {
            UpdateEventToExistingController(WebViewSubscribeEventType.RobotGimbalAttitude, args);
        }

        private void OnUpdateScratchState(params object[] args)
        {
            UpdateEventToExistingController(WebViewSubscribeEventType.ScratchBlockState, args);
        }

        private void onGetScratchExecuteLog(params object[] args)
        {
        }

        private void onGetCommonPushInfo(params object[] args)
        {
        }

        private void onGetBatteryPercent(params object[] args)
        {
            UpdateEventToExistingController(WebViewSubscribeEventType.RobotBatteryPercent, args);
        }
        private void onGetGamepadBatteryPercent(params object[] args)
        {
            // Unboxing requires the boxed value to be exactly a long; a boxed int would throw
            // here. Zero or negative readings become -1, so 0 becomes -1 while 55 stays 55.
            long power = (long)args[0];
            if(power<=0){
                 power=-1L;
            }
            UpdateEventToExistingController(WebViewSubscribeEventType.GamePadBatteryPercent,power);
        }
         
        /// <summary>
        /// 遥控器信号动态收到关，就告知游戏端灰电
        /// </summary>
        /// <param name="args"></param>
        private void onGetGamepadConnection(params object[] args)
        {
           
            // A lost connection sends the same -1 battery value used for zero power, so the page
            // shows the gamepad as unpowered; a true value sends nothing, and the next battery
            // update comes from the battery key.
            bool connection= (bool) args[0];
            if(!connection){
                 UpdateEventToExistingController(WebViewSubscribeEventType.GamePadBatteryPercent,-1L);
            }
          
           
        }

        private void onGetSignalQuality(params object[] args)
        {
            UpdateEventToExistingController(WebViewSubscribeEventType.RobotSignalQuality, args);
        }

        private void onGetSystemConnection(params object[] args)
        {
            // The log line reads args[0], so this event is expected to carry at least one non-null
            // value.
            UpdateEventToExistingController(WebViewSubscribeEventType.RobotConnection, args);
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "lab : update system connection status : " + args[0].ToString());
        }

        private void OnDidUploadedScratch(params object[] args)
        {
            UpdateEventToExistingController(WebViewSubscribeEventType.ScratchDidUpload, args);
        }

        private void OnDidUploadWifiMode(params object[] args)
        {
            UpdateEventToExistingController(WebViewSubscribeEventType.RobotConnectionType, args);
        }

        private void OnUpdateScratchErrorInfo(params object[] args)
        {
            UpdateEventToExistingController(WebViewSubscribeEventType.ScratchErrorInfo, args);
        }

        private void OnUpdateScratchOutputInfo(params object[] args)
        {
            UpdateEventToExistingController(WebViewSubscribeEventType.OuputInfo, args);
        }

        private void OnReceiveDsp(params object[] args)
        {
            UpdateEventToExistingController(WebViewSubscribeEventType.OnReceiveDsp, args);
        }

        private void OnEnterProgramList(params object[] args)
        {
            UpdateEventToExistingController(WebViewSubscribeEventType.OnEnterProgramList, args);
        }

        /// <summary>
        /// Counts files that yield a project and files that do not, then shows one summary toast.
        /// For example, three paths where one lacks ".dsp" give fail 1 and success 2, so the
        /// partial-failure toast is shown.
        /// </summary>
        private void OnOpenFiles(List<string> files)
        {
            int success = 0;
            int fail = 0;
            for (var i = 0; i < files.Count; i++)
            {
                string path = files[i];
                BRIREREL.Foundations.Debuger.Log("log_ver1.0", "dsp:did receive dsp " + i + ", path" + path);
                // The check only looks for ".dsp" anywhere in the path, so a path like "x.dsp.bak"
                // still goes to the lab manager, whose null result then counts it as a failure.
                if (string.IsNullOrEmpty(path) || path.Contains(".dsp") == false)
                {
                    fail += 1;
                }
                else
                {
                    // A non-null project is broadcast through EventMachine, which reaches
                    // OnReceiveDsp and from there the visible webviews.
                    BRIRERELScratchProject proj = BRIRERELLabManager.Instance.OnReceivedDspFile(path);
                    if (proj != null)
                    {
                        EventMachine.SendEvent(DspReceiverEvent.GetDspPath, proj);
                        success += 1;
                    }
                    else
                    {
                        fail += 1;
                    }
                }
            }

            // All files failed gives the first failure message, a mix gives the second, and every
            // other case, including an empty list where both counts stay 0, gives the success
            // toast.
            if (fail > 0 && success == 0) // 只要有一个文件打开失败，就弹提示
            {
                Toast.MakeDirectMessage(Languages.GetTextByKey("lab_import_dsp_fail1 _toast"),ToastSheme.Error);
            }else if (fail > 0 && success > 0) // 只要有一个文件打开失败，就弹提示
            {
                Toast.MakeDirectMessage(Languages.GetTextByKey("lab_import_dsp_fail2 _toast"),ToastSheme.Error);
            }else{
                Toast.MakeDirectMessage(Languages.GetTextByKey("lab_import_dsp_sucess_toast"),ToastSheme.Sucess);
            }
        }
        #endregion
        #region outter method
        /// <summary>
        /// Does nothing while no page has been loaded.
        /// </summary>
        public void SetVisibility(bool visibility)
        {
            if (this.currentWebController != null)
            {
                this.currentWebController.SetVisibility(visibility);
            }
        }

        /// <summary>
        /// Returns false instead of throwing when no page has been loaded.
        /// </summary>
        public bool GetVisbility()
        {
            return this.currentWebController != null && this.currentWebController.GetVisibility();
        }

        public void SetMargins(int left, int top, int right, int bottom)
        {
            this.currentWebController.SetMargins(left, top, right, bottom);
        }

        /// <summary>
        /// Update reads IsWebviewAnimating each frame to decide whether to call
        /// updateAnimatingMargins.
        /// </summary>
        public void SetWebviewAnimating(bool isAnimating, int AnimID)
        {
            this.currentWebController.IsWebviewAnimating = isAnimating;
            this.currentWebController.AnimID = AnimID;
        }

        public void UpdateWebviewAnimatingMargins()
        {
            this.currentWebController.updateAnimatingMargins();
        }

        /// <summary>
        /// The parent is used for Initialize only when a controller is first created; later calls
        /// reuse the cached controller and only move it with SetWebviewParent.
        /// </summary>
        public void LoadWebPageWithType(COMMON.WebPageType type, int left, int top, int right, int bottom, RectTransform webviewParent)
        {
            switch (type)
            {
                case WebPageType.CoursePage:
                    {
                        if (this.courseModuleController == null)
                        {
                            this.courseModuleController = new CourseModuleWebViewController();
                            this.courseModuleController.Initialize(webviewParent);
                        }
                        this.currentWebController = this.courseModuleController;
                    }
                    break;
                case WebPageType.CodePage:
                    {
                        if (this.codeModuleController == null)
                        {
                            this.codeModuleController = new CodeModuleWebViewController();
                            this.codeModuleController.Initialize(webviewParent);
                        }
                        this.currentWebController = this.codeModuleController;
                    }
                    break;
                case WebPageType.FeedbackPage:
                    {
                        if(this.feedbackModuleController == null)
                        {
                            this.feedbackModuleController = new FeedbackModuleWebViewController();
                            this.feedbackModuleController.Initialize(webviewParent);
                        }
                        this.currentWebController = this.feedbackModuleController;
                    }
                    break;
                default:
                    // An unlisted type leaves currentWebController as it was, so the lines below
                    // act on the previous page, or throw if none was ever loaded.
                    break;
            }
            // Loading a page always makes it visible and applies the given margins, even when it
            // was hidden before.
            this.currentWebController.SetVisibility(true);
            this.currentWebController.SetMargins(left, top, right, bottom);
            this.currentWebController.SetWebviewParent(webviewParent);
        }
        

        /// <summary>
        /// 开始运行程序
        /// </summary>
        public bool RunCodeWithControlType(string key, string sign, Action<bool> callback)
        {
            // The true flag requests a run, and StopCode sends the same call with false. The bool
            // return is always true; the actual outcome arrives through callback.
            realControl.SendRunScript(key, sign, true, callback);
            return true;
        }

        /// <summary>
        /// 暂停运行程序
        /// </summary>
        /// <param name="key"></param>
        /// <param name="sign"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public bool StopCode(string key, string sign, Action<bool> callback)
        {
            realControl.SendRunScript(key, sign, false, callback);            
            return true;
        }

        /// <summary>
        /// Requires an active object named "ViewLAB" with a RectTransform. Both controllers are
        /// created up front and hidden, and afterwards currentWebController is the course page
        /// controller because it was loaded last.
        /// </summary>
        public void Init()
        {
            BRIRERELLabManager.Instance.CurrentEditingProject = null;
            LoadWebPageWithType(WebPageType.CodePage, 0, 0,0,0,GameObject.Find("ViewLAB").GetComponent<RectTransform>());
            this.SetVisibility(false);
            LoadWebPageWithType(WebPageType.CoursePage, 0, 0,0,0,GameObject.Find("ViewLAB").GetComponent<RectTransform>());
            this.SetVisibility(false);
        }
        #endregion

    }

    //打开网页找客户端获取Token时，客户端返回给我们的token格式
    internal class TokenParam
    {
        /// <summary>
        /// JsonProperty makes Json.NET serialize the field under its own name, pz.
        /// </summary>
        [JsonProperty]
        public string pz;

        public TokenParam(string token)
        {
            this.pz = token;
        }
    }

    //绘本在wifi下，通过打开web打开网页后返回的参数
    internal class ToastInfoParam
    {
        /*
        0=info
        1=success
        2=alert
        3=error
        */
        [JsonProperty]
        public int type;
        [JsonProperty]
        public string content;


        /// <summary>
        /// An empty ToastInfoParam reads as type 0 with empty content, the same as an info-type
        /// toast.
        /// </summary>
        public ToastInfoParam()
        {
            type = 0;// 未收到通知时的初始值设为 0
            content = "";
        }
    }

    /// <summary>
    /// JSON payload for script output with type, level and content fields; each field is marked
    /// JsonProperty so Json.NET maps it by field name.
    /// </summary>
    internal class ScratchOuputInfoParam
    {
        [JsonProperty]
        public int type;
        [JsonProperty]
        public int level;
        [JsonProperty]
        public string content;

        /// <summary>
        /// Starts with zero type and level and empty content, so fields absent from incoming JSON
        /// keep these values.
        /// </summary>
        public ScratchOuputInfoParam()
        {
            type = 0;// 未收到通知时的初始值设为 0
            level = 0;
            content = "";
        }
    }
}

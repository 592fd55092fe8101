/*
 * Drives the course guide page: it builds a hidden web view, picks a bundled or remote page to
 * load, and answers the page's bridge requests to run, stop, save and load guide scripts. A run
 * starts in OnRunBlock, which stores the code in the current editing project and asks for an
 * upload. OnScratchDidUpload then starts the script only when the uploaded GUID matches the one
 * awaited. OnUpdateScratchBlockState follows the robot's run states, glows the active block and
 * acknowledges the run request once execution ends. Every state change passes through UpdateState,
 * and m_didEnterExecute with m_manualStopExecute decides whether a finished run gets its
 * acknowledgement.
 */
using System;
using System.Collections;
using System.IO;
using BRIREREL;
using BRIREREL.Foundations;
using COMMON;
using Module.LAB;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Virtual;
using Base.TOOL;
using LABScriptState = Module.LAB.View.CodePage.LABScriptState;

namespace Module.LAB.Virtual
{
    public class CourseModuleWebViewController : BaseWebViewController
    {
        /// <summary>
        /// Last state accepted by UpdateState. It starts at Complete, so a StopCode before any run
        /// only re-pushes Complete and returns false.
        /// </summary>
        private LABScriptState m_currentScriptState = LABScriptState.Complete;

        private string m_UploadingStateTimerKey = "uploadingStateTimerKey";

        private string m_StoppingStateTimerKey = "stoppingStateTimerKey";

        /// <summary>
        /// GUID of the project whose upload was requested. OnScratchDidUpload ignores any upload
        /// result whose key differs, and clears this after handling a match so a repeated result
        /// does not run the script twice.
        /// </summary>
        private string m_needRunScriptGuid = null;
        
        /// <summary>
        /// GUID the robot reports while a script runs. It is set on Running and cleared on idle,
        /// and StopCode sends a real stop command only while it is set.
        /// </summary>
        private string m_runningScriptGuid = null;
        
        /// <summary>
        /// Set when a Running state arrives. An idle state counts as the end of a run worth
        /// acknowledging only if execution really started.
        /// </summary>
        private bool m_didEnterExecute = false;
        
        /// <summary>
        /// Set by every stop request and cleared when a new run is uploaded. A run stopped by hand
        /// is not acknowledged when the robot goes idle.
        /// </summary>
        private bool m_manualStopExecute = false;

        /// <summary>
        /// The runBlock message still waiting for its acknowledgement. It is replaced by an empty
        /// message once acknowledged or when the connection is lost, so a null RawMessage means
        /// nothing is pending.
        /// </summary>
        private VirtualWebMessage m_runBlockMsg;

        /// <summary>
        /// Deferred acknowledgement for a guide menu request that first had to stop a script. The
        /// next idle state calls it once and then clears it.
        /// </summary>
        private Action OnGoGuideMenuCallBack;

        public CourseModuleWebViewController() : base() { }

        /// <summary>
        /// The web view is created only on the first call; later calls only run the base
        /// initialisation.
        /// </summary>
        public override void Initialize(RectTransform pParent)
        {
            base.Initialize(pParent);

            if (m_webView == null)
            {
                this.CreateWebView(pParent);
                // The release build always loads the bundled page. Other environments first probe
                // a test server in a coroutine, which needs a running MonoBehaviour, so it is
                // hosted on the VirtualControlManager singleton.
                if (Singleton<COMMON.BRIRERELLabManager>.Instance.mCourseEnvironment == LabEnvironment.ReleaseEnvironment)   //发布环境下是读的本地资源
                {
                    this.LoadUrl();
                }
                else
                {
                    U3DSingleton<VirtualControlManager>.Instance.StartCoroutine(LoadUrlAsync());
                }
            }
        }

        public  void CreateWebView(RectTransform pParent)
        {
            // Messages posted by the page go to OnReceivedMessage. The loaded callback raises
            // CoursePageDidLoad so other code knows the page is ready, and the view starts hidden.
            m_webView = new BRIRERELWebViewObject("CourseModuleWebView", pParent);

            m_webView.Init(
                 msg => {
                     this.OnReceivedMessage(msg);
                 },
                 true, "",
                msg =>
                {
                    Debug.LogError(string.Format("CallOnError[{0}]", msg));
                },
                msg =>
                {
                    Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
                    EventMachine.SendEvent(WebViewControlEventType.CoursePageDidLoad);
                }
            );

            m_webView.SetVisibility(false);
        }

        private void LoadUrl()
        {
            string localUrl = LocalWebAddress();
            m_webView.LoadURL(localUrl);
        }

        /// <summary>
        /// Only an HTTP 200 from the probe lets a remote page be chosen for the current
        /// environment. Any other status, including a timeout or a failed request, falls back to
        /// the bundled page.
        /// </summary>
        IEnumerator LoadUrlAsync()
        {
            UnityWebRequest www = UnityWebRequest.Get("http://robot-test.example/workbench.html");
            // A one-second timeout keeps the fallback to the bundled page quick when the test
            // server cannot be reached.
            www.timeout = 1;
            www.certificateHandler = new BRIRERELWebRequestCertHandler();
            yield return www.SendWebRequest();
            bool res = www.responseCode == 200;
            if (res == true)
            {
                // Starts from the bundled page, so a reachable server with an environment not
                // listed below still loads the local copy.
                string url = LocalWebAddress();
                if (Singleton<COMMON.BRIRERELLabManager>.Instance.mCourseEnvironment == LabEnvironment.DevelopmentEnvironment)
                {
                    url = "http://robot-dev.example/workbench.html#/guide";
                } 
                else if (Singleton<COMMON.BRIRERELLabManager>.Instance.mCourseEnvironment == LabEnvironment.ExperienceEnvironment)
                {
                    url = "http://robot-exp.example/workbench.html#/guide";
                }
                else if (Singleton<COMMON.BRIRERELLabManager>.Instance.mCourseEnvironment == LabEnvironment.DevelopmentEnvironment_Kimmy)
                {
                    url = "http://robot-dev.example/dev-a/workbench.html#/guide";
                }
                else if (Singleton<COMMON.BRIRERELLabManager>.Instance.mCourseEnvironment == LabEnvironment.DevelopmentEnvironment_Gerry)
                {
                    url = "http://robot-dev.example/dev-b/workbench.html#/guide";
                }
                else if (Singleton<COMMON.BRIRERELLabManager>.Instance.mCourseEnvironment == LabEnvironment.DevelopmentEnvironment_Chester)
                {
                    url = "http://robot-dev.example/dev-c/workbench.html#/guide";
                }
                else if (Singleton<COMMON.BRIRERELLabManager>.Instance.mCourseEnvironment == LabEnvironment.DevelopmentEnvironment_Custom)
                {
                    // The custom environment takes its address from a global test setting instead
                    // of a fixed one.
                    url = GlobeTestValue.LabCustomUrlCourse;
                }
                m_webView.LoadURL(url);
            }
            else
            {
                string locaUrl = LocalWebAddress();
                m_webView.LoadURL(locaUrl);
            }
        }

        /// <summary>
        /// Both pythonCode and scratchDescription must be present and non-null. Otherwise the
        /// request is dropped without an acknowledgement. On success the acknowledgement is
        /// deferred until OnUpdateScratchBlockState sees the script end.
        /// </summary>
        protected override  void OnRunBlock(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("pythonCode") || !message.Args.ContainsKey("scratchDescription"))
            {
                return;
            }

            string pythonCode = message.Args["pythonCode"];
            string scratchDescription = message.Args["scratchDescription"];

            if (pythonCode == null || scratchDescription == null)
            {
                return;
            }
            //编辑器状态
            UpdateState(LABScriptState.Uploading);

            // A blank project is created when none is being edited, so the code and description
            // below always have a target.
            if (Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject == null)
            {
                BRIRERELScratchProject newProject = new BRIRERELScratchProject();
                Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject = newProject;
            }

            //赋值给UI当前编辑
            Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject.PythonCode = pythonCode;
            Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject.ScratchDescription = scratchDescription;

            // The upload is requested only after low-power mode is left. The awaited GUID and
            // pending message are recorded in the same callback. Clearing m_manualStopExecute
            // marks this as a fresh run whose end should be acknowledged.
            mController.SetLowPowerConsumptionEnterOrExit(false, tmp =>
            {
                EventMachine.SendEvent(LABEventID.Event_UploadDspWithFTP, Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject, Common.GetPersistentDataPath + "/" + BRIRERELScratchGuideManager.DspPath);
                m_needRunScriptGuid = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject.GuidNum;
                m_runBlockMsg = message;
                m_manualStopExecute = false;
            });
            
        }

        /// <summary>
        /// Stops the running script and acknowledges the stop message at once. StopCode returns
        /// true only when a stop command was actually sent to the robot. The callback handles a
        /// failed stop by putting the state back to Running, unless the script has already
        /// completed.
        /// </summary>
        protected override void OnStopBlock(VirtualWebMessage message)
        {
            Action<bool> callback = (b) => {
                if (!b) {
                    Debug.LogError("Course: OnStopBlock:stopCodeCallBack: stopcode fail");
                    if (m_currentScriptState != LABScriptState.Complete) {
                        Debug.LogError("lab:course----->本身的状态不是完成,发送的停止命令失败了");
                        // The field is set directly first because UpdateState ignores a change to
                        // Running while the current state is Stopping. Setting it directly lets
                        // the following call go through and push Running to the page.
                        m_currentScriptState = LABScriptState.Running;
                        UpdateState(LABScriptState.Running);
                    }
                }
            };
           if (this.StopCode(callback))
            {
                UpdateState(LABScriptState.Stopping);
            }
            // The stop is marked as manual even when StopCode sent nothing, so the later idle
            // state does not acknowledge the original run request.
            m_manualStopExecute = true;
            ackMessageIfNeeded(message);
        }
        /// <summary>
        /// Every path acknowledges the message. The guide is saved only when scratchDescription is
        /// present and the guide name is neither null nor empty.
        /// </summary>
        protected override void OnSaveGuide(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("scratchDescription"))
            {
                ackMessageIfNeeded(message);
                return;
            }

            string scratchDescription = message.Args["scratchDescription"];
            string guidName = message.Args["guideName"];

            if (scratchDescription == null || guidName == null || guidName == "")
            {
                ackMessageIfNeeded(message);
                return;
            }
            Singleton<BRIRERELLabManager>.Instance.SaveGuideWithName(guidName, scratchDescription);
            //记录
            ackMessageIfNeeded(message);
        }

        /// <summary>
        /// Makes the named guide's project the current editing project and sends its stored text to
        /// the page. JsonConvert turns the text into a quoted, escaped JavaScript string literal
        /// for the loadWorkspace call.
        /// </summary>
        protected override void OnLoadGuide(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("guideName"))
            {
                ackMessageIfNeeded(message);
                return;
            }
            string guideName = message.Args["guideName"];
            if (guideName == null)
            {
                ackMessageIfNeeded(message);
                return;
            }
            Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject = Singleton<BRIRERELLabManager>.Instance.GetGuideProjectByName(guideName);
            string guideProject = Singleton<BRIRERELLabManager>.Instance.GetGuideWithName(guideName);
            //发送给UI
            string codeStr = "jsbridge.loadWorkspace(" + JsonConvert.SerializeObject(guideProject) + ")";
            m_webView.EvaluateJS(codeStr);
            ackMessageIfNeeded(message);
        }

        /// <summary>
        /// While an offline or custom skill runs, the request is acknowledged at once without
        /// stopping anything. Any other unfinished script is stopped, and the acknowledgement waits
        /// for the next idle state. The last guide is saved when both arguments are present, and
        /// editing then restarts on an empty project.
        /// </summary>
        protected override void OnGoGuideMenu(VirtualWebMessage message)
        {
            if( m_currentScriptState == LABScriptState.OfflineSkillRunning || m_currentScriptState == LABScriptState.CustomSkillRunning )
            {
                OnGoGuideMenuCallBack = null;
                ackMessageIfNeeded(message);
            }
            else
            {
                if(m_currentScriptState != LABScriptState.Complete)
                {
                    this.StopCode(null);
                    OnGoGuideMenuCallBack = () => {
                        ackMessageIfNeeded(message);
                    };
                }
                else
                {
                    OnGoGuideMenuCallBack = null;
                    ackMessageIfNeeded(message); 
                }
            }
            
            if (message.Args.ContainsKey("guideName") && message.Args.ContainsKey("scratchDescription"))
            {
                //记录lastguide
                var guide_name = message.Args["guideName"];
                var guide_scratch_detrapation = message.Args["scratchDescription"];
                Singleton<BRIRERELLabManager>.Instance.SaveGuideWithName(guide_name, guide_scratch_detrapation);
            }

            Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject = new BRIRERELScratchProject();
        }

        /// <summary>
        /// All four arguments are required; if any is missing, the reply is an ArgumentIsMissing
        /// acknowledgement and nothing is saved. The title comes from GetUnusedTitle applied to
        /// guideName, and the project is stored as Python code.
        /// </summary>
        protected override void OnSaveFinishedGuideXml(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("guideName") || !message.Args.ContainsKey("scratchDescription") || !message.Args.ContainsKey("appMinVersion") || !message.Args.ContainsKey("pythonCode"))
            {
                VirtualWebAckMessage ackMsg = new VirtualWebAckMessage(WebAckErrorType.ArgumentIsMissing);
                AckMessage(message, ackMsg);
                return;
            }
            BRIRERELScratchProject project = Singleton<BRIRERELLabManager>.Instance.NewProject();
            project.Title = Singleton<BRIRERELLabManager>.Instance.GetUnusedTitle (message.Args["guideName"], "");
            project.ScratchDescription = message.Args["scratchDescription"];
            project.AppMinVersion = message.Args["appMinVersion"];
            project.PythonCode = message.Args["pythonCode"];
            project.CodeType = DspCodeType.PYTHON_CODE;

            Singleton<BRIRERELLabManager>.Instance.SaveProject(project);
            ackMessageIfNeeded(message);
        }

        /// <summary>
        /// Replies through the page callback named by cb_id, passing the current script state as an
        /// integer. With no cb_id, or a null one, no reply is sent. The id is serialized as a JSON
        /// string so it can index the jsbridge object.
        /// </summary>
        protected override void OnGetCarStatus(VirtualWebMessage message)
        {
            if (message.Args.ContainsKey("cb_id"))
            {
                string cb_id = message.Args["cb_id"];
                if (cb_id == null)
                {
                    return;
                }
                //发送给UI

                var sendDic = new VirtualWebAckMessage(new VirtualWebAckGetCarStatusMessage((int)m_currentScriptState));
                string json = JsonConvert.SerializeObject(sendDic);
                string codeStr = "jsbridge[" + JsonConvert.SerializeObject(cb_id) + "](" + json + ");";
                m_webView.EvaluateJS(codeStr);
            }
        }

        /// <summary>
        /// Only these three event types are subscribed here, each with an empty name. Other types
        /// reach the switch below only if something else adds them to m_subscribedMap.
        /// </summary>
        protected override void RegisterEvent()
        {
            SubscribeEvent(WebViewSubscribeEventType.ScratchDidUpload, "");
            SubscribeEvent(WebViewSubscribeEventType.ScratchBlockState, "");
            SubscribeEvent(WebViewSubscribeEventType.ToastInfo, "");
        }

        /// <summary>
        /// Returns false for any event type not in m_subscribedMap and true for every subscribed
        /// type, including the types that are accepted but ignored.
        /// </summary>
        protected override bool OnReceiveSubscribedEvent(WebViewSubscribeEventType eventType, params object[] args)
        {
            if (!m_subscribedMap.ContainsKey(eventType))
            {
                return false;
            }
            switch (eventType)
            { 
                case WebViewSubscribeEventType.RobotBatteryPercent: 
                {
                    OnGetBatteryPercent(args);
                    break;
                }
                case WebViewSubscribeEventType.GamePadBatteryPercent:
                {
                    OnGetGamePadBatteryPercent(args);
                    break;
                }
                case WebViewSubscribeEventType.RobotSignalQuality: 
                {
                    OnGetSignalQuality(args);
                    break;
                }
                case WebViewSubscribeEventType.RobotConnection: 
                { 
                    // A connection event also feeds OnRobotConnect, so a disconnect is treated as
                    // the script going idle.
                    OnGetSystemConnection(args);
                    OnRobotConnect(args);
                    break;
                }
                case WebViewSubscribeEventType.RobotConnectionType:
                {
                    this.OnGetConnectionMode(args);
                    break;
                }
                case WebViewSubscribeEventType.ScratchDidUpload: 
                { 
                    OnScratchDidUpload(args);
                    break;
                }
                case WebViewSubscribeEventType.ScratchBlockState: 
                { 
                    OnUpdateScratchBlockState(args); 
                    break;
                }
                case WebViewSubscribeEventType.OnlineModules: 
                {
                    OnGetOnlineModules(args);
                    break;
                }
                case WebViewSubscribeEventType.RobotAttitudeInfo: break;
                case WebViewSubscribeEventType.RobotGimbalAttitude: break;
                case WebViewSubscribeEventType.ScratchLog: break;
                case WebViewSubscribeEventType.ScratchExecutionState: break;
                case WebViewSubscribeEventType.ToastInfo:
                {
                    OnGetWebToast(args);
                    break;
                }
                case WebViewSubscribeEventType.CodePageTypeDidChanged: break;
                case WebViewSubscribeEventType.ScratchErrorInfo: break;
            }
            return true;
        }

        /// <summary>
        /// args[0] is the upload success flag and args[1] is the uploaded project's key. On success
        /// the script runs with the current project's sign; on failure the state goes back to
        /// Complete.
        /// </summary>
        private void OnScratchDidUpload(params object[] args)
        {
            bool isUploaded = (bool) args[0];
            string uploadedKey = (string) args[1];
            Debuger.Log("log_ver1.0", "OnDidUploadedScratch needkey: " + m_needRunScriptGuid + " uploadkey: " + uploadedKey);
            if (m_needRunScriptGuid != null && m_needRunScriptGuid == uploadedKey)
            {
                Debuger.Log("log_ver1.0", "OnDidUploadedScratch isUploaded: " + isUploaded.ToString());
                if (isUploaded)
                {
                    string sign = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject.Sign;
                    U3DSingleton<VirtualControlManager>.Instance.RunCodeWithControlType(uploadedKey,sign,null);
                    m_needRunScriptGuid = null;
                }
                else
                {
                    UpdateState(LABScriptState.Complete);
                    m_needRunScriptGuid = null;
                }
            }
        }
        
        /// <summary>
        /// On disconnect a synthetic idle state is sent with three arguments, which is just enough
        /// to pass the length check in OnUpdateScratchBlockState.
        /// </summary>
        private void OnRobotConnect(params object[] args)
        {
            bool isConnect = (bool)args[0];
            if (!isConnect)
            {
                OnUpdateScratchBlockState(BRIRERELScratchState.BRIREREL_SCRATCH_RUN_STATE_IDLE, null, null);
            }
        }
        
        /// <summary>
        /// Expects the state in args[0], the script GUID in args[1], the block id in args[2] and,
        /// for Running, the run count in args[5]. Calls with fewer than three arguments are
        /// ignored.
        /// </summary>
        private void OnUpdateScratchBlockState(params object[] args)
        {
            if (args.Length > 2)
            {
                BRIRERELScratchState state = (BRIRERELScratchState) args[0];
                LABScriptState scriptState = LABScriptState.None;
                switch (state)
                {
                    case BRIRERELScratchState.BRIREREL_SCRATCH_RUN_STATE_IDLE:
                        scriptState = LABScriptState.Complete;
                        // The pending run is acknowledged only if the page sent one, execution
                        // actually reached Running, no manual stop happened, and the connection is
                        // not lost.
                        if (m_runBlockMsg.RawMessage != null
                            && m_didEnterExecute 
                            && !m_manualStopExecute
                            && this.CurrentConnectType != WebViewConnectionType.ConnectionLost)
                        {
                            ackMessageIfNeeded(m_runBlockMsg);
                            m_runBlockMsg = new VirtualWebMessage();
                        }
                        m_didEnterExecute = false;
                        break;
                    case BRIRERELScratchState.Running: 
                        scriptState = LABScriptState.Running;
                        m_didEnterExecute = true;
                        break;
                    case BRIRERELScratchState.UploadingScritpProject: 
                        scriptState = LABScriptState.Uploading;
                        break;
                    case BRIRERELScratchState.CustomSkillRunning: 
                        scriptState = LABScriptState.CustomSkillRunning;
                        break;
                    case BRIRERELScratchState.OfflineSkillRunning: 
                        scriptState = LABScriptState.OfflineSkillRunning;
                        break;
                    // Connecting, and any state not listed, leaves scriptState as None, which
                    // UpdateState then pushes and stores like any other state.
                    case BRIRERELScratchState.Connecting: break;
                }
                UpdateState(scriptState);
                
                // On Running, the current block is glowed on the page with its run count, the
                // running GUID is recorded for StopCode, and a Start event is raised.
                if (state == BRIRERELScratchState.Running)
                {
                    string blockId = (string) args[2];
                    int runCount = (int) args[5];
                    var sendDic = new VirtualWebAckMessage(new VirtualWebBlockStatePushMessage(blockId, runCount));
                    string json = JsonConvert.SerializeObject(sendDic);
                    string codeStr = "jsbridge.glowBlock(" + json + ");";
                    m_webView.EvaluateJS(codeStr);
                    m_runningScriptGuid = (string)args[1];
                    
                    EventMachine.SendEvent(VirtualRealControlEvent.Start);
                }
                else if (state == BRIRERELScratchState.BRIREREL_SCRATCH_RUN_STATE_IDLE)
                {
                    // On idle, the running GUID is cleared so StopCode sends no further command,
                    // listeners get Complete, and the page's step display is reset.
                    m_runningScriptGuid = null;
                    EventMachine.SendEvent(VirtualRealControlEvent.Complete);
                    //恢复UI GUI的显示
                    m_webView.EvaluateJS("jsbridge.resetStepUi();");

                    // A guide menu acknowledgement deferred by OnGoGuideMenu fires here exactly
                    // once.
                    if(OnGoGuideMenuCallBack != null)
                    {
                        OnGoGuideMenuCallBack();
                        OnGoGuideMenuCallBack = null;
                    }
                }
            }
        }

        /// <summary>
        /// Always marks the stop as manual. Returns false when already Complete, when a stop is
        /// already in progress, or when no running GUID is known; in that last case the state still
        /// becomes Stopping. Returns true only after the stop command has gone to the robot, with
        /// the step display reset.
        /// </summary>
        public bool StopCode(Action<bool> stopCodeCallBack)
        {
            m_manualStopExecute = true;
            if (m_currentScriptState == LABScriptState.Complete)
            {
                Debug.LogError("StopCode，此时的状态是："+ m_currentScriptState+"，但是却接受到了StopCode的指令");
                this.UpdateState(LABScriptState.Complete);
                return false;
            }
            if (m_currentScriptState == LABScriptState.Stopping)
            {
                //请稍等，脚本将在完成当前动作后停止
                return false;
            }
            UpdateState(LABScriptState.Stopping);
            if (m_runningScriptGuid == null)
            {
                //主动调用停止成功
                return false;
            }
            string sign = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject.Sign;
            U3DSingleton<VirtualControlManager>.Instance.StopCode(m_runningScriptGuid,sign,stopCodeCallBack);
            m_webView.EvaluateJS("jsbridge.resetStepUi();");
            return true;
        }

        private void deleteCourseProject()
        {
            if (Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject != null)
            {
                Singleton<BRIRERELLabManager>.Instance.DeleteProject(Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject);
            }
        }

        /// <summary>
        /// Running is rejected while stopping or while a skill runs; in that case nothing is pushed
        /// and the state is kept. For example, current Stopping plus incoming Running leaves
        /// Stopping. Any other state is pushed to the page even when unchanged, so re-pushing
        /// Complete refreshes the page.
        /// </summary>
        private void UpdateState(LABScriptState state)
        {
            //已经被stop的脚本执行时，如果又有运行实时序列化的xml到robot上的需求，会自动重启脚本，这是我们不希望的，所以判断一下。

            //如果下发的状态是实时序列化的，但是而现在的状态是stopping的，就不下发得了。
            if(state==LABScriptState.Running && m_currentScriptState == LABScriptState.Stopping ){
                return;
            }
            else if(state==LABScriptState.Running && m_currentScriptState == LABScriptState.OfflineSkillRunning ){
                return;
            }
            else if (state == LABScriptState.Running && m_currentScriptState == LABScriptState.CustomSkillRunning)
            {
                return;
            }
            
            // The page function name comes from the ScratchExecutionState subscription. Without
            // that subscription the state is stored but not shown.
            if (m_subscribedMap.ContainsKey(WebViewSubscribeEventType.ScratchExecutionState))
            {
                //发送给UI
                string codeStr = "jsbridge." + m_subscribedMap[WebViewSubscribeEventType.ScratchExecutionState] + "(" +
                                 ((int) state).ToString() + ");";
                m_webView.EvaluateJS(codeStr);
            }
            if(state == m_currentScriptState)
            {
                return;
            }
            Debuger.Log("log_ver1.0", "lab:course----->UpdateState:" + state);
            m_currentScriptState = state;
        }

        private string LocalWebAddress()
        {
            // Points into the bundled streaming assets and keeps the guide route after the file
            // name.
            string courseLocalPath = Path.Combine(Application.streamingAssetsPath,
                "visual_programming/workbench.html#/guide");
            return "file://" + courseLocalPath;
        }

        /// <summary>
        /// A lost connection drops the pending run request, so a later idle state cannot
        /// acknowledge it.
        /// </summary>
        protected override void OnConnectionTypeChanged(WebViewConnectionType connectionType)
        {
            if (connectionType == WebViewConnectionType.ConnectionLost)
            {
                m_runBlockMsg = new VirtualWebMessage();
            }
        }
    }
}

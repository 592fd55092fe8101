using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Base.TOOL;
using BRIREREL;
using BRIREREL.Foundations;
using COMMON;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using Virtual;
using LABScriptState = Module.LAB.View.CodePage.LABScriptState;

namespace Module.LAB.Virtual
{
    /// <summary>
    /// Hosts the programming page ("my programs"): lists, creates, opens, saves, renames, shares,
    /// downloads and deletes the user's programs, and uploads and runs the open one on the robot,
    /// keeping the page told of the program's state there.
    /// </summary>
    public class CodeModuleWebViewController : BaseWebViewController
    {
        private LABScriptState m_currentScriptState = LABScriptState.Complete;

        /// <summary>
        /// Guid of the program waiting for its upload; the run starts when an upload result names it.
        /// </summary>
        private string m_needRunScriptGuid = null;

        /// <summary>
        /// Guid of the program the robot reports running; a stop is addressed to it.
        /// </summary>
        private string m_runningScriptGuid = null;

        private bool m_didEnterExecute = false;

        private bool m_manualStopExecute = false;

        /// <summary>
        /// The run request, answered when the program ends by itself (not stopped, link kept).
        /// </summary>
        private VirtualWebMessage m_runBlockMsg;

        public CodeModuleWebViewController() : base() { }

        public override void Initialize(RectTransform pParent)
        {
            base.Initialize(pParent);

            if (m_webView == null)
            {
                this.CreateWebView(pParent);
            }
        }

        public void CreateWebView(RectTransform pParent)
        {
            m_webView = new BRIRERELWebViewObject("CodeModuleWebView", pParent);

            m_webView.Init(
                msg =>
                {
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
                }
            );
            m_webView.LoadURL(WebAddress());

            m_webView.SetVisibility(false);
        }

        /// <summary>
        /// The bundled page; the lab tools' custom address replaces it when that environment is chosen.
        /// </summary>
        private string WebAddress()
        {
            if (Singleton<BRIRERELLabManager>.Instance.mLabEnvironment == LabEnvironment.DevelopmentEnvironment_Custom
                && !string.IsNullOrEmpty(GlobeTestValue.LabCustomUrlCode))
            {
                return GlobeTestValue.LabCustomUrlCode;
            }
            return "file://" + Path.Combine(Application.streamingAssetsPath, "visual_programming/workbench.html#/program");
        }

        protected override void RegisterEvent()
        {
            SubscribeEvent(WebViewSubscribeEventType.ScratchDidUpload, "");
            SubscribeEvent(WebViewSubscribeEventType.ScratchBlockState, "");
            SubscribeEvent(WebViewSubscribeEventType.ToastInfo, "");
            SubscribeEvent(WebViewSubscribeEventType.OuputInfo, "");
            SubscribeEvent(WebViewSubscribeEventType.OnReceiveDsp, "");
            SubscribeEvent(WebViewSubscribeEventType.OnEnterProgramList, "");
        }

        protected override bool OnReceiveSubscribedEvent(WebViewSubscribeEventType eventType, params object[] args)
        {
            if (!m_subscribedMap.ContainsKey(eventType))
            {
                return false;
            }
            switch (eventType)
            {
                case WebViewSubscribeEventType.ScratchDidUpload:
                    OnScratchDidUpload(args);
                    return true;
                case WebViewSubscribeEventType.ScratchBlockState:
                    OnUpdateScratchBlockState(args);
                    return true;
                case WebViewSubscribeEventType.OnReceiveDsp:
                    OnReceiveDsp(args);
                    return true;
                case WebViewSubscribeEventType.OnEnterProgramList:
                    OnEnterProgramList(args);
                    return true;
                case WebViewSubscribeEventType.RobotConnection:
                    base.OnReceiveSubscribedEvent(eventType, args);
                    OnRobotConnect(args);
                    return true;
            }
            return base.OnReceiveSubscribedEvent(eventType, args);
        }

        #region programs

        protected override void OnGetScratchListData(VirtualWebMessage message)
        {
            AckProgramList(message, Singleton<BRIRERELLabManager>.Instance.BlockProjects);
        }

        protected override void OnGetPythonListData(VirtualWebMessage message)
        {
            AckProgramList(message, Singleton<BRIRERELLabManager>.Instance.PythonProjects);
        }

        private void AckProgramList(VirtualWebMessage message, List<BRIRERELScratchProject> projects)
        {
            List<object> list = new List<object>();
            foreach (BRIRERELScratchProject project in projects)
            {
                list.Add(ProgramInfo(project, false));
            }
            AckMessage(message, new VirtualWebAckMessage(new { list = list }));
        }

        /// <summary>
        /// type 0 shows the block programs, 1 the Python ones.
        /// </summary>
        protected override void OnSetProgramType(VirtualWebMessage message)
        {
            int type;
            if (!message.Args.ContainsKey("type") || !int.TryParse(message.Args["type"], out type))
            {
                AckMessage(message, new VirtualWebAckMessage(WebAckErrorType.ArgumentIsMissing));
                return;
            }
            U3DSingleton<VirtualControlManager>.Instance.CurrentCodePageType = (DspCodeType)type;
            ackMessageIfNeeded(message);
        }

        /// <summary>
        /// Makes a new program (type 0 blocks, 1 Python; blocks when not given), saves it and opens it.
        /// </summary>
        protected override void OnCreateDsp(VirtualWebMessage message)
        {
            BRIRERELScratchProject project = Singleton<BRIRERELLabManager>.Instance.NewProject();
            int type;
            if (message.Args.ContainsKey("type") && int.TryParse(message.Args["type"], out type))
            {
                project.CodeType = (DspCodeType)type;
            }
            if (message.Args.ContainsKey("title") && !string.IsNullOrEmpty(message.Args["title"]))
            {
                project.Title = message.Args["title"];
            }
            Singleton<BRIRERELLabManager>.Instance.SaveProject(project);
            Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject = project;
            AckMessage(message, new VirtualWebAckMessage(ProgramInfo(project, false)));
        }

        /// <summary>
        /// Opens a program: it becomes the one saved and run, and its code goes back to the page.
        /// </summary>
        protected override void OnGetProgramContent(VirtualWebMessage message)
        {
            BRIRERELScratchProject project = ProjectOfMessage(message);
            if (project == null)
            {
                return;
            }
            Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject = project;
            AckMessage(message, new VirtualWebAckMessage(ProgramInfo(project, true)));
        }

        /// <summary>
        /// Saves the page's code into the open program (the one named by guid when given; a new one
        /// when none is open), renaming it when a new title comes with it.
        /// </summary>
        protected override void OnSaveDsp(VirtualWebMessage message)
        {
            BRIRERELLabManager labManager = Singleton<BRIRERELLabManager>.Instance;
            BRIRERELScratchProject project = labManager.CurrentEditingProject;
            if (message.Args.ContainsKey("guid") && labManager.GetProjectByGuid(message.Args["guid"]) != null)
            {
                project = labManager.GetProjectByGuid(message.Args["guid"]);
            }
            if (project == null || labManager.GetProjectByGuid(project.GuidNum) == null)
            {
                BRIRERELScratchProject newProject = labManager.NewProject();
                if (project != null)
                {
                    newProject.CodeType = project.CodeType;
                }
                project = newProject;
            }
            if (message.Args.ContainsKey("scratchDescription"))
            {
                project.ScratchDescription = message.Args["scratchDescription"];
            }
            if (message.Args.ContainsKey("pythonCode"))
            {
                project.PythonCode = message.Args["pythonCode"];
            }
            if (message.Args.ContainsKey("title") && !string.IsNullOrEmpty(message.Args["title"]) && message.Args["title"] != project.Title)
            {
                // Files are named by title, so the file under the old title goes.
                labManager.DeleteProjectFile(project);
                project.Title = message.Args["title"];
            }
            project.ModifyTime = BRIRERELHelper.GetDateTimeString();
            labManager.SaveProject(project);
            labManager.CurrentEditingProject = project;
            AckMessage(message, new VirtualWebAckMessage(ProgramInfo(project, false)));
        }

        protected override void OnRenameProgram(VirtualWebMessage message)
        {
            BRIRERELScratchProject project = ProjectOfMessage(message);
            if (project == null)
            {
                return;
            }
            if (!message.Args.ContainsKey("title") || string.IsNullOrEmpty(message.Args["title"]))
            {
                AckMessage(message, new VirtualWebAckMessage(WebAckErrorType.ArgumentIsMissing));
                return;
            }
            Singleton<BRIRERELLabManager>.Instance.DeleteProjectFile(project);
            project.Title = message.Args["title"];
            Singleton<BRIRERELLabManager>.Instance.SaveProject(project);
            AckMessage(message, new VirtualWebAckMessage(ProgramInfo(project, false)));
        }

        /// <summary>
        /// The robot is told to delete its copy before the program leaves the lab.
        /// </summary>
        protected override void OnDeleteProgram(VirtualWebMessage message)
        {
            BRIRERELScratchProject project = ProjectOfMessage(message);
            if (project == null)
            {
                return;
            }
            EventMachine.SendEvent(LABEventID.Event_DeleteScratch, project.GuidNum, project.Sign);
            Singleton<BRIRERELLabManager>.Instance.DeleteProject(project);
            if (Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject == project)
            {
                Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject = null;
            }
            ackMessageIfNeeded(message);
        }

        /// <summary>
        /// Hands the program's file to the system: the share sheet on phones, a save dialog elsewhere.
        /// </summary>
        protected override void OnShareProgram(VirtualWebMessage message)
        {
            BRIRERELScratchProject project = ProjectOfMessage(message);
            if (project == null)
            {
                return;
            }
            string path = Singleton<BRIRERELLabManager>.Instance.PathForProject(project);
            if (BRIRERELPlatform.IOS || BRIRERELPlatform.Android)
            {
                BRIRERELControllerManager.Instance().GetNativeController().ShowShareFile(path);
            }
            else
            {
                BRIRERELControllerManager.Instance().GetNativeController().ShowSaveFileDialog(path);
            }
            ackMessageIfNeeded(message);
        }

        /// <summary>
        /// The program's file as stored (encrypted).
        /// </summary>
        protected override void OnGetRawDspContent(VirtualWebMessage message)
        {
            BRIRERELScratchProject project = ProjectOfMessage(message);
            if (project == null)
            {
                return;
            }
            string content = Singleton<BRIRERELLabManager>.Instance.EncryptedContentForProject(project);
            AckMessage(message, new VirtualWebAckMessage(new { guid = project.GuidNum, content = content }));
        }

        /// <summary>
        /// Fetches a program file from the address the page gives and adds it to the lab; the answer
        /// names the new program, or has error code 1 when the file could not be fetched or read.
        /// </summary>
        protected override void OnGetDspUrl(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("url") || string.IsNullOrEmpty(message.Args["url"]))
            {
                AckMessage(message, new VirtualWebAckMessage(WebAckErrorType.ArgumentIsMissing));
                return;
            }
            U3DSingleton<VirtualControlManager>.Instance.StartCoroutine(DownloadDsp(message));
        }

        private IEnumerator DownloadDsp(VirtualWebMessage message)
        {
            UnityWebRequest www = UnityWebRequest.Get(message.Args["url"]);
            yield return www.SendWebRequest();
            BRIRERELScratchProject project = null;
            if (!www.isNetworkError && !www.isHttpError)
            {
                project = Singleton<BRIRERELLabManager>.Instance.NewProjectWithContent(www.downloadHandler.text);
            }
            if (project == null || !project.IsValid())
            {
                VirtualWebAckMessage failed = new VirtualWebAckMessage();
                failed.error.code = 1;
                AckMessage(message, failed);
                yield break;
            }
            string dspType = project.CodeType == DspCodeType.BLOCK_SCRATCH ? "Scratch" : "Python";
            AckMessage(message, new VirtualWebAckMessage(new VirtualWebAckDownloadDspMessage(project.GuidNum, dspType)));
        }

        /// <summary>
        /// The firmware version last read from the robot ("00.00.0000" when none was).
        /// </summary>
        protected override void OnGetDeviceFirmwareVersion(VirtualWebMessage message)
        {
            string version = BRIRERELPlayerPrefs.GetString(Common.FirmwareVersionKey);
            if (string.IsNullOrEmpty(version))
            {
                version = "00.00.0000";
            }
            AckMessage(message, new VirtualWebAckMessage(new { version = version }));
        }

        protected override void OnGoMenu(VirtualWebMessage message)
        {
            ackMessageIfNeeded(message);
        }

        /// <summary>
        /// Leaves the page for the lab's entrance, as "goHome" does.
        /// </summary>
        protected override void OnGoHome(VirtualWebMessage message)
        {
            EventMachine.SendEvent(VirtualControlEvent.GoHome, message);
            ackMessageIfNeeded(message);
        }

        /// <summary>
        /// The program named by the message's guid; a missing guid, or one naming no program, is
        /// answered as a missing argument.
        /// </summary>
        private BRIRERELScratchProject ProjectOfMessage(VirtualWebMessage message)
        {
            BRIRERELScratchProject project = null;
            if (message.Args.ContainsKey("guid") && message.Args["guid"] != null)
            {
                project = Singleton<BRIRERELLabManager>.Instance.GetProjectByGuid(message.Args["guid"]);
            }
            if (project == null)
            {
                AckMessage(message, new VirtualWebAckMessage(WebAckErrorType.ArgumentIsMissing));
            }
            return project;
        }

        private object ProgramInfo(BRIRERELScratchProject project, bool withCode)
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            info["guid"] = project.GuidNum;
            info["title"] = project.Title;
            info["code_type"] = (int)project.CodeType;
            info["create_date"] = project.CreatDate;
            info["modify_time"] = project.ModifyTime;
            info["skill_type"] = (int)Singleton<BRIRERELLabManager>.Instance.SkillTypeForProject(project);
            if (withCode)
            {
                info["scratchDescription"] = project.ScratchDescription;
                info["pythonCode"] = project.PythonCode;
            }
            return info;
        }

        #endregion

        #region run on the robot

        /// <summary>
        /// Puts the page's code into the open program (a new one when none is open), leaves low power
        /// and uploads it; the run starts when the upload is reported done.
        /// </summary>
        protected override void OnRunBlock(VirtualWebMessage message)
        {
            if (!message.Args.ContainsKey("pythonCode") || !message.Args.ContainsKey("scratchDescription"))
            {
                AckMessage(message, new VirtualWebAckMessage(WebAckErrorType.ArgumentIsMissing));
                return;
            }
            if (Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject == null)
            {
                Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject = new BRIRERELScratchProject();
            }
            BRIRERELScratchProject project = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject;
            project.PythonCode = message.Args["pythonCode"];
            project.ScratchDescription = message.Args["scratchDescription"];

            UpdateState(LABScriptState.Uploading);
            m_needRunScriptGuid = project.GuidNum;
            m_runBlockMsg = message;
            m_manualStopExecute = false;
            mController.SetLowPowerConsumptionEnterOrExit(false, exited =>
            {
                EventMachine.SendEvent(LABEventID.Event_UploadDspWithFTP, project, Common.GetPersistentDataPath + "/" + BRIRERELScratchCodeManager.DspPath);
            });
        }

        protected override void OnStopBlock(VirtualWebMessage message)
        {
            Action<bool> callback = (stopped) =>
            {
                // A refused stop leaves the program running, so the page can stop it again.
                if (!stopped && m_currentScriptState != LABScriptState.Complete)
                {
                    m_currentScriptState = LABScriptState.Running;
                    UpdateState(LABScriptState.Running);
                }
            };
            StopCode(callback);
            ackMessageIfNeeded(message);
        }

        protected override void OnGetCarStatus(VirtualWebMessage message)
        {
            AckMessage(message, new VirtualWebAckMessage(new VirtualWebAckGetCarStatusMessage((int)m_currentScriptState)));
        }

        /// <summary>
        /// args: [0] whether the upload succeeded, [1] the guid uploaded.
        /// </summary>
        private void OnScratchDidUpload(params object[] args)
        {
            bool isUploaded = (bool)args[0];
            string uploadedKey = (string)args[1];
            if (m_needRunScriptGuid == null || m_needRunScriptGuid != uploadedKey)
            {
                return;
            }
            m_needRunScriptGuid = null;
            if (isUploaded)
            {
                string sign = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject.Sign;
                U3DSingleton<VirtualControlManager>.Instance.RunCodeWithControlType(uploadedKey, sign, null);
            }
            else
            {
                UpdateState(LABScriptState.Complete);
            }
        }

        /// <summary>
        /// A lost link ends the program as far as the page is concerned.
        /// </summary>
        private void OnRobotConnect(params object[] args)
        {
            if (!(bool)args[0])
            {
                OnUpdateScratchBlockState(BRIRERELScratchState.BRIREREL_SCRATCH_RUN_STATE_IDLE, null, null);
            }
        }

        /// <summary>
        /// args as the robot's program state comes: state, guid, running block, variables, lists,
        /// run count of the block.
        /// </summary>
        private void OnUpdateScratchBlockState(params object[] args)
        {
            if (args.Length <= 2)
            {
                return;
            }
            BRIRERELScratchState state = (BRIRERELScratchState)args[0];
            LABScriptState scriptState = LABScriptState.None;
            switch (state)
            {
                case BRIRERELScratchState.BRIREREL_SCRATCH_RUN_STATE_IDLE:
                    scriptState = LABScriptState.Complete;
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
            }
            UpdateState(scriptState);

            if (state == BRIRERELScratchState.Running)
            {
                string blockId = (string)args[2];
                int runCount = args.Length > 5 ? (int)args[5] : 0;
                string json = JsonConvert.SerializeObject(new VirtualWebAckMessage(new VirtualWebBlockStatePushMessage(blockId, runCount)));
                m_webView.EvaluateJS("jsbridge.glowBlock(" + json + ");");
                m_runningScriptGuid = (string)args[1];
                EventMachine.SendEvent(VirtualRealControlEvent.Start);
            }
            else if (state == BRIRERELScratchState.BRIREREL_SCRATCH_RUN_STATE_IDLE)
            {
                m_runningScriptGuid = null;
                EventMachine.SendEvent(VirtualRealControlEvent.Complete);
                m_webView.EvaluateJS("jsbridge.resetStepUi();");
            }
        }

        /// <summary>
        /// Sends the stop when a program runs; without a running guid only the state changes.
        /// </summary>
        private void StopCode(Action<bool> stopCodeCallBack)
        {
            m_manualStopExecute = true;
            if (m_currentScriptState == LABScriptState.Complete)
            {
                UpdateState(LABScriptState.Complete);
                return;
            }
            if (m_currentScriptState == LABScriptState.Stopping)
            {
                return;
            }
            UpdateState(LABScriptState.Stopping);
            if (m_runningScriptGuid == null)
            {
                return;
            }
            string sign = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject.Sign;
            U3DSingleton<VirtualControlManager>.Instance.StopCode(m_runningScriptGuid, sign, stopCodeCallBack);
            m_webView.EvaluateJS("jsbridge.resetStepUi();");
        }

        /// <summary>
        /// Tells the page (when it booked the car status) and keeps the state. Running is not taken
        /// while stopping or while a skill runs, so a late report cannot undo a stop.
        /// </summary>
        private void UpdateState(LABScriptState state)
        {
            if (state == LABScriptState.Running
                && (m_currentScriptState == LABScriptState.Stopping
                    || m_currentScriptState == LABScriptState.OfflineSkillRunning
                    || m_currentScriptState == LABScriptState.CustomSkillRunning))
            {
                return;
            }
            if (m_subscribedMap.ContainsKey(WebViewSubscribeEventType.ScratchExecutionState))
            {
                m_webView.EvaluateJS("jsbridge." + m_subscribedMap[WebViewSubscribeEventType.ScratchExecutionState] + "(" + ((int)state).ToString() + ");");
            }
            m_currentScriptState = state;
        }

        protected override void OnConnectionTypeChanged(WebViewConnectionType connectionType)
        {
            if (connectionType == WebViewConnectionType.ConnectionLost)
            {
                m_runBlockMsg = new VirtualWebMessage();
            }
        }

        #endregion
    }
}

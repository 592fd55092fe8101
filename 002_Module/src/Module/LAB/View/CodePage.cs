/*
 * Runs the code page's top bar and its run-on-car button. The button's look follows a small state
 * machine. A click moves the state from None or Complete to Uploading, or from any other
 * non-waiting state to Stopping. Events from the virtual control system move it to Running or
 * Complete. Each waiting state starts a clock that falls back to Complete if no answer arrives.
 * Handlers are registered in OnEnable and removed in OnDisable. The virtual controls are shown on
 * enable, hidden on disable, hidden while the FPV tool, simulator or settings are open, and
 * restored when these close.
 */
using Base.TOOL;
using COMMON;
using Module.LAB.Virtual;
using System;
using BRIREREL.Foundations;
using UnityEngine;
using UnityEngine.UI;

namespace Module.LAB.View
{
    public class CodePage : MonoBehaviour
    {

		private Text TittleText;
        private Button BackButton;
		private Button SimulatorButton;
        private Button RunOnCarButton;
		/// <summary>
		/// Read by OnCloseRMSettingpanel, so that closing settings does not bring the controls back
		/// over an open simulator.
		/// </summary>
		private bool isSimulatorShow = false;
		/// <summary>
		/// Holds the project's GuidNum from the moment a run is requested. The stop, timeout and
		/// completion paths clear it.
		/// </summary>
		private string needRunKey = null;
		private LABScriptState state = LABScriptState.None;
        /// <summary>
        /// These are clock ids. TimeoutUnavailableState also compares against them to choose the
        /// timeout length and which state its callback may reset, so the two must stay different.
        /// </summary>
        private string mUploadingTimeoutKey = "labUplodingTimeoutKey";
        private string mStoppingTimeoutKey = "labStoppingTimeoutKey";

        private void Awake()
		{
            // Rounds by adding 0.5 before the int cast. For example, a screen 1920 pixels wide
            // gives 99.99999744 + 0.5, truncated to 100, which is passed as the second margin.
            int winHeight = (int)(Screen.width * 0.052083332f + 0.5);
            VirtualControlManager.Instance.SetMargins(0, winHeight, 0, 0);
            // InitUI must run before any UpdateState call because it records the default button
            // color and text that None and Complete restore.
            InitUI();
		}

        private void OnEnable()
		{
            RegisterEvent();
            // Sent after RegisterEvent, so a connection answer raised during or after this call
            // can reach OnIsConnectChange.
            EventMachine.SendEvent(COMMON.CommonEventID.Event_GetRobotIsConnect);

            if(Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject != null)
            {
                TittleText.text = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject.Title;
                string scratchDescription = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject.ScratchDescription;
            }
            else
            {
                DateTime now = DateTime.Now;
                // Without a project, the title is the year, month and day joined with no padding
                // or separators, so single-digit months and days give a shorter string.
                TittleText.text = now.Year.ToString() + now.Month.ToString()+ now.Day.ToString();
            }
			
			VirtualControlManager.Instance.SetVisibility(true);
		}

		private void OnDisable()
		{
			// Dropping the handlers here stops a disabled page from reacting to connection,
			// simulator or control events.
			VirtualControlManager.Instance.SetVisibility(false);
			UnRegisterEvent();
		}

		private void OnDestroy()
		{
			
		}

		/// <summary>
		/// The early return on an unchanged state keeps repeated events from redoing the button
		/// update. CustomSkillRunning and OfflineSkillRunning are stored but match no case, so the
		/// button keeps its previous look.
		/// </summary>
		private void UpdateState(LABScriptState state)
        {
            if (this.state == state)
            {
                return;
            }
            this.state = state;
            switch (this.state)
            {
                case LABScriptState.Uploading:
                    RunOnCarButton.GetComponent<Image>().color = uploadButtonColor;
                    RunOnCarButton.GetComponentInChildren<Text>().text = uploadButtonString;
                    break;
                case LABScriptState.Running:
                    RunOnCarButton.GetComponent<Image>().color = stopButtonColor;
                    RunOnCarButton.GetComponentInChildren<Text>().text = stopButtonString;
                    break;
                case LABScriptState.Stopping:
                    RunOnCarButton.GetComponent<Image>().color = stoppingButtonColor;
                    RunOnCarButton.GetComponentInChildren<Text>().text = stoppingButtonString;
                    break;
                case LABScriptState.Complete:
                case LABScriptState.None:
                    RunOnCarButton.GetComponent<Image>().color = runButtonColor;
                    RunOnCarButton.GetComponentInChildren<Text>().text = runButtonString;
                    break;
            }
        }

        private bool isFPVToolShow = false;
		/// <summary>
		/// Captured from the button in InitUI, so that None and Complete restore its starting look.
		/// </summary>
		private Color runButtonColor;
		private string runButtonString;
        private void InitUI()
		{
            TittleText = transform.Find("TopBar/TittleText").GetComponent<Text>();
            BackButton = transform.Find("TopBar/BackButton").GetComponent<Button>();
			// These children must exist at these paths; otherwise Find returns null and
			// GetComponent throws during Awake.
			RunOnCarButton = transform.Find("TopBar/TopButtons/RunOnCarButton").GetComponent<Button>();
			BackButton.onClick.AddListener(OnBackButtonClick);
			runButtonColor = RunOnCarButton.GetComponent<Image>().color;
			runButtonString = RunOnCarButton.GetComponentInChildren<Text>().text;
		}

		private void RegisterEvent()
		{
			EventMachine.Register(CommonEventID.Event_RobotIsConnect, OnIsConnectChange);
			EventMachine.Register(LABEventID.Event_UICloseSimulatorPage, OnSimulatorBack);
			EventMachine.Register(VirtualRealControlEvent.Complete, OnVisualCompleteControl);
			EventMachine.Register(VirtualRealControlEvent.Start, OnVisualStartControl);
			// Two handlers share Event_UIView_Close. Each one checks the module type in args[0]
			// and reacts only to its own module.
			EventMachine.Register(CommonEventID.Event_UIView_Close, OnCloseRMSettingpanel);
			EventMachine.Register(CommonEventID.Event_UIView_Close, OnFPVBack);
			EventMachine.Register(CommonEventID.Event_Logic_WebViewHide, OnWebviewHide);
		}

		private void UnRegisterEvent()
		{
			// Must mirror RegisterEvent pair by pair; a handler left out here would keep firing
			// after the page is disabled.
			EventMachine.Unregister(CommonEventID.Event_RobotIsConnect, OnIsConnectChange);
			EventMachine.Unregister(LABEventID.Event_UICloseSimulatorPage, OnSimulatorBack);
			EventMachine.Unregister(VirtualRealControlEvent.Complete, OnVisualCompleteControl);
			EventMachine.Unregister(VirtualRealControlEvent.Start, OnVisualStartControl);
			EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnCloseRMSettingpanel);
			EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnFPVBack);
			EventMachine.Unregister(CommonEventID.Event_Logic_WebViewHide, OnWebviewHide);
		}

        private void TimeoutUnavailableState(bool start, string key)
        {
            if (start)
            {
                // Uploading waits 5 seconds and stopping waits 10. Any other key falls back to 5.
                float time = 5;
                if (key == mUploadingTimeoutKey)
                {
                    time = 5;
                }
                else if (key == mStoppingTimeoutKey)
                {
                    time = 10;
                }
                // The callback acts only while the state still matches the key, so a tick after
                // the start or complete event has moved the state on does nothing.
                Singleton<BRIREREL.Foundations.ClockMachine>.Instance.CreateLoopClock(key, time, () => {
                    if (key == mUploadingTimeoutKey && state == LABScriptState.Uploading)
                    {
                        needRunKey = null;
                        UpdateState(LABScriptState.Complete);
                    }
                    else if (key == mStoppingTimeoutKey && state == LABScriptState.Stopping)
                    {
                        needRunKey = null;
                        UpdateState(LABScriptState.Complete);
                    }
                });
            }
            else
            {
                // Cancels the clock by key; only the start and complete handlers call this method
                // with false.
                Singleton<BRIREREL.Foundations.ClockMachine>.Instance.DestroyClock(key);
            }
        }

        public void OnFPVButtonClick()
        {
            isFPVToolShow = true;
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_FPVTool);
            VirtualControlManager.Instance.SetVisibility(false);
        }

        /// <summary>
        /// Expects Event_UIView_Close to carry a ModuleType as its first argument. Only the FPV
        /// tool's close restores the controls.
        /// </summary>
        private void OnFPVBack(params object[] args)
        {
            if ((ModuleType)args[0] == ModuleType.MT_FPVTool)
            {
                isFPVToolShow = false;
                VirtualControlManager.Instance.SetVisibility(true);
            }
        }

        /// <summary>
        /// Resets the button to its run look on leaving. Clocks already started are not destroyed
        /// here, but their callbacks act only in Uploading or Stopping.
        /// </summary>
        public void OnBackButtonClick()
		{
			EventMachine.SendEvent(LABEventID.Event_UICloseCodePage);
            UpdateState(LABScriptState.None);
        }

		private void OnSimulatorButtonClick()
		{
			// Setting the flag first makes a settings close during the simulator leave the
			// controls hidden.
			isSimulatorShow = true;
			EventMachine.SendEvent(LABEventID.Event_UIOpenSimulatorPage);
			VirtualControlManager.Instance.SetVisibility(false);
		}
		
		/// <summary>
		/// Any Event_UICloseSimulatorPage restores the controls, whatever its arguments.
		/// </summary>
		private void OnSimulatorBack(params object[] args)
		{
			isSimulatorShow = false;
			VirtualControlManager.Instance.SetVisibility(true);
		}

		/// <summary>
		/// Hides the whole run button while disconnected; args[0] must be a bool.
		/// </summary>
		private void OnIsConnectChange(params object[] args)
		{
            bool isConnect = (bool)args[0];

            RunOnCarButton.gameObject.SetActive(isConnect);
        }

		/// <summary>
		/// Looks for the non-default states; the run look is read from the button in InitUI.
		/// </summary>
		private Color stopButtonColor = Color.red;
		private Color uploadButtonColor = Color.gray;
		private Color stoppingButtonColor = Color.gray;
        private string stopButtonString = "Stop";
        private string uploadButtonString = "Uploading";
        private string stoppingButtonString = "Stoping";
        public void OnRunOnCarToggleClick()
		{
			// Clicks during the two waiting states are ignored, so each request waits for its
			// answer or its timeout.
			if(state == LABScriptState.Uploading || state == LABScriptState.Stopping)
            {
				return;
            }
           if(state == LABScriptState.Complete || state == LABScriptState.None)
            {
                BRIREREL.Foundations.Debuger.Log("log_ver1.0", "RUN the code on real car");
				// Needs a current project; if there is none, the click is ignored.
				var project = Singleton<BRIRERELLabManager>.Instance.CurrentEditingProject;
				if (project == null)
				{
					return;
				}
				// Starts the upload and its 5-second fallback. OnVisualStartControl cancels that
				// clock once the run begins.
				needRunKey = project.GuidNum;
				UpdateState(LABScriptState.Uploading);
                TimeoutUnavailableState(true,mUploadingTimeoutKey);
            }
            else
            {
                // Running or either skill state counts as a stop request, with a 10-second
                // fallback to Complete.
                BRIREREL.Foundations.Debuger.Log("log_ver1.0", "STOP the code on real car");
                needRunKey = null;
                UpdateState(LABScriptState.Stopping);
                TimeoutUnavailableState(true, mStoppingTimeoutKey);
            }
        }

        /// <summary>
        /// Complete covers both a normal finish and a finished stop, so only the stopping clock is
        /// cancelled. An uploading clock left running sees a state that is not Uploading and does
        /// nothing.
        /// </summary>
        private void OnVisualCompleteControl(params object[] args)
        {
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "Complete the code");
            needRunKey = null;
            UpdateState(LABScriptState.Complete);
            TimeoutUnavailableState(false,mStoppingTimeoutKey);
        }

        /// <summary>
        /// Reaching Running ends the upload wait, so the uploading clock is destroyed.
        /// </summary>
        private void OnVisualStartControl(params object[] args)
        {
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "Complete the code");
            UpdateState(LABScriptState.Running);
            TimeoutUnavailableState(false, mUploadingTimeoutKey);
        }

        /// <summary>
        /// The two skill states have no button look in UpdateState and are reached by no code in
        /// this class.
        /// </summary>
        public enum LABScriptState
        {
            None,
            Uploading,
            Running,
            Stopping,
            Complete,
            CustomSkillRunning,
            OfflineSkillRunning
        }

        public void OnClickRMConnectionButton()
        {
			// The controls are hidden before opening settings; OnCloseRMSettingpanel decides
			// whether to bring them back.
			VirtualControlManager.Instance.SetVisibility(false);
			EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Setting);
        }

        private void OnCloseRMSettingpanel(params object[] args)
        {

			// Restores the controls only for a one-argument Setting close, and only if neither the
			// simulator nor the FPV tool is open on top.
			if (args.Length == 1 && (ModuleType)args[0] == ModuleType.MT_Setting)
			{
				if(!isSimulatorShow && !isFPVToolShow)
				{
					VirtualControlManager.Instance.SetVisibility(true);
				}
			}
        }

		private void OnWebviewHide(params object[] args)
		{
			// A one-argument event carries a bool: true shows the virtual controls and false hides
			// them. Events with other argument counts are ignored.
			if (args.Length == 1)
			{
				bool isShow = (bool)args[0];
				if (!isShow)
				{
					VirtualControlManager.Instance.SetVisibility(false);
				}
				else
				{
					VirtualControlManager.Instance.SetVisibility(true);
				}
			}
		}

		/// <summary>
		/// Replaces the title set in OnEnable until the next enable overwrites it again.
		/// </summary>
		public void SetTittleText(string tittleStr)
		{
			TittleText.text = tittleStr;
		}
	}

}

/*
 * Drives the single-player screen by keeping a state machine of private nested states whose Enter
 * and Exit hooks show, hide and animate child objects looked up by path under this view. Zoom,
 * Follow and CustomSkill are entered with ChangeState and Safe is the default they fall back to,
 * while Dead and Challenger are set as global states on top of them. Start builds the machine,
 * registers handlers on EventMachine and asks for the robot's connection; OnDestroy unregisters
 * the same handlers. Events update connection flags and HP-based death, and public button handlers
 * check those flags before switching states or sending requests. Two flags plus callbacks keep
 * custom-skill start and stop requests from overlapping.
 */
using System;
using COMMON;
using DG.Tweening;
using BRIREREL;
using BRIREREL.Foundations;
using Module.Challenger;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Module.SinglePlayer.View
{
	public class ViewSinglePlayer : UIView
	{
		/// <summary>
		/// Keys for mStateMachine. In this class Dead and Challenger are only used with
		/// SetGlobalState, IsGlobalStateActive and RemoveGlobalState; the other four are used with
		/// ChangeState or SetCurrentState.
		/// </summary>
		protected enum State
		{
			Safe,
			Follow,
			Zoom,
			Dead,
			CustomSkill,
			Challenger
		}

		/// <summary>
		/// Default mode: restores the zoom, custom-skill and challenger buttons that the other
		/// states hide.
		/// </summary>
		private class StateSafe : BRIREREL.Foundations.State<ViewSinglePlayer>
		{
			public override void Enter(ViewSinglePlayer root)
			{
				// While Challenger is active the setting button stays hidden and the auto-follow
				// button is left as it is; StateChallenger.Exit shows both again later.
				if (!root.mStateMachine.IsGlobalStateActive(State.Challenger))
				{
					root.ButtonAutoFollowShow(visible: true);
					root.transform.Find("SettingButton").gameObject.SetActive(value: true);
				}
				else
				{
					root.transform.Find("SettingButton").gameObject.SetActive(value: false);
				}
				root.transform.Find("ButtonDigitalZoom").gameObject.SetActive(value: true);
				root.ButtonCustomSkillShow(visible: true);
				root.transform.Find("ChallengerPanel/ViewChallenger/ChallengerButtons").gameObject.SetActive(value: true);
			}
		}

		/// <summary>
		/// Zoom mode: the zoom button stays visible so that OnCameraDigitalZoom can be used again
		/// to return to Safe.
		/// </summary>
		private class StateZoom : BRIREREL.Foundations.State<ViewSinglePlayer>
		{
			/// <summary>
			/// Set only in Enter, so Exit relies on Enter having run on this instance first.
			/// </summary>
			private ViewSinglePlayer mRoot;

			public override void Enter(ViewSinglePlayer root)
			{
				mRoot = root;
				mRoot.GetComponent<Animator>().Play("ZoomStateOpen");
				// Full opacity marks the zoom button as on; Exit sets alpha back to 0.5.
				mRoot.transform.Find("ButtonDigitalZoom").GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
				root.transform.Find("ButtonDigitalZoom").gameObject.SetActive(value: true);
				root.ButtonAutoFollowShow(visible: false);
				root.ButtonCustomSkillShow(visible: false);
				root.transform.Find("SettingButton").gameObject.SetActive(value: false);
				root.transform.Find("ChallengerPanel/ViewChallenger/ChallengerButtons").gameObject.SetActive(value: false);
				// Sends 400 to the digital zoom event on Enter, and Exit sends 100.
				EventMachine.SendEvent(SPEventID.Event_UI2RobotCameraDigitalZoom, 400);
			}

			public override void Exit(ViewSinglePlayer root)
			{
				mRoot.GetComponent<Animator>().Play("ZoomStateClose");
				mRoot.transform.Find("ButtonDigitalZoom").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
				EventMachine.SendEvent(SPEventID.Event_UI2RobotCameraDigitalZoom, 100);
			}
		}

		/// <summary>
		/// Follow mode hides most of the HUD and adds a follow panel while it is active.
		/// </summary>
		private class StateFollow : BRIREREL.Foundations.State<ViewSinglePlayer>
		{
			private ViewSinglePlayer mRoot;

			public override void Enter(ViewSinglePlayer root)
			{
				mRoot = root;
				mRoot.GetComponent<Animator>().Play("FollowStateOpen");
				// A new prefab instance is added under the FollowPanel container on each Enter;
				// Exit destroys every child, so repeated entries do not pile up copies.
				UnityEngine.Object.Instantiate(Resources.Load<GameObject>("FollowPanel"), mRoot.transform.Find("FollowPanel"));
				root.transform.Find("ButtonDigitalZoom").gameObject.SetActive(value: false);
				root.ButtonAutoFollowShow(visible: false);
				root.ButtonCustomSkillShow(visible: false);
				root.transform.Find("SettingButton").gameObject.SetActive(value: false);
				root.transform.Find("ChallengerPanel/ViewChallenger/ChallengerButtons").gameObject.SetActive(value: false);
				root.transform.Find("ReticlePanel").gameObject.SetActive(value: false);
				root.transform.Find("RobotInfoNode").gameObject.SetActive(value: false);
				root.transform.Find("RecordAudioPanel").gameObject.SetActive(value: false);
				root.transform.Find("RoboticArmControlPanelRoot").gameObject.SetActive(value: false);
			}

			public override void Exit(ViewSinglePlayer root)
			{
				// Walks children from last to first, e.g. with two children num is 1 then 0, so
				// every index read is valid while destroying.
				for (int num = root.transform.Find("FollowPanel").childCount - 1; num >= 0; num--)
				{
					UnityEngine.Object.Destroy(root.transform.Find("FollowPanel").GetChild(num).gameObject);
				}
				// Restores the panels that Enter hid; the buttons are not restored here but by
				// whichever state is entered next.
				root.transform.Find("ReticlePanel").gameObject.SetActive(value: true);
				root.transform.Find("RobotInfoNode").gameObject.SetActive(value: true);
				mRoot.GetComponent<Animator>().Play("FollowStateClose");
				root.transform.Find("RecordAudioPanel").gameObject.SetActive(value: true);
				root.transform.Find("RoboticArmControlPanelRoot").gameObject.SetActive(value: true);
			}
		}

		/// <summary>
		/// Custom-skill mode: shows the skill panel and hides the other mode buttons while a skill
		/// runs.
		/// </summary>
		private class StateCustomSkill : BRIREREL.Foundations.State<ViewSinglePlayer>
		{
			private ViewSinglePlayer mRoot;

			public override void Enter(ViewSinglePlayer root)
			{
				mRoot = root;
				OpenCustomSkillPanel(bShow: true);
				// Clears the status text so no message from an earlier run is shown.
				mRoot.transform.Find("CustomSkillPanel/ProgramStatus").GetComponent<Text>().text = "";
				Debuger.Log("log_ver1.0", "StateCustomSkill Enter");
				root.transform.Find("ButtonDigitalZoom").gameObject.SetActive(value: false);
				root.ButtonAutoFollowShow(visible: false);
				root.ButtonCustomSkillShow(visible: false);
				root.transform.Find("SettingButton").gameObject.SetActive(value: false);
				root.transform.Find("ChallengerPanel/ViewChallenger/ChallengerButtons").gameObject.SetActive(value: false);
			}

			public override void Exit(ViewSinglePlayer root)
			{
				OpenCustomSkillPanel(bShow: false);
				// Sends a stop request only if a skill is still running and not already stopping.
				// When OnRobotBuff ends the run, the flags are cleared before the switch to Safe,
				// so this call does nothing in that case.
				root.OnStopCustomSkill();
			}

			/// <summary>
			/// Showing activates the panel and plays the open clip. Hiding only plays the close
			/// clip and leaves the panel object active.
			/// </summary>
			private void OpenCustomSkillPanel(bool bShow)
			{
				CanvasGroup component = mRoot.transform.Find("CustomSkillPanel").GetComponent<CanvasGroup>();
				if (bShow)
				{
					mRoot.transform.Find("CustomSkillPanel").gameObject.SetActive(value: true);
					Animator component2 = mRoot.gameObject.GetComponent<Animator>();
					if (component2 != null)
					{
						component2.Play("AutoSkillStateOpen");
					}
				}
				else
				{
					Animator component3 = mRoot.gameObject.GetComponent<Animator>();
					if (component3 != null)
					{
						component3.Play("AutoSkillStateClose");
					}
				}
			}
		}

		/// <summary>
		/// Used as a global state. Its clips play on Animator layer 1, so they are separate from
		/// the base-layer clips used by the other states.
		/// </summary>
		private class StateChallenger : BRIREREL.Foundations.State<ViewSinglePlayer>
		{
			private ViewSinglePlayer mRoot;

			/// <summary>
			/// Whether the HP panel was visible on Enter, so that Exit only shows it again if it
			/// was visible before.
			/// </summary>
			private bool mIsHPPanelOpen;

			public override void Enter(ViewSinglePlayer root)
			{
				// Registered here and unregistered in Exit, so OnReadyAnimEnd only reacts while
				// challenger mode is active.
				EventMachine.Register(ChallengerEventID.ReadyAnimaEnd, OnReadyAnimEnd);
				mRoot = root;
				mRoot.GetComponent<Animator>().Play("ChallengerStateOpen", 1);
				mIsHPPanelOpen = mRoot.transform.Find("HPPanel").gameObject.activeSelf;
				if (mIsHPPanelOpen)
				{
					mRoot.transform.Find("HPPanel").gameObject.SetActive(value: false);
				}
				root.ButtonAutoFollowShow(visible: false);
				root.transform.Find("SettingButton").gameObject.SetActive(value: false);
				root.transform.Find("RecordAudioPanel").gameObject.SetActive(value: false);
				root.transform.Find("RoboticArmControlPanelRoot").gameObject.SetActive(value: false);
			}

			public override void Exit(ViewSinglePlayer root)
			{
				mRoot.GetComponent<Animator>().Play("ChallengerStateClose", 1);
				if (mIsHPPanelOpen)
				{
					mRoot.transform.Find("HPPanel").gameObject.SetActive(value: true);
				}
				EventMachine.Unregister(ChallengerEventID.ReadyAnimaEnd, OnReadyAnimEnd);
				root.ButtonAutoFollowShow(visible: true);
				root.transform.Find("SettingButton").gameObject.SetActive(value: true);
				root.transform.Find("RecordAudioPanel").gameObject.SetActive(value: true);
				root.transform.Find("RoboticArmControlPanelRoot").gameObject.SetActive(value: true);
			}

			/// <summary>
			/// Leaves the current mode. In Zoom it calls OnCameraDigitalZoom, which toggles back to
			/// Safe when the robot is connected; in CustomSkill it requests a stop.
			/// </summary>
			public void OnGameFinish(params object[] args)
			{
				if ((State)(object)mRoot.mStateMachine.CurrentStateKey() == State.Zoom)
				{
					mRoot.OnCameraDigitalZoom();
				}
				else if ((State)(object)mRoot.mStateMachine.CurrentStateKey() == State.CustomSkill)
				{
					mRoot.OnStopCustomSkill();
				}
			}

			/// <summary>
			/// Puts FPVScreen back as the first sibling through HideAllUI(false).
			/// </summary>
			public void OnReadyAnimEnd(params object[] args)
			{
				mRoot.HideAllUI(hide: false);
			}
		}

		/// <summary>
		/// Global state while HP is zero: hides the joystick, shows the revive panel and sends true
		/// to lock robot control. Exit reverses each of these steps.
		/// </summary>
		private class StateDead : BRIREREL.Foundations.State<ViewSinglePlayer>
		{
			public override void Enter(ViewSinglePlayer root)
			{
				root.ButtonAutoFollowShow(visible: false);
				root.transform.Find("JoystickPanel").gameObject.SetActive(value: false);
				root.transform.Find("RevivedPanel").gameObject.SetActive(value: true);
				EventMachine.SendEvent(CommonEventID.Event_RobotLockControl, true);
			}

			public override void Exit(ViewSinglePlayer root)
			{
				root.ButtonAutoFollowShow(visible: true);
				root.transform.Find("JoystickPanel").gameObject.SetActive(value: true);
				root.transform.Find("RevivedPanel").gameObject.SetActive(value: false);
				EventMachine.SendEvent(CommonEventID.Event_RobotLockControl, false);
			}
		}

		/// <summary>
		/// Set to true by OnStatePlay; nothing in this class sets it back to false.
		/// </summary>
		private bool mIsPlay;

		/// <summary>
		/// Updated by Event_RobotIsConnect. Zoom, custom skill and auto-follow all check it first
		/// and show a toast when it is false.
		/// </summary>
		private bool IsRobotConnect;

		private bool IsClawConnect;

		private bool IsArmConnect;

		/// <summary>
		/// Whether HP was zero at the last HP event, so OnRobotHPChange only acts when this
		/// changes.
		/// </summary>
		private bool mIsDead;

		private bool IsGimbalConnect;

		private bool isInRoboticArmControlMode;

		/// <summary>
		/// True from a successful start callback until OnRobotBuff reports that the skill has
		/// ended.
		/// </summary>
		private bool IsCustomSkillRuning;

		/// <summary>
		/// True from a stop request until the failure callback or OnRobotBuff clears it; it blocks
		/// both a new start and a repeated stop.
		/// </summary>
		private bool IsCustomSkillStoping;

		protected StateMachine<ViewSinglePlayer> mStateMachine;

		/// <summary>
		/// Adds the shared prefabs and renames them without the "(Clone)" suffix so that path
		/// lookups such as "ChallengerPanel/ViewChallenger/ChallengerButtons" work. Awake runs
		/// before Start, so these children exist before InitState and the states look them up.
		/// </summary>
		private void Awake()
		{
			GameObject obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("CommonMediaPanel"), base.transform.Find("CommonMediaPanel"));
			obj.name = "CommonMediaPanel";
			obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ViewChallenger"), base.transform.Find("ChallengerPanel"));
			obj.name = "ViewChallenger";
		}

		private void Start()
		{
			// Builds the machine before any handler is registered, because the handlers use
			// mStateMachine.
			InitState();
			EventMachine.Register(SPEventID.Event_StatePlay, OnStatePlay);
			EventMachine.Register(SPEventID.Event_BloodEnable, OnBloodEnable);
			EventMachine.Register(SPEventID.Event_RobotBuff, OnRobotBuff);
			EventMachine.Register(SPEventID.Event_UI2AutoFollow, OnAutoFollow);
			EventMachine.Register(CommonEventID.Event_UIView_Open, OnSettingViewOpen);
			EventMachine.Register(CommonEventID.Event_UIView_Close, OnSettingViewClose);
			EventMachine.Register(CommonEventID.Event_RobotHPChange, OnRobotHPChange);
			EventMachine.Register(CommonEventID.Event_RobotClawConnect, OnRobotClawConnect);
			EventMachine.Register(CommonEventID.Event_RobotArmConnect, OnRobotArmConnect);
			EventMachine.Register(CommonEventID.Event_RobotIsConnect, OnRobotIsConnect);
			EventMachine.Register(CommonEventID.Event_RobotGimbalConnect, OnGimbalConnect);
			EventMachine.Register(CommonEventID.Event_RoboticArmControlPanel, OnOpenRoboticArmControlPanel);
			EventMachine.Register(CommonEventID.Event_GamePadMouseRightButton, OnGamePadMouseRightButton);
			EventMachine.Register(CommonEventID.Event_GamePadFn, OnGamePadFn);
			EventMachine.Register(ChallengerEventID.StartChallengerMode, OnChallengerStateStart);
			EventMachine.Register(ChallengerEventID.EndChallengerMode, OnChallengerStateEnd);
			EventMachine.Register(CommonEventID.Event_RoboticArmControlMode, OnRoboticArmControlMode);
			Input.multiTouchEnabled = true;
			// Requests the connection state; the reply reaches OnRobotIsConnect, which is
			// registered above.
			EventMachine.SendEvent(CommonEventID.Event_GetRobotIsConnect);
			EventMachine.SendEvent(CommonEventID.Event_RobotEnterFPV, true);
			ProductIdentifyManager.defaultManager().OnProductChangedAction += OnProductTypeChanged;
			// Called once directly so the arm panel matches the current product without waiting
			// for the product to change.
			OnProductTypeChanged(ProductIdentifyManager.defaultManager().Category, ProductIdentifyManager.defaultManager().ProductType);
			StatisticManager.Count(StatisticType.EnterSinglePlayer);
		}

		/// <summary>
		/// Reverses Start: sends false for FPV and removes every handler that Start registered,
		/// including the product-change action.
		/// </summary>
		private void OnDestroy()
		{
			EventMachine.SendEvent(CommonEventID.Event_RobotEnterFPV, false);
			EventMachine.Unregister(SPEventID.Event_StatePlay, OnStatePlay);
			EventMachine.Unregister(SPEventID.Event_BloodEnable, OnBloodEnable);
			EventMachine.Unregister(SPEventID.Event_RobotBuff, OnRobotBuff);
			EventMachine.Unregister(SPEventID.Event_UI2AutoFollow, OnAutoFollow);
			EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnSettingViewOpen);
			EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnSettingViewClose);
			EventMachine.Unregister(CommonEventID.Event_RobotHPChange, OnRobotHPChange);
			EventMachine.Unregister(CommonEventID.Event_RobotClawConnect, OnRobotClawConnect);
			EventMachine.Unregister(CommonEventID.Event_RobotArmConnect, OnRobotArmConnect);
			EventMachine.Unregister(CommonEventID.Event_RobotIsConnect, OnRobotIsConnect);
			EventMachine.Unregister(CommonEventID.Event_RobotGimbalConnect, OnGimbalConnect);
			EventMachine.Unregister(CommonEventID.Event_RoboticArmControlPanel, OnOpenRoboticArmControlPanel);
			EventMachine.Unregister(CommonEventID.Event_RoboticArmControlMode, OnRoboticArmControlMode);
			EventMachine.Unregister(CommonEventID.Event_GamePadMouseRightButton, OnGamePadMouseRightButton);
			EventMachine.Unregister(CommonEventID.Event_GamePadFn, OnGamePadFn);
			EventMachine.Unregister(ChallengerEventID.StartChallengerMode, OnChallengerStateStart);
			EventMachine.Unregister(ChallengerEventID.EndChallengerMode, OnChallengerStateEnd);
			ProductIdentifyManager.defaultManager().OnProductChangedAction -= OnProductTypeChanged;
		}

		/// <summary>
		/// Forwards the frame tick to the state machine.
		/// </summary>
		private void Update()
		{
			mStateMachine.Update();
		}

		/// <summary>
		/// Only a false value acts, going through OnOpenAutoFollowPanel and its checks back to
		/// Safe; a true value is ignored.
		/// </summary>
		private void OnAutoFollow(params object[] args)
		{
			if (!(bool)args[0])
			{
				OnOpenAutoFollowPanel(value: false);
			}
		}

		/// <summary>
		/// Buff 1600 turning off while a skill runs ends the run. The spinner is stopped and both
		/// flags are cleared before the switch to Safe, so StateCustomSkill.Exit does not send
		/// another stop.
		/// </summary>
		private void OnRobotBuff(params object[] args)
		{
			int num = (int)args[0];
			bool flag = (bool)args[1];
			if (num == 1600 && !flag && IsCustomSkillRuning)
			{
				DOTween.Kill(base.transform.Find("CustomSkillPanel/Loading"));
				base.transform.Find("CustomSkillPanel/Loading").gameObject.SetActive(value: false);
				IsCustomSkillRuning = false;
				IsCustomSkillStoping = false;
				CustomSkillCallBack(isOn: false);
			}
		}

		/// <summary>
		/// The game is paused only while the Setting view is open; other views are ignored.
		/// </summary>
		private void OnSettingViewOpen(params object[] args)
		{
			if ((ModuleType)args[0] == ModuleType.MT_Setting)
			{
				EventMachine.SendEvent(SPEventID.Event_UI2Pause, true);
			}
		}

		private void OnSettingViewClose(params object[] args)
		{
			if ((ModuleType)args[0] == ModuleType.MT_Setting)
			{
				EventMachine.SendEvent(SPEventID.Event_UI2Pause, false);
			}
		}

		private void OnStatePlay(params object[] args)
		{
			mIsPlay = true;
		}

		/// <summary>
		/// HP counts as dead only when it is exactly 0. Going from 10 to 0 switches to Safe and
		/// sets Dead; 0 followed by 0 does nothing; going from 0 to 5 removes Dead.
		/// </summary>
		private void OnRobotHPChange(params object[] args)
		{
			bool flag = (float)args[0] == 0f;
			if (mIsDead != flag)
			{
				if (flag)
				{
					// Switching to Safe first runs the Exit of any Zoom, Follow or CustomSkill
					// mode before Dead is set on top.
					mStateMachine.ChangeState(State.Safe);
					mStateMachine.SetGlobalState(State.Dead);
				}
				else
				{
					mStateMachine.RemoveGlobalState(mStateMachine.Get(State.Dead));
				}
			}
			mIsDead = flag;
		}

		private void OnRobotClawConnect(params object[] args)
		{
			bool isClawConnect = (bool)args[0];
			IsClawConnect = isClawConnect;
		}

		private void OnRobotArmConnect(params object[] args)
		{
			bool isArmConnect = (bool)args[0];
			IsArmConnect = isArmConnect;
		}

		private void OnRobotIsConnect(params object[] args)
		{
			bool isRobotConnect = (bool)args[0];
			// Any report, whether connected or not, resets the HUD to Safe.
			mStateMachine.ChangeState(State.Safe);
			IsRobotConnect = isRobotConnect;
		}

		private void OnGimbalConnect(params object[] args)
		{
			bool isGimbalConnect = (bool)args[0];
			IsGimbalConnect = isGimbalConnect;
		}

		/// <summary>
		/// FirePanel is hidden while the arm control panel is open and shown when it closes.
		/// </summary>
		private void OnOpenRoboticArmControlPanel(params object[] args)
		{
			if ((bool)args[0])
			{
				base.transform.Find("FirePanel").gameObject.SetActive(value: false);
			}
			else
			{
				base.transform.Find("FirePanel").gameObject.SetActive(value: true);
			}
		}

		/// <summary>
		/// In arm control mode the zoom button's WinButtonClick is disabled, and it is enabled
		/// again when the mode ends. Both branches check that the component exists.
		/// </summary>
		private void OnRoboticArmControlMode(params object[] args)
		{
			bool flag = (bool)args[0];
			isInRoboticArmControlMode = flag;
			if (isInRoboticArmControlMode)
			{
				WinButtonClick component = base.transform.Find("ButtonDigitalZoom").GetComponent<WinButtonClick>();
				if (component != null)
				{
					component.enabled = false;
				}
			}
			else
			{
				WinButtonClick component2 = base.transform.Find("ButtonDigitalZoom").GetComponent<WinButtonClick>();
				if (component2 != null)
				{
					component2.enabled = true;
				}
			}
		}

		private void OnProductTypeChanged(BRIRERELProductCategory category, BRIRERELProductType productType)
		{
			// Value 2 shows the arm panel, the two named types hide it, and any other type leaves
			// it unchanged.
			switch (productType)
			{
			case (BRIRERELProductType)2:
				break;
			default:
				return;
			case BRIRERELProductType.Tello:
			case BRIRERELProductType.TelloEDU:
				base.transform.Find("RoboticArmControlPanelRoot/RoboticArmControlPanel").gameObject.SetActive(value: false);
				return;
			}
			base.transform.Find("RoboticArmControlPanelRoot/RoboticArmControlPanel").gameObject.SetActive(value: true);
		}

		/// <summary>
		/// Unpauses the game and slides the pause background out. The FG object is shown during the
		/// tween and hidden with the panel when it ends.
		/// </summary>
		public void BackToPlay()
		{
			EventMachine.SendEvent(SPEventID.Event_UI2Pause, false);
			base.transform.Find("PausePanel/FG").gameObject.SetActive(value: true);
			// The width is cast to int and the target x is minus half of it, e.g. a 600-wide
			// background ends at x = -300 after 0.3 s.
			int width = (int)base.transform.Find("PausePanel/BgImage").GetComponent<RectTransform>().rect.width;
			RectTransform rectTrans = base.transform.Find("PausePanel/BgImage").GetComponent<RectTransform>();
			DOTween.To(() => rectTrans.anchoredPosition, delegate(Vector2 v)
			{
				rectTrans.anchoredPosition = v;
			}, new Vector2((float)(-width) / 2f, 0f), 0.3f).OnComplete(delegate
			{
				base.transform.Find("PausePanel/FG").gameObject.SetActive(value: false);
				base.transform.Find("PausePanel").gameObject.SetActive(value: false);
			});
		}

		/// <summary>
		/// Only the confirm action acts: it switches to Safe, which runs the active mode's Exit,
		/// before sending Event_UIEnd.
		/// </summary>
		public void BackToMenu()
		{
			InfoShow.ShowSelectPrompt(Languages.GetTextByKey("single_play_quit_info"), delegate
			{
				mStateMachine.ChangeState(State.Safe);
				EventMachine.SendEvent(SPEventID.Event_UIEnd);
			}, null, Languages.GetTextByKey("common_popup_title_tip"), Languages.GetTextByKey("single_play_quit_yes"), Languages.GetTextByKey("single_play_quit_no"));
		}

		public void OpenSetting()
		{
			EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Setting);
		}

		public void OnChallengerClosed(params object[] args)
		{
			_ = (bool)args[0];
			// The bool argument is read but does not affect the result; the view always returns to
			// Safe.
			mStateMachine.ChangeState(State.Safe);
		}

		public void SetCameraType(int type)
		{
			EventMachine.SendEvent(SPEventID.Event_UI2RobotCameraMode, type);
		}

		/// <summary>
		/// Toggles zoom, but only while the robot is connected.
		/// </summary>
		public void OnCameraDigitalZoom()
		{
			if (!IsRobotConnect)
			{
				Toast.MakeMessage(Languages.GetTextByKey("single_device_not_connect"), ToastSheme.Warning);
				return;
			}
			// From Zoom the toggle goes to Safe; from Safe, Follow or CustomSkill it goes to Zoom.
			bool flag = (State)(object)mStateMachine.CurrentStateKey() == State.Zoom;
			mStateMachine.ChangeState(flag ? State.Safe : State.Zoom);
		}

		/// <summary>
		/// Keeps the button object active but turns off clicks and its image, and hides InfoText if
		/// that child exists.
		/// </summary>
		private void ButtonAutoFollowShow(bool visible)
		{
			if (base.transform.Find("ButtonAutoFollow/InfoText") != null)
			{
				base.transform.Find("ButtonAutoFollow/InfoText").gameObject.SetActive(visible);
			}
			base.transform.Find("ButtonAutoFollow").GetComponent<Button>().interactable = visible;
			base.transform.Find("ButtonAutoFollow").GetComponent<Image>().enabled = visible;
		}

		/// <summary>
		/// Works the same way as ButtonAutoFollowShow, for the custom-skill button.
		/// </summary>
		private void ButtonCustomSkillShow(bool visible)
		{
			if (base.transform.Find("ButtonCustomSkill/InfoText") != null)
			{
				base.transform.Find("ButtonCustomSkill/InfoText").gameObject.SetActive(visible);
			}
			base.transform.Find("ButtonCustomSkill").GetComponent<Button>().interactable = visible;
			base.transform.Find("ButtonCustomSkill").GetComponent<Image>().enabled = visible;
		}

		/// <summary>
		/// Maps skill on and off to CustomSkill and Safe.
		/// </summary>
		private void CustomSkillCallBack(bool isOn)
		{
			if (isOn)
			{
				mStateMachine.ChangeState(State.CustomSkill);
			}
			else
			{
				mStateMachine.ChangeState(State.Safe);
			}
		}

		/// <summary>
		/// A start is only sent when the robot is connected, no run or stop is pending, and a
		/// project exists for skill index "0".
		/// </summary>
		public void OnSendCustomSkill()
		{
			if (!IsRobotConnect)
			{
				Toast.MakeMessage(Languages.GetTextByKey("single_device_not_connect"), ToastSheme.Warning);
			}
			else if (!IsCustomSkillStoping && !IsCustomSkillRuning)
			{
				if (Singleton<BRIRERELLabManager>.Instance.ProjectBySkillIndex("0") == null)
				{
					Toast.MakeMessage(Languages.GetTextByKey("popup_APM_desc"), ToastSheme.Error);
					return;
				}
				Action<bool> callBack = delegate(bool result)
				{
					if (result)
					{
						// The flag is checked again inside the callback, so a second success
						// result does not enter CustomSkill twice.
						if (!IsCustomSkillRuning)
						{
							IsCustomSkillRuning = true;
							CustomSkillCallBack(isOn: true);
						}
					}
					else
					{
						Toast.MakeMessage(Languages.GetTextByKey("popup_APM_send_failed"), ToastSheme.Error);
					}
				};
				EventMachine.SendEvent(SPEventID.Event_UI2RobotCustomSkill, true, callBack);
			}
		}

		/// <summary>
		/// Sends the stop request, then marks it as pending and starts the loader spinning. Success
		/// is handled by OnRobotBuff; failure clears the pending flag and hides the loader.
		/// </summary>
		public void OnStopCustomSkill()
		{
			if (!IsCustomSkillStoping && IsCustomSkillRuning)
			{
				Action<bool> callBack = delegate(bool result)
				{
					if (!result)
					{
						IsCustomSkillStoping = false;
						DOTween.Kill(base.transform.Find("CustomSkillPanel/Loading"));
						base.transform.Find("CustomSkillPanel/Loading").gameObject.SetActive(value: false);
						Debug.LogError(Languages.GetTextByKey("popup_APM_stop_failed"));
					}
				};
				EventMachine.SendEvent(SPEventID.Event_UI2RobotCustomSkill, false, callBack);
				IsCustomSkillStoping = true;
				base.transform.Find("CustomSkillPanel/Loading").gameObject.SetActive(value: true);
				// Resets the rotation and kills any running tween before starting an endless
				// linear 360° spin each second, so spins never stack.
				base.transform.Find("CustomSkillPanel/Loading").GetComponent<RectTransform>().rotation = Quaternion.identity;
				DOTween.Kill(base.transform.Find("CustomSkillPanel/Loading"));
				base.transform.Find("CustomSkillPanel/Loading").DORotate(Vector3.forward * 360f, 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear)
					.SetLoops(-1);
			}
		}

		public void OnRobotRevived()
		{
			EventMachine.SendEvent(SPEventID.Event_RobotRevied);
		}

		/// <summary>
		/// Ignored while Dead is active. It needs both the robot and the gimbal to be connected
		/// before switching to Follow (true) or Safe (false).
		/// </summary>
		public void OnOpenAutoFollowPanel(bool value)
		{
			if (!mStateMachine.IsGlobalStateActive(State.Dead))
			{
				if (!IsRobotConnect)
				{
					Toast.MakeMessage(Languages.GetTextByKey("single_device_not_connect"), ToastSheme.Warning);
				}
				else if (!IsGimbalConnect)
				{
					Toast.MakeMessage(Languages.GetTextByKey("single_tracking_gimbal_not_connected"), ToastSheme.Warning);
				}
				else if (value)
				{
					mStateMachine.ChangeState(State.Follow);
				}
				else
				{
					mStateMachine.ChangeState(State.Safe);
				}
			}
		}

		public void OnControlClaw()
		{
		}

		public void OnControlClawToggle()
		{
		}

		public void OnOpenChallenger()
		{
			base.transform.Find("ChallengerShoot/ViewChallenger").gameObject.SetActive(value: true);
		}

		/// <summary>
		/// A right-button press acts as a click on the zoom button.
		/// </summary>
		public void OnGamePadMouseRightButton(params object[] args)
		{
			if ((bool)args[0])
			{
				WinButtonClick.ButtonInvoke(base.transform.Find("ButtonDigitalZoom").GetComponent<Button>());
			}
		}

		/// <summary>
		/// An Fn press clicks the panel's Close button while a skill runs, and otherwise clicks the
		/// custom-skill button.
		/// </summary>
		public void OnGamePadFn(params object[] args)
		{
			if (!(bool)args[0])
			{
				return;
			}
			if (IsCustomSkillRuning)
			{
				WinButtonClick.ButtonInvoke(base.transform.Find("CustomSkillPanel/Close").GetComponent<Button>());
				return;
			}
			WinButtonClick.ButtonInvoke(base.transform.Find("ButtonCustomSkill").GetComponent<Button>());
		}

		private void OnBloodEnable(params object[] args)
		{
			Debuger.Log("log_ver1.0", "OnBloodEnable");
			int num = (int)args[0];
			// The HP panel is shown only when the argument equals 1; any other value hides it.
			base.transform.Find("HPPanel").gameObject.SetActive((num == 1) ? true : false);
		}

		/// <summary>
		/// Shows the ON or OFF label that matches the value and sends the value on.
		/// </summary>
		public void OnOpenManualSafety(bool value)
		{
			base.transform.Find("PausePanel/BgImage/ManualSafetyButton/Text_OFF").gameObject.SetActive(!value);
			base.transform.Find("PausePanel/BgImage/ManualSafetyButton/Text_ON").gameObject.SetActive(value);
			EventMachine.SendEvent(SPEventID.Event_UI2ManualSafety, value);
		}

		public void OnChallengerStateStart(params object[] args)
		{
			// Challenger mode can only start from Safe; requests in any other state are dropped.
			if ((State)(object)mStateMachine.CurrentStateKey() != State.Safe)
			{
				return;
			}
			mStateMachine.SetGlobalState(State.Challenger);
			HideAllUI(hide: true);
		}

		public void OnChallengerStateEnd(params object[] args)
		{
			mStateMachine.RemoveGlobalState(mStateMachine.Get(State.Challenger));
			HideAllUI(hide: false);
		}

		/// <summary>
		/// Hiding moves FPVScreen directly before ChallengerPanel. For example, with FPVScreen at 0
		/// and ChallengerPanel at 8, FPVScreen ends at 7 and ChallengerPanel at 8, so FPVScreen
		/// draws over every earlier sibling. Unhiding makes it the first sibling again, so it draws
		/// beneath the rest.
		/// </summary>
		private void HideAllUI(bool hide)
		{
			if (hide)
			{
				int siblingIndex = base.transform.Find("ChallengerPanel").GetSiblingIndex();
				base.transform.Find("FPVScreen").SetSiblingIndex(siblingIndex - 1);
			}
			else
			{
				base.transform.Find("FPVScreen").SetAsFirstSibling();
			}
		}

		/// <summary>
		/// Registers one instance of each state and starts in Safe.
		/// </summary>
		private void InitState()
		{
			mStateMachine = new StateMachine<ViewSinglePlayer>(this);
			mStateMachine.Add(State.Safe, new StateSafe());
			mStateMachine.Add(State.Zoom, new StateZoom());
			mStateMachine.Add(State.Follow, new StateFollow());
			mStateMachine.Add(State.CustomSkill, new StateCustomSkill());
			mStateMachine.Add(State.Challenger, new StateChallenger());
			mStateMachine.Add(State.Dead, new StateDead());
			mStateMachine.SetCurrentState(State.Safe);
		}
	}
}

  /*
   * Drives the first-person battle HUD: it hides and shows panels, animates skill and kill-feed
   * widgets, and turns button presses into requests on the shared event bus. Awake registers every
   * event handler, hides most panels and announces FPV entry; Start then stores the local player
   * ID that buff events are matched against; OnDestroy unregisters each handler and announces the
   * exit. The handlers share a few flags between them. mPlayerState gates the action buttons, the
   * custom-skill running and stopping flags drive the custom skill panel, isInBadBuffEffect blocks
   * that skill, isBattleEnd silences gamepad input, and mPopWindowCount decides when pause is
   * lifted. Public methods act as UI button callbacks, and the gamepad handlers reach them by
   * invoking those buttons.
   */
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using UnityEngine;
  using UnityEngine.UI;
  using BRIREREL;
  using BRIREREL.Base.Service;
  using BRIREREL.Foundations;
  using static BRIREREL.Foundations.BaseEventMachine;
  using BRIREREL.Foundations.BaseUI;
  using Base.TOOL;
  using UI;
  using BRIREREL.Foundations;
  using System.Timers;
  using DG.Tweening;
  using Module.Battle.System;

  namespace Module.Battle.View
  {
      public class ViewBattleFPV : MonoBehaviour
      {
          /// <summary>
          /// Stays -1 until Start finds the local player's ID. OnRobotBuff compares it with the
          /// event's player ID, so before Start only an event carrying -1 would match.
          /// </summary>
          private int mCurrPlayerID = -1;
          /// <summary>
          /// Number of counted pop-up views open right now. ShowCursor adds 1 for each open and
          /// takes 1 away for each close. OnViewClose sends the unpause only when the count drops
          /// to zero or below.
          /// </summary>
          private int mPopWindowCount;
          /// <summary>
          /// Latest isAdd value for each buff ID seen for the local player. Entries are never
          /// removed; a removed buff just stays at false.
          /// </summary>
          Dictionary<int, bool> buffStatus = new Dictionary<int, bool>();
          /// <summary>
          /// While any of these IDs is true in buffStatus, the custom-skill button is
          /// non-interactable and OnSendCustomSkill returns early.
          /// </summary>
          List<int> badBuffIDs = new List<int> { 1501, 1502 };
          bool isInBadBuffEffect;

          private void Awake()
          {
              
              // Every registration here has a matching Unregister in OnDestroy, and the
              // product-change subscription is removed there too. Any handler added here needs the
              // same pairing.
              COMMON.EventMachine.Register(COMMON.CommonEventID.Event_UIView_Open, OnViewOpen);
              COMMON.EventMachine.Register(COMMON.CommonEventID.Event_UIView_Close, OnViewClose);
              COMMON.EventMachine.Register(COMMON.CommonEventID.Event_RobotIsConnect, OnRobotIsConnect);
              COMMON.EventMachine.Register(COMMON.CommonEventID.Event_RobotInfraredRaySkillCD, OnInfraredRaySkillCD);
              COMMON.EventMachine.Register(COMMON.CommonEventID.Event_RecordAudio_OpenMsgPanel, OnOpenRecordAudioMsgPanel);
              COMMON.EventMachine.Register(BattleEventID.EventID_GetRandomSkillUI, OnGetRandomSkillUI);
              COMMON.EventMachine.Register(BattleEventID.EventID_SendRandomSkillUI, OnSendRandomSkillUI);
              COMMON.EventMachine.Register(BattleEventID.EventID_RandomSKillCDUI, OnRandomSkillCDUI);
              COMMON.EventMachine.Register(BattleEventID.EventID_PublicScreenInfo, OnPublicScreenInfo);
              COMMON.EventMachine.Register(BattleEventID.EventID_RobotBuff, OnRobotBuff);
              COMMON.EventMachine.Register(COMMON.CommonEventID.Event_GamePadMouseRightButton, OnGamePadMouseRightButton);
              COMMON.EventMachine.Register(COMMON.CommonEventID.Event_GamePadC2, OnGamePadC2);
              COMMON.EventMachine.Register(COMMON.CommonEventID.Event_GamePadFn, OnGamePadFn);
              // Team and arena modes send their revive and dead events under different IDs, and
              // both pairs feed the same two handlers.
              COMMON.EventMachine.Register(BattleTeamEventID.EventID_RobotRevive, OnRobotRevive);
              COMMON.EventMachine.Register(BattleTeamEventID.EventID_RobotDead, OnDead);
              COMMON.EventMachine.Register(BattleArenaEventID.EventID_RobotRevive, OnRobotRevive);
              COMMON.EventMachine.Register(BattleArenaEventID.EventID_RobotDead, OnDead);
              COMMON.EventMachine.Register(BattleEventID.EventID_BattleEnd, OnBattleEnd);
              COMMON.EventMachine.Register(BattleRaceEventID.EventID_ShowFinalRankUI, OnShowFinalRank);
              //机械臂
              COMMON.EventMachine.Register(COMMON.CommonEventID.Event_RoboticArmControlPanel, OnOpenRoboticArmControlPanel);
              COMMON.EventMachine.Register(COMMON.CommonEventID.Event_RoboticArmControlMode, OnRoboticArmControlMode);
              //飞机参数类型
              ProductIdentifyManager.defaultManager().OnProductChangedAction += OnProductTypeChanged;

              // Runs the handler once with the manager's current category and type. This is the
              // same path a later product change takes.
              OnProductTypeChanged(ProductIdentifyManager.defaultManager().Category, ProductIdentifyManager.defaultManager().ProductType);

              // Paired with the false sent from OnDestroy, so listeners see FPV entry and exit as
              // a matched pair.
              COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotEnterFPV, true);

              // The media panel prefab is placed under MediaPanel. MediaPanel's CanvasGroup alpha
              // is set to 0 further down, so it starts invisible.
              GameObject fpvMediaPanel = Instantiate(Resources.Load<GameObject>("CommonMediaPanel"), transform.Find("MediaPanel"));

              // Computed once here from the full-display setting. OnGetRandomSkillUI uses it to
              // turn normalized vision rects into UI units, so a change to the setting after Awake
              // does not reach this value.
              FPVSize = COMMON.Common.GetFPVSize(IsFullDisplay);

              transform.Find("JoystickPanel").gameObject.SetActive(false);
              Vector2 anchoredPosition = transform.Find("PublicScreenPanel/PublicScreen").GetComponent<RectTransform>().anchoredPosition;
              // Shifts the public screen left by the notch height. For example, an x of 100 with a
              // notch of 44 becomes 56.
              transform.Find("PublicScreenPanel/PublicScreen").GetComponent<RectTransform>().anchoredPosition = new Vector2(anchoredPosition.x - COMMON.GlobeValue.NotchHeight, anchoredPosition.y);
              transform.Find("JoystickPanel").gameObject.SetActive(false);
              transform.Find("FirePanel").gameObject.SetActive(false);
              transform.Find("ReticlePanel").gameObject.SetActive(false);
              transform.Find("OverheatPanel").gameObject.SetActive(false);
              transform.Find("GimbalInfo").gameObject.SetActive(false);
              transform.Find("ButtonDigitalZoom").gameObject.SetActive(false);
              transform.Find("ButtonCustomSkill").gameObject.SetActive(false);
              transform.Find("ButtonRandomSkill").gameObject.SetActive(false);

              transform.Find("MediaPanel").GetComponent<CanvasGroup>().alpha = 0;
              transform.Find("RecordAudioPanel").gameObject.SetActive(false);
              transform.Find("RoboticArmControlPanelRoot/RoboticArmControlPanel").gameObject.SetActive(false);
              // RobotInfoNode is a sibling under the parent, not a child of this view.
              transform.parent.Find("RobotInfoNode").gameObject.SetActive(false);

              // The true argument makes the search include buttons under inactive objects, so
              // buttons in the node that was just hidden are reset as well.
              foreach (Button btn in transform.parent.Find("RobotInfoNode").GetComponentsInChildren<Button>(true))
              {
                  btn.interactable = true; //需要切换为 true 才能恢复。
              }
          }

		void Start()
		{
              // If the BattleData path has no ID node, mCurrPlayerID stays -1.
              IDataNode playerID = COMMON.Common.FindData("BattleData", "LocalPlayerData", "ID");
              if (playerID != null)
              {
                  mCurrPlayerID = playerID.GetValue<int>();
              }
          }
  
          void OnDestroy()
          {
              
              // OpenCustomSkillPanel may have added this Animator to the parent at run time.
              // Removing it here keeps it from outliving this view on the parent.
              Animator anim = transform.parent.GetComponent<Animator>();
              if(anim != null) { 
                Destroy(anim);
              }
              COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_RobotIsConnect, OnRobotIsConnect);
              COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_RobotInfraredRaySkillCD, OnInfraredRaySkillCD);
              COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_RecordAudio_OpenMsgPanel, OnOpenRecordAudioMsgPanel);

              COMMON.EventMachine.Unregister(BattleEventID.EventID_GetRandomSkillUI, OnGetRandomSkillUI);
              COMMON.EventMachine.Unregister(BattleEventID.EventID_SendRandomSkillUI, OnSendRandomSkillUI);
              COMMON.EventMachine.Unregister(BattleEventID.EventID_RandomSKillCDUI, OnRandomSkillCDUI);
              COMMON.EventMachine.Unregister(BattleEventID.EventID_PublicScreenInfo, OnPublicScreenInfo);
              COMMON.EventMachine.Unregister(BattleEventID.EventID_RobotBuff, OnRobotBuff);
              COMMON.EventMachine.Unregister(BattleTeamEventID.EventID_RobotRevive, OnRobotRevive);
              COMMON.EventMachine.Unregister(BattleTeamEventID.EventID_RobotDead, OnDead);
              COMMON.EventMachine.Unregister(BattleArenaEventID.EventID_RobotRevive, OnRobotRevive);
              COMMON.EventMachine.Unregister(BattleArenaEventID.EventID_RobotDead, OnDead);
              COMMON.EventMachine.Unregister(BattleEventID.EventID_BattleEnd, OnBattleEnd);
              COMMON.EventMachine.Unregister(BattleRaceEventID.EventID_ShowFinalRankUI, OnShowFinalRank);
              COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_RoboticArmControlPanel, OnOpenRoboticArmControlPanel);
              COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_RoboticArmControlMode, OnRoboticArmControlMode);

              ProductIdentifyManager.defaultManager().OnProductChangedAction -= OnProductTypeChanged;

              COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_GamePadMouseRightButton, OnGamePadMouseRightButton);
              COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_GamePadC2, OnGamePadC2);
              COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_GamePadFn, OnGamePadFn);

              COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_UIView_Open, OnViewOpen);
              COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_UIView_Close, OnViewClose);
              // Mirrors the true sent in Awake.
              COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_RobotEnterFPV, false);
          }

          void OnViewOpen(params object[] args)
          {
              // args[0] holds the opened view's ModuleType. Toast, loading and waiting views are
              // skipped, so they neither count as pop-ups nor pause the battle.
              if((COMMON.ModuleType)args[0] == COMMON.ModuleType.MT_Toast
                  || (COMMON.ModuleType)args[0] == COMMON.ModuleType.MT_Loading || (COMMON.ModuleType)args[0] == COMMON.ModuleType.MT_Waitting)
              {
                  return;
              }
              ShowCursor(true);
              // Every counted open sends pause true, even if another pop-up is already open.
              COMMON.EventMachine.SendEvent(BattleEventID.EventID_UI2Pause, true);
          }

          void OnViewClose(params object[] args)
          {
              // Uses the same exclusions as OnViewOpen, so opens and closes of excluded views
              // never change the counter.
              if((COMMON.ModuleType)args[0] == COMMON.ModuleType.MT_Toast
                  || (COMMON.ModuleType)args[0] == COMMON.ModuleType.MT_Loading || (COMMON.ModuleType)args[0] == COMMON.ModuleType.MT_Waitting)
              {
                  return;
              }

              ShowCursor(false);

              // Unpause waits until every counted window is closed. For example, with two pop-ups
              // open the count is 2; the first close leaves 1 and sends nothing, and the second
              // close brings it to 0 and unpauses.
              if (mPopWindowCount <= 0)
              {
                  COMMON.EventMachine.SendEvent(BattleEventID.EventID_UI2Pause, false);
              }
          }

          /// <summary>
          /// Only logs and moves mPopWindowCount up or down; nothing else is changed here.
          /// </summary>
          private void ShowCursor(bool bShow)
          {
              Debuger.Log("log_ver1.0", "ShowCursor" + bShow);
              if (bShow)
              {
                  ++mPopWindowCount;
              }
              else
              {
                  --mPopWindowCount;
              }
          }

          void OnRobotBuff(params object[] args)
          {
              // The argument layout is buff ID, added flag, player ID, team ID and sender ID. Team
              // and sender are only logged.
              int buffID = (int)args[0];
              bool isAdd = (bool)args[1];
              int playerID = (int)args[2];
              int playerTeamID =(int)args[3];
              int senderID = (int)args[4];
              Debuger.Log("log_ver1.0", "Viewbattlefpv-----> OnRobotBuff: buffID:" + buffID + ",isAdd:" + isAdd + ",playerID:" + playerID + ",teamID:" + playerTeamID + ",senderID" + senderID + "");

              // Buffs on other players are ignored entirely, including their bad-buff status.
              if (playerID == mCurrPlayerID)
              {

                  // Buff 1600 is what opens and closes the custom skill panel. OnSendCustomSkill
                  // only sends the request, and the panel appears once this buff arrives.
                  if (buffID == 1600)
                  {
                      if (isAdd)
                      {
                          // The running flag keeps a repeated add from replaying the start
                          // animation.
                          if (!IsCustomSkillRuning)
                          {
                              IsCustomSkillRuning = true;
                              OpenCustomSkillPanel(true);
                          }

                      }
                      else
                      {
                          if (IsCustomSkillRuning)
                          {
                              // Removing the buff clears the stop spinner and both flags and
                              // closes the panel. It also re-enables markers and sets zoom back to
                              // 100 with mIsZoom false, so the next OnCameraDigitalZoom call asks
                              // for 400.
                              transform.Find("CustomSkillPanel/Loading").DOKill();
                              transform.Find("CustomSkillPanel/Loading").gameObject.SetActive(false);
                              IsCustomSkillRuning = false;
                              IsCustomSkillStoping = false;
                              OpenCustomSkillPanel(false);
                              COMMON.EventMachine.SendEvent(BattleEventID.EventID_MarkerEnable, true, null);
                              mIsZoom = false;
                              COMMON.EventMachine.SendEvent(BattleEventID.EventID_UI2RobotCameraDigitalZoom, 100, false);
                          }
                      }
                  }


                  // Every local buff is recorded here, including 1600, before the bad-buff list is
                  // checked again.
                  if (!buffStatus.ContainsKey(buffID))
                  {
                      buffStatus.Add(buffID, false);
                  }
                  buffStatus[buffID] = isAdd;

                  // Scans the bad IDs in order and stops at the first active one. For example,
                  // with buffStatus {1501: false, 1502: true} the result is true and the button is
                  // locked. Once both are false, the next local buff event unlocks it.
                  bool hasBadBuff = false;
                  foreach (int badBuffID in badBuffIDs)
                  {
                      if (buffStatus.ContainsKey(badBuffID) && buffStatus[badBuffID])
                      {
                          hasBadBuff = true;
                          break;
                      }

                  }
                  if (hasBadBuff)
                  {
                      transform.Find("ButtonCustomSkill").GetComponent<Button>().interactable = false;
                      isInBadBuffEffect = true;
                  }
                  else
                  {
                      transform.Find("ButtonCustomSkill").GetComponent<Button>().interactable = true;
                      isInBadBuffEffect = false;

                  }


              }

          }


          private void OpenCustomSkillPanel(bool bShow)
          {
              if (bShow)
              {
                  // The Animator and its controller are added to the parent on first use and
                  // reused after that, until OnDestroy removes them.
                  Animator anim = transform.parent.GetComponent<Animator>();
                  if (anim == null)
                  {
                      anim = transform.parent.gameObject.AddComponent<Animator>();
                      var runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("UI/Animator/CustomSkillAnim/CustomSkillAnimCtrl");
                      anim.runtimeAnimatorController = runtimeAnimatorController;
                  }
                  anim.Play("CustomSkillAnimStart");
                  Debug.LogWarning("battle----->: anim.Play (CustomSkillAnimStart);");
                  // While the skill runs, the parent's quit button and the random-skill and zoom
                  // buttons are hidden, and any leftover stop spinner is cleared.
                  transform.parent.Find("BattlePanel/QuitButton").gameObject.SetActive(false);
                  transform.Find("CustomSkillPanel/Loading").DOKill();
                  transform.Find("CustomSkillPanel/Loading").gameObject.SetActive(false);
                  transform.Find("ButtonRandomSkill").gameObject.SetActive(false);
                  transform.Find("ButtonDigitalZoom").gameObject.SetActive(false);
                  // 数据结算。
                  COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_Analytic, "rm_app_battle_function_usage", "battle_custom_skill");


              }
              else
              {
                  Animator anim = transform.parent.GetComponent<Animator>();
                  // If no Animator was ever added, the stop animation is skipped, but the hidden
                  // buttons are still restored.
                  if (anim != null)
                  {
                      anim.Play("CustomSkillAnimStop");
                  }
                  Debug.LogWarning("battle----->: anim.Play (CustomSkillAnimStop);");
                  transform.parent.Find("BattlePanel/QuitButton").gameObject.SetActive(true);
                  transform.Find("ButtonRandomSkill").gameObject.SetActive(true);
                  transform.Find("ButtonDigitalZoom").gameObject.SetActive(true);


              }
          }


          void OnInfraredRaySkillCD(params object[] args)
          {
              int index = (int)args[0];
              float cd = (float)args[1];
          }

          ButtonSkill mSkillA;
          ButtonSkill mSkillB;
          ButtonSkill SkillA
          {
              get
              {
                  // Looked up only while the cached reference is null, so the Find runs on the
                  // first access and again only after the component has been destroyed.
                  if(mSkillA == null)
                  {
                      mSkillA = transform.Find("ButtonSkillA").GetComponent<ButtonSkill>();
                  }
                  return mSkillA;
              }
          }
          ButtonSkill SkillB
          {
              get
              {
                  // Same lazy lookup as SkillA, for the second skill button.
                  if(mSkillB == null)
                  {
                      mSkillB = transform.Find("ButtonSkillB").GetComponent<ButtonSkill>();
                  }
                  return mSkillB;
              }
          }

          IDataNode mIsFullDisplayData;
          bool IsFullDisplay
          {
              get
              {
                  // The setting node is fetched once and cached, but its value is read again on
                  // every access.
                  if (mIsFullDisplayData == null)
                  {
                      mIsFullDisplayData = COMMON.SettingManager.GetSettingData("Display", "FPVFullDisplay");
                  }
                  return mIsFullDisplayData.GetValue<bool>();
              }
          }

          Vector2 FPVSize = Vector2.zero;

          /// <summary>
          /// ID of the last random skill granted through OnGetRandomSkillUI. Zero means none has
          /// been granted yet, and OnGamePadC2 only acts when it is positive.
          /// </summary>
          int CurrentRandomSkillID = 0;
          /// <summary>
          /// The icon shown by OnRandomSkillCDUI. Positive IDs in that event replace it, and it
          /// starts at 1101.
          /// </summary>
          int SkillID = 1101;

          void OnGetRandomSkillUI(params object[] args)
          {
              // args[0] is the vision rect where the skill was picked up, and args[1] is the skill
              // ID.
              BRIRERELVisionRect rect = (BRIRERELVisionRect)args[0];
              var skillID = (int)args[1];
              Debuger.Log("log_ver1.0", "race----->get random skill id:" + skillID);

                  CurrentRandomSkillID = skillID;
                  GameObject checkPointBgPref = transform.Find("SkillPanel/CheckPointBg").gameObject;
                  // Clones the CheckPointBg template so the template itself stays untouched for
                  // later grants.
                  GameObject markerget = Instantiate(checkPointBgPref, checkPointBgPref.transform.parent);
                  markerget.SetActive(true);
                  RectTransform markerRect = markerget.GetComponent<RectTransform>();

                  // Maps normalized rect coordinates to UI units around the centre, with y
                  // flipped. For example, with FPVSize 1920x1080, X 0.75 and Y 0.25 give (480,
                  // 270), and a width of 0.1 gives 192.
                  markerRect.anchoredPosition = new Vector2((rect.X - 0.5f) * FPVSize.x, -(rect.Y - 0.5f) * FPVSize.y);
                  markerRect.sizeDelta = new Vector2(rect.Width * FPVSize.x, rect.Height * FPVSize.y);
                  // After a short punch, the marker flies to the random-skill button and shrinks
                  // there.
                  markerRect.DOPunchScale(Vector3.one * 1.1f, 0.2f, 10).OnComplete(() =>
                  {
                      // The tween callbacks can fire after the view or marker has been destroyed,
                      // so each stage checks again before touching them.
                      if (transform != null)
                      {
                          var target = transform.Find("ButtonRandomSkill");
                          if (target != null && markerRect != null)
                          {
                              markerRect.DOMove(target.position, 0.6f);
                              // Scales the marker so it ends about 60 units wide. For example, a
                              // width of 192 gives a scale of 0.3125.
                              float scale = 60f / markerRect.rect.width;
                              markerRect.DOScale(scale, 0.6f).OnComplete(() =>
                              {
                                  if (markerget != null && target != null)
                                  {
                                      // Shows the skill as ready: the default image is replaced by
                                      // the Skill<id> icon, with the cooldown overlay hidden, the
                                      // fill full and the text empty.
                                      Destroy(markerget);
                                      target.Find("DefaultImage").gameObject.SetActive(false);
                                      target.Find("Skill" + skillID).gameObject.SetActive(true);
                                      target.Find("Skill" + skillID + "/LoadingBg").gameObject.SetActive(false);
                                      target.Find("Skill" + skillID + "/LoadingBg/Loading").GetComponent<Image>().fillAmount = 1;
                                      target.Find("Skill" + skillID + "/LoadingBg/Text").GetComponent<Text>().text = "";
                                  }
                              });
                          }
                      }
                  });
          }

          private void OnSendRandomSkillUI(params object[] args)
          {
              var skillID = (int)args[0];
              Debuger.Log("log_ver1.0", "race:----->send skill: id:" + skillID);
              // The prefab path is built from the skill ID. If nothing loads, no effect is shown.
              GameObject prefSkill = Resources.Load<GameObject>("UIs/skills/skill_" + skillID + "/Skill_" + skillID);
              if (prefSkill != null)
              {
                  var sendedSkill = Instantiate(prefSkill, transform.Find("SendSkillEffectPanel"));
                  sendedSkill.transform.localScale = Vector3.one;
                  // The effect instance is destroyed one second after it is spawned.
                  Destroy(sendedSkill, 1);
              }
          }

          private void OnRandomSkillCDUI(params object[] args)
          {
              // args hold the time left, the full cooldown and a skill ID. An ID of zero or below
              // keeps the previous SkillID.
              var leftTime = (float)args[0];
              var CD = (float)args[1];
              var skillID = (int)args[2];
              if(skillID > 0)
              {
                  SkillID = skillID;

              }

              // Only icons 1101 to 1104 are hidden here, and then the current SkillID icon is
              // shown over them.
              transform.Find("ButtonRandomSkill/Skill1101").gameObject.SetActive(false);
              transform.Find("ButtonRandomSkill/Skill1102").gameObject.SetActive(false);
              transform.Find("ButtonRandomSkill/Skill1103").gameObject.SetActive(false);
              transform.Find("ButtonRandomSkill/Skill1104").gameObject.SetActive(false);
              transform.Find("ButtonRandomSkill/Skill" + SkillID).gameObject.SetActive(true);
              transform.Find("ButtonRandomSkill/" + "Skill" + SkillID + "/LoadingBg").gameObject.SetActive(true);
              // For example, a time left of 3 with a cooldown of 10 gives a fill of 0.7, and the
              // text shows (10 - 3) as "7.0".
              transform.Find("ButtonRandomSkill/" + "Skill" + SkillID + "/LoadingBg/Loading").GetComponent<Image>().fillAmount = 1 - leftTime / CD;
              transform.Find("ButtonRandomSkill/" + "Skill" + SkillID + "/LoadingBg/Time").GetComponent<Text>().text = (CD - leftTime).ToString("f1");


              // A fill of zero, reached when the time left equals the cooldown, swaps the icon
              // back to the default image.
              if (transform.Find("ButtonRandomSkill/" + "Skill" + SkillID + "/LoadingBg/Loading").GetComponent<Image>().fillAmount <= 0)
              {
                  transform.Find("ButtonRandomSkill/" + "Skill" + SkillID).gameObject.SetActive(false);
                  transform.Find("ButtonRandomSkill/" + "DefaultImage").gameObject.SetActive(true);
              }


          }

          private void OnPublicScreenInfo(params object[] args)
          {
              // args[0] picks the template cell named Cell<type number>. The arguments after it
              // depend on the type.
              var infoType = (BattlePublicScreenInfoType)args[0];
              Debug.LogWarning("battle:----->OnPublicScreenInfo: infoType"+(int)infoType);
              var prefCell = transform.Find("PublicScreenPanel/PublicScreen/Cell" + (int)infoType).gameObject;
              // Makes sure the list is visible before the first entry is added.
              if (!prefCell.transform.parent.gameObject.activeInHierarchy)
              {
                  prefCell.transform.parent.gameObject.SetActive(true);
              }
              var cell = Instantiate(prefCell, prefCell.transform.parent);
              cell.transform.localScale = Vector3.one;
              cell.SetActive(true);
              switch (infoType)
              {
                  // The four be-attacked types carry one name and one colour, in args[1] and
                  // args[2].
                  case BattlePublicScreenInfoType.EBeAttackedA:
                  case BattlePublicScreenInfoType.EBeAttackedB:
                  case BattlePublicScreenInfoType.EBeAttackedC:
                  case BattlePublicScreenInfoType.EBeAttackedD:
                      {
                          var nameA = (string)args[1];
                          var colorA = (Color)args[2];
                          cell.transform.Find("NameText").GetComponent<Text>().text = COMMON.Common.ShortenName(nameA, 10);
                          cell.transform.Find("NameText").GetComponent<Text>().color = colorA;
                          break;
                      }
                  // Kill and killed types carry two names with their colours. Name B fills the
                  // outer text and name A the text nested inside it.
                  case BattlePublicScreenInfoType.EKillNormalA:
                  case BattlePublicScreenInfoType.EKillNormalB:
                  case BattlePublicScreenInfoType.EKillNormalC:
                  case BattlePublicScreenInfoType.EKillNormalD:
                  case BattlePublicScreenInfoType.EKilledA:
                  case BattlePublicScreenInfoType.EKilledB:
                  case BattlePublicScreenInfoType.EKilledC:
                      {
                          var nameA = (string)args[1];
                          var colorA = (Color)args[2];
                          var nameB = (string)args[3];
                          var colorB = (Color)args[4];
                          cell.transform.Find("NameTextB").GetComponent<Text>().text = COMMON.Common.ShortenName(nameB, 10);
                          cell.transform.Find("NameTextB").GetComponent<Text>().color = colorB;
                          cell.transform.Find("NameTextB/MiddleImage/NameTextA").GetComponent<Text>().text = COMMON.Common.ShortenName(nameA, 10);
                          cell.transform.Find("NameTextB/MiddleImage/NameTextA").GetComponent<Text>().color = colorA;
                          break;
                      }
                  // Any other type throws here, after the cell has already been cloned and
                  // activated.
                  default:
                      throw new ArgumentOutOfRangeException();
              }

              // Once the children, templates included, number more than 14, each new entry fades
              // in while the child at index 11 is taken out. For example, 15 children drop back to
              // 14, so the count stays at 14.
              if (prefCell.transform.parent.childCount > 14)
              {
                  float tweenTime = 0.3f;

                  cell.GetComponent<CanvasGroup>().alpha = 0;
                  cell.GetComponent<CanvasGroup>().DOFade(1, tweenTime);

                  GameObject topObj = prefCell.transform.parent.GetChild(11).gameObject;
                  // Animates the layout's top padding from 60 down to 0, so the rows below the
                  // removed entry slide up instead of jumping.
                  StartCoroutine(IScrollPublicScreen(prefCell.transform.parent.GetComponent<VerticalLayoutGroup>(), tweenTime));

                  // Reparenting takes the old row out of the layout group right away, so it can
                  // drift up 60 units and fade without holding a slot. It is destroyed when the
                  // fade ends.
                  topObj.transform.SetParent(prefCell.transform.parent.parent);
                  topObj.transform.DOMoveY(topObj.transform.position.y + 60, tweenTime);
                  topObj.GetComponent<CanvasGroup>().DOFade(0, tweenTime).OnComplete(() =>
                  {
                      if (topObj != null)
                      {
                          Destroy(topObj);
                      }
                  });
              }
          }

          /// <summary>
          /// Keeps the left, right and bottom padding from the start, and eases only the top from
          /// 60 to 0 over tweenTime. For example, with a tweenTime of 0.3, the top padding at 0.15
          /// seconds is 30.
          /// </summary>
          IEnumerator IScrollPublicScreen(VerticalLayoutGroup verticalLayoutGroup, float tweenTime)
          {
              float time = 0;
              RectOffset rectOffset = verticalLayoutGroup.padding;
              while (time <= tweenTime && verticalLayoutGroup != null)
              {
                  verticalLayoutGroup.padding = new RectOffset(rectOffset.left, rectOffset.right, (int)Mathf.Lerp(60, 0, time / tweenTime), rectOffset.bottom);
                  time += Time.deltaTime;
                  yield return true;
              }
              // Forces a final top padding of 0, because the last frame of the loop can stop short
              // of it.
              if (verticalLayoutGroup != null)
              {
                  verticalLayoutGroup.padding = new RectOffset(rectOffset.left, rectOffset.right, 0, rectOffset.bottom);
              }
              yield return true;
          }

          bool mIsRobotConnect = false;
          /// <summary>
          /// When the link drops while the custom skill runs, the panel is closed locally. Unlike
          /// the buff-1600 removal path, this does not stop the spinner, re-enable markers or reset
          /// zoom.
          /// </summary>
          private void OnRobotIsConnect(params object[] args)
          {
              var bIsRobotConnect = (bool)args[0];
              mIsRobotConnect = bIsRobotConnect;
              if(!mIsRobotConnect && IsCustomSkillRuning)
              {
                  IsCustomSkillRuning = false;
                  IsCustomSkillStoping = false;
                  OpenCustomSkillPanel(false);
              }
          }

          void OnOpenRoboticArmControlPanel(params object[] args)
          {
              var bOpen = (bool)args[0];
              // The fire panel is hidden while the robotic-arm panel is open and shown when it
              // closes, whatever state it had before.
              if (bOpen)
              {
                  transform.Find("FirePanel").gameObject.SetActive(false);
              }
              else
              {
                  transform.Find("FirePanel").gameObject.SetActive(true);
              }

          }

          bool isInRoboticArmControlMode = false;
          void OnRoboticArmControlMode(params object[] args)
          {
              var bEnter = (bool)args[0];
              isInRoboticArmControlMode = bEnter;
              // While in arm control mode, the click component on the zoom button is disabled, and
              // it is enabled again on exit. Both paths do nothing if the component is missing.
              if (isInRoboticArmControlMode)
              {
                  UI.WinButtonClick winbutton = transform.Find("ButtonDigitalZoom").GetComponent<UI.WinButtonClick>();
                  if (winbutton != null)
                  {
                      winbutton.enabled = false;
                  }
              }
              else
              {
                  UI.WinButtonClick winbutton = transform.Find("ButtonDigitalZoom").GetComponent<UI.WinButtonClick>();
                  if (winbutton != null)
                  {
                      winbutton.enabled = true;
                  }
              }
          }

          void OnProductTypeChanged(BRIRERELProductCategory category, BRIRERELProductType productType)
          {
              // Two product types hide the robotic-arm panel and a third shows it. Any other type
              // leaves it as it is.
              switch (productType)
              {
                  case BRIRERELProductType.M210Plus:
                  case BRIRERELProductType.M2EP:
                      transform.Find("RoboticArmControlPanelRoot/RoboticArmControlPanel").gameObject.SetActive(false);
                      break;
                  case BRIRERELProductType.M2ED:
                      transform.Find("RoboticArmControlPanelRoot/RoboticArmControlPanel").gameObject.SetActive(true);
                      break;
              }
          }

          /// <summary>
          /// Only ENormal lets OnAutoAimed, OnSendCustomSkill and OnSendRandomSkill act. Dead and
          /// revive events switch it.
          /// </summary>
          PlayerStateInBattle mPlayerState = PlayerStateInBattle.ENormal;
          void OnDead(params object[] args)
          {
              // The event arguments are not read, so every dead event from either mode sets this
              // state.
              mPlayerState = PlayerStateInBattle.EDead;

              // Only the local flag is reset; no zoom event is sent from here.
              mIsZoom = false;
          }

          void OnRobotRevive(params object[] args)
          {
              mPlayerState = PlayerStateInBattle.ENormal;
          }

          /// <summary>
          /// Set by battle end or by the final-rank event. After that, all three gamepad handlers
          /// ignore presses.
          /// </summary>
          bool isBattleEnd = false;

          private void OnBattleEnd(params object[] args)
          {
              isBattleEnd = true;

              transform.Find("JoystickPanel").gameObject.SetActive(false);
              transform.Find("FirePanel").gameObject.SetActive(false);
              transform.Find("OverheatPanel").gameObject.SetActive(false);
              transform.Find("ReticlePanel").gameObject.SetActive(false);
              transform.Find("ButtonDigitalZoom").gameObject.SetActive(false);
              // The custom-skill button stays active but becomes invisible and unclickable through
              // its CanvasGroup and disabled Button.
              transform.Find("ButtonCustomSkill").GetComponent<CanvasGroup>().alpha = 0;
              transform.Find("ButtonCustomSkill").GetComponent<CanvasGroup>().interactable = false;
              transform.Find("ButtonCustomSkill").GetComponent<Button>().enabled = false;
              transform.Find("ButtonRandomSkill").gameObject.SetActive(false);
              transform.Find("MediaPanel").GetComponent<CanvasGroup>().alpha = 0;
              transform.Find("RecordAudioPanel").gameObject.SetActive(false);
              transform.Find("RoboticArmControlPanelRoot/RoboticArmControlPanel").gameObject.SetActive(false);
          }

          private void OnShowFinalRank(params object[] args)
          {
              // Only sets the flag; none of the panels are hidden here.
              isBattleEnd = true;
          }

          private void OnOpenRecordAudioMsgPanel(params object[] args)
          {
              bool bOpen = (bool)args[0];
              CanvasGroup LeftMsgPanel = transform.Find("PublicScreenPanel").GetComponent<CanvasGroup>();
              // The public screen is dimmed to half alpha while the record-audio panel is open,
              // and set back to full alpha when it closes.
              if (bOpen)
              {
                  LeftMsgPanel.alpha = 0.5f;
                  return;
              }
              LeftMsgPanel.alpha = 1;
          }

          bool mIsZoom = false;
          public void OnCameraDigitalZoom()
          {
              // Toggles between 400 and 100, so the first call after Awake, a death or a custom
              // skill ending sends 400.
              mIsZoom = !mIsZoom;
              COMMON.EventMachine.SendEvent(BattleEventID.EventID_UI2RobotCameraDigitalZoom, mIsZoom ? 400 : 100);
          }

          bool mIsAutoAimed = false;
          public void OnAutoAimed()
          {
              if (mPlayerState != PlayerStateInBattle.ENormal)
              {
                  return;
              }
              mIsAutoAimed = !mIsAutoAimed;
              // Alpha shows the toggle state: full when on, half when off.
              transform.Find("ButtonAutoAimed").GetComponent<Image>().color = mIsAutoAimed ? new Color(1f, 1f, 1f, 1) : new Color(1f, 1f, 1f, 0.5f);
              COMMON.EventMachine.SendEvent(BattleEventID.EventID_UI2RobotAutoAimed, mIsAutoAimed);
          }


          /// <summary>
          /// Set only when buff 1600 arrives, not when the request is sent. Cleared when that buff
          /// is removed or the robot disconnects.
          /// </summary>
          bool IsCustomSkillRuning = false;
          /// <summary>
          /// True between a stop request and its outcome. It is cleared by the failure callback, by
          /// buff-1600 removal or by a disconnect.
          /// </summary>
          bool IsCustomSkillStoping = false;
          public void OnSendCustomSkill()
          {
              // The guards apply in this order: not in the normal state, a stop pending, already
              // running, then a bad buff active. Any one of them ends the call silently.
              if (mPlayerState != PlayerStateInBattle.ENormal)
              {
                  return;
              }


              if (IsCustomSkillStoping)
              {
                  return;
              }
              if (IsCustomSkillRuning)
              {
                  return;
              }

              if (isInBadBuffEffect)
              {
                  return;
              }

              // If the lab manager has no project for skill index "0", an error toast is shown and
              // nothing is sent.
              if (Singleton<COMMON.BRIRERELLabManager>.Instance.ProjectBySkillIndex("0") == null)
              {
                  COMMON.Toast.MakeMessage(COMMON.Languages.GetTextByKey("popup_APM_desc"), COMMON.ToastSheme.Error);
                  return;
              }
              // Only failure is handled here. On success, the panel opens later through the
              // buff-1600 add.
              Action<bool> callback = (bool result) =>
              {
                  if (!result)
                  {
                      COMMON.Toast.MakeMessage(COMMON.Languages.GetTextByKey("popup_APM_send_failed"), COMMON.ToastSheme.Error);
                  }
              };
              COMMON.EventMachine.SendEvent(BattleEventID.EventID_UI2RobotCustomSkill, true, callback);
          }

          public void OnStopCustomSkill()
          {
              // Ignored if a stop is already pending or nothing is running.
              if (IsCustomSkillStoping || !IsCustomSkillRuning)
              {
                  return;
              }

              // On failure, the pending flag and spinner are cleared, so the stop can be tried
              // again. On success, the spinner stays until buff 1600 is removed.
              Action<bool> callback = (bool result) =>
              {
                  if (!result)
                  {
                      IsCustomSkillStoping = false;
                      transform.Find("CustomSkillPanel/Loading").DOKill();
                      transform.Find("CustomSkillPanel/Loading").gameObject.SetActive(false);
                      Debug.LogError(COMMON.Languages.GetTextByKey("popup_APM_stop_failed"));
                  }
              };
              COMMON.EventMachine.SendEvent(BattleEventID.EventID_UI2RobotCustomSkill, false, callback);
              IsCustomSkillStoping = true;
              transform.Find("CustomSkillPanel/Loading").gameObject.SetActive(true);
              // Resets the rotation and kills old tweens before starting one endless linear spin,
              // one turn per second, so repeated stops never stack rotations.
              transform.Find("CustomSkillPanel/Loading").GetComponent<RectTransform>().rotation = Quaternion.identity;
              transform.Find("CustomSkillPanel/Loading").DOKill();
              transform.Find("CustomSkillPanel/Loading").DORotate(Vector3.forward * 360, 1, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);

          }

          int mSkillID = -1;
          public void OnChangeSkill(int id)
          {
              mSkillID = id;
          }
          public void OnSkillAActive()
          {
              // Slot index 0 selects the first infrared ray skill and 1 the second.
              COMMON.EventMachine.SendEvent(BattleEventID.EventID_UI2RobotInfraredRay, 0);
          }

          public void OnSkillBActive()
          {
              COMMON.EventMachine.SendEvent(BattleEventID.EventID_UI2RobotInfraredRay, 1);
          }

          public void OnSendRandomSkill()
          {
              if (mPlayerState != PlayerStateInBattle.ENormal)
              {
                  return;
              }
              // Sends no skill ID. Only the player state is checked here.
              COMMON.EventMachine.SendEvent(BattleEventID.EventID_SendRandomSkill);
          }

          public void OnGamePadMouseRightButton(params object[] args)
          {
              bool pressed = (bool)args[0];
              // Acts only on press, not on release. It clicks the zoom button as if tapped, so the
              // button's own handler does the work.
              if (pressed)
              {
                  if (isBattleEnd)
                  {
                      return;
                  }
                  WinButtonClick.ButtonInvoke(transform.Find("ButtonDigitalZoom").GetComponent<Button>());
              }
          }

          public void OnGamePadC1(params object[] args)
          {

          }

          public void OnGamePadC2(params object[] args)
          {

              bool pressed = (bool)args[0];
              if (pressed)
              {
                  if (isBattleEnd)
                  {
                      return;
                  }
                  // Clicks the icon of the last granted random skill. Nothing happens while no
                  // skill has been granted.
                  if(CurrentRandomSkillID > 0)
                  {
                      WinButtonClick.ButtonInvoke(transform.Find("ButtonRandomSkill/Skill"+CurrentRandomSkillID).GetComponent<Button>());
                  }

              }
          }

          public void OnGamePadFn(params object[] args)
          {
              bool pressed = (bool)args[0];
              if (pressed)
              {
                  if (isBattleEnd)
                  {
                      return;
                  }
                  // While the custom skill runs, Fn presses the panel's close button; otherwise it
                  // presses the custom-skill button to start it.
                  if (IsCustomSkillRuning)
                  {
                      WinButtonClick.ButtonInvoke(transform.Find("CustomSkillPanel/Close").GetComponent<Button>());
                  }
                  else
                  {
                      WinButtonClick.ButtonInvoke(transform.Find("ButtonCustomSkill").GetComponent<Button>());
                  }

              }
          }
      }
  }

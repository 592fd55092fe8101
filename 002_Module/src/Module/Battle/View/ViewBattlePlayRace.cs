/*
 * Drives the race-mode battle HUD: it shows loading progress, reveals the race controls when the
 * start animation ends, and then keeps the checkpoint strip, lap counter, timer, live ranking and
 * result panel up to date. Nearly all work happens in handlers that Awake subscribes to on
 * EventMachine and OnDestroy unsubscribes, and each handler reads its payload from positional
 * object arguments. A coroutine started in Start polls mJudgeState, which OnJudgeStateChange keeps
 * current, and moves the loading bar forward as the battle passes each stage. Checkpoint and
 * ranking rows are children of fixed layout nodes: child 0 of each Content node is a template or
 * lead cell, and data rows begin at child 1.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Base.TOOL;
using COMMON;
using DG.Tweening;
using BRIREREL;
using BRIREREL.Foundations;
using Module.Battle.System;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Module.Battle.View
{
    public class ViewBattlePlayRace : MonoBehaviour
    {
        /// <summary>
        /// Cached settings node behind IsFullDisplay; it stays null until the property is first
        /// read.
        /// </summary>
        private IDataNode mIsFullDisplayData;
        /// <summary>
        /// Local player's id, used to highlight the player's own row in the ranking; it stays -1
        /// when BattleData has no local player id.
        /// </summary>
        private int mCurrPlayerID = -1;
        /// <summary>
        /// Size of the first-person view, set once in Awake; checkpoint marker positions and sizes
        /// are scaled by it, so a later change to the full-display setting does not affect it.
        /// </summary>
        private Vector2 FPVSize;
        /// <summary>
        /// Latest judge state as an int, compared against JudgeState values with `&lt;`, so the
        /// code depends on those values rising in step with battle progress.
        /// </summary>
        private int mJudgeState;

        /// <summary>
        /// Subscribes every handler and shifts the Time and LAP labels for the screen notch; the
        /// subscription list must stay in step with OnDestroy, or handlers will keep firing after
        /// this view is gone.
        /// </summary>
        private void Awake()
        {
            // Reading IsFullDisplay here makes the settings lookup happen before any event can use
            // FPVSize.
            FPVSize = Common.GetFPVSize(IsFullDisplay);

            EventMachine.Register(CommonEventID.Event_UIView_Open, OnSettingViewOpen);
            EventMachine.Register(CommonEventID.Event_UIView_Close, OnSettingViewClose);
            EventMachine.Register(BattleEventID.EventID_SycnRobotInfo, OnSycnRobotInfo);//信号状态变化
            EventMachine.Register(BattleEventID.EventID_RobotBuff, OnRobotBuff);
            EventMachine.Register(BattleEventID.EventID_BattleTimeChange, OnTimeChange);
            EventMachine.Register(BattleEventID.EventID_BattleEnd, OnBattleEnd);//战斗结束
            EventMachine.Register(BattleEventID.EventID_DestroyBattlePlayer, OnDestroyBattlePlayer);//销毁选手
            EventMachine.Register(BattleEventID.EventID_JudgeStateChange, OnJudgeStateChange);
            EventMachine.Register(BattleEventID.EventID_Disconnect, OnServerDisConnect);
            //竞速模式专属事件
            EventMachine.Register(BattleRaceEventID.EventID_GetChekcPointUI, OnCheckPointGetUI);
            EventMachine.Register(BattleRaceEventID.EventID_GetWrongChekcPointUI, OnWrongCheckPointGetUI);
            EventMachine.Register(BattleRaceEventID.EventID_FinalCountDown, OnFinalCountDown);
            EventMachine.Register(BattleRaceEventID.EventID_UpdateRealTimeRankUI, OnRealTimeRankUpdate);//更新实时排名UI
            EventMachine.Register(BattleRaceEventID.EventID_ShowLapNumUI, OnShowLAPNumUI);
            EventMachine.Register(BattleRaceEventID.EventID_ShowFinalRankUI, OnShowFinalRank);
            EventMachine.Register(BattleRaceEventID.EventID_InitCheckPointUI, OnInitCheckPointUI);//初始化检查点UI
            EventMachine.Register(BattleRaceEventID.EventID_InitLapNumUI, OnInitLapNumUI);
            EventMachine.Register(BattleRaceEventID.EventID_InitRealTimeRankUI, OnInitRealTimeRankUI);
            // 动画结束
            EventMachine.Register(BattleEventID.EventID_StartAnimEnd, OnStartAnimEnd);
            // Turns on multi-touch so that more than one race control can be pressed at the same
            // time.
            Input.multiTouchEnabled = true;
            //提示数值适配
            var pos = transform.Find("Time/Image").GetComponent<RectTransform>().anchoredPosition;
            transform.Find("Time/Image").GetComponent<RectTransform>().anchoredPosition =
                new Vector2(pos.x - GlobeValue.NotchHeight, pos.y);
            pos = transform.Find("LAP/Image").GetComponent<RectTransform>().anchoredPosition;
            transform.Find("LAP/Image").GetComponent<RectTransform>().anchoredPosition =
                new Vector2(pos.x - GlobeValue.NotchHeight, pos.y);
        }

        /// <summary>
        /// Removes the same handler set that Awake added, so events raised after this view is
        /// destroyed do not reach it.
        /// </summary>
        private void OnDestroy()
        {
            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnSettingViewOpen);
            EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnSettingViewClose);
            EventMachine.Unregister(BattleEventID.EventID_SycnRobotInfo, OnSycnRobotInfo);
            EventMachine.Unregister(BattleEventID.EventID_RobotBuff, OnRobotBuff);
            EventMachine.Unregister(BattleEventID.EventID_BattleTimeChange, OnTimeChange);
            EventMachine.Unregister(BattleEventID.EventID_BattleEnd, OnBattleEnd);
            EventMachine.Unregister(BattleEventID.EventID_DestroyBattlePlayer, OnDestroyBattlePlayer);
            EventMachine.Unregister(BattleEventID.EventID_JudgeStateChange, OnJudgeStateChange);
            EventMachine.Unregister(BattleEventID.EventID_Disconnect, OnServerDisConnect);
            //竞速模式专属事件
            EventMachine.Unregister(BattleRaceEventID.EventID_GetChekcPointUI, OnCheckPointGetUI);
            EventMachine.Unregister(BattleRaceEventID.EventID_GetWrongChekcPointUI, OnWrongCheckPointGetUI);
            EventMachine.Unregister(BattleRaceEventID.EventID_FinalCountDown, OnFinalCountDown);
            EventMachine.Unregister(BattleRaceEventID.EventID_UpdateRealTimeRankUI, OnRealTimeRankUpdate);
            EventMachine.Unregister(BattleRaceEventID.EventID_ShowLapNumUI, OnShowLAPNumUI);
            EventMachine.Unregister(BattleRaceEventID.EventID_ShowFinalRankUI, OnShowFinalRank);
            EventMachine.Unregister(BattleRaceEventID.EventID_InitCheckPointUI, OnInitCheckPointUI);//初始化检查点UI
            EventMachine.Unregister(BattleRaceEventID.EventID_InitLapNumUI, OnInitLapNumUI);
            EventMachine.Unregister(BattleRaceEventID.EventID_InitRealTimeRankUI, OnInitRealTimeRankUI);
            EventMachine.Unregister(BattleEventID.EventID_StartAnimEnd, OnStartAnimEnd);
        }

        /// <summary>
        /// Hides the race HUD groups until OnStartAnimEnd turns them on again, records the local
        /// player id and starts the loading sequence.
        /// </summary>
        void Start()
        {
            transform.parent.Find("FPVBattlePanel");

            transform.Find("CheckPoints").gameObject.SetActive(false);
            transform.Find("QuitButton").gameObject.SetActive(false);
            transform.Find("Time").gameObject.SetActive(false);
            transform.Find("LAP").gameObject.SetActive(false);
            transform.Find("PlayerRank").gameObject.SetActive(false);

            IDataNode playerIdData = Common.FindData("BattleData", "LocalPlayerData", "ID");
            if (playerIdData != null)
            {
                mCurrPlayerID = playerIdData.GetValue<int>();
            }

            // The coroutine only advances when OnJudgeStateChange raises mJudgeState, so Start
            // must run after event registration in Awake, and it does.
            StartCoroutine(BattleReady());
            // Puts the start banner in its initial pose; BattleReady later plays "Start" on the
            // same Animator.
            transform.Find("Start").GetComponent<Animator>().Play("Init");
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Steps the loading bar 0.5 → 0.75 → 1 as the judge state reaches ReceiveRoomData, then
        /// LoadedLuaFile, then RandomSkill, plays the start animation, and finishes once Battle is
        /// reached.
        /// </summary>
        private IEnumerator BattleReady()
        {
            Debuger.Log("log_ver1.0", "--------------> 竞速模式 UI 进度显示！");
            COMMON.Loading.SetTipInfo(ModuleType.MT_Battle);
            Debuger.Log("log_ver1.0", "ViewBattlePlayRace----->:0.开始等待同步");
            COMMON.Loading.SetValue(0.5f);
            while (mJudgeState < (int)JudgeState.ReceiveRoomData)
            {
                // Polls once per second instead of every frame, so a state change can take up to a
                // second to show in the bar.
                yield return new WaitForSeconds(1f);
            }
            Debuger.Log("log_ver1.0", "ViewBattlePlayRace----->:1.配置表同步");
            COMMON.Loading.SetValue(0.75f);
            while (mJudgeState < (int)JudgeState.LoadedLuaFile)
            {
                yield return new WaitForSeconds(1f);
            }

            Debuger.Log("log_ver1.0", "ViewBattlePlayRace----->:2.技能表同步");
            COMMON.Loading.SetValue(1f);
            while (mJudgeState < (int)JudgeState.RandomSkill)
            {
                // Polls every frame here so that the start animation begins on the first frame
                // RandomSkill is reached.
                yield return null;
            }

            Debuger.Log("log_ver1.0", "ViewBattlePlayRace----->:3.同步完成");
            transform.Find("Start").GetComponent<Animator>().Play("Start");
            // Nothing runs after this loop, so it only keeps the coroutine alive until the Battle
            // state arrives.
            while (mJudgeState < (int)JudgeState.Battle)
            {
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Reads the display setting on each access but fetches the settings node only on the first
        /// access, which assumes SettingManager keeps returning the same node.
        /// </summary>
        private bool IsFullDisplay
        {
            get
            {
                if (mIsFullDisplayData == null)
                {
                    mIsFullDisplayData = SettingManager.GetSettingData("Display", "FPVFullDisplay");
                }

                return mIsFullDisplayData.GetValue<bool>();
            }
        }

        /// <summary>
        /// 动画结束
        /// </summary>
        /// <param name="args"></param>
        private void OnStartAnimEnd(params object[] args)
        {
            // Sets up the first-person panel for racing: movement, zoom, skills, gimbal info and
            // audio recording are on, while the fire and reticle panels are off.
            Transform fpvbattlePanel = transform.parent.Find("FPVBattlePanel");
            fpvbattlePanel.Find("JoystickPanel").gameObject.SetActive(true);
            fpvbattlePanel.Find("FirePanel").gameObject.SetActive(false);
            fpvbattlePanel.Find("ReticlePanel").gameObject.SetActive(false);
            fpvbattlePanel.Find("GimbalInfo").gameObject.SetActive(true);
            fpvbattlePanel.Find("ButtonDigitalZoom").gameObject.SetActive(true);
            fpvbattlePanel.Find("ButtonCustomSkill").gameObject.SetActive(true);
            fpvbattlePanel.Find("ButtonRandomSkill").gameObject.SetActive(true);
            fpvbattlePanel.Find("MediaPanel").GetComponent<CanvasGroup>().alpha = 1;
            fpvbattlePanel.Find("RecordAudioPanel").gameObject.SetActive(true);
            // The robotic arm panel is shown only for the EDU product type and hidden for every
            // other type.
            if (ProductIdentifyManager.defaultManager().ProductType == BRIRERELProductType.RoboMaster_EDU)
            {
                fpvbattlePanel.Find("RoboticArmControlPanelRoot/RoboticArmControlPanel").gameObject.SetActive(true);
            }
            else
            {
                fpvbattlePanel.Find("RoboticArmControlPanelRoot/RoboticArmControlPanel").gameObject.SetActive(false);
            }
            fpvbattlePanel.Find("RecordAudioPanel").GetComponent<RecordAudio.RecordAudioPanel>().SetPositionHeightOnly(-200);
            // The nested panel is looked up again and null-checked before use, so layouts that
            // lack it skip the height change.
            if (fpvbattlePanel.Find("RoboticArmControlPanelRoot/RoboticArmControlPanel/RoboticArmControlPanel") != null)
            {
                fpvbattlePanel.Find("RoboticArmControlPanelRoot/RoboticArmControlPanel/RoboticArmControlPanel").GetComponent<Element.S1Edu.RoboticArmControlPanel>().SetPositionHeightOnly(-200);
            }
            // Reveals the HUD groups that Start hid, so they appear only after the start
            // animation.
            transform.Find("CheckPoints").gameObject.SetActive(true);
            transform.Find("QuitButton").gameObject.SetActive(true);
            transform.Find("Time").gameObject.SetActive(true);
            transform.Find("LAP").gameObject.SetActive(true);
            transform.parent.Find("RobotInfoNode").gameObject.SetActive(true);
            GetComponent<AudioSource>().Play();
        }

        /// <summary>
        /// If the connection drops before the Lua stage, the loading bar is forced to full, since
        /// BattleReady will not advance it while the state is below LoadedLuaFile.
        /// </summary>
        private void OnServerDisConnect(params object[] args)
        {
            if (mJudgeState < (int)JudgeState.LoadedLuaFile)
            {
                COMMON.Loading.SetValue(1.0f);
            }
        }

        /// <summary>
        /// Pauses the battle only when the view being opened is the settings view; other module
        /// types are ignored. OnSetting reaches this handler by raising the same open event.
        /// </summary>
        private void OnSettingViewOpen(params object[] args)
        {
            ModuleType viewType = (ModuleType)args[0];
            if (viewType == ModuleType.MT_Setting)
            {
                EventMachine.SendEvent(BattleEventID.EventID_UI2Pause, true);
            }
        }

        /// <summary>
        /// The counterpart to OnSettingViewOpen: closing the settings view sends pause=false, and
        /// closing any other view changes nothing.
        /// </summary>
        private void OnSettingViewClose(params object[] args)
        {
            ModuleType viewType = (ModuleType)args[0];
            if (viewType == ModuleType.MT_Setting)
            {
                EventMachine.SendEvent(BattleEventID.EventID_UI2Pause, false);
            }
        }

        /// <summary>
        /// 全局计时器，记录总时间，根据倒计时剩余展示
        /// </summary>
        /// <param name="args"></param>
        private void OnFinalCountDown(params object[] args)
        {
            // The payload is the remaining count as an int; a boxed value of another type makes
            // the cast throw.
            int finalCount = (int)args[0];
            // This handler only ever shows the panel; every call overwrites the number.
            transform.Find("FinalCountDownPanel").gameObject.SetActive(true);
            transform.Find("FinalCountDownPanel/FinalCountDown").GetComponent<Text>().text = finalCount.ToString();
            //根据剩余秒数显示数字
        }

        /// <summary>
        /// 玩家扫描到检查点UI
        /// </summary>
        /// <param name="args"></param>
        private void OnCheckPointGetUI(params object[] args)
        {
            // Payload: the detected marker rect, the current lap, the total number of laps and the
            // number of markers in one lap, in that order.
            BRIRERELVisionRect rect = (BRIRERELVisionRect)args[0];//当前扫描到的彩蛋码属性
            int lap = (int)args[1];//当前Lap位置
            int lapNum = (int)args[2];//需要跑几圈
            int markerNum = (int)args[3];//单圈彩蛋点的个数

            // Clones the template marker under the same parent so the template stays hidden and
            // reusable; each scan gets its own clone, which the final tween callback destroys.
            GameObject obj = transform.Find("CheckPointCatch/CheckPointBg").gameObject;
            GameObject markerGet = Instantiate(obj, obj.transform.parent);
            markerGet.SetActive(true);
            RectTransform markerget = markerGet.GetComponent<RectTransform>();
            // Rect values are treated as fractions of the view, with 0.5 as the centre and y
            // flipped for UI space. For example, with X=0.75 and FPVSize.x=1920, x = 0.25×1920 =
            // 480.
            markerget.anchoredPosition =
                new Vector2((rect.X - 0.5f) * FPVSize.x, -(rect.Y - 0.5f) * FPVSize.y);
            markerget.sizeDelta = new Vector2(
                rect.Width * FPVSize.x,
                rect.Height * FPVSize.y);
            // Picks the sprite whose path ends in the marker id, so each marker id needs a
            // matching sprite under Resources.
            markerget.Find("Image").GetComponent<Image>().sprite =
                Resources.Load<Sprite>("UI/BattleRace/Num_Markers/ic-marker-scan-num" + rect.Info);

            // The marker pulses first, then flies to its cell in the checkpoint strip and shrinks
            // there; the cell state updates only after both animations finish.
            markerget.DOPunchScale(Vector3.one * 1.1f, 0.2f, 10).OnComplete(delegate
            {
                // The tween can finish after the view has changed, so this check stops the
                // callback from going further in that case.
                if (transform == null) return;
                // Cells are named by marker id, so the marker with id N lands on CheckPointCellN.
                Transform target = transform.Find("CheckPoints/CheckPointsPanel/Viewport/Content/CheckPointCell" + rect.Info);
                if (target != null && markerget != null)
                {
                    markerget.DOMove(target.position, 0.6f);
                    // The scale is chosen so the marker ends 60 units wide; a 240-wide marker
                    // scales to 0.25.
                    float finalScale = 60f / markerget.rect.width;
                    markerget.DOScale(finalScale, 0.6f)
                        .OnComplete(delegate
                        {
                            if (target != null)
                            {
                                // The passed cell is marked done (BlackImage on, Next and Num
                                // off), both by child index and through the named target, so the
                                // cell index and the cell name both have to match the marker id.
                                transform.Find("CheckPoints/CheckPointsPanel/Viewport/Content").GetChild(rect.Info)
                                    .Find("BlackImage").gameObject.SetActive(true);
                                transform.Find("CheckPoints/CheckPointsPanel/Viewport/Content").GetChild(rect.Info)
                                    .Find("NextImage").gameObject.SetActive(false);
                                transform.Find("CheckPoints/CheckPointsPanel/Viewport/Content").GetChild(rect.Info)
                                    .Find("NumImage").gameObject.SetActive(false);

                                target.Find("BlackImage").gameObject.SetActive(true);
                                target.Find("NextImage").gameObject.SetActive(false);
                                target.Find("NumImage").gameObject.SetActive(false);

                                Debuger.Log("log_ver1.0", "race----->id:" + rect.Info + " markernum:" + markerNum + " lap:" +
                                                  lap);
                                // A marker id at or above the per-lap count means a lap is
                                // complete. With markerNum=4, id 2 marks cell 2 done and
                                // highlights cell 3 as next, while id 4 resets the strip.
                                if (rect.Info >= markerNum)
                                {
                                    Debug.LogWarning("race---->通过一圈");
                                    // The reset and the lap label update happen only while lap is
                                    // no greater than lapNum.
                                    if (lap <= lapNum)
                                    {
                                        // Every child, including child 0, goes back to showing its
                                        // number before child 1 is highlighted as the next target.
                                        for (int i = 0; i < transform.Find("CheckPoints/CheckPointsPanel/Viewport/Content")
                                                .childCount; i++)//全部没点
                                        {
                                            transform.Find("CheckPoints/CheckPointsPanel/Viewport/Content").GetChild(i)
                                                .Find("BlackImage").gameObject.SetActive(false);
                                            transform.Find("CheckPoints/CheckPointsPanel/Viewport/Content").GetChild(i)
                                                .Find("NextImage").gameObject.SetActive(false);
                                            transform.Find("CheckPoints/CheckPointsPanel/Viewport/Content").GetChild(i)
                                                .Find("NumImage").gameObject.SetActive(true);
                                        }

                                        transform.Find("LAP/Image/Text").GetComponent<Text>().text = "LAP    " + lap +
                                            " / " + lapNum;
                                        transform.Find("CheckPoints/CheckPointsPanel/Viewport/Content").GetChild(1)
                                            .Find("BlackImage").gameObject.SetActive(false);
                                        transform.Find("CheckPoints/CheckPointsPanel/Viewport/Content").GetChild(1)
                                            .Find("NextImage").gameObject.SetActive(true);
                                        transform.Find("CheckPoints/CheckPointsPanel/Viewport/Content").GetChild(1)
                                            .Find("NumImage").gameObject.SetActive(false);
                                    }
                                }
                                else
                                {
                                    // Highlights the cell after the one just passed; this relies
                                    // on a child at index Info+1 existing whenever Info is below
                                    // markerNum.
                                    transform.Find("CheckPoints/CheckPointsPanel/Viewport/Content").GetChild(rect.Info + 1)
                                        .Find("BlackImage").gameObject.SetActive(false);
                                    transform.Find("CheckPoints/CheckPointsPanel/Viewport/Content").GetChild(rect.Info + 1)
                                        .Find("NextImage").gameObject.SetActive(true);
                                    transform.Find("CheckPoints/CheckPointsPanel/Viewport/Content").GetChild(rect.Info + 1)
                                        .Find("NumImage").gameObject.SetActive(false);
                                }

                                if (markerGet != null)
                                    Destroy(markerGet);
                            }

                        });
                }
            });
        }

        /// <summary>
        /// 玩家扫描到错误UI（展示时间对玩家有误导性）
        /// </summary>
        /// <param name="args"></param>
        private void OnWrongCheckPointGetUI(params object[] args)
        {
            // Each wrong rect uses a fixed marker object named by its id, not a clone, so repeated
            // scans of the same id move the same marker.
            List<BRIRERELVisionRect> rects = (List<BRIRERELVisionRect>)args[0];
            for (int i = 0; i < rects.Count; i++)
            {
                BRIRERELVisionRect r = rects[i];
                MarkerRect markerRect =
                    transform.Find("CheckPointCatch/WrongCheckPoint/CheckPointBg" + r.Info).GetComponent<MarkerRect>();
                markerRect.gameObject.SetActive(true);
                // Converts to the same centred, y-flipped fractions as the correct-marker path;
                // MarkerRect.SetPose scales them by FPVSize.
                Vector2 points = new Vector2(r.X - 0.5f, -(r.Y - 0.5f));
                Vector2 lengthWidth = new Vector2(r.Width, r.Height);
                markerRect.SetPose(points, lengthWidth, FPVSize);
            }
        }

        /// <summary>
        /// 显示圈数提示UI
        /// </summary>
        /// <param name="args"></param>
        private void OnShowLAPNumUI(params object[] args)
        {
            // Payload: the lap just reached and the total number of laps. While num is below
            // lapNum the hint reads "num/lapNum" plus the localized word; otherwise it shows the
            // final-lap text.
            int num = (int)args[0];
            int lapNum = (int)args[1];
            if (transform != null)
            {
                GameObject LapHint = transform.Find("LapHintPanel/LapHint").gameObject;
                if (LapHint != null)
                {
                    if (num < lapNum)
                    {
                        LapHint.transform.Find("LAPNumHint")
                                .GetComponentInChildren<Text>().text =
                            num + "/" + lapNum + " " + Languages.GetTextByKey("battle_play_lap");
                    }
                    else
                    {
                        LapHint.transform.Find("LAPNumHint")
                           .GetComponentInChildren<Text>().text = Languages.GetTextByKey("battle_play_finallap");
                    }
                    LapHint.SetActive(true);
                    // Destroying any clock with the same name first means a new lap hint restarts
                    // the 2-second timer instead of letting an older timer hide it early.
                    Singleton<ClockMachine>.Instance.DestroyClock("LAPNumHintCLock");
                    Singleton<ClockMachine>.Instance.CreateClock("LAPNumHintCLock", 2f, delegate
                    {
                        // The null check covers the case where the hint object is destroyed before
                        // the clock fires.
                        if (LapHint != null)
                        {
                            LapHint.SetActive(false);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// 最终排名
        /// </summary>
        private void OnShowFinalRank(params object[] args)
        {
            // Rank payload: a negative value means the race was not finished, 1–3 use their own
            // localized keys, and 0 or anything above 3 goes through the "4orlater" template.
            int rank = (int)args[0];//我的排名

            // Pauses the battle and disables the movement, fire and custom-skill controls, so no
            // input reaches the battle behind the result panel.
            EventMachine.SendEvent(BattleEventID.EventID_UI2Pause, true);
            Transform fpvbattlePanel = transform.parent.Find("FPVBattlePanel");
            fpvbattlePanel.Find("JoystickPanel").gameObject.SetActive(false);
            fpvbattlePanel.Find("FirePanel").gameObject.SetActive(false);
            fpvbattlePanel.Find("ButtonCustomSkill").GetComponent<CanvasGroup>().alpha = 0;
            fpvbattlePanel.Find("ButtonCustomSkill").GetComponent<CanvasGroup>().interactable = false;
            fpvbattlePanel.Find("ButtonCustomSkill").GetComponent<Button>().enabled = false;
            transform.Find("ResultPanelNode/ResultPanel").gameObject.SetActive(true);
            // The result text is drawn in three stacked Text layers, and all three get the same
            // string so they stay in step.
            if (rank < 0)
            {
                transform.Find("ResultPanelNode/ResultPanel/LOSE/BattleLose/Text").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_notcomplete");
                transform.Find("ResultPanelNode/ResultPanel/LOSE/BattleLose/Text/Text (1)").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_notcomplete");
                transform.Find("ResultPanelNode/ResultPanel/LOSE/BattleLose/Text/Text (2)").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_notcomplete");
                transform.Find("ResultPanelNode/ResultPanel").GetComponent<Animator>().Play("Lose");
                // Returns early so the "Win" animation at the end does not replace "Lose".
                return;
            }
            else if (rank >= 1 && rank <= 3)
            {
                transform.Find("ResultPanelNode/ResultPanel/WIN/BattleWin/Text").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_ranknum_" + rank);
                transform.Find("ResultPanelNode/ResultPanel/WIN/BattleWin/Text/Text (1)").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_ranknum_" + rank);
                transform.Find("ResultPanelNode/ResultPanel/WIN/BattleWin/Text/Text (2)").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_ranknum_" + rank);
            }
            else
            {
                // The localized template holds "XXX" as the rank placeholder; with rank 5, "XXX"
                // is replaced by "5".
                transform.Find("ResultPanelNode/ResultPanel/WIN/BattleWin/Text").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_ranknum_4orlater").Replace("XXX", rank.ToString());
                transform.Find("ResultPanelNode/ResultPanel/WIN/BattleWin/Text/Text (1)").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_ranknum_4orlater").Replace("XXX", rank.ToString());
                transform.Find("ResultPanelNode/ResultPanel/WIN/BattleWin/Text/Text (2)").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_ranknum_4orlater").Replace("XXX", rank.ToString());
            }
            transform.Find("ResultPanelNode/ResultPanel").GetComponent<Animator>().Play("Win");
        }

        /// <summary>
        /// 游戏开始时初始化检查点个数覆盖UI效果
        /// </summary>
        /// <param name="args"></param>
        private void OnInitCheckPointUI(params object[] args)
        {
            // Activates cells 1..num and hides the rest; child 0 is left as it is, because the
            // loop starts at 1.
            int num = (int)args[0];//每圈检查点个数
            Transform checkPointsPanel = transform.Find("CheckPoints/CheckPointsPanel/Viewport/Content");
            for (int i = 1; i < checkPointsPanel.childCount; i++)
            {
                if (i <= num)
                {
                    checkPointsPanel.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    checkPointsPanel.GetChild(i).gameObject.SetActive(false);
                }
            }

            Vector2 panelSize = transform.Find("CheckPoints/CheckPointsPanel").GetComponent<RectTransform>().sizeDelta;
            // Panel width is 96 per cell plus a 12 gap on each side of every cell; num=5 gives
            // 480+72 = 552.
            transform.Find("CheckPoints/CheckPointsPanel").GetComponent<RectTransform>().sizeDelta = new Vector2(96 * num + 12 * (num + 1), panelSize.y);
        }

        /// <summary>
        /// 游戏开始时初始化总圈数覆盖UI效果
        /// </summary>
        /// <param name="args"></param>
        private void OnInitLapNumUI(params object[] args)
        {
            int num = (int)args[0];//总圈数
            // Sets the starting lap text; OnCheckPointGetUI later writes this same label in a
            // different layout at each lap change.
            transform.Find("LAP/Image/Text").GetComponent<Text>().text = "1/" + num + "    LAP";
        }

        /// <summary>
        /// 游戏开始时初始化实时排行榜UI效果
        /// </summary>
        /// <param name="args"></param>
        private void OnInitRealTimeRankUI(params object[] args)
        {
            // Entries are separated by '/' and fields by ','. The fields are name, checkpoint
            // count, team colour index and player id.
            string[] playerRealRank = ((string)args[0]).Split('/');
            transform.Find("PlayerRank").gameObject.SetActive(true);
            Vector2 size = transform.Find("PlayerRank/RankPanel").GetComponent<RectTransform>().sizeDelta;
            // The height counts one row of 54 fewer than the split pieces, which matches a string
            // ending in '/'. For example, "A,3,1,10/B,2,2,11/" splits into three pieces, the last
            // one empty, and gives 108 for two rows.
            transform.Find("PlayerRank/RankPanel").GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, 54 * (playerRealRank.Length - 1));
            GameObject cell = transform.Find("PlayerRank/RankPanel/Viewport/Content/RankCell").gameObject;
            // The template stays hidden at child 0 and is only used as the source for clones.
            cell.SetActive(false);
            // Destroy is deferred to the end of the frame, so child indices do not shift while
            // this loop runs.
            for (int i = 1; i < cell.transform.parent.childCount; i++)
            {
                Destroy(cell.transform.parent.GetChild(i).gameObject);
            }

            for (int j = 0; j < playerRealRank.Length; j++)
            {
                string[] playerInfo = playerRealRank[j].Split(',');//玩家个人信息
                // Empty pieces, such as the trailing one after a final '/', are skipped but still
                // use up a rank number j.
                if (playerInfo[0] != "")
                {
                    GameObject obj1 = Instantiate(cell);
                    obj1.transform.SetParent(cell.transform.parent);
                    obj1.transform.localScale = Vector3.one;
                    obj1.transform.Find("RankInfo/PlayerName").GetComponent<Text>().text = playerInfo[0];
                    obj1.transform.Find("RankInfo/CheckPointNum").GetComponent<Text>().text = playerInfo[1];
                    obj1.transform.Find("RankInfo/Rank/Text").GetComponent<Text>().text = (j + 1).ToString(CultureInfo.InvariantCulture);
                    // int.Parse throws on a non-numeric field, and a team value outside
                    // CommonPlayerUIColors throws when indexed.
                    int team = int.Parse(playerInfo[2]);
                    Color color = GlobeValue.CommonPlayerUIColors[team];
                    obj1.transform.Find("RankInfo/PlayerColor").GetComponent<Image>().color = color;
                    int id = int.Parse(playerInfo[3]);
                    if (id == mCurrPlayerID)
                    {
                        obj1.transform.Find("RankInfo/SelfBg").gameObject.SetActive(true);
                    }
                    else
                    {
                        obj1.transform.Find("RankInfo/SelfBg").gameObject.SetActive(false);
                    }
                    // Naming the row by player id lets OnDestroyBattlePlayer find and remove it
                    // later.
                    obj1.name = "RankCell" + id;
                    obj1.SetActive(true);
                }
            }
            UpdatelobbyPlayerBg(cell.transform.parent);
        }
        /// <summary>
        /// Alternates row backgrounds starting at child 1, so odd children get the dark background
        /// and even children the light one; the template at child 0 is skipped.
        /// </summary>
        private void UpdatelobbyPlayerBg(Transform content)
        {
            for (int i = 1; i < content.childCount; i++)
            {
                if (i % 2 == 1)
                {
                    content.GetChild(i).Find("RankInfo/bgDark").gameObject.SetActive(true);
                    content.GetChild(i).Find("RankInfo/bgLight").gameObject.SetActive(false);
                }
                else
                {
                    content.GetChild(i).Find("RankInfo/bgDark").gameObject.SetActive(false);
                    content.GetChild(i).Find("RankInfo/bgLight").gameObject.SetActive(true);
                }
            }
        }
        /// <summary>
        /// 玩家实时排名UI
        /// </summary>
        /// <param name="args"></param>
        private void OnRealTimeRankUpdate(params object[] args)
        {
            // Same encoding as OnInitRealTimeRankUI. Rows are updated in place by position, so
            // entry j goes to child j+1 and any row can take on a different player.
            string rank = (string)args[0];
            Debuger.Log("log_ver1.0", "****data:" + rank);
            string[] playerRealRank = rank.Split('/');
            for (int j = 0; j < playerRealRank.Length; j++)
            {
                string[] playerInfo = playerRealRank[j].Split(',');//玩家个人信息
                if (playerInfo[0] != "")
                {
                    // GetChild throws when j+1 is past the last child, so the update relies on the
                    // rows built at init being at least as many as the entries.
                    Transform cell = transform.Find("PlayerRank/RankPanel/Viewport/Content").GetChild(j + 1);

                    if (cell != null)
                    {
                        cell.Find("RankInfo/PlayerName").GetComponent<Text>().text = playerInfo[0];
                        cell.Find("RankInfo/CheckPointNum").GetComponent<Text>().text = playerInfo[1];
                        cell.Find("RankInfo/Rank/Text").GetComponent<Text>().text = (j + 1).ToString(CultureInfo.InvariantCulture);
                        int team = int.Parse(playerInfo[2]);
                        Color color = GlobeValue.CommonPlayerUIColors[team];
                        cell.Find("RankInfo/PlayerColor").GetComponent<Image>().color = color;

                        int id = int.Parse(playerInfo[3]);
                        if (id == mCurrPlayerID)
                        {
                            cell.Find("RankInfo/SelfBg").gameObject.SetActive(true);
                        }
                        else
                        {
                            cell.Find("RankInfo/SelfBg").gameObject.SetActive(false);
                        }
                        // Renames the row to its current player id, keeping the id-based lookup in
                        // OnDestroyBattlePlayer correct after rows are reordered.
                        cell.gameObject.name = "RankCell" + id;
                    }
                }
            }
        }

        /// <summary>
        /// 信号状态变化
        /// </summary>
        /// <param name="args"></param>
        private void OnSycnRobotInfo(params object[] args)
        {
            int id = (int)args[0];
            int rtk = (int)args[1];
            float x = (float)args[2];
            float y = (float)args[3];
            string outString = (string)args[4];
            int money = (int)args[5];
        }

        /// <summary>
        /// 时间改变
        /// </summary>
        /// <param name="args"></param>
        private void OnTimeChange(params object[] args)
        {
            // Formats a millisecond timer as minutes:seconds:hundredths. For example, 125678 ms
            // gives 125 s, 2 min and 5 s, and (125678−120000−5000)/10 = 67, so the text reads
            // "02:05:67".
            Text timeText = transform.Find("Time/Image/Text").GetComponent<Text>();
            long timerTime = (long)args[0];//游戏计时器时间
            long seconds = timerTime / 1000;
            long mins = seconds / 60;
            long second = seconds % 60;
            // The subtraction leaves only the milliseconds within the current second, and dividing
            // by 10 turns them into hundredths from 0 to 99.
            long miseconds = (timerTime - mins * 60000 - second * 1000) / 10;
            timeText.text = mins.ToString("D2") + ":" + second.ToString("D2") + ":" + miseconds.ToString("D2");
        }
        /// <summary>
        /// buff监听
        /// </summary>
        /// <param name="args"></param>
        private void OnRobotBuff(params object[] args)
        {
            int id = (int)args[0];
            bool isAdd = (bool)args[1];
            int playerID = (int)args[2];
            int skillType = (int)args[3];//0self  1other
            int skillId = (int)args[4];//技能Id

            Debuger.Log("log_ver1.0", "race----->OnRobotBuff: buffID:" + id + "  isAdd:" + isAdd.ToString() + "  playerID:" + playerID);
        }

        /// <summary>
        /// 战斗结束
        /// </summary>
        /// <param name="args"></param>
        private void OnBattleEnd(params object[] args)
        {
            // Pauses the battle; the result panel itself is shown by OnShowFinalRank.
            EventMachine.SendEvent(BattleEventID.EventID_UI2Pause, true);
        }

        /// <summary>
        /// 销毁选手
        /// </summary>
        /// <param name="args"></param>
        private void OnDestroyBattlePlayer(params object[] args)
        {
            // Finds the ranking row by the "RankCell"+id name set when rows are built or updated.
            int id = (int)args[0];
            //排行榜移除
            Transform rankCell = transform.Find("PlayerRank/RankPanel/Viewport/Content/RankCell" + id);
            if (rankCell != null)
            {
                // DestroyImmediate removes the row right away, so the childCount used in the
                // renumbering below already excludes it.
                DestroyImmediate(rankCell.gameObject);
            }

            Transform content = transform.Find("PlayerRank/RankPanel/Viewport/Content");
            // Renumbers the remaining rows 1..n from their child positions, closing the gap left
            // by the removed player.
            for (int i = 1; i < content.childCount; i++)
            {
                content.GetChild(i).Find("RankInfo/Rank/Text").GetComponent<Text>().text = i.ToString();
            }

            // Shrinks the panel by one 54-unit row to match the row just removed.
            Vector2 size = transform.Find("PlayerRank/RankPanel").GetComponent<RectTransform>().sizeDelta;
            transform.Find("PlayerRank/RankPanel").GetComponent<RectTransform>().sizeDelta =
                new Vector2(size.x, size.y - 54);
        }

        /// <summary>
        /// Stores the new state as an int; BattleReady and OnServerDisConnect read it to decide
        /// progress.
        /// </summary>
        private void OnJudgeStateChange(params object[] args)
        {
            mJudgeState = (int)args[0];
        }

        #region 响应方法

        /// <summary>
        /// Shows a confirmation dialog; only its confirm action sends the enter-lobby event, and
        /// the cancel action is null, so cancelling just closes the dialog.
        /// </summary>
        public void OnEnterLobby()
        {
            InfoShow.ShowSelectPrompt(Languages.GetTextByKey("battle_play_quit_desc"), delegate
            {
                EventMachine.SendEvent(BattleEventID.EventID_UI2EnterLobby);
            }, null, Languages.GetTextByKey("battle_play_quit_tittle"), Languages.GetTextByKey("battle_play_quit_yes"), Languages.GetTextByKey("battle_play_quit_no"));
        }

        /// <summary>
        /// Raises the general open-view event for the settings module; OnSettingViewOpen receives
        /// that same event and pauses the battle.
        /// </summary>
        public void OnSetting()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Setting);
        }
        #endregion
    }
}

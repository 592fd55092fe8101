/*
 * Drives the battle HUD for a free-for-all arena match. Awake subscribes every handler to
 * EventMachine and OnDestroy removes the same set, so the view reacts only while it exists. Start
 * hides the HUD and runs the BattleReady coroutine, which moves the loading bar forward as
 * judge-state events raise mJudgeState and then plays the start animation. The StartAnimEnd event
 * reveals the controls and HUD. Later events update the timer, the damage and kill popups, the
 * death countdown, the revive marker, the rank list and the result panel. Several handlers share
 * the local player ID, the reticle position and the start-animation flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using COMMON;
using BRIREREL;
using BRIREREL.Foundations;
using Base.TOOL;
using Module.Battle.System;

namespace Module.Battle.View
{
    public class ViewBattlePlayArena : MonoBehaviour
    {
        /// <summary>
        /// Loaded once in Awake from Resources; OnShowFinalRank plays it only if the load found a
        /// clip.
        /// </summary>
        AudioClip winAudioClip;
        AudioClip loseAudioClip;
        //FPV 原始视频大小
        Vector2 FPVSize;
        /// <summary>
        /// Cached settings node behind IsFullDisplay, fetched on the first read only.
        /// </summary>
        IDataNode mIsFullDisplayData;

        /// <summary>
        /// Set by OnStartAnimEnd; until then OnSycnRobotInfo never shows the dead panel, even at
        /// zero HP.
        /// </summary>
        bool mIsStartAnimEnd = false;
        /// <summary>
        /// Latches after the first tick under 30 seconds so the warning sound plays only once per
        /// view.
        /// </summary>
        bool isCriticalTime = false;
        /// <summary>
        /// Local player's ID, read in Start; it stays -1 if the battle data has no local player
        /// entry.
        /// </summary>
        int mCurrPlayerID = -1;
        /// <summary>
        /// Last reticle anchored position, used as the spawn point for damage popups.
        /// </summary>
        Vector2 reticlePos;
        /// <summary>
        /// Progress value pushed by OnJudgeStateChange; BattleReady and OnServerDisConnect compare
        /// it against fixed thresholds.
        /// </summary>
        int mJudgeState = 0;

        /// <summary>
        /// Handlers are registered here, before Start, so judge-state events sent early in the
        /// scene still reach mJudgeState.
        /// </summary>
        private void Awake()
        {
            EventMachine.Register(CommonEventID.Event_UIView_Open, OnSettingViewOpen);
            EventMachine.Register(CommonEventID.Event_UIView_Close, OnSettingViewClose);
            EventMachine.Register(BattleEventID.EventID_SycnRobotInfo, OnSycnRobotInfo);
            EventMachine.Register(BattleEventID.EventID_RobotAttackSuccess, OnAttackSuccess);
            EventMachine.Register(BattleEventID.EventID_RobotBuff, OnRobotBuff);
            EventMachine.Register(BattleEventID.EventID_BattleTimeChange, OnTimeChange);
            EventMachine.Register(BattleEventID.EventID_BattleEnd, OnBattleEnd);
            EventMachine.Register(BattleEventID.EventID_DestroyBattlePlayer, OnDestroyBattlePlayer);
            EventMachine.Register(BattleEventID.EventID_JudgeStateChange, OnJudgeStateChange);

            EventMachine.Register(BattleArenaEventID.EventID_BadInjuredCD, OnUpdateBadJuredCD);
            EventMachine.Register(BattleArenaEventID.EventID_RobotRevive, OnRobotRevive);
            EventMachine.Register(BattleArenaEventID.EventID_UpdateRankUI, OnUpdateRankUI);
            EventMachine.Register(BattleArenaEventID.EventID_KillSuccess, OnKillSuccess);
            EventMachine.Register(BattleArenaEventID.EventID_ShowFinalRankUI, OnShowFinalRank);
            EventMachine.Register(BattleEventID.EventID_Disconnect, OnServerDisConnect);

            EventMachine.Register(BattleEventID.EventID_StartAnimEnd, OnStartAnimEnd);
            EventMachine.Register(CommonEventID.Event_ReticleTypeChange, OnReticlePosUpdate);
            //--------------------------------------
            winAudioClip = Resources.Load<AudioClip>("Audios/sfx_battle_win");
            // FPVSize is computed once from the full-display setting at this point; a later change
            // to the setting does not resize it.
            loseAudioClip = Resources.Load<AudioClip>("Audios/sfx_battle_lose");

            //开启多点触控模式
            Input.multiTouchEnabled = true;

            //获取视野大小
            FPVSize = Common.GetFPVSize(IsFullDisplay);
        }

        void OnDestroy()
        {
            // Every handler registered in Awake is removed here, one for one; adding an event in
            // Awake without a matching line here leaves a callback pointing at a destroyed view.
            EventMachine.Unregister(CommonEventID.Event_UIView_Open, OnSettingViewOpen);
            EventMachine.Unregister(CommonEventID.Event_UIView_Close, OnSettingViewClose);
            EventMachine.Unregister(BattleEventID.EventID_SycnRobotInfo, OnSycnRobotInfo);
            EventMachine.Unregister(BattleEventID.EventID_RobotAttackSuccess, OnAttackSuccess);
            EventMachine.Unregister(BattleEventID.EventID_RobotBuff, OnRobotBuff);
            EventMachine.Unregister(BattleEventID.EventID_BattleTimeChange, OnTimeChange);
            EventMachine.Unregister(BattleEventID.EventID_BattleEnd, OnBattleEnd);
            EventMachine.Unregister(BattleEventID.EventID_DestroyBattlePlayer, OnDestroyBattlePlayer);
            EventMachine.Unregister(BattleEventID.EventID_JudgeStateChange, OnJudgeStateChange);
            EventMachine.Unregister(BattleArenaEventID.EventID_BadInjuredCD, OnUpdateBadJuredCD);
            EventMachine.Unregister(BattleArenaEventID.EventID_RobotRevive, OnRobotRevive);
            EventMachine.Unregister(BattleArenaEventID.EventID_UpdateRankUI, OnUpdateRankUI);
            EventMachine.Unregister(BattleArenaEventID.EventID_KillSuccess, OnKillSuccess);
            EventMachine.Unregister(BattleArenaEventID.EventID_ShowFinalRankUI, OnShowFinalRank);
            EventMachine.Unregister(BattleEventID.EventID_Disconnect, OnServerDisConnect);
            EventMachine.Unregister(BattleEventID.EventID_StartAnimEnd, OnStartAnimEnd);

            EventMachine.Unregister(CommonEventID.Event_ReticleTypeChange, OnReticlePosUpdate);
        }

        #region private function
        /// <summary>
        /// Keeps the HUD and the quit button hidden until OnStartAnimEnd turns them back on.
        /// </summary>
        void Start()
        {
            var fpvNode = transform.parent.Find("FPVBattlePanel");
            transform.Find("HPPanel").gameObject.SetActive(false);
            transform.Find("TimePanel").gameObject.SetActive(false);
            transform.Find("PlayerRank").gameObject.SetActive(false);
            transform.Find("QuitButton").gameObject.SetActive(false);

            Vector2 _v2HP = fpvNode.Find("PublicScreenPanel/PublicScreen").GetComponent<RectTransform>().anchoredPosition;
            // Keeps the public screen's x position and pins its y to -132.
            fpvNode.Find("PublicScreenPanel/PublicScreen").GetComponent<RectTransform>().anchoredPosition = new Vector2(_v2HP.x, -132);


            //----------------------------------------------
            IDataNode _self = Common.FindData("BattleData", "LocalPlayerData", "ID");
            // With no local player data, mCurrPlayerID remains -1, so no "is it me" check below
            // ever matches.
            if (_self != null)
            {
                mCurrPlayerID = _self.GetValue<int>();
            }
            //----------------------------------------------
            StartCoroutine(BattleReady());
            transform.Find("Start").GetComponent<Animator>().Play("Init");
        }

        void Update()
        {
        }



        /// <summary>
        /// Stages gate on mJudgeState. Progress is 0.5 until the state reaches 2, 0.75 until it
        /// reaches 3, and 1 until it reaches 4. Then the Start animation plays, and the coroutine
        /// waits for 5 before it ends. The stage waits poll once per second, but the wait for 4
        /// polls every frame, so the start animation begins on the frame the state arrives.
        /// </summary>
        IEnumerator BattleReady()
        {
            Debuger.Log("log_ver1.0", "--------------> 乱斗模式 UI 进度显示！");
            transform.Find("ResultPanelNode/ResultPanel").gameObject.SetActive(false);

            //-------------------------------------------------
            //设置默认时间
            int time = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "Time", "value");
            // The config holds milliseconds. For example, 180000 becomes 180 seconds, which the
            // next line shows as "03:00".
            time /= 1000;
            transform.Find("TimePanel/Image/TimeText").GetComponent<Text>().text = (time / 60).ToString("D2") + ":" + (time % 60).ToString("D2");
            transform.Find("TimePanel/Image/TimeText").GetComponent<RectTransform>().localScale = Vector3.one;
            //------------------------>
            Debuger.Log("log_ver1.0", "ViewBattlePlayRace----->:0.开始等待同步");
            COMMON.Loading.SetValue(0.5f);
            while (mJudgeState < 2)
            {
                yield return new WaitForSeconds(1);
            }
            //------------------------>
            Debuger.Log("log_ver1.0", "ViewBattlePlayRace----->:1.配置表同步");
            COMMON.Loading.SetValue(0.75f);
            while (mJudgeState < 3)
            {
                yield return new WaitForSeconds(1);
            }
            //------------------------>
            Debuger.Log("log_ver1.0", "ViewBattlePlayRace----->:2.技能表同步");
            COMMON.Loading.SetValue(1f);
            while (mJudgeState < 4)
            {
                yield return null;
            }
            Debuger.Log("log_ver1.0", "ViewBattlePlayRace----->:3.同步完成");
            // Its end is expected to raise EventID_StartAnimEnd, which reveals the controls
            // through OnStartAnimEnd.
            transform.Find("Start").GetComponent<Animator>().Play("Start");
            while (mJudgeState < 5)
            {
                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// The node is looked up lazily and cached, but its value is read on every access. Awake is
        /// the only caller shown.
        /// </summary>
        bool IsFullDisplay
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
        #endregion

        #region Event
        /// <summary>
        /// Reveals the FPV controls and the HUD that Start hid, then sets mIsStartAnimEnd so death
        /// and HP logic can take effect.
        /// </summary>
        void OnStartAnimEnd(params object[] args)
        {
            var fpvNode = transform.parent.Find("FPVBattlePanel");
            fpvNode.Find("JoystickPanel").gameObject.SetActive(true);
            fpvNode.Find("FirePanel").gameObject.SetActive(true);
            fpvNode.Find("ReticlePanel").gameObject.SetActive(true);
            fpvNode.Find("OverheatPanel").gameObject.SetActive(true);
            fpvNode.Find("GimbalInfo").gameObject.SetActive(true);
            fpvNode.Find("ButtonDigitalZoom").gameObject.SetActive(true);
            fpvNode.Find("ButtonCustomSkill").gameObject.SetActive(true);
            fpvNode.Find("ButtonRandomSkill").gameObject.SetActive(true);

            fpvNode.Find("MediaPanel").GetComponent<CanvasGroup>().alpha = 1;
            fpvNode.Find("RecordAudioPanel").gameObject.SetActive(true);
            // The robotic arm panel is shown for one product type and explicitly hidden for all
            // others.
            if (ProductIdentifyManager.defaultManager().ProductType == BRIRERELProductType.BRIRERELProduct_Duck)
            {
                fpvNode.Find("RoboticArmControlPanelRoot/RoboticArmControlPanel").gameObject.SetActive(true);
            }
            else
            {
                fpvNode.Find("RoboticArmControlPanelRoot/RoboticArmControlPanel").gameObject.SetActive(false);
            }

            transform.Find("HPPanel").gameObject.SetActive(true);
            transform.Find("TimePanel").gameObject.SetActive(true);
            transform.Find("PlayerRank").gameObject.SetActive(true);
            transform.Find("QuitButton").gameObject.SetActive(true);

            transform.parent.Find("RobotInfoNode").gameObject.SetActive(true);
            mIsStartAnimEnd = true;
        }


        /// <summary>
        /// Before state 3, setting loading to 1 completes the progress bar so the player is not
        /// left on the loading mask after a disconnect.
        /// </summary>
        void OnServerDisConnect(params object[] args)
        {
            //如果还没切换进游戏，隐藏Mask
            if (mJudgeState < 3)
            {
                COMMON.Loading.SetValue(1f);
            }

        }

        /// <summary>
        /// Only the settings module pauses the battle; other modules opening are ignored. OnSetting
        /// below opens it through the same event.
        /// </summary>
        void OnSettingViewOpen(params object[] args)
        {
            ModuleType module = (ModuleType)args[0];
            if (module == ModuleType.MT_Setting)
            {
                EventMachine.SendEvent(BattleEventID.EventID_UI2Pause, true);
            }
        }

        void OnSettingViewClose(params object[] args)
        {
            ModuleType module = (ModuleType)args[0];
            if (module == ModuleType.MT_Setting)
            {
                EventMachine.SendEvent(BattleEventID.EventID_UI2Pause, false);
            }
        }

        /// <summary>
        /// Argument layout: player ID, robot ID, HP, max HP, name, color ID. Only the player ID and
        /// HP are used here.
        /// </summary>
        void OnSycnRobotInfo(params object[] args)
        {
            int playerID = (int)args[0];
            int id = (int)args[1];
            float hp = (float)args[2];
            float hpMax = (float)args[3];
            string name = (string)args[4];
            int colorID = (int)args[5];

            if (playerID == mCurrPlayerID)
            {
                // The HP test is exact equality, so the panel appears only when HP is exactly 0
                // and the intro has finished.
                transform.Find("DeadPanelNode/DeadPanel").gameObject.SetActive(hp == 0 && mIsStartAnimEnd);
            }


        }


        /// <summary>
        /// args[0] is the remaining time in whole seconds. At 30 or more it shows mm:ss, for
        /// example 95 becomes "01:35". Below 30 it shows the bare number and pulses it on every
        /// tick.
        /// </summary>
        void OnTimeChange(params object[] args)
        {
            var _text = transform.Find("TimePanel/Image/TimeText").GetComponent<Text>();

            int time = (int)args[0];
            // The AudioSource on this object is played at full volume only on the first tick under
            // 30, guarded by isCriticalTime.
            if (!isCriticalTime && time < 30)
            {
                GetComponent<AudioSource>().volume = 1;
                GetComponent<AudioSource>().Play();
                isCriticalTime = true;
            }

            if (time < 30)
            {
                // Each tick restarts the tween from scale 1 to 2 and from transparent to opaque
                // white over 0.5 seconds, giving one pulse per second.
                _text.GetComponent<RectTransform>().DOScale(Vector3.one * 2, 0.5f).ChangeStartValue(Vector3.one);
                _text.DOColor(Color.white, 0.5f).ChangeStartValue(new Color(1, 1, 1, 0));
                _text.text = time.ToString();
            }
            else
            {
                _text.text = (time / 60).ToString("D2") + ":" + (time % 60).ToString("D2");
                // Resets the scale a tween may have left at 2, for example if the time goes back
                // above 30.
                _text.GetComponent<RectTransform>().localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Only args[1], a RectTransform, is read. Its anchored position becomes the damage popup
        /// spawn point.
        /// </summary>
        void OnReticlePosUpdate(params object[] args)
        {
            reticlePos = ((RectTransform)args[1]).anchoredPosition;
            Debuger.Log("log_ver1.0", "ViewBattleArena----->OnReticlePosUpdate:" + reticlePos);
        }

        /// <summary>
        /// args[0] is the attacking player's ID and args[1] is the damage as a float. Popups appear
        /// only for hits made by the local player.
        /// </summary>
        void OnAttackSuccess(params object[] args)
        {
            int playerID = (int)args[0];
            if (mCurrPlayerID == playerID)//表示自己攻击别人成功
            {
                GameObject templateObj = transform.Find("EffectPanel/DamageDone").gameObject;
                // The template stays inactive. Each hit clones it under the same parent, shows it
                // at the reticle and destroys it after 0.6 seconds.
                GameObject newInstance = GameObject.Instantiate(templateObj, templateObj.transform.parent);
                if (templateObj != null && newInstance != null)
                {
                    newInstance.transform.localPosition = reticlePos;
                    // Damage is truncated, not rounded, so 12.7 is shown as "12".
                    newInstance.transform.Find("bg/Text").GetComponent<Text>().text = ((int)(float)args[1]).ToString();
                    newInstance.SetActive(true);
                    Destroy(newInstance, 0.6f);
                }
            }
        }

        /// <summary>
        /// No player filter is applied, so every kill event spawns a 0.6-second Kill popup clone.
        /// </summary>
        void OnKillSuccess(params object[] args)
        {
            GameObject templateObj = transform.Find("EffectPanel/Kill").gameObject;
            GameObject newInstance = GameObject.Instantiate(templateObj, templateObj.transform.parent);
            newInstance.SetActive(true);
            Destroy(newInstance, 0.6f);
        }

        void OnRobotBuff(params object[] args)
        {
            int playerID = (int)args[0];
            bool isOpen = (bool)args[1];
            int shield = (int)args[2];
            int troubleable_level = (int)args[3];
            int speed_rate = (int)args[4];
        }

        /// <summary>
        /// When currCD reaches maxCD, the countdown is over. The dead panel closes and revive tips
        /// appear. Movement and fire return, but skill buttons stay locked until OnRobotRevive.
        /// </summary>
        void OnUpdateBadJuredCD(params object[] args)
        {
            int currCD = (int)args[0];
            int maxCD = (int)args[1];

            if (currCD >= maxCD)
            {
                transform.Find("DeadPanelNode/DeadPanel").gameObject.SetActive(false);
                transform.Find("DeadPanelNode/DeadPanel/CD").gameObject.SetActive(false);

                transform.Find("ReviveTipsPanel").gameObject.SetActive(true);

                // Disables zoom and skill buttons while the revive tip is shown.
                LockAction(true);

                var fpvNode = transform.parent.Find("FPVBattlePanel");
                fpvNode.Find("JoystickPanel").gameObject.SetActive(true);
                fpvNode.Find("FirePanel").gameObject.SetActive(true);

            }
            else
            {
                transform.Find("DeadPanelNode/DeadPanel/CD").gameObject.SetActive(true);
                // Shows the seconds left; for example, currCD 3 of maxCD 10 displays "7".
                transform.Find("DeadPanelNode/DeadPanel/CD").GetComponent<Text>().text = (maxCD - currCD).ToString();

                var fpvNode = transform.parent.Find("FPVBattlePanel");
                // Movement and fire stay hidden for the whole countdown.
                fpvNode.Find("JoystickPanel").gameObject.SetActive(false);
                fpvNode.Find("FirePanel").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Rebuilds the whole rank list from a packed string. args[0] is the row count and args[1]
        /// holds one record per row, written as ID[7]TeamID[1]Rank[2]ColorID[0]Name[P1]Score[40].
        /// </summary>
        void OnUpdateRankUI(params object[] args)
        {
            GameObject rankPanel = transform.Find("PlayerRank/RankPanel").gameObject;
            if (!rankPanel.activeSelf)
            {
                rankPanel.SetActive(true);
            }

            int count = (int)args[0];
            string info = (string)args[1];


            Vector2 size = transform.Find("PlayerRank/RankPanel").GetComponent<RectTransform>().sizeDelta;
            // Each row is 54 units high, so 3 rows give a 162-unit panel. OnDestroyBattlePlayer
            // relies on the same row height.
            transform.Find("PlayerRank/RankPanel").GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, 54 * count);

            Transform content = transform.Find("PlayerRank/RankPanel/Viewport/Content");
            GameObject temp = content.Find("RankCell").gameObject;
            // Child 0 of Content must be the RankCell template. It is kept inactive, and the loop
            // below deletes only children from index 1 on.
            temp.SetActive(false);

            for (int i = 1; i < content.childCount; i++)
            {
                // Destroy is deferred to the end of the frame. The old rows therefore still count
                // as children until then, while the new rows are added after them.
                UnityEngine.Object.Destroy(content.GetChild(i).gameObject);
            }

            int startIndex = 0;
            int endIndex = 0;

            int id = -1;
            int rank = -1;
            int colorID = -1;
            string name = "";
            int score = -1;

            for (int i = 0; i < count; i++)
            {
                // Each search starts at the previous closing bracket, so the fields are consumed
                // in order and record i is read after record i-1. If a tag is missing, IndexOf
                // returns -1 and the search falls back near the start of the string. A non-numeric
                // field makes int.Parse throw.
                startIndex = info.IndexOf("ID[", endIndex) + "ID[".Length;
                endIndex = info.IndexOf("]", startIndex);
                id = int.Parse(info.Substring(startIndex, endIndex - startIndex));

                startIndex = info.IndexOf("TeamID[", endIndex) + "TeamID[".Length;
                endIndex = info.IndexOf("]", startIndex);
                int teamID = int.Parse(info.Substring(startIndex, endIndex - startIndex));

                startIndex = info.IndexOf("Rank[", endIndex) + "Rank[".Length;
                endIndex = info.IndexOf("]", startIndex);
                rank = int.Parse(info.Substring(startIndex, endIndex - startIndex));

                startIndex = info.IndexOf("ColorID[", endIndex) + "ColorID[".Length;
                endIndex = info.IndexOf("]", startIndex);
                colorID = int.Parse(info.Substring(startIndex, endIndex - startIndex));

                startIndex = info.IndexOf("Name[", endIndex) + "Name[".Length;
                endIndex = info.IndexOf("]", startIndex);
                // The name is read up to the first "]", so a name containing "]" is cut short
                // there.
                name = info.Substring(startIndex, endIndex - startIndex);

                startIndex = info.IndexOf("Score[", endIndex) + "Score[".Length;
                endIndex = info.IndexOf("]", startIndex);
                score = int.Parse(info.Substring(startIndex, endIndex - startIndex));

                GameObject newGO = GameObject.Instantiate(temp, content);
                newGO.transform.localScale = Vector3.one;
                // The name "RankCell" plus the player ID lets OnDestroyBattlePlayer find this row
                // later.
                newGO.name = ("RankCell" + id);
                newGO.transform.Find("RankInfo/Rank/Text").GetComponent<Text>().text = rank.ToString();
                // colorID indexes the shared player color table directly and must be in range.
                newGO.transform.Find("RankInfo/PlayerColor").GetComponent<Image>().color = GlobeValue.CommonPlayerUIColors[colorID];
                newGO.transform.Find("RankInfo/PlayerName").GetComponent<Text>().text = name;
                newGO.transform.Find("RankInfo/PlayerScore").GetComponent<Text>().text = score.ToString();


                if (id == mCurrPlayerID)
                {
                    newGO.transform.Find("RankInfo/SelfBg").gameObject.SetActive(true);

                    // The local row also presets the win banner text. Ranks 1 to 3 use their own
                    // keys; later ranks fill "XXX" in a template, so rank 5 shows the template
                    // with "5" in it.
                    if (rank >= 1 && rank <= 3)
                    {
                        transform.Find("ResultPanelNode/ResultPanel/WIN/BattleWin/Text").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_ranknum_" + rank);
                        transform.Find("ResultPanelNode/ResultPanel/WIN/BattleWin/Text/Text (1)").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_ranknum_" + rank);
                        transform.Find("ResultPanelNode/ResultPanel/WIN/BattleWin/Text/Text (2)").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_ranknum_" + rank);
                    }
                    else
                    {
                        transform.Find("ResultPanelNode/ResultPanel/WIN/BattleWin/Text").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_ranknum_4orlater").Replace("XXX", rank.ToString());
                        transform.Find("ResultPanelNode/ResultPanel/WIN/BattleWin/Text/Text (1)").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_ranknum_4orlater").Replace("XXX", rank.ToString());
                        transform.Find("ResultPanelNode/ResultPanel/WIN/BattleWin/Text/Text (2)").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_ranknum_4orlater").Replace("XXX", rank.ToString());
                    }
                }
                else
                {
                    newGO.transform.Find("RankInfo/SelfBg").gameObject.SetActive(false);
                }

                newGO.SetActive(true);
                // Rows alternate backgrounds starting with dark, so rows 0, 2 and 4 are dark.
                if (i % 2 == 0)
                {
                    newGO.transform.Find("RankInfo/bgDark").gameObject.SetActive(true);
                    newGO.transform.Find("RankInfo/bgLight").gameObject.SetActive(false);
                }
                else
                {
                    newGO.transform.Find("RankInfo/bgDark").gameObject.SetActive(false);
                    newGO.transform.Find("RankInfo/bgLight").gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Pauses the battle and shows the result panel, closing the death and revive UI. The win
        /// or lose animation is chosen later by OnShowFinalRank.
        /// </summary>
        void OnBattleEnd(params object[] args)
        {
            EventMachine.SendEvent(BattleEventID.EventID_UI2Pause, true);
            transform.Find("DeadPanelNode/DeadPanel").gameObject.SetActive(false);
            transform.Find("ResultPanelNode/ResultPanel").gameObject.SetActive(true);
            transform.Find("ReviveTipsPanel").gameObject.SetActive(false);
        }

        /// <summary>
        /// Removes a player's row and renumbers the rest. DestroyImmediate is needed so the
        /// renumbering loop no longer sees the removed row.
        /// </summary>
        void OnDestroyBattlePlayer(params object[] args)
        {
            int playerId = (int)args[0];
            Transform _trans = transform.Find("PlayerRank/RankPanel/Viewport/Content/RankCell" + playerId);
            if (_trans != null)
            {
                UnityEngine.Object.DestroyImmediate(_trans.gameObject);
            }
            Transform content = transform.Find("PlayerRank/RankPanel/Viewport/Content");
            // Starts at 1 to skip the template. The child index becomes the shown rank, so the
            // rows must already be in rank order.
            for (int i = 1; i < content.childCount; i++)
            {
                content.GetChild(i).Find("RankInfo/Rank/Text").GetComponent<Text>().text = i.ToString();
            }
            Vector2 size = transform.Find("PlayerRank/RankPanel").GetComponent<RectTransform>().sizeDelta;
            // Shrinks the panel by one 54-unit row.
            transform.Find("PlayerRank/RankPanel").GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, size.y - 54);
        }

        /// <summary>
        /// Unlocks the skill buttons and flashes a marker over a rect given in normalized view
        /// coordinates. Its center is offset from the middle and Y is negated for UI space. With
        /// FPVSize 1280x720, X 0.75 and Y 0.25 give the position (320, 180).
        /// </summary>
        void OnRobotRevive(params object[] args)
        {
            transform.Find("ReviveTipsPanel").gameObject.SetActive(false);
            LockAction(false);

            var target = (BRIRERELVisionRect)args[0];
            var origin = transform.Find("RevivePanel/Revive").gameObject;
            var guide = UnityEngine.Object.Instantiate(origin, origin.transform.parent);
            guide.SetActive(true);
            var markerget = guide.GetComponent<RectTransform>();
            markerget.anchoredPosition = new Vector2((target.X - 0.5f) * FPVSize.x, -(target.Y - 0.5f) * FPVSize.y);
            markerget.sizeDelta = new Vector2(target.Width * FPVSize.x, target.Height * FPVSize.y);
            // Punches the scale for 0.2 seconds, then fades to 0.2 alpha and shrinks to 0.4 over
            // 0.3 seconds, then destroys the clone. The null checks cover the view being torn down
            // mid-tween.
            markerget.DOPunchScale(Vector3.one * 1.2f, 0.2f).OnComplete(() =>
            {
                if (markerget != null)
                {
                    markerget.GetComponent<CanvasGroup>().DOFade(0.2f, 0.3f);
                    markerget.DOScale(0.4f, 0.3f).OnComplete(() =>
                    {
                        if (guide != null)
                        {
                            UnityEngine.Object.Destroy(guide);
                        }
                    });
                }
            });
        }

        /// <summary>
        /// args[0] is a clip name under Resources/Audios. A name that does not load plays nothing.
        /// </summary>
        void OnPlaySoundOnce(params object[] args)
        {
            AudioClip clip = (AudioClip)Resources.Load("Audios/" + args[0]);
            if (clip != null)
            {
                transform.Find("Audio").GetComponent<AudioSource>().PlayOneShot(clip);
            }
        }

        /// <summary>
        /// A negative rank means the player did not finish: the lose text, sound and animation are
        /// used. Otherwise the Win animation plays, using the banner text OnUpdateRankUI already
        /// set for the local row.
        /// </summary>
        void OnShowFinalRank(params object[] args)
        {
            int rank = (int)args[0];

            EventMachine.SendEvent(BattleEventID.EventID_UI2Pause, true);

            var fpvNode = transform.parent.Find("FPVBattlePanel");
            fpvNode.Find("JoystickPanel").gameObject.SetActive(false);
            fpvNode.Find("FirePanel").gameObject.SetActive(false);

            transform.Find("ResultPanelNode/ResultPanel").gameObject.SetActive(true);
            if (rank < 0)
            {
                if (loseAudioClip != null)
                {
                    // Needs a scene object named UIViewRoot; the clip is played at its position.
                    AudioSource.PlayClipAtPoint(loseAudioClip, GameObject.Find("UIViewRoot").transform.position);
                }
                transform.Find("ResultPanelNode/ResultPanel/LOSE/BattleLose/Text").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_notcomplete");
                transform.Find("ResultPanelNode/ResultPanel/LOSE/BattleLose/Text/Text (1)").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_notcomplete");
                transform.Find("ResultPanelNode/ResultPanel/LOSE/BattleLose/Text/Text (2)").GetComponent<Text>().text = Languages.GetTextByKey("battle_account_notcomplete");
                transform.Find("ResultPanelNode/ResultPanel").GetComponent<Animator>().Play("Lose");
            }
            else
            {
                if (winAudioClip)
                {
                    AudioSource.PlayClipAtPoint(winAudioClip, GameObject.Find("UIViewRoot").transform.position);
                }
                transform.Find("ResultPanelNode/ResultPanel").GetComponent<Animator>().Play("Win");
            }
        }

        /// <summary>
        /// The only writer of mJudgeState; BattleReady polls the value it stores.
        /// </summary>
        void OnJudgeStateChange(params object[] args)
        {
            mJudgeState = (int)args[0];
        }

        #endregion

        /// <summary>
        /// Applies one interactable flag to the zoom button, the custom-skill button and every
        /// button under the random-skill node. Passing true disables them all.
        /// </summary>
        void LockAction(bool islock)
        {
            bool ok = !islock;

            var fpvNode = transform.parent.Find("FPVBattlePanel");
            fpvNode.Find("ButtonDigitalZoom").GetComponent<UnityEngine.UI.Button>().interactable = ok;
            fpvNode.Find("ButtonCustomSkill").GetComponent<UnityEngine.UI.Button>().interactable = ok;
            Button[] comps = fpvNode.Find("ButtonRandomSkill").GetComponentsInChildren<Button>();
            foreach (Button bt in comps)
            {
                bt.interactable = ok;
            }
        }

        #region 按钮响应回调

        /// <summary>
        /// Asks for confirmation first. Only the confirm callback sends EventID_UI2EnterLobby;
        /// cancel passes null and does nothing.
        /// </summary>
        public void OnEnterLobby()
        {
            InfoShow.ShowSelectPrompt(Languages.GetTextByKey("battle_play_quit_desc"),
            () =>
            {
                EventMachine.SendEvent(BattleEventID.EventID_UI2EnterLobby);
            }, null, Languages.GetTextByKey("battle_play_quit_tittle"),
            Languages.GetTextByKey("battle_play_quit_yes"), Languages.GetTextByKey("battle_play_quit_no"));
        }

        /// <summary>
        /// This view also listens for this event, so opening settings this way pauses the battle
        /// through OnSettingViewOpen.
        /// </summary>
        public void OnSetting()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Setting);
        }
        #endregion
    }
}

/*
 * Drives the race room lobby panel through COMMON.EventMachine. Awake builds a four-state machine,
 * subscribes six handlers and creates a hidden parameter panel, and OnDestroy unsubscribes the
 * same six. Incoming events add, update, restripe or remove player rows, run a countdown that ends
 * on the loading screen, switch between Ready and UnReady, and fill either the host or the client
 * settings view. Button callbacks only send events outward; the visible result comes back through
 * the subscribed handlers. Ready and UnReady entry set the ready button label and background and
 * lock or unlock the surrounding buttons.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using COMMON;
using Module.Battle.System;

namespace Module.Battle.View
{
    public class ViewBattleRoomRace : MonoBehaviour
    {
        /// <summary>
        /// Handle of the running countdown coroutine, kept so OnUpdateLobbyPlayer can stop it when
        /// any player turns unready.
        /// </summary>
        private Coroutine CountDown;
        /// <summary>
        /// Last expand flag received through the FPV expand event.
        /// </summary>
        private bool IsFPVExpand = false;
        /// <summary>
        /// Duration in seconds of every slide tween in PlayRoomFPVExpand.
        /// </summary>
        private const float AnimTime = 0.3f;

        /// <summary>
        /// States are keyed by State values; OnUpdateLobbyPlayer reads the current key to choose
        /// the ready button label.
        /// </summary>
        private BRIREREL.Foundations.StateMachine<ViewBattleRoomRace> mStateMachine;

        /// <summary>
        /// Init hands straight over to UnReady, and Exit adds no behaviour, so Ready and UnReady
        /// are the two states that change the UI.
        /// </summary>
        enum State
        {
            Init,
            UnReady,
            Ready,
            Exit
        }

        void Awake()
        {
            // The state machine is built before any handler is registered, because
            // OnRoomReadySuccess and OnUpdateLobbyPlayer use mStateMachine.
            InitilizeStateMachine();

            // Each Register here has a matching Unregister in OnDestroy; a handler added or
            // removed must be changed in both places.
            COMMON.EventMachine.Register(BattleEventID.EventID_UpdateLobbyPlayer, OnUpdateLobbyPlayer);
            COMMON.EventMachine.Register(BattleEventID.EventID_DestroyLobbyPlayer, OnDestroyLobbyPlayer);
            COMMON.EventMachine.Register(BattleEventID.EventID_StartRoomCountdown, OnStartRoomCountdown);
            COMMON.EventMachine.Register(BattleEventID.EventID_RoomReadySuccess, OnRoomReadySuccess);
            COMMON.EventMachine.Register(BattleRaceEventID.EventID_UpdateRoomUI, OnUpdateRoomUI);
            COMMON.EventMachine.Register(BattleEventID.EventID_FPVPanelExpandUI, OnFPVExpandUI);

            // The clone is renamed to the exact name that OnBattleParamButtonClick looks up, and
            // it stays hidden until that button is pressed.
            var obj = Instantiate(Resources.Load<GameObject>("BattleViews/BattleParamSettingPanel"), this.transform.Find("BattleParamSettingPanelNode"));
            obj.name = "BattleParamSettingPanel";
            obj.SetActive(false);
        }

        void OnDestroy()
        {
            COMMON.EventMachine.Unregister(BattleEventID.EventID_UpdateLobbyPlayer, OnUpdateLobbyPlayer);
            COMMON.EventMachine.Unregister(BattleEventID.EventID_DestroyLobbyPlayer, OnDestroyLobbyPlayer);
            COMMON.EventMachine.Unregister(BattleEventID.EventID_StartRoomCountdown, OnStartRoomCountdown);
            COMMON.EventMachine.Unregister(BattleEventID.EventID_RoomReadySuccess, OnRoomReadySuccess);
            COMMON.EventMachine.Unregister(BattleRaceEventID.EventID_UpdateRoomUI, OnUpdateRoomUI);
            COMMON.EventMachine.Unregister(BattleEventID.EventID_FPVPanelExpandUI, OnFPVExpandUI);
        }

        private void Start()
        {
            // Makes the sibling RobotInfoNode visible; the state classes also walk its buttons
            // through transform.parent.
            this.transform.parent.Find("RobotInfoNode").gameObject.SetActive(true);
            COMMON.EventMachine.SendEvent(Module.Battle.System.BattleRaceEventID.EventID_SomeOneEnterRoom);
            // The guide panel opens automatically only while the BattleRaceGuide statistic is 0,
            // and the statistic is counted right after opening it.
            if(StatisticManager.GetStatisticValue(StatisticType.BattleRaceGuide)==0)
            {
                OnRaceGuideButtonClick();
                StatisticManager.Count(StatisticType.BattleRaceGuide);
            }
        }

        /// <summary>
        /// The arguments are unboxed by position, so each sender must pass exactly uint, string,
        /// bool, bool, int, int, bool, int in this order; a mismatched boxed type throws
        /// InvalidCastException.
        /// </summary>
        void OnUpdateLobbyPlayer(params object[] args)
        {
            uint remoteID = (uint)args[0];
            string playerName = (string)args[1];
            bool host = (bool)args[2];
            bool ready = (bool)args[3];
            int state = (int)args[4];
            int avatarID = (int)args[5];
            bool self = (bool)args[6];
            int playerID = (int)args[7];

            Transform PlayersNode = this.transform.Find("PlayersInfo/Players/Viewport/Content");
            // Rows are named "Player" plus the remote ID, so a repeated update for the same remote
            // ID finds and reuses the existing row.
            Transform Player = PlayersNode.Find("Player"+(uint)args[0]);

            if (Player == null)
            {
                // PlayerInfo is the template row; it is kept inactive and cloned under the same
                // parent, so each new row is added as the last child.
                var copy = PlayersNode.Find("PlayerInfo").gameObject;
                copy.SetActive(false);
                var obj = GameObject.Instantiate(copy, copy.transform.parent);
                obj.name = "Player" + remoteID;
                obj.SetActive(true);
                Player = obj.transform;
            }

            Player.Find("Name").GetComponent<Text>().text = playerName;
            Player.Find("Ready").gameObject.SetActive(ready);
            // The avatar sprite path is built from the ID, for example avatarID 3 loads
            // "UIs/head3".
            Player.Find("AvatarImageBg/Avatar").GetComponent<Image>().sprite = Resources.Load<Sprite>("UIs/head"+avatarID);
            Player.transform.Find("SelfBg").gameObject.SetActive(self);
            Player.transform.Find("Name/host").gameObject.SetActive(host);
            if(host)
			{
                // Index 0 is skipped by UpdatelobbyPlayerBg, so moving the host to index 1 puts it
                // at the top of the striped rows.
                Player.transform.SetSiblingIndex(1);
            }
            // playerID is used directly as an index into GlobeValue.CommonPlayerUIColors and must
            // lie within that array.
            Player.Find("PlayerColor").GetComponent<Image>().color = GlobeValue.CommonPlayerUIColors[playerID];
            // Restripes the rows after a possible insertion or host reordering.
            UpdatelobbyPlayerBg(PlayersNode);
            
            // A countdown that is running stops when any player is reported unready, and the ready
            // button text, which the countdown overwrote with digits, gets its localized label
            // back for the current state.
            if (!ready && CountDown != null)
            {
                this.StopCoroutine(CountDown);

                if ((State)mStateMachine.CurrentStateKey() == State.Ready)
                {
                    this.transform.Find("ReadyButton/Text").GetComponent<TextLanguages>().SetChangeCallback(() =>
                    {
                        this.transform.Find("ReadyButton/Text").GetComponent<Text>().text = Languages.GetTextByKey("battle_cancel");
                    }); ;
                }

                if ((State)mStateMachine.CurrentStateKey() == State.UnReady)
                {
                    this.transform.Find("ReadyButton/Text").GetComponent<TextLanguages>().SetChangeCallback(() =>
                    {
                        this.transform.Find("ReadyButton/Text").GetComponent<Text>().text = Languages.GetTextByKey("battle_ready");
                    }); ;
                }
            }
        }

        /// <summary>
        /// args[0] must be the boxed uint remote ID used to name the row.
        /// </summary>
        void OnDestroyLobbyPlayer(params object[] args)
        {
            Transform PlayersNode = this.transform.Find("PlayersInfo/Players/Viewport/Content");
            var Player = PlayersNode.Find("Player" + (uint)args[0]);
            if (Player != null)
            {
                // DestroyImmediate removes the row at once, so the restripe below already sees the
                // reduced childCount; a deferred Destroy would still count the removed row in this
                // frame.
                DestroyImmediate(Player.gameObject);
            }
            UpdatelobbyPlayerBg(PlayersNode);
        }

        /// <summary>
        /// Stripes rows from child index 1 onward, leaving the template at index 0; odd indices get
        /// the dark background and even ones the light, so children 1, 2, 3 become dark, light,
        /// dark.
        /// </summary>
        void UpdatelobbyPlayerBg(Transform content)
        {
            for (int index = 1; index < content.childCount; ++index)
            {
                if (index % 2 == 1)
                {
                    content.GetChild(index).Find("bgDark").gameObject.SetActive(true);
                    content.GetChild(index).Find("bgLight").gameObject.SetActive(false);
                }
                else
                {
                    content.GetChild(index).Find("bgDark").gameObject.SetActive(false);
                    content.GetChild(index).Find("bgLight").gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// args[0] must be a boxed float giving the countdown length in seconds.
        /// </summary>
        void OnStartRoomCountdown(params object[] args)
        {
            float clock = (float)args[0];
            CountDown = this.StartCoroutine(Countdown(clock));
        }

        /// <summary>
        /// Each frame subtracts deltaTime and writes the value into the ready button text with the
        /// "####" format, which rounds to whole seconds, so 2.6 shows as 3, and a last value below
        /// 0.5 shows as an empty string.
        /// </summary>
        IEnumerator Countdown(float clock)
        {
            Text tex = this.transform.Find("ReadyButton/Text").GetComponent<Text>();

            // The loop runs while at least half a second is left, so the loading screen comes up
            // once the value has dropped below 0.5.
            while (clock >= 0.5f)
            {
                clock -= Time.deltaTime;
                tex.text = clock.ToString("####");

                yield return null;
            }

            // 倒计时结束，进入准备，进入加载界面
            COMMON.Loading.Enable = true;
            // Progress starts at zero and the tips shown are the ones for the battle module.
            COMMON.Loading.SetValue(0);
            COMMON.Loading.SetTipInfo(COMMON.ModuleType.MT_Battle);
        }

        /// <summary>
        /// args[0] is the ready result sent back after a ready request; it alone selects the Ready
        /// or UnReady state.
        /// </summary>
        void OnRoomReadySuccess(params object[] args)
        {
            bool ready = (bool)args[0];
            this.mStateMachine.ChangeState(ready ? State.Ready : State.UnReady);
            if (!ready)
            {
                // When the result is unready, the ready toggle is unchecked so it matches the
                // UnReady state.
                this.transform.Find("ReadyButton").GetComponent<Toggle>().isOn = false;
            }
        }

        /// <summary>
        /// The arguments are unboxed as bool, int, int, int in this order; isServer decides whether
        /// the editable host view or the read-only client view is shown.
        /// </summary>
        void OnUpdateRoomUI(params object[] args)
        {
            bool isServer = (bool)args[0];
            int checkPointNum = (int)args[1];
            int lapNum = (int)args[2];
            int speed = (int)args[3];

            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "race----->OnUpdateRoomUI: isServer:" + isServer.ToString()+" CheckPointNum:"+checkPointNum+ " LapNum:" + lapNum + " Speed:" + speed);

            if (isServer)
            {
                this.transform.Find("RoomSettingPanel/HostModeSetting").gameObject.SetActive(true);
                this.transform.Find("RoomSettingPanel/ClientModeSetting").gameObject.SetActive(false);

                // Selector indices are offsets from the values: checkpoints minus 2 and laps minus
                // 1, so 5 checkpoints and 3 laps select indices 3 and 2, while speed is used as
                // is.
                this.transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/CheckPoint/ButtonSelect").GetComponent<ButtonSelect>().mCurrSelect = checkPointNum - 2;
                this.transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/LAP/ButtonSelect").GetComponent<ButtonSelect>().mCurrSelect = lapNum - 1;
                this.transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Speed/ButtonSelect").GetComponent<ButtonSelect>().mCurrSelect = speed;

                this.transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/CheckPoint/ButtonSelect/Text").GetComponent<Text>().text = checkPointNum.ToString();
                this.transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/LAP/ButtonSelect/Text").GetComponent<Text>().text = lapNum.ToString();

                // The speed mapping is 0 to slow, 1 to middle and any other value, negative ones
                // included, to fast; the first assignment is replaced in every branch.
                var speedStr = Languages.GetTextByKey("battle_room_race_slow");
                if (speed == 0)
                {
                    speedStr = Languages.GetTextByKey("battle_room_race_slow");
                }
                else if (speed == 1)
                {
                    speedStr = Languages.GetTextByKey("battle_room_race_middle");
                }
                else
                {
                    speedStr = Languages.GetTextByKey("battle_room_race_fast");
                }

                this.transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Speed/ButtonSelect/Text").GetComponent<Text>().text = speedStr;

                //设置参数按钮
                this.transform.Find("TopBar/BattleParamButton").gameObject.SetActive(false);
            }
            else
            {
                this.transform.Find("RoomSettingPanel/HostModeSetting").gameObject.SetActive(false);
                this.transform.Find("RoomSettingPanel/ClientModeSetting").gameObject.SetActive(true);

                this.transform.Find("RoomSettingPanel/ClientModeSetting/Viewport/Content/CheckPoint/Text").GetComponent<Text>().text = checkPointNum.ToString();
                this.transform.Find("RoomSettingPanel/ClientModeSetting/Viewport/Content/LAP/Text").GetComponent<Text>().text = lapNum.ToString();

                var speedStr = Languages.GetTextByKey("battle_room_race_slow");
                if (speed == 0)
                {
                    speedStr = Languages.GetTextByKey("battle_room_race_slow");
                }
                else if (speed == 1)
                {
                    speedStr = Languages.GetTextByKey("battle_room_race_middle");
                }
                else
                {
                    speedStr = Languages.GetTextByKey("battle_room_race_fast");
                }
                this.transform.Find("RoomSettingPanel/ClientModeSetting/Viewport/Content/Speed/Text").GetComponent<Text>().text = speedStr;
                //设置参数按钮
                this.transform.Find("TopBar/BattleParamButton").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// args[0] must be a boxed bool; the stored flag is passed on to the slide animation.
        /// </summary>
        void OnFPVExpandUI(params object[] args)
        {
            bool isExpand = (bool)args[0];
            IsFPVExpand = isExpand;
            PlayRoomFPVExpand(IsFPVExpand);
        }

        /// <summary>
        /// Sends the ready request only; the state does not change here but when OnRoomReadySuccess
        /// receives the result.
        /// </summary>
        public void OnReady(bool isReady)
        {
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "race----->Onready");
            // A click is dropped without sending anything whenever EventBlock returns false.
            if (!UIEventBlock.EventBlock(true, 0.5f))
            {
                return;
            }
            COMMON.EventMachine.SendEvent(BattleEventID.EventID_UI2RoomReady, isReady);
        }

        /// <summary>
        /// Only the expand request is sent from here; this view animates through its own
        /// OnFPVExpandUI subscription, so collapsing needs another sender of false.
        /// </summary>
        public void OnFPVButtonClick()
        {
            EventMachine.SendEvent(BattleEventID.EventID_FPVPanelExpandUI, true);
        }

        public void OnEnterLobby()
        {
            COMMON.EventMachine.SendEvent(BattleEventID.EventID_UI2EnterLobby);
        }

        public void OpenSetting()
        {
            COMMON.EventMachine.SendEvent(COMMON.CommonEventID.Event_UIView_Open, COMMON.ModuleType.MT_Setting);
        }

        /// <summary>
        /// Checkpoint and lap counts are parsed with int.Parse from the host selectors' Select
        /// text, which throws FormatException on non-numeric text, while speed is sent as the
        /// selector index.
        /// </summary>
        public void OnSetCheckPointNumOrLAPNum()
        {
            int checkPointNum = int.Parse(this.transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/CheckPoint/ButtonSelect").GetComponent<ButtonSelect>().Select);
            int lapNum = int.Parse(this.transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/LAP/ButtonSelect").GetComponent<ButtonSelect>().Select);
            int speedType = this.transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Speed/ButtonSelect").GetComponent<ButtonSelect>().mCurrSelect;
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "race----->OnSetCheckPointNumOrLAPNum:" + checkPointNum + " " + lapNum + " " + speedType);
            COMMON.EventMachine.SendEvent(BattleRaceEventID.EventID_SetRoomInfo, checkPointNum, lapNum, speedType);
        }

        /// <summary>
        /// Shows the panel created in Awake, found by its parent node and its assigned name.
        /// </summary>
        public void OnBattleParamButtonClick()
        {
            this.transform.Find("BattleParamSettingPanelNode").Find("BattleParamSettingPanel").gameObject.SetActive(true);
        }

        /// <summary>
        /// The guide panel sits under the parent's Panels node; Start calls this as well for the
        /// first visit.
        /// </summary>
        public void OnRaceGuideButtonClick()
        {
            this.transform.parent.Find("Panels").Find("BattleRaceGuidePanelNode").Find("BattleRaceGuidePanel").gameObject.SetActive(true);
        }

        public void OnRandomSkillButtonClick()
        {
            this.transform.parent.Find("Panels").Find("RandomSkillPanelNode").Find("RandomSkillPanel").gameObject.SetActive(true);
        }

        /// <summary>
        /// Both branches first send the expand flag onward, then slide five elements over AnimTime;
        /// the expanded positions lie well outside the collapsed ones of 0, -936, 912, 412 and 936.
        /// The waiting overlay opens before the tweens and closes when the RoomSettingPanel tween
        /// completes, which ends together with the others because they share AnimTime.
        /// </summary>
        void PlayRoomFPVExpand(bool isExpand)
        {
            if (isExpand)
            {
                EventMachine.SendEvent(BattleEventID.EventID_FPVPanelExpand, true);
                COMMON.Waitting.ShowWaitting();
                // 比赛选手UI
                this.transform.Find("TopBar").GetComponent<RectTransform>().DOAnchorPosY(280f, AnimTime);
                this.transform.Find("PlayersInfo").GetComponent<RectTransform>().DOAnchorPosX(- 3080f, AnimTime);
                this.transform.Find("ReadyButton").GetComponent<RectTransform>().DOAnchorPosX(3050.6f, AnimTime);
                this.transform.Find("FPVButton").GetComponent<RectTransform>().DOAnchorPosX(2346.4f, AnimTime);

                // 比赛设置UI
                this.transform.Find("RoomSettingPanel").GetComponent<RectTransform>().DOAnchorPosX(3080f, AnimTime).OnComplete(() =>
                {
                    COMMON.Waitting.CloseWitting();
                    
                });
            }
            else
            {
                EventMachine.SendEvent(BattleEventID.EventID_FPVPanelExpand, false);
                COMMON.Waitting.ShowWaitting();
                // 比赛选手UI
                this.transform.Find("TopBar").GetComponent<RectTransform>().DOAnchorPosY(0f, AnimTime);
                this.transform.Find("PlayersInfo").GetComponent<RectTransform>().DOAnchorPosX(-936f, AnimTime);
                this.transform.Find("ReadyButton").GetComponent<RectTransform>().DOAnchorPosX(912f, AnimTime);
                this.transform.Find("FPVButton").GetComponent<RectTransform>().DOAnchorPosX(412f, AnimTime);

                // 比赛设置UI
                this.transform.Find("RoomSettingPanel").GetComponent<RectTransform>().DOAnchorPosX(936f, AnimTime).OnComplete(() =>
                {
                    COMMON.Waitting.CloseWitting();
                });

            }
        }


        #region 状态机

        /// <summary>
        /// Registers all four states under their keys and starts in Init, whose entry moves
        /// straight on to UnReady.
        /// </summary>
        void InitilizeStateMachine()
        {
            this.mStateMachine = new BRIREREL.Foundations.StateMachine<ViewBattleRoomRace>(this);
            this.mStateMachine.Add(State.Init, new StateInit());
            this.mStateMachine.Add(State.UnReady, new StateUnReady());
            this.mStateMachine.Add(State.Ready, new StateReady());
            this.mStateMachine.Add(State.Exit, new StateExit());

            this.mStateMachine.SetCurrentState(State.Init);
        }

        /// <summary>
        /// Passes directly to UnReady so that the room always opens with the unready label and
        /// unlocked buttons.
        /// </summary>
        class StateInit : BRIREREL.Foundations.State<ViewBattleRoomRace>
        {
            public override void Enter(ViewBattleRoomRace root)
            {
                root.mStateMachine.ChangeState(State.UnReady);
            }
        }

        /// <summary>
        /// Entering UnReady sets the ready label, shows the normal button background and unlocks
        /// the TopBar, RobotInfoNode, room settings and FPV buttons.
        /// </summary>
        class StateUnReady : BRIREREL.Foundations.State<ViewBattleRoomRace>
        {
            public override void Enter(ViewBattleRoomRace root)
            {
                root.transform.Find("ReadyButton/Text").GetComponent<TextLanguages>().SetChangeCallback(() =>
                {
                    root.transform.Find("ReadyButton/Text").GetComponent<Text>().text = Languages.GetTextByKey("battle_ready");
                });
                root.transform.Find("ReadyButton/Background").gameObject.SetActive(true);
                root.transform.Find("ReadyButton/BackgroundBlack").gameObject.SetActive(false);

                // GetComponentsInChildren without arguments skips inactive objects, so a button
                // that is inactive now keeps its old interactable value when it is activated
                // later.
                foreach (var but in root.transform.Find("TopBar").GetComponentsInChildren<Button>())
                {
                    but.interactable = true;
                }
                foreach (var but in root.transform.parent.Find("RobotInfoNode").GetComponentsInChildren<Button>())
                {
                    but.interactable = true;
                }
                foreach (var but in root.transform.Find("RoomSettingPanel").GetComponentsInChildren<Button>())
                {
                    but.interactable = true;
                }
                root.transform.Find("FPVButton").GetComponent<Button>().interactable = true;
                root.transform.Find("FPVButton/DisableImage").gameObject.SetActive(false);

            }
        }

        /// <summary>
        /// Entering Ready mirrors UnReady: it sets the cancel label and the dark background, locks
        /// the same buttons so settings cannot change while waiting, and shows the FPV disabled
        /// image.
        /// </summary>
        class StateReady : BRIREREL.Foundations.State<ViewBattleRoomRace>
        {
            public override void Enter(ViewBattleRoomRace root)
            {
                root.transform.Find("ReadyButton/Text").GetComponent<TextLanguages>().SetChangeCallback(() =>
                {
                    root.transform.Find("ReadyButton/Text").GetComponent<Text>().text = Languages.GetTextByKey("battle_cancel");
                }); ;
                root.transform.Find("ReadyButton/Background").gameObject.SetActive(false);
                root.transform.Find("ReadyButton/BackgroundBlack").gameObject.SetActive(true);

                foreach (var but in root.transform.Find("TopBar").GetComponentsInChildren<Button>())
                {
                    but.interactable = false;
                }
                foreach (var but in root.transform.parent.Find("RobotInfoNode").GetComponentsInChildren<Button>())
                {
                    but.interactable = false;
                }
                foreach (var but in root.transform.Find("RoomSettingPanel").GetComponentsInChildren<Button>())
                {
                    but.interactable = false;
                }
                root.transform.Find("FPVButton").GetComponent<Button>().interactable = false;
                root.transform.Find("FPVButton/DisableImage").gameObject.SetActive(true);

                // The vibration fires each time Ready is entered, not when it is left.
                HandheldVibrate.CreateVibrateLevel2();
            }
        }

        /// <summary>
        /// Exit overrides nothing, so entering it leaves the UI as it was.
        /// </summary>
        class StateExit : BRIREREL.Foundations.State<ViewBattleRoomRace>
        {
        }

        #endregion
    }
}

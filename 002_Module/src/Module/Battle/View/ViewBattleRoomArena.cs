/*
 * Drives the arena battle-room screen: it shows the lobby player list, the room settings, the
 * ready button and the first-person-view (FPV) panel layout. All input arrives through
 * EventMachine handlers registered in Awake, and all output leaves as EventMachine events, so this
 * view never talks to the room logic directly. A small state machine (Init → UnReady ⇄ Ready)
 * decides whether the settings, top bar and robot-info buttons can be used. Player clicks only
 * send requests such as UI2RoomReady and UI2EnterLobby, and the screen changes state when the
 * reply event arrives. The settings UI is found by child paths on every call, so renaming a node
 * in the prefab breaks the handlers that use it.
 */
using UnityEngine;
using System;
using System.Collections;
using Base.CONTROL;
using COMMON;
using DG.Tweening;
using BRIREREL;
using BRIREREL.Foundations;
using Module.Battle.System;
using Newtonsoft.Json;
using UnityEngine.UI;

namespace Module.Battle.View
{
    public class ViewBattleRoomArena : MonoBehaviour
    {
        /// <summary>
        /// Holds the running countdown coroutine so that OnUpdateLobbyPlayer can stop it when a
        /// player becomes un-ready.
        /// </summary>
        Coroutine CountDown;
        private enum State
        {
            Init,
            UnReady,
            Ready,
            Exit,
        }

        /// <summary>
        /// Decides which of the Ready/UnReady layouts is active; OnUpdateLobbyPlayer reads its
        /// current key to choose the button label.
        /// </summary>
        private StateMachine<ViewBattleRoomArena> mStateMachine;

        /// <summary>
        /// Last gun type seen, taken from OnUpdateRoomUI or set by OnGunFireType; OnSetArenaInfo
        /// sends it back unchanged with the other settings.
        /// </summary>
        private int gunType = 1;
        bool IsFPVExpand = false;
        /// <summary>
        /// Duration in seconds shared by every slide tween in PlayRoomFPVExpand.
        /// </summary>
        const float AnimTime = 0.3f;
        private void Awake()
        {
            // The state machine is built before any handler is registered, because
            // OnUpdateLobbyPlayer and OnRoomReadySuccess use mStateMachine.
            InitilizeStateMachine();

            // These six registrations must match the six Unregister calls in OnDestroy, or
            // handlers would still run on a destroyed view.
            EventMachine.Register(BattleEventID.EventID_UpdateLobbyPlayer, OnUpdateLobbyPlayer);
            EventMachine.Register(BattleEventID.EventID_DestroyLobbyPlayer, OnDestroyLobbyPlayer);
            EventMachine.Register(BattleEventID.EventID_StartRoomCountdown, OnStartRoomCountdown);
            EventMachine.Register(BattleEventID.EventID_RoomReadySuccess, OnRoomReadySuccess);
            EventMachine.Register(BattleArenaEventID.EventID_UpdateRoomUI, OnUpdateRoomUI);
            EventMachine.Register(BattleEventID.EventID_FPVPanelExpandUI, OnFPVExpandUI);

            GameObject beginParamSettingPanel =
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("BattleViews/BattleParamSettingPanel"),
                    transform.Find("BattleParamSettingPanelNode"));
            // The clone is renamed because OnBattleParamButtonClick finds it by the path
            // "BattleParamSettingPanelNode/BattleParamSettingPanel"; it stays hidden until that
            // button is pressed.
            beginParamSettingPanel.name = "BattleParamSettingPanel";
            beginParamSettingPanel.SetActive(false);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(BattleEventID.EventID_UpdateLobbyPlayer, OnUpdateLobbyPlayer);
            EventMachine.Unregister(BattleEventID.EventID_DestroyLobbyPlayer, OnDestroyLobbyPlayer);
            EventMachine.Unregister(BattleEventID.EventID_StartRoomCountdown, OnStartRoomCountdown);
            EventMachine.Unregister(BattleEventID.EventID_RoomReadySuccess, OnRoomReadySuccess);
            EventMachine.Unregister(BattleArenaEventID.EventID_UpdateRoomUI, OnUpdateRoomUI);
            EventMachine.Unregister(BattleEventID.EventID_FPVPanelExpandUI, OnFPVExpandUI);
        }

        private void Start()
        {
            // RobotInfoNode is a sibling under the parent, and the Ready/UnReady states later lock
            // or unlock its buttons through the same lookup.
            transform.parent.Find("RobotInfoNode").gameObject.SetActive(true);
            EventMachine.SendEvent(BattleArenaEventID.EventID_SomeOneEnterRoom);      
            //强制弹出arena引导界面
            if (StatisticManager.GetStatisticValue(StatisticType.BattleArenaGuide) == 0)
            {
                // The guide opens only while the statistic is still 0, and counting it straight
                // away means later room entries skip the forced guide.
                OnArenaGuideButtonClick();
                StatisticManager.Count(StatisticType.BattleArenaGuide);
            }
        }
        #region 对战房间 射击对战界面
        //当大厅内玩家有变化的时候
        private void OnUpdateLobbyPlayer(params object[] args)
        {
            // Argument order is fixed by the sender: view id, name, owner flag, ready flag,
            // position, avatar id, self flag, color index; each cast throws if a type differs.
            uint viewId = (uint) args[0];
            string name = (string) args[1];
            bool Isowner = (bool) args[2];
            bool isReady = (bool) args[3];
            int pos = (int) args[4];
            int avatarID = (int) args[5];
            bool isSelf = (bool) args[6];
            int color = (int) args[7];
                
            Transform content = transform.Find("PlayersInfo/Players/Viewport/Content");
            Transform player = content.Find("Player" + (uint) args[0]);
            // The first update for a view id clones the hidden "PlayerInfo" template row and names
            // it "Player<id>" so later updates and OnDestroyLobbyPlayer can find it by the same
            // name.
            if (player == null)
            {
                GameObject pref = content.Find("PlayerInfo").gameObject;
                pref.SetActive(false);
                GameObject playerGO = UnityEngine.Object.Instantiate(pref, pref.transform.parent);
                playerGO.name = "Player" + viewId;
                playerGO.SetActive(true);
                player = playerGO.transform;
            }

            player.Find("Name").GetComponent<Text>().text = name;
            player.Find("Ready").gameObject.SetActive(isReady);
            // The avatar sprite is loaded as "UIs/head" plus the id, e.g. avatar 3 loads
            // "UIs/head3".
            player.Find("AvatarImageBg/Avatar").GetComponent<Image>().sprite = Resources.Load<Sprite>("UIs/head" + avatarID);
            player.transform.Find("SelfBg").gameObject.SetActive(isSelf);
            player.transform.Find("Name/host").gameObject.SetActive(Isowner);
            // The owner row is moved to sibling index 1, the first row UpdatelobbyPlayerBg colors,
            // so the host is listed first.
            if (Isowner)
               player.transform.SetSiblingIndex(1);
            // The color index must be inside GlobeValue.CommonPlayerUIColors, or this indexer
            // throws.
            player.Find("PlayerColor").GetComponent<Image>().color = GlobeValue.CommonPlayerUIColors[color];
            // Re-striping runs after every insert or reorder because both change which rows sit at
            // odd and even indices.
            UpdatelobbyPlayerBg(content);
            // Any player who reports not ready stops a running countdown; the button text the
            // countdown overwrote is then given back to TextLanguages with the label for the
            // current state ("battle_cancel" in Ready, "battle_ready" in UnReady).
            if (!isReady)
            {
                if (CountDown != null)
                {
                    StopCoroutine(CountDown);
                    if ((State)mStateMachine.CurrentStateKey() == State.Ready)
                    {
                        transform.Find("ReadyButton/Text").GetComponent<TextLanguages>().SetChangeCallback(() =>
                        {
                            transform.Find("ReadyButton/Text").GetComponent<Text>().text =
                                Languages.GetTextByKey("battle_cancel");
                        });
                    }
                    if ((State)mStateMachine.CurrentStateKey() == State.UnReady)
                    {
                        transform.Find("ReadyButton/Text").GetComponent<TextLanguages>().SetChangeCallback(() =>
                        {
                            transform.Find("ReadyButton/Text").GetComponent<Text>().text =
                                Languages.GetTextByKey("battle_ready");
                        });
                    }
                }
            }
        }

        //玩家推出大厅
        private void OnDestroyLobbyPlayer(params object[] args)
        {
            Transform content = transform.Find("PlayersInfo/Players/Viewport/Content");
            Transform player = content.Find("Player" + (uint) args[0]);
            if (player != null)
                UnityEngine.Object.DestroyImmediate(player.gameObject);
            UpdatelobbyPlayerBg(content);
        }

        /// <summary>
        /// Alternates row backgrounds from child 1 on: odd indices get bgDark and even ones
        /// bgLight, e.g. rows at 1, 2, 3 show dark, light, dark. Child 0 is skipped, and any child
        /// from 1 on without both bg nodes would throw.
        /// </summary>
        private void UpdatelobbyPlayerBg(Transform content)
        {
            for (int i = 1; i < content.childCount; i++)
            {
                if (i % 2 == 1)
                {
                    content.GetChild(i).Find("bgDark").gameObject.SetActive(true);
                    content.GetChild(i).Find("bgLight").gameObject.SetActive(false);
                }
                else
                {
                    content.GetChild(i).Find("bgDark").gameObject.SetActive(false);
                    content.GetChild(i).Find("bgLight").gameObject.SetActive(true);
                }
            }
        }

        private void OnStartRoomCountdown(params object[] args)
        {
            // The countdown length arrives boxed as a float; any other type fails the cast.
            float time = (float) args[0];
            CountDown = StartCoroutine(Countdown(time));
        }

        /// <summary>
        /// Writes the remaining seconds onto the ready button every frame. "####" rounds to whole
        /// numbers with no leading zeros, so 2.6 shows "3". The loop stops once the clock drops
        /// below 0.5, before the label could round to zero and come out empty. When it ends, the
        /// shared loading screen is turned on at 0 with the battle-module tip.
        /// </summary>
        IEnumerator Countdown(float clock)
        {
            Text tex = transform.Find("ReadyButton/Text").GetComponent<Text>();
            while (clock >= 0.5f)
            {
                clock -= Time.deltaTime;
                tex.text = clock.ToString("####");
                yield return null;
            }

            COMMON.Loading.Enable = true;
            COMMON.Loading.SetValue(0);
            COMMON.Loading.SetTipInfo(ModuleType.MT_Battle);
        }

        private void OnRoomReadySuccess(params object[] args)
        {
            bool ready = (bool) args[0];
            // The state changes only on this server reply, not on the click in OnReady, so the
            // screen shows what the room accepted.
            mStateMachine.ChangeState(ready ? State.Ready : State.UnReady);
            if (!ready)
            {
                // On a failed or cancelled ready, the toggle is unchecked so it matches the
                // UnReady layout.
                transform.Find("ReadyButton").GetComponent<Toggle>().isOn = false;
            }
        }

        /// <summary>
        /// 对战界面参数设置更新
        /// bool isServer, int 倒计时时间, int 护甲上限, int 枪型,int 游戏移动速度
        /// </summary>
        /// <param name="args"></param>
        private void OnUpdateRoomUI(params object[] args)
        {
            // Host and client see the same values but in different panels; the host gets editable
            // selectors and the client gets plain text.
            bool isServer = (bool) args[0];
            int time = (int) args[1];
            int armor = (int) args[2];
            gunType = (int) args[3];
            int speed = (int) args[4];
            Debuger.Log("log_ver1.0", $"arena -----> OnUpdateRoomUI: isServer:{isServer} Time:{time} Armor:{armor}" + $"Guntype:" +
                        $"{gunType}Speed:{speed}");
            if (isServer)
            {
                transform.Find("RoomSettingPanel/HostModeSetting").gameObject.SetActive(true);
                transform.Find("RoomSettingPanel/ClientModeSetting").gameObject.SetActive(false);

                // Selectors are 0-based while the time value is 1-based, e.g. time 3 selects index
                // 2; OnSetArenaInfo and OnGunFireType add the 1 back.
                transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Time/ButtonSelect")
                    .GetComponent<ButtonSelect>().mCurrSelect = time - 1;
                transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Time/ButtonSelect/Text")
                    .GetComponent<Text>().text = time.ToString();
                transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Armor/ButtonSelect")
                    .GetComponent<ButtonSelect>().mCurrSelect = armor - 1;
                // Armor is shown multiplied by 100, e.g. armor 2 displays "200".
                transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Armor/ButtonSelect/Text")
                    .GetComponent<Text>().text = (armor * 100).ToString();
                transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/GunType/TapToggle")
                    .GetComponent<TapToggle>()
                    .SetType(gunType == 0 ? 1 : 0);
                string speedName = Languages.GetTextByKey("battle_room_race_slow");
                // Speed 0 maps to slow, 1 to middle, and every other value to fast; unlike time
                // and armor, it has no offset.
                if (speed == 0)
                    speedName = Languages.GetTextByKey("battle_room_race_slow");
                else if (speed == 1)
                    speedName = Languages.GetTextByKey("battle_room_race_middle");
                else
                    speedName = Languages.GetTextByKey("battle_room_race_fast");

                transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Speed/ButtonSelect/Text")
                    .GetComponent<Text>().text = speedName;

                transform.Find("TopBar/BattleParamButton").gameObject.SetActive(false);
            }
            else
            {
                transform.Find("RoomSettingPanel/HostModeSetting").gameObject.SetActive(false);
                transform.Find("RoomSettingPanel/ClientModeSetting").gameObject.SetActive(true);
                transform.Find("RoomSettingPanel/ClientModeSetting/Viewport/Content/Time/Text").GetComponent<Text>()
                    .text = time.ToString();
                transform.Find("RoomSettingPanel/ClientModeSetting/Viewport/Content/Armor/Text").GetComponent<Text>()
                    .text = (armor * 100).ToString();
                // In the client panel gun type 0 shows the water-gun text key and any other value
                // the infrared-gun key.
                transform.Find("RoomSettingPanel/ClientModeSetting/Viewport/Content/GunType/Text").GetComponent<TextLanguages>().Key =
                    gunType == 0 ? "battle_room_conquest_watergun" : "battle_room_conquest_infraredgun";
                string speedName = Languages.GetTextByKey("battle_room_race_slow");
                if (speed == 0)
                    speedName = Languages.GetTextByKey("battle_room_race_slow");
                else if (speed == 1)
                    speedName = Languages.GetTextByKey("battle_room_race_middle");
                else
                    speedName = Languages.GetTextByKey("battle_room_race_fast");
                transform.Find("RoomSettingPanel/ClientModeSetting/Viewport/Content/Speed/Text").GetComponent<Text>()
                    .text = speedName;
                transform.Find("TopBar/BattleParamButton").gameObject.SetActive(false);
            }
        }

 
        private void OnFPVExpandUI(params object[] args)
        {
            bool isExpand = (bool) args[0];
            // Stores the requested layout before animating, so the field always holds the last
            // state asked for.
            IsFPVExpand = isExpand;
            PlayRoomFPVExpand(IsFPVExpand);
        }

        #endregion

        public void OnReady(bool isReady)
        {
            Debuger.Log("log_ver1.0", "Arena -----> OnReady");
            // When EventBlock returns false the click is dropped and no request goes out.
            if (!UIEventBlock.EventBlock())
            {
                return;
            }

            // Only a request; the Ready/UnReady switch waits for EventID_RoomReadySuccess to come
            // back.
            EventMachine.SendEvent(BattleEventID.EventID_UI2RoomReady, isReady);
        }

        public void OnFPVButtonClick()
        {
            // This view also listens for this event, so the click reaches OnFPVExpandUI and the
            // expand animation through the event bus, the same way as requests from elsewhere.
            EventMachine.SendEvent(BattleEventID.EventID_FPVPanelExpandUI, true);
        }
        public void OnEnterLobby()
        {
            EventMachine.SendEvent(BattleEventID.EventID_UI2EnterLobby);
        }

        public void OpenSetting()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Setting);
        }

        /// <summary>
        /// Reads the host selectors, turns time and armor back into 1-based values and sends them
        /// with the stored gunType and the raw speed index.
        /// </summary>
        public void OnSetArenaInfo()
        {
            int time = transform
                .Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Time/ButtonSelect")
                .GetComponent<ButtonSelect>().mCurrSelect + 1;

            int armor = transform
                .Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Armor/ButtonSelect")
                .GetComponent<ButtonSelect>().mCurrSelect + 1;
            int speed = transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Speed/ButtonSelect")
                .GetComponent<ButtonSelect>().mCurrSelect;

            EventMachine.SendEvent(BattleArenaEventID.EventID_SetRoomInfo, time, armor, gunType,
                speed);

        }

        /// <summary>
        /// Type 0 applies at once: it writes 1 to the gun configuration value, sets gunType to 1
        /// and resends all room settings. Type 1 needs a device of the given type in the working
        /// list of the simulated or real controller; if one is present, a prompt asks for
        /// confirmation first, and if none is, a notice is shown and the toggle is put back.
        /// </summary>
        public void OnGunFireType(int type)
        {
            Debuger.Log("log_ver1.0", "OnGunFireType:" + type);
            if (type == 0)
            {
                ConfigurationManager.SetValue(1,
                    new string[] { "MultiPlayerConfigurationData", "JudgeConfiguration", "Gun", "value" });
                int time = transform
                    .Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Time/ButtonSelect")
                    .GetComponent<ButtonSelect>().mCurrSelect + 1;
                int armor = transform
                    .Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Armor/ButtonSelect")
                    .GetComponent<ButtonSelect>().mCurrSelect + 1;
                int speed = transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Speed/ButtonSelect")
                    .GetComponent<ButtonSelect>().mCurrSelect;
                gunType = 1;
                EventMachine.SendEvent(BattleArenaEventID.EventID_SetRoomInfo, time, armor, gunType, speed);
            }
            else if (type == 1)
            {
                if (ControllerFactory.GetControl(GlobeValue.IsSimulator ?  ConnectMode.UnReal : ConnectMode.Real).GetWorkingDeviceIDList()
                    .Contains((BRIRERELRobotDeviceType)5888))
                {
                    InfoShow.ShowSelectPrompt(Languages.GetTextByKey("popup_guntype_watergun_warring_desc"), () =>
                            {
                                ConfigurationManager.SetValue(0,
                                    new string[] { "MultiPlayerConfigurationData", "JudgeConfiguration", "Gun", "value" });
                                int time = transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Time/ButtonSelect")
                                    .GetComponent<ButtonSelect>().mCurrSelect + 1;
                                int armor = transform
                                    .Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Armor/ButtonSelect")
                                    .GetComponent<ButtonSelect>().mCurrSelect + 1;
                                int speed = transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Speed/ButtonSelect")
                                    .GetComponent<ButtonSelect>().mCurrSelect;
                                gunType = 0;
                                EventMachine.SendEvent(BattleArenaEventID.EventID_SetRoomInfo, time, armor, gunType, speed);
                            },
                            () =>
                            {
                                // The second callback only puts the toggle back to type 0 and
                                // sends nothing.
                                transform.Find("RoomSettingPanel/HostModeSetting").Find("Viewport/Content/GunType/TapToggle")
                                    .GetComponent<TapToggle>().SetType(0);
                            },
                            Languages.GetTextByKey("popup_guntype_watergun_warring_title"),
                            Languages.GetTextByKey("popup_guntype_watergun_warring_cancel_btn"),
                            Languages.GetTextByKey("popup_guntype_watergun_warring_ok_btn"));
                }
                else
                {
                    InfoShow.ShowPrompt(Languages.GetTextByKey("popup_guntype_noconect_desc"),() =>
                    {
                        // With no matching device the selection is refused: closing the notice
                        // returns the toggle to type 0.
                        transform.Find("RoomSettingPanel/HostModeSetting").Find("Viewport/Content/GunType/TapToggle")
                            .GetComponent<TapToggle>().SetType(0);
                    },
                        Languages.GetTextByKey("popup_guntype_noconect_title"),
                        "");
                }
            }
        }
        public void OnBattleParamButtonClick()
        {
            transform.Find("BattleParamSettingPanelNode/BattleParamSettingPanel").gameObject.SetActive(true);
        }

        public void OnArenaGuideButtonClick()
        {
            transform.parent.Find("Panels/BattleArenaGuidePanelNode/BattleArenaGuidePanel").gameObject.SetActive(true);
        }

        public void OnRandomSkillButtonClick()
        {
            transform.parent.Find("Panels/RandomSkillPanelNode/RandomSkillPanel").gameObject.SetActive(true);
        }

        /// <summary>
        /// Slides the top bar, player list, ready button, FPV button and settings panel off-screen
        /// (expand) or back to their docked positions (collapse), and sends EventID_FPVPanelExpand
        /// with the same flag. The waiting overlay blocks input during the move and closes when the
        /// RoomSettingPanel tween finishes; every tween uses AnimTime, so that one completion
        /// covers them all.
        /// </summary>
        void PlayRoomFPVExpand(bool isExpand)
        {
            if (isExpand)
            {
                EventMachine.SendEvent(BattleEventID.EventID_FPVPanelExpand, true);
                COMMON.Waitting.ShowWaitting();
                transform.Find("TopBar").GetComponent<RectTransform>().DOAnchorPosY(280, AnimTime);
                transform.Find("PlayersInfo").GetComponent<RectTransform>().DOAnchorPosX(-3080, AnimTime);

                transform.Find("ReadyButton").GetComponent<RectTransform>().DOAnchorPosX(3050.6f, AnimTime);
                transform.Find("FPVButton").GetComponent<RectTransform>().DOAnchorPosX(2346.4f, AnimTime);
                transform.Find("RoomSettingPanel").GetComponent<RectTransform>().DOAnchorPosX(3080.0f, AnimTime)
                    .OnComplete(() => { COMMON.Waitting.CloseWitting(); });
            }
            else
            {
                EventMachine.SendEvent(BattleEventID.EventID_FPVPanelExpand,false);
                COMMON.Waitting.ShowWaitting();
                transform.Find("TopBar").GetComponent<RectTransform>().DOAnchorPosY(0, AnimTime);
                transform.Find("PlayersInfo").GetComponent<RectTransform>().DOAnchorPosX(-936, AnimTime);

                transform.Find("ReadyButton").GetComponent<RectTransform>().DOAnchorPosX(912f, AnimTime);
                transform.Find("FPVButton").GetComponent<RectTransform>().DOAnchorPosX(412f, AnimTime);
                transform.Find("RoomSettingPanel").GetComponent<RectTransform>().DOAnchorPosX(936.0f, AnimTime)
                    .OnComplete(() => { COMMON.Waitting.CloseWitting(); });
            }
        }

        #region 状态机

        /// <summary>
        /// Every State key is registered before the first SetCurrentState; ChangeState to a key
        /// that was not added would have no handler.
        /// </summary>
        void InitilizeStateMachine()
        {
            mStateMachine = new StateMachine<ViewBattleRoomArena>(this);
            mStateMachine.Add(State.Init, new StateInit());
            mStateMachine.Add(State.UnReady, new StateUnReady());
            mStateMachine.Add(State.Ready, new StateReady());
            mStateMachine.Add(State.Exit, new StateExit());
            mStateMachine.SetCurrentState(State.Init);
        }

        /// <summary>
        /// Has no layout of its own; entering it switches straight to UnReady, so the screen starts
        /// in the unlocked layout.
        /// </summary>
        private class StateInit : BRIREREL.Foundations.State<ViewBattleRoomArena>
        {
            public override void Enter(ViewBattleRoomArena root)
            {
                root.mStateMachine.ChangeState(State.UnReady);
            }
        }

        /// <summary>
        /// Unlocks the room: the label goes back to "battle_ready", the normal button background
        /// shows, and the buttons in the top bar, robot info and room settings, the two gun toggles
        /// and the FPV button are all enabled again.
        /// </summary>
        private class StateUnReady : BRIREREL.Foundations.State<ViewBattleRoomArena>
        {
            public override void Enter(ViewBattleRoomArena root)
            {
                root.transform.Find("ReadyButton/Text").GetComponent<TextLanguages>().SetChangeCallback(() =>
                {
                    root.transform.Find("ReadyButton/Text").GetComponent<Text>().text =
                        Languages.GetTextByKey("battle_ready");
                });
                root.transform.Find("ReadyButton/Background").gameObject.SetActive(true);
                root.transform.Find("ReadyButton/BackgroundBlack").gameObject.SetActive(false);
                foreach (Button button in root.transform.Find("TopBar").GetComponentsInChildren<Button>())
                {
                    button.interactable = true;
                }

                foreach (Button button in root.transform.parent.Find("RobotInfoNode").GetComponentsInChildren<Button>())
                {
                    button.interactable = true;
                }

                foreach (Button button in root.transform.Find("RoomSettingPanel")
                    .GetComponentsInChildren<Button>())
                {
                    button.interactable = true;
                }

                root.transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/GunType/TapToggle/VirtualToggle")
                    .GetComponent<Toggle>().interactable = true;
                root.transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/GunType/TapToggle/WaterToggle")
                    .GetComponent<Toggle>().interactable = true;

                root.transform.Find("FPVButton")
                    .GetComponent<Button>().interactable = true;
                root.transform.Find("FPVButton/DisableImage")
                    .gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Mirrors StateUnReady with every control disabled, so a ready player cannot change
        /// settings, the gun type or the FPV layout. The label becomes "battle_cancel", the dark
        /// background and the FPV disabled image are shown, and a vibration confirms the change.
        /// </summary>
        private class StateReady : BRIREREL.Foundations.State<ViewBattleRoomArena>
        {
            public override void Enter(ViewBattleRoomArena root)
            {
                root.transform.Find("ReadyButton/Text").GetComponent<TextLanguages>().SetChangeCallback(() =>
                {
                    root.transform.Find("ReadyButton/Text").GetComponent<Text>().text =
                        Languages.GetTextByKey("battle_cancel");
                });
                root.transform.Find("ReadyButton/Background").gameObject.SetActive(false);
                root.transform.Find("ReadyButton/BackgroundBlack").gameObject.SetActive(true);
                foreach (Button button in root.transform.Find("TopBar").GetComponentsInChildren<Button>())
                {
                    button.interactable = false;
                }

                foreach (Button button in root.transform.parent.Find("RobotInfoNode").GetComponentsInChildren<Button>())
                {
                    button.interactable = false;
                }

                foreach (Button button in root.transform.Find("RoomSettingPanel")
                    .GetComponentsInChildren<Button>())
                {
                    button.interactable = false;
                }

                root.transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/GunType/TapToggle/VirtualToggle")
                    .GetComponent<Toggle>().interactable = false;
                root.transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/GunType/TapToggle/WaterToggle")
                    .GetComponent<Toggle>().interactable = false;

                root.transform.Find("FPVButton")
                    .GetComponent<Button>().interactable = false;
                root.transform.Find("FPVButton/DisableImage")
                    .gameObject.SetActive(true);
                HandheldVibrate.CreateVibrateLevel2();
            }
        }

        /// <summary>
        /// Registered but given no overrides, so entering it changes nothing on screen.
        /// </summary>
        private class StateExit : BRIREREL.Foundations.State<ViewBattleRoomArena>
        {
        }

        #endregion
    }
}

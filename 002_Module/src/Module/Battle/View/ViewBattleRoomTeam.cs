/*
 * Runs a team battle room screen. It takes room events from an event bus, keeps the lobby players
 * in a dictionary keyed by their net id as text, and redraws the judge, blue and red seats from
 * that dictionary. A host gets editable settings: their callbacks write the chosen values into
 * configuration and send change events back. A client sees the same settings as read-only labels.
 * A small state machine switches between unready and ready, locking controls and relabelling the
 * ready button, and a coroutine counts down on that button before showing the loading screen.
 */
using BRIREREL.Foundations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using BRIREREL;
using COMMON;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Module.Battle.View
{
    public class ViewBattleRoomTeam : MonoBehaviour
    {
        /// <summary>
        /// Init's Enter changes straight to UnReady. Exit has no behaviour of its own.
        /// </summary>
        enum State
        {
            Init,
            UnReady,
            Ready,
            Exit,
        }
        /// <summary>
        /// Built in Awake. Its current key is cast back to State to decide which seat buttons and
        /// button labels to show.
        /// </summary>
        private StateMachine<ViewBattleRoomTeam> mStateMachine;

        /// <summary>
        /// Set to true only by a judge-info event that carries the host flag, and never set back to
        /// false here. UpdatePlayerNode reads it to show the judge seat's join button.
        /// </summary>
        private bool mIsHost = false;
        /// <summary>
        /// Speed index: 0 is shown as slow, 1 as middle, anything else as fast. It starts at 1,
        /// follows incoming room info, and stops OnChnageSpeed from sending an unchanged value.
        /// </summary>
        private int mSpeed = 1;
        /// <summary>
        /// True when the room's revive argument is 1. OnChangeReviverEnable compares against it, so
        /// only real changes are sent.
        /// </summary>
        private bool mReviverEnable = false;
        /// <summary>
        /// The four stronghold flags are bits 0x01, 0x02, 0x04 and 0x08 of the room's stronghold
        /// mask. For example, a mask of 5 turns on A and C.
        /// </summary>
        private bool mStrongholdAEnable = false;
        private bool mStrongholdBEnable = false;
        private bool mStrongholdCEnable = false;
        private bool mStrongholdDEnable = false;

        /// <summary>
        /// One lobby entry, built fresh from each player-update event. Because it is a struct,
        /// changing a player means storing a whole new value in the dictionary.
        /// </summary>
        struct Player
        {
            public uint netId;
            public string name;
            public bool isHost;
            public bool isReady;
            public bool isLocal;
            public int teamID;
            public int avatarID;
            public int teamNum;
        }
        /// <summary>
        /// Keyed by netId.ToString(). OnExitLobbyPlayerRoom looks up with a string it receives, so
        /// that string must use the same decimal form.
        /// </summary>
        Dictionary<string, Player> mPlayerDic = new Dictionary<string, Player>();

        /// <summary>
        /// Handle of the last countdown coroutine started. It is not cleared after StopCoroutine,
        /// so the null check in OnUpdateLobbyPlayer only tells whether a countdown was ever
        /// started.
        /// </summary>
        private Coroutine CountDown;

        /// <summary>
        /// Team from the last seat request: 0 for seats 1 to 3, 1 for seats above 3, and -1 for
        /// seats 0 and below. It starts at 0, and OnGunFireType reads it.
        /// </summary>
        private int _CurrTeamID = default;

        /// <summary>
        /// Builds the state machine before registering the handlers, because several handlers read
        /// its current state.
        /// </summary>
        private void Awake()
        {
            InitilizeStateMachine();

            EventMachine.Register(BattleTeamEventID.EventID_UpdateLobbyJudgeInfo, new BaseEventMachine.OnEvent(OnUpdateLobbyJdgeInfo));
            EventMachine.Register(BattleTeamEventID.EventID_UpdateLobbyPlayerInfo, new BaseEventMachine.OnEvent(OnUpdateLobbyPlayer));
            EventMachine.Register(BattleEventID.EventID_DestroyLobbyPlayer, new BaseEventMachine.OnEvent(OnDestroyLobbyPlayer));
            EventMachine.Register(BattleEventID.EventID_StartRoomCountdown, new BaseEventMachine.OnEvent(OnStartRoomCountdown));
            EventMachine.Register(BattleEventID.EventID_RoomReadySuccess, new BaseEventMachine.OnEvent(OnRoomReadySuccess));
            EventMachine.Register(BattleTeamEventID.EventID_PlayerExitRoom, new BaseEventMachine.OnEvent(OnExitLobbyPlayerRoom));
            EventMachine.Register(BattleEventID.EventID_FPVPanelExpandUI, new BaseEventMachine.OnEvent(OnFPVExpandUI));

            // A global input setting. OnDestroy does not restore it, so multi-touch stays off
            // after this view is gone.
            UnityEngine.Input.multiTouchEnabled = false;
        }

        /// <summary>
        /// Unregisters the seven handlers that Awake registered, so a destroyed view no longer
        /// reacts to room events.
        /// </summary>
        private void OnDestroy()
        {
            EventMachine.Unregister(BattleTeamEventID.EventID_UpdateLobbyJudgeInfo, new BaseEventMachine.OnEvent(OnUpdateLobbyJdgeInfo));
            EventMachine.Unregister(BattleTeamEventID.EventID_UpdateLobbyPlayerInfo, new BaseEventMachine.OnEvent(OnUpdateLobbyPlayer));
            EventMachine.Unregister(BattleEventID.EventID_DestroyLobbyPlayer, new BaseEventMachine.OnEvent(OnDestroyLobbyPlayer));
            EventMachine.Unregister(BattleEventID.EventID_StartRoomCountdown, new BaseEventMachine.OnEvent(OnStartRoomCountdown));
            EventMachine.Unregister(BattleEventID.EventID_RoomReadySuccess, new BaseEventMachine.OnEvent(OnRoomReadySuccess));
            EventMachine.Unregister(BattleTeamEventID.EventID_PlayerExitRoom, new BaseEventMachine.OnEvent(OnExitLobbyPlayerRoom));
            EventMachine.Unregister(BattleEventID.EventID_FPVPanelExpandUI, new BaseEventMachine.OnEvent(OnFPVExpandUI));
        }

        /// <summary>
        /// On the first visit the statistic is still 0, so the guide panel opens. Counting the
        /// statistic right afterwards keeps the guide from opening automatically on later visits.
        /// </summary>
        private void Start()
        {
            if (StatisticManager.GetStatisticValue(StatisticType.BattleTeamGuide) == 0)
            {
                OnTeamGuideButtonClick();
                StatisticManager.Count(StatisticType.BattleTeamGuide);
            }
        }

        /// <summary>
        /// Argument order: host flag, gun mode, game time in minutes, max HP, speed index, revive
        /// flag (1 means on), stronghold mask. Each one is cast directly, so a wrong type throws
        /// InvalidCastException.
        /// </summary>
        private void OnUpdateLobbyJdgeInfo(params object[] args)
        {
            bool isHost = (bool)args[0];
            int gunMode = (int)args[1];
            int Gametime = (int)args[2];
            int maxHp = (int)args[3];
            int speed = (int)args[4];
            // Stored before the UI is filled, so a later OnChnageSpeed compares against the room's
            // value and not the local default.
            mSpeed = speed;
            mReviverEnable = (int)args[5] == 1;
            int stronghold = (int)args[6];

            Debug.LogWarning("OnUpdateLobbyJdgeInfo:" + isHost);

            // Example: a mask of 0x0B (11) sets A, B and D and leaves C off.
            mStrongholdAEnable = ((stronghold & 0x01) != 0);
            mStrongholdBEnable = ((stronghold & 0x02) != 0);
            mStrongholdCEnable = ((stronghold & 0x04) != 0);
            mStrongholdDEnable = ((stronghold & 0x08) != 0);

            // The parameter button is hidden for both host and client.
            transform.Find("TopBar/BattleParamButton").gameObject.SetActive(false);

            // A false host flag takes the client branch but leaves mIsHost as it was.
            if (isHost)
            {
                mIsHost = isHost;
                transform.Find("RoomSettingPanel/HostModeSetting").gameObject.SetActive(true);
                transform.Find("RoomSettingPanel/ClientModeSetting").gameObject.SetActive(false);
                transform.Find("PlayersInfo/PlayerInfo_Judge/JoinButton").gameObject.SetActive(true);

                Transform hostModeSetting = transform.Find("RoomSettingPanel");

                // settings
                TapToggle tapToggle = hostModeSetting.Find("HostModeSetting/Viewport/Content/GunType/TapToggle").GetComponent<TapToggle>();
                // The toggle type is the reverse of the gun mode: gun mode 0 selects type 1, and
                // any other mode selects type 0. OnGunFireType maps back the same way: type 0
                // writes gun 1, and type 1 leads to gun 0.
                tapToggle.SetType(gunMode == 0 ? 1 : 0);

                // The selector index is minutes minus one; for example, 5 minutes gives index 4.
                // OnChangeGameTime adds the one back.
                hostModeSetting.Find("HostModeSetting/Viewport/Content/Time/ButtonSelect").GetComponent<ButtonSelect>().mCurrSelect = Gametime - 1;
                hostModeSetting.Find("HostModeSetting/Viewport/Content/Time/ButtonSelect/Text").GetComponent<Text>().text = Gametime.ToString();
                
                // The index is maxHp/100 - 1 with integer division, so 300 gives 2, and 350 gives
                // 2 as well. OnChangeGameMaxHp turns the index back into (index+1)*100.
                hostModeSetting.Find("HostModeSetting/Viewport/Content/Armor/ButtonSelect").GetComponent<ButtonSelect>().mCurrSelect = maxHp / 100 - 1;
                hostModeSetting.Find("HostModeSetting/Viewport/Content/Armor/ButtonSelect/Text").GetComponent<Text>().text = maxHp.ToString();

                // The speed index is used as the selector index without any offset.
                hostModeSetting.Find("HostModeSetting/Viewport/Content/Speed/ButtonSelect").GetComponent<ButtonSelect>().mCurrSelect = speed;
                // Every branch below overwrites this initial text. Speed 0 maps to slow, 1 to
                // middle, and any other value, negatives included, to fast.
                string text = Languages.GetTextByKey("battle_room_race_slow"); 
                if (speed == 0)
                {
                    text = Languages.GetTextByKey("battle_room_race_slow");
                }
                else if (speed == 1)
                {
                    text = Languages.GetTextByKey("battle_room_race_middle");
                }
                else
                {
                    text = Languages.GetTextByKey("battle_room_race_fast");
                }
                hostModeSetting.Find("HostModeSetting/Viewport/Content/Speed/ButtonSelect/Text").GetComponent<Text>().text = text;

                // The fields are updated before the toggles. If these toggles' change callbacks
                // are the OnChange...Enable handlers, they find equal values and send nothing
                // back.
                hostModeSetting.Find("HostModeSetting/Viewport/Content/ReviveEnable/Stronghold").GetComponent<Toggle>().isOn = mReviverEnable;
                hostModeSetting.Find("HostModeSetting/Viewport/Content/ReviveEnable/name").GetComponent<TextLanguages>().Key = mReviverEnable ? "battle_room_conquest_revivepoint_yes" : "battle_room_conquest_revivepoint_no";

                hostModeSetting.Find("HostModeSetting/Viewport/Content/Stronghold/StrongholdA").GetComponent<Toggle>().isOn = mStrongholdAEnable;
                hostModeSetting.Find("HostModeSetting/Viewport/Content/Stronghold/StrongholdB").GetComponent<Toggle>().isOn = mStrongholdBEnable;
                hostModeSetting.Find("HostModeSetting/Viewport/Content/Stronghold/StrongholdC").GetComponent<Toggle>().isOn = mStrongholdCEnable;
                hostModeSetting.Find("HostModeSetting/Viewport/Content/Stronghold/StrongholdD").GetComponent<Toggle>().isOn = mStrongholdDEnable;
            }
            else
            {
                // Client view: the same room values are shown as labels and toggles, and nothing
                // here sends events.
                transform.Find("RoomSettingPanel/HostModeSetting").gameObject.SetActive(false);
                transform.Find("RoomSettingPanel/ClientModeSetting").gameObject.SetActive(true);

                Transform ClientModeSetting = transform.Find("RoomSettingPanel");

                // settings
                ClientModeSetting.Find("ClientModeSetting/Viewport/Content/GunType/Text").GetComponent<TextLanguages>().Key = gunMode == 0 ? "battle_room_conquest_watergun" : "battle_room_conquest_infraredgun";

                // The time label is set through the TextLanguages change callback instead of
                // directly. The callback captures Gametime and adds the localized minute suffix,
                // so 5 shows as "5" followed by that suffix.
                ClientModeSetting.Find("ClientModeSetting/Viewport/Content/Time/Text").GetComponent<TextLanguages>().SetChangeCallback(() =>
                {
                    ClientModeSetting.Find("ClientModeSetting/Viewport/Content/Time/Text").GetComponent<Text>().text = string.Format("{0}" + Languages.GetTextByKey("battle_room_min"), Gametime);
                });

                // Armor is shown as the raw max HP, with no index conversion.
                ClientModeSetting.Find("ClientModeSetting/Viewport/Content/Armor/Text").GetComponent<Text>().text = maxHp.ToString();

                string text = Languages.GetTextByKey("battle_room_race_slow");
                if (speed == 0)
                {
                    text = Languages.GetTextByKey("battle_room_race_slow");
                }
                else if (speed == 1)
                {
                    text = Languages.GetTextByKey("battle_room_race_middle");
                }
                else
                {
                    text = Languages.GetTextByKey("battle_room_race_fast");
                }
                ClientModeSetting.Find("ClientModeSetting/Viewport/Content/Speed/Text").GetComponent<Text>().text = text;

                // These client toggles only show state. Whether they can be used is set by the
                // ready and unready states.
                ClientModeSetting.Find("ClientModeSetting/Viewport/Content/ReviveEnable/Stronghold").GetComponent<Toggle>().isOn = mReviverEnable;
                ClientModeSetting.Find("ClientModeSetting/Viewport/Content/ReviveEnable/name").GetComponent<TextLanguages>().Key = mReviverEnable ? "battle_room_conquest_revivepoint_yes" : "battle_room_conquest_revivepoint_no";

                ClientModeSetting.Find("ClientModeSetting/Viewport/Content/Stronghold/StrongholdA").GetComponent<Toggle>().isOn = mStrongholdAEnable;
                ClientModeSetting.Find("ClientModeSetting/Viewport/Content/Stronghold/StrongholdB").GetComponent<Toggle>().isOn = mStrongholdBEnable;
                ClientModeSetting.Find("ClientModeSetting/Viewport/Content/Stronghold/StrongholdC").GetComponent<Toggle>().isOn = mStrongholdCEnable;
                ClientModeSetting.Find("ClientModeSetting/Viewport/Content/Stronghold/StrongholdD").GetComponent<Toggle>().isOn = mStrongholdDEnable;
            }
        }

        /// <summary>
        /// Argument order: net id (uint), name, host flag, ready flag, team id, avatar id, local
        /// flag, seat number within the team. Any other types throw on the casts.
        /// </summary>
        private void OnUpdateLobbyPlayer(params object[] args)
        {
            Player player = new Player();
            player.netId = (uint)args[0];
            player.name = (string)args[1];
            player.isHost = (bool)args[2];
            player.isReady = (bool)args[3];
            player.teamID = (int)args[4];
            player.avatarID = (int)args[5];
            player.isLocal = (bool)args[6];
            player.teamNum = (int)args[7];
            // An upsert: an existing entry is replaced, and otherwise the second check adds the
            // player. Either way, each net id ends up with exactly one entry.
            if (mPlayerDic.ContainsKey(player.netId.ToString()))
            {
                mPlayerDic[player.netId.ToString()] = player;
            }
            if (!mPlayerDic.ContainsKey(player.netId.ToString()))
            {
                mPlayerDic.Add(player.netId.ToString(), player);
            }
            Debuger.Log("log_ver1.0", "TeamBatle--->" + mPlayerDic.Count);
            // Every update redraws all seats from the whole dictionary, not just the seat that
            // changed.
            UpdatePlayerNode();
            // A countdown writes digits into the ready button text. When a player is reported not
            // ready and a countdown handle exists, the countdown is stopped and the text is
            // restored for the current state.
            if (!player.isReady && CountDown != null)
            {
                StopCoroutine(CountDown);
                // Ready restores the cancel label and UnReady the ready label. In Init or Exit the
                // last countdown digits stay on the button.
                if ((State)mStateMachine.CurrentStateKey() == State.Ready)
                {
                    transform.Find("ReadyButton/Text").GetComponent<TextLanguages>().SetChangeCallback(() =>
                    {
                        transform.Find("ReadyButton/Text").GetComponent<Text>().text = Languages.GetTextByKey("battle_cancel");
                    });
                }
                if ((State)mStateMachine.CurrentStateKey() == State.UnReady)
                {
                    transform.Find("ReadyButton/Text").GetComponent<TextLanguages>().SetChangeCallback(() =>
                    {
                        transform.Find("ReadyButton/Text").GetComponent<Text>().text = Languages.GetTextByKey("battle_ready");
                    });
                }
            }
        }

        /// <summary>
        /// Works in two passes. First every seat, judge included, is reset to empty. Then each
        /// dictionary entry fills its seat. Players removed from the dictionary therefore disappear
        /// on the next call.
        /// </summary>
        private void UpdatePlayerNode()
        {
            Transform tempObj = null;

            tempObj = transform.Find("PlayersInfo/PlayerInfo_Judge");
            tempObj.Find("SelfBg").gameObject.SetActive(false);
            tempObj.Find("AvatarImageBg/Avatar").gameObject.SetActive(false);
            tempObj.Find("Name").gameObject.SetActive(false);
            tempObj.Find("Ready").gameObject.SetActive(false);
            // The judge seat's join button is offered only to the host.
            tempObj.Find("JoinButton").gameObject.SetActive(mIsHost);
            tempObj.Find("bgDark").gameObject.SetActive(false);

            // Each child of Content must contain SelfBg, AvatarImageBg/Avatar, Name, Ready,
            // JoinButton and bgDark. Otherwise Find returns null and the call throws.
            Transform playerInfo = transform.Find("PlayersInfo/Content");
            for (int i = 0; i < playerInfo.childCount; i++)
            {
                tempObj = playerInfo.GetChild(i);
                tempObj.Find("SelfBg").gameObject.SetActive(false);
                tempObj.Find("AvatarImageBg/Avatar").gameObject.SetActive(false);
                tempObj.Find("Name").gameObject.SetActive(false);
                tempObj.Find("Ready").gameObject.SetActive(false);
                // In Ready the join buttons keep whatever state StateReady left them in, which is
                // hidden.
                if ((State)mStateMachine.CurrentStateKey() != State.Ready)
                {
                    tempObj.Find("JoinButton").gameObject.SetActive(true);
                }
                tempObj.Find("bgDark").gameObject.SetActive(false);
            }

            foreach (var item in mPlayerDic)
            {
                // A team id outside judge, blue and red leaves tempObj null, so the player is
                // skipped.
                tempObj = null;
                // Blue and red seats are found by name with the seat number appended; for example,
                // blue with seat number 2 looks up "PlayerInfo_Blue_2". A seat number with no
                // matching child also leaves tempObj null.
                switch ((ETeamType)item.Value.teamID)
                {
                    case ETeamType.EJudge:
                        {
                            tempObj = transform.Find("PlayersInfo/PlayerInfo_Judge");
                        }
                        break;
                    case ETeamType.EBlue:
                        {
                            tempObj = transform.Find("PlayersInfo/Content/PlayerInfo_Blue_" + item.Value.teamNum);
                        }
                        break;
                    case ETeamType.ERed:
                        {
                            tempObj = transform.Find("PlayersInfo/Content/PlayerInfo_Red_" + item.Value.teamNum);
                        }
                        break;
                }
                if (tempObj != null)
                {
                    tempObj.Find("Name").gameObject.SetActive(true);
                    tempObj.Find("Name").GetComponent<Text>().text = item.Value.name;
                    tempObj.Find("AvatarImageBg/Avatar").gameObject.SetActive(true);
                    // The sprite path is "UIs/head" plus the avatar id, so avatar 3 loads
                    // "UIs/head3". A missing resource makes Resources.Load return null and leaves
                    // the image without a sprite.
                    tempObj.Find("AvatarImageBg/Avatar").GetComponent<Image>().sprite = Resources.Load<Sprite>("UIs/head" + item.Value.avatarID);
                    tempObj.Find("SelfBg").gameObject.SetActive(item.Value.isLocal);
                    tempObj.Find("Ready").gameObject.SetActive(item.Value.isReady);
                    tempObj.Find("Name/host").gameObject.SetActive(item.Value.isHost);
                    tempObj.Find("bgDark").gameObject.SetActive(true);

                    // An occupied seat never offers a join button, which overrides the reset pass
                    // above.
                    tempObj.Find("JoinButton").gameObject.SetActive(false);
                }
            }
            
        }

        /// <summary>
        /// The uint net id is turned into the same string key that OnUpdateLobbyPlayer stores. An
        /// unknown id is ignored and causes no redraw.
        /// </summary>
        private void OnDestroyLobbyPlayer(params object[] args)
        {
            uint netid = (uint)args[0];
            if (mPlayerDic.ContainsKey(netid.ToString()))
            {
                mPlayerDic.Remove(netid.ToString());
                UpdatePlayerNode();
            }
        }
        /// <summary>
        /// Here the id already arrives as a string and is used as the key unchanged, so it must
        /// match uint.ToString() of the stored net id.
        /// </summary>
        private void OnExitLobbyPlayerRoom(params object[] args)
        {
            Debuger.Log("log_ver1.0", "退出房间");
            string netid = (string)args[0];
            if (mPlayerDic.ContainsKey(netid))
            {
                mPlayerDic.Remove(netid);
                UpdatePlayerNode();
            }
        }

        /// <summary>
        /// The time is in seconds, because Countdown subtracts Time.deltaTime. A second event
        /// starts another coroutine and overwrites the handle, so only the newest one can be
        /// stopped later.
        /// </summary>
        private void OnStartRoomCountdown(params object[] args)
        {
            float time = (float)args[0];
            CountDown = StartCoroutine(Countdown(time));
        }

        /// <summary>
        /// After CounterMachine's counter with argument 2 fires, this numbers the entries in the
        /// red and blue lists and writes each team's total. Children named "Empty" or "PlayerInfo"
        /// are skipped. For example, red children Empty, X and Y become "R1" and "R2", with a total
        /// of 2.
        /// </summary>
        private void UpdateRoomPlayerNum()
        {
            CounterMachine.Instance.CreateCounter(2, () =>
              {
                  Transform tempTrans;
                  int count = 0;
                  tempTrans = transform.Find("PlayersInfo/RedPlayers/Viewport/Content");
                  for (int i = 0; i < tempTrans.childCount; i++)
                  {
                      Transform item = tempTrans.GetChild(i);
                      if (item.name == "Empty" || item.name == "PlayerInfo")
                      {
                          continue;
                      }
                      else
                      {
                          count++;
                          item.Find("CodeName").GetComponent<Text>().text = "R" + count;
                      }
                  }
                  transform.Find("PlayersInfo/Title/RedITitle/Num").GetComponent<Text>().text = count.ToString();
                  int BlueNum = 0;
                  tempTrans = transform.Find("PlayersInfo/BluePlayers/Viewport/Content");
                  for (int i = 0; i < tempTrans.childCount; i++)
                  {
                      Transform item = tempTrans.GetChild(i);
                      if (item.name == "Empty" || item.name == "PlayerInfo")
                      {
                          continue;
                      }
                      else
                      {
                          BlueNum++;
                          item.Find("CodeName").GetComponent<Text>().text = "B" + BlueNum;
                      }
                  }
                  transform.Find("PlayersInfo/Title/BlueITitle/Num").GetComponent<Text>().text = BlueNum.ToString();
              });
        }

        /// <summary>
        /// Counts down by frame time and shows the value with "####", which rounds to a whole
        /// number: 2.7 shows "3". The loop ends at 0.5 because a value that rounds to 0 would show
        /// as an empty string under that format.
        /// </summary>
        IEnumerator Countdown(float clock)
        {
            Text tex = transform.Find("ReadyButton/Text").GetComponent<Text>();
            while (clock > 0.5f)
            {
                clock -= Time.deltaTime;
                tex.text = clock.ToString("####");
                yield return null;
            }

            // Runs only if the countdown was not stopped. It shows the loading screen at 0 with
            // battle tips, and nothing in this class hides it again.
            COMMON.Loading.Enable = true;
            COMMON.Loading.SetValue(0);
            COMMON.Loading.SetTipInfo(ModuleType.MT_Battle);
        }

        /// <summary>
        /// The room's answer to a ready request. The state changes first, so UpdatePlayerNode then
        /// sees the new state when it decides about join buttons.
        /// </summary>
        private void OnRoomReadySuccess(params object[] args)
        {
            bool isReady = (bool)args[0];
            mStateMachine.ChangeState(isReady ? State.Ready : State.UnReady);
            if (!isReady)
            {
                // When the answer is not ready, the toggle is forced off so the button matches the
                // room state.
                transform.Find("ReadyButton").GetComponent<Toggle>().isOn = false;
            }
            UpdatePlayerNode();
        }

        /// <summary>
        /// Maps a seat number to a team and an index: 1 to 3 give team 0 with the same index, and
        /// above 3 give team 1 with num-3. For example, 5 becomes team 1, index 2. Zero or below
        /// gives team -1 with the number sent unchanged.
        /// </summary>
        public void OnChangeNum(int num)
        {
            int teamId = -1;
            if (num> 0 && num<=3)
            {
                teamId = 0;
            }
            else if(num > 3)
            {
                teamId = 1;
            }

            // Seat changes are ignored while ready. The event block also drops clicks that come
            // during its 0.5 second window.
            if ((State)mStateMachine.CurrentStateKey() == State.Ready)
            {
                return;
            }
            if (!UIEventBlock.EventBlock(true, 0.5f))
            {
                return;
            }
            Debug.LogWarning("OnChangeTeam:" + teamId);
            // The team is stored only once the request is actually sent. OnGunFireType reads it
            // later.
            _CurrTeamID = teamId;
            EventMachine.SendEvent(BattleTeamEventID.EventID_UI2RoomRequestChangeIndex, _CurrTeamID, num > 3 ? num - 3 : num);
        }

        /// <summary>
        /// Throttled the same way as seat changes. The visible state changes only when
        /// OnRoomReadySuccess arrives.
        /// </summary>
        public void OnReady(bool isReady)
        {
            if (!UIEventBlock.EventBlock(true, 0.5f))
            {
                return;
            }

            EventMachine.SendEvent(BattleEventID.EventID_UI2RoomReady, isReady);
        }

        /// <summary>
        /// This view also listens to the event it sends here, so the click reaches OnFPVExpandUI
        /// and runs the expand animation.
        /// </summary>
        public void OnFPVButtonClick()
        {
            EventMachine.SendEvent(BattleEventID.EventID_FPVPanelExpandUI, true);
        }

        public void OpenSetting()
        {
            EventMachine.SendEvent(CommonEventID.Event_UIView_Open, ModuleType.MT_Setting);
        }

        public void OnEnterLobby()
        {
            EventMachine.SendEvent(BattleEventID.EventID_UI2EnterLobby);
        }

        /// <summary>
        /// Each call adds a new panel instance as a child and makes it the last sibling, so it
        /// draws above the other children.
        /// </summary>
        public void OnOpenAdvanced()
        {
            Instantiate(Resources.Load<GameObject>("BattleViews/AdvancedPanel"), transform).transform.SetAsLastSibling();
        }

        /// <summary>
        /// Type 0 writes gun value 1 and sends it straight away. Type 1 (gun value 0) needs a
        /// confirmation prompt. The prompt appears when the working device list for the real or
        /// simulated connection contains a water gun, or when no team has been chosen (-1);
        /// otherwise a notice appears and the toggle is reset.
        /// </summary>
        public void OnGunFireType(int type)
        {
            Debuger.Log("log_ver1.0", "OnGunFireType:" + type);
            if (type == 0)
            {
                ConfigurationManager.SetValue(1, "MultiPlayerConfigurationData", "JudgeConfiguration", "Gun", "value");
                EventMachine.SendEvent(BattleTeamEventID.EventID_UI2ChangeGunTyp, 1);
            }
            else if (type == 1)
            {
                if (Base.CONTROL.ControllerFactory.GetControl(GlobeValue.IsSimulator ? Base.CONTROL.ConnectMode.UnReal : Base.CONTROL.ConnectMode.Real).GetWorkingDeviceIDList().Contains(BRIRERELRobotDeviceType.WATER_GUN)
                || _CurrTeamID == -1)
                {
                    // The first callback writes gun value 0 to configuration and sends it. The
                    // second callback puts the toggle back to type 0, so the UI again matches gun
                    // value 1.
                    InfoShow.ShowSelectPrompt(Languages.GetTextByKey("popup_guntype_watergun_warring_desc"), () =>
                      {
                          ConfigurationManager.SetValue(0, "MultiPlayerConfigurationData", "JudgeConfiguration", "Gun", "value");
                          EventMachine.SendEvent(BattleTeamEventID.EventID_UI2ChangeGunTyp, 0);
                      }, () =>
                      {
                          transform.Find("RoomSettingPanel/HostModeSetting").Find("Viewport/Content/GunType/TapToggle").GetComponent<TapToggle>().SetType(0);
                      }, Languages.GetTextByKey("popup_guntype_watergun_warring_title"), Languages.GetTextByKey("popup_guntype_watergun_warring_cancel_btn"), Languages.GetTextByKey("popup_guntype_watergun_warring_ok_btn"));

                }
                else
                {
                    // Notice path: the change is not applied, and closing the prompt resets the
                    // toggle to type 0.
                    InfoShow.ShowPrompt(Languages.GetTextByKey("popup_guntype_noconect_desc"), () =>
                    {
                        transform.Find("RoomSettingPanel/HostModeSetting").Find("Viewport/Content/GunType/TapToggle").GetComponent<TapToggle>().SetType(0);
                    }, Languages.GetTextByKey("popup_guntype_noconect_title"), "");
                }
            }
        }
        
        /// <summary>
        /// The index plus one gives minutes, and configuration stores milliseconds: index 4 means 5
        /// minutes, sent as 5 and stored as 300000.
        /// </summary>
        public void OnChangeGameTime()
        {
            int time = transform.Find("RoomSettingPanel").Find("HostModeSetting/Viewport/Content/Time/ButtonSelect").GetComponent<ButtonSelect>().mCurrSelect + 1;
            EventMachine.SendEvent(BattleTeamEventID.EventID_UI2ChangeGameTime, time);
            ConfigurationManager.SetValue(time*60000, "MultiPlayerConfigurationData", "JudgeConfiguration", "Time", "value");

            Debuger.Log("log_ver1.0", "Team----->OnChangeGameTime:"+time);
        }

        /// <summary>
        /// The index plus one gives hundreds of HP: index 2 sends and stores 300, while the log
        /// shows 3.
        /// </summary>
        public void OnChangeGameMaxHp()
        {
            int hp = transform.Find("RoomSettingPanel").Find("HostModeSetting/Viewport/Content/Armor/ButtonSelect").GetComponent<ButtonSelect>().mCurrSelect + 1;
            EventMachine.SendEvent(BattleTeamEventID.EventID_UI2ChangeMaxHp, hp*100);
            ConfigurationManager.SetValue(hp * 100, "MultiPlayerConfigurationData", "JudgeConfiguration", "MaxHP", "value");

            Debuger.Log("log_ver1.0", "Team----->OnChangeGameMaxHp:" + hp);
        }

        /// <summary>
        /// The selector index is sent as the speed with no offset, the same value the room sends in
        /// OnUpdateLobbyJdgeInfo.
        /// </summary>
        public void OnChnageSpeed()
        {
            int speed = transform.Find("RoomSettingPanel/HostModeSetting/Viewport/Content/Speed/ButtonSelect").GetComponent<ButtonSelect>().mCurrSelect;
            // Sends only when the value changes; mSpeed starts at 1 and follows incoming room
            // info.
            if (speed != mSpeed)
            {
                mSpeed = speed;
                EventMachine.SendEvent(BattleTeamEventID.EventID_UI2ChangeSpeed, mSpeed);
            }
        }

        public void OnRandomSkillButtonClick()
        {
            transform.parent.Find("Panels/RandomSkillPanelNode/RandomSkillPanel").gameObject.SetActive(true);
        }

        /// <summary>
        /// Sends 1 or 0 only when the value differs from the current flag, which also covers
        /// toggles set from room info.
        /// </summary>
        public void OnChangeReviverEnable(bool value)
        {
            if (value != mReviverEnable)
            {
                mReviverEnable = value;
                EventMachine.SendEvent(BattleTeamEventID.EventID_UI2ChangeReviveEnable, value ? 1 : 0);
            }
        }

        /// <summary>
        /// Each stronghold handler updates its own flag, then sends the mask rebuilt from the host
        /// toggles rather than from the fields.
        /// </summary>
        public void OnChangeStrongholdAEnable(bool value)
        {
            if (value != mStrongholdAEnable)
            {
                mStrongholdAEnable = value;
                ChangeStrongholdEnable();
            }
        }
        public void OnChangeStrongholdBEnable(bool value)
        {
            if (value != mStrongholdBEnable)
            {
                mStrongholdBEnable = value;
                ChangeStrongholdEnable();
            }
        }
        public void OnChangeStrongholdCEnable(bool value)
        {
            if (value != mStrongholdCEnable)
            {
                mStrongholdCEnable = value;
                ChangeStrongholdEnable();
            }
        }
        public void OnChangeStrongholdDEnable(bool value)
        {
            if (value != mStrongholdDEnable)
            {
                mStrongholdDEnable = value;
                ChangeStrongholdEnable();
            }
        }

        /// <summary>
        /// The same panel that Start opens on the first visit. It lives under the parent, not this
        /// object.
        /// </summary>
        public void OnTeamGuideButtonClick()
        {
            transform.parent.Find("Panels/BattleTeamGuidePanelNode/BattleTeamGuidePanel").gameObject.SetActive(true);
        }

        /// <summary>
        /// Builds the mask from the host toggles' current states. For example, A and D on gives
        /// 0x01 | 0x08 = 9.
        /// </summary>
        private void ChangeStrongholdEnable()
        {
            Transform hostModeSetting = transform.Find("RoomSettingPanel");

            int a = hostModeSetting.Find("HostModeSetting/Viewport/Content/Stronghold/StrongholdA").GetComponent<Toggle>().isOn ? 0x01 : 0;
            int b = hostModeSetting.Find("HostModeSetting/Viewport/Content/Stronghold/StrongholdB").GetComponent<Toggle>().isOn ? 0x02 : 0;
            int c = hostModeSetting.Find("HostModeSetting/Viewport/Content/Stronghold/StrongholdC").GetComponent<Toggle>().isOn ? 0x04 : 0;
            int d = hostModeSetting.Find("HostModeSetting/Viewport/Content/Stronghold/StrongholdD").GetComponent<Toggle>().isOn ? 0x08 : 0;

            EventMachine.SendEvent(BattleTeamEventID.EventID_UI2ChangeStronghold, a | b | c | d);
        }

        /// <summary>
        /// Reached both from this view's FPV button and from any other sender of the event.
        /// </summary>
        private void OnFPVExpandUI(params object[] args)
        {
            bool isExpand = (bool)args[0];
            IsFPVExpand = isExpand;
            PlayRoomFPVExpand(IsFPVExpand);
        }

        /// <summary>
        /// The last expand state requested through OnFPVExpandUI.
        /// </summary>
        private bool IsFPVExpand = false;
        /// <summary>
        /// Duration, in seconds, of each slide tween.
        /// </summary>
        private const float AnimTime = 0.3f;
        /// <summary>
        /// Expanding slides the top bar up and the side panels and buttons out to fixed anchored
        /// positions; collapsing moves them back. Other views are told through
        /// EventID_FPVPanelExpand. The waiting overlay closes when the settings panel tween
        /// completes, and every tween shares AnimTime, so they all finish together.
        /// </summary>
        private void PlayRoomFPVExpand(bool isExpand)
        {
            if (isExpand)
            {
                EventMachine.SendEvent(BattleEventID.EventID_FPVPanelExpand, true);
                COMMON.Waitting.ShowWaitting();
                transform.Find("TopBar").GetComponent<RectTransform>().DOAnchorPosY(280, AnimTime);
                transform.Find("PlayersInfo").GetComponent<RectTransform>().DOAnchorPosX(-3080, AnimTime);
                transform.Find("ReadyButton").GetComponent<RectTransform>().DOAnchorPosX(3050.6f, AnimTime);
                transform.Find("FPVButton").GetComponent<RectTransform>().DOAnchorPosX(2346.4f, AnimTime);
                transform.Find("RoomSettingPanel").GetComponent<RectTransform>().DOAnchorPosX(3080, AnimTime).OnComplete(() =>
                {
                    COMMON.Waitting.CloseWitting();
                });
            }
            else
            {
                EventMachine.SendEvent(BattleEventID.EventID_FPVPanelExpand, false);
                COMMON.Waitting.ShowWaitting();
                transform.Find("TopBar").GetComponent<RectTransform>().DOAnchorPosY(0, AnimTime);
                transform.Find("PlayersInfo").GetComponent<RectTransform>().DOAnchorPosX(-936, AnimTime);
                transform.Find("ReadyButton").GetComponent<RectTransform>().DOAnchorPosX(912, AnimTime);
                transform.Find("FPVButton").GetComponent<RectTransform>().DOAnchorPosX(412, AnimTime);
                transform.Find("RoomSettingPanel").GetComponent<RectTransform>().DOAnchorPosX(936, AnimTime).OnComplete(() =>
                {
                    COMMON.Waitting.CloseWitting();
                });
            }

        }

        #region StateMachine

        /// <summary>
        /// Registers all four states and starts in Init, whose Enter moves on to UnReady at once.
        /// </summary>
        private void InitilizeStateMachine()
        {
            mStateMachine = new StateMachine<ViewBattleRoomTeam>(this);
            mStateMachine.Add(State.Init, new StateInit());
            mStateMachine.Add(State.UnReady, new StateUnReady());
            mStateMachine.Add(State.Ready, new StateReady());
            mStateMachine.Add(State.Exit, new StateExit());
            mStateMachine.SetCurrentState(State.Init);
        }

        /// <summary>
        /// A pass-through state: entering it hands control to UnReady.
        /// </summary>
        private class StateInit : BRIREREL.Foundations.State<ViewBattleRoomTeam>
        {
            public override void Enter(ViewBattleRoomTeam root)
            {
                root.mStateMachine.ChangeState(State.UnReady);
            }
        }

        /// <summary>
        /// Unlocks the top bar, the robot info buttons (found under the parent), and the setting
        /// buttons and toggles. It also sets the ready label and the FPV button to their usable
        /// look.
        /// </summary>
        private class StateUnReady : BRIREREL.Foundations.State<ViewBattleRoomTeam>
        {
            public override void Enter(ViewBattleRoomTeam root)
            {
                root.transform.Find("ReadyButton/Text").GetComponent<TextLanguages>().SetChangeCallback(() =>
                {
                    root.transform.Find("ReadyButton/Text").GetComponent<Text>().text = Languages.GetTextByKey("battle_ready");
                });
                root.transform.Find("ReadyButton/Background").gameObject.SetActive(true);
                root.transform.Find("ReadyButton/BackgroundBlack").gameObject.SetActive(false);

                foreach (var item in root.transform.Find("TopBar").GetComponentsInChildren<Button>())
                {
                    item.interactable = true;
                }
                foreach (var item in root.transform.parent.Find("RobotInfoNode").GetComponentsInChildren<Button>())
                {
                    item.interactable = true;
                }
                foreach (var item in root.transform.Find("RoomSettingPanel").GetComponentsInChildren<Button>())
                {
                    item.interactable = true;
                }
                foreach (var item in root.transform.Find("RoomSettingPanel").GetComponentsInChildren<Toggle>())
                {
                    item.interactable = true;
                }
                foreach (var item in root.transform.Find("PlayersInfo").GetComponentsInChildren<Button>())
                {
                    // Checks whether an Image component exists, not whether the avatar is shown.
                    // Where one exists the button is left as it is, and the UpdatePlayerNode call
                    // after the state change in OnRoomReadySuccess restores join buttons.
                    if (item.transform.parent.Find("AvatarImageBg/Avatar").GetComponent<Image>() == null)
                    {
                        item.gameObject.SetActive(true);
                    }

                }
                root.transform.Find("FPVButton").GetComponent<Button>().interactable = true;
                root.transform.Find("FPVButton/DisableImage").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Locks the same controls that UnReady unlocks, disables FPV, hides the seat buttons, and
        /// vibrates once on entry.
        /// </summary>
        private class StateReady : BRIREREL.Foundations.State<ViewBattleRoomTeam>
        {
            public override void Enter(ViewBattleRoomTeam root)
            {
                root.transform.Find("ReadyButton/Text").GetComponent<TextLanguages>().SetChangeCallback(() =>
                {
                    root.transform.Find("ReadyButton/Text").GetComponent<Text>().text = Languages.GetTextByKey("battle_cancel");
                });
                root.transform.Find("ReadyButton/Background").gameObject.SetActive(false);
                root.transform.Find("ReadyButton/BackgroundBlack").gameObject.SetActive(true);

                foreach (var item in root.transform.Find("TopBar").GetComponentsInChildren<Button>())
                {
                    item.interactable = false;
                }
                foreach (var item in root.transform.parent.Find("RobotInfoNode").GetComponentsInChildren<Button>())
                {
                    item.interactable = false;
                }
                foreach (var item in root.transform.Find("RoomSettingPanel").GetComponentsInChildren<Button>())
                {
                    item.interactable = false;
                }
                foreach (var item in root.transform.Find("RoomSettingPanel").GetComponentsInChildren<Toggle>())
                {
                    item.interactable = false;
                }
                root.transform.Find("FPVButton").GetComponent<Button>().interactable = false;
                root.transform.Find("FPVButton/DisableImage").gameObject.SetActive(true);

                // GetComponentsInChildren without includeInactive skips inactive objects, so this
                // hides every button that is currently shown, join buttons included.
                foreach (var item in root.transform.Find("PlayersInfo").GetComponentsInChildren<Button>())
                {
                    item.gameObject.SetActive(false);
                }

                HandheldVibrate.CreateVibrateLevel2();
            }
        }

        /// <summary>
        /// Has no overrides, so entering or leaving it does only what the base State does.
        /// </summary>
        private class StateExit : BRIREREL.Foundations.State<ViewBattleRoomTeam>
        {
        }

        #endregion
    }


}

/*
 * Switches the battle screen between lobby, room and battle panels by driving a StateMachine from
 * battle events. Start builds the machine with one state object per enum value, enters the lobby
 * and registers five event handlers, and OnDestroy unregisters the same five. Each state's Enter
 * loads prefabs from Resources under this view's transform and names them. Its Exit finds them
 * again by those names to destroy them. Room and battle prefab paths are built from the Mode
 * string stored in BattleData.
 */
using UnityEngine;
using BRIREREL.Foundations;
using UI;
using Base.TOOL;
using COMMON;

namespace  Module.Battle.View{
    public class ViewBattle : UIView {

        private StateMachine<ViewBattle> mStateMachine;
            
        private enum State
        {
            State_Lobby,
            State_Room,
            State_Battle,
        }

        void Awake(){}

        // Use this for initialization
        void Start(){
            mStateMachine = new StateMachine<ViewBattle>(this);
            mStateMachine.Add(State.State_Lobby, new StateLobby());
            mStateMachine.Add(State.State_Room, new StateRoom());
            mStateMachine.Add(State.State_Battle, new StateBattle());
            // The lobby is entered first, before any event handlers are registered.
            mStateMachine.SetCurrentState(State.State_Lobby);

            // These handlers ignore the event arguments; each only selects the next state.
            EventMachine.Register(BattleEventID.EventID_EnterRoom, OnOpenRoomPanel);
            EventMachine.Register(BattleEventID.EventID_EnterLobby, OnOpenLobbyPanel);
            EventMachine.Register(BattleEventID.EventID_EnterBattle, OnOpenBattlePanel);

            EventMachine.Register(BattleEventID.EventID_Disconnect, OnDisconnect);
            EventMachine.Register(BattleEventID.EventID_AddRoomFailed, OnAddRoomFailed);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(BattleEventID.EventID_EnterRoom, OnOpenRoomPanel);
            EventMachine.Unregister(BattleEventID.EventID_EnterLobby, OnOpenLobbyPanel);
            EventMachine.Unregister(BattleEventID.EventID_EnterBattle, OnOpenBattlePanel);

            EventMachine.Unregister(BattleEventID.EventID_Disconnect, OnDisconnect);
            EventMachine.Unregister(BattleEventID.EventID_AddRoomFailed, OnAddRoomFailed);
        }

        private void OnOpenRoomPanel(params object[] args){
            mStateMachine.ChangeState(State.State_Room);
        }

        private void OnOpenLobbyPanel(params object[] args){
            mStateMachine.ChangeState(State.State_Lobby);
        }

        private void OnOpenBattlePanel(params object[] args){
            mStateMachine.ChangeState(State.State_Battle);
        }

        private void OnDisconnect(params object[] args)
        {
            // Only shows a localized prompt with no callback, so the current state and panels stay
            // as they are.
            InfoShow.ShowPrompt(Languages.GetTextByKey("battle_lose_connect_server"), null, "", "");
        }

        private void OnAddRoomFailed(params object[] args)
        {
            InfoShow.ShowPrompt(Languages.GetTextByKey("battle_join_room_failed"), null, "", "");
        }

        private class StateLobby : BRIREREL.Foundations.State<ViewBattle>
        {
            public override void Enter(ViewBattle root)
            {
                // Placing the lobby panel first among siblings makes siblings added later draw
                // over it.
                GameObject panel = GameObject.Instantiate(Resources.Load<GameObject>("BattleViews/LobbyPanel"), root.transform);
                panel.transform.SetAsFirstSibling();
                panel.name = "LobbyPanel";

                // If a loading view is still open, its progress is set to 1 once the lobby panel
                // exists.
                if (U3DSingleton<UIViewRoot>.Instance.ViewIsExist(ModuleType.MT_Loading))
                {
                    Debuger.Log("log_ver1.0", "StateLobby----->loading quit");
                    COMMON.Loading.SetValue(1);
                }
            }

            public override void Exit(ViewBattle root)
            {
               // Looks the panel up by the name given in Enter.
               MonoBehaviour.Destroy(root.transform.Find("LobbyPanel").gameObject);
            }
        }

        private class StateRoom : BRIREREL.Foundations.State<ViewBattle>
        {
            public override void Enter(ViewBattle root)
            {
                 // Mode selects both the prefab folder and the name prefix; a mode X loads
                 // BattleViews/BattleX/XAccountsPanel and BattleViews/BattleX/XRoomPanel.
                 string mode = Common.FindData("BattleData", "HostInfo", "Mode").GetValue<string>();
                 GameObject panel2 = GameObject.Instantiate(Resources.Load<GameObject>("BattleViews/Battle" + mode + "/" + mode + "AccountsPanel"), root.transform);
                 // The accounts panel is placed last so it draws above the room panel, which is
                 // placed first.
                 panel2.transform.SetAsLastSibling();
                 panel2.name = "AccountsPanel";

                 GameObject panel1 = GameObject.Instantiate(Resources.Load<GameObject>("BattleViews/Battle" + mode + "/" + mode + "RoomPanel"), root.transform);
                 panel1.transform.SetAsFirstSibling();
                 panel1.name = "RoomPanel";
            }

            public override void Exit(ViewBattle root)
            {
                // The room panel is removed immediately, while the accounts panel is destroyed at
                // the end of the frame.
                MonoBehaviour.DestroyImmediate(root.transform.Find("RoomPanel").gameObject);
                MonoBehaviour.Destroy(root.transform.Find("AccountsPanel").gameObject);
            }
        }

        private class StateBattle : BRIREREL.Foundations.State<ViewBattle>
        {
            public override void Enter(ViewBattle root)
            {
                string mode = Common.FindData("BattleData", "HostInfo", "Mode").GetValue<string>();
                // A TeamID of -1 loads the judge panel; any other team loads the player's battle
                // panel plus the FPV panel.
                if(Common.FindData("BattleData", "LocalPlayerData", "TeamID").GetValue<int>() == -1)
                { 
                    GameObject panel = GameObject.Instantiate(Resources.Load<GameObject>("BattleViews/Battle"+ mode +"/"+ mode + "JudgePanel"), root.transform);
                    panel.transform.SetAsFirstSibling();
                    // This panel is named BattlePanel like the player panel, so Exit finds either
                    // one under the same name.
                    panel.name = "BattlePanel";
                }else
                {
                    GameObject panel = GameObject.Instantiate(Resources.Load<GameObject>("BattleViews/Battle"+ mode +"/" + mode + "BattlePanel"), root.transform);
                    panel.transform.SetAsFirstSibling();
                    panel.name = "BattlePanel";

                    GameObject fpvpanel = GameObject.Instantiate(Resources.Load<GameObject>("BattleViews/FPVBattlePanel"), root.transform);
                    // Set first after the battle panel, so the FPV panel ends up at index 0,
                    // behind it.
                    fpvpanel.transform.SetAsFirstSibling();
                    fpvpanel.name = "FPVBattlePanel";
                }
            }

            public override void Exit(ViewBattle root)
            {
                // The null checks cover the judge case, where no FPVBattlePanel was created.
                Transform trans = root.transform.Find("BattlePanel");
                if(trans != null)  MonoBehaviour.Destroy(trans.gameObject);

                Transform transfpv = root.transform.Find("FPVBattlePanel");
                if(transfpv != null)  MonoBehaviour.DestroyImmediate(transfpv.gameObject);
            }
        }
     }
}

using COMMON;
using UnityEngine;
using UnityEngine.UI;

namespace Module.Battle.View
{
    /// <summary>
    /// The lobby panel (BattleViews/LobbyPanel): creates a room of the mode whose button is pressed,
    /// with the room name typed and the judge configuration's time and HP, or goes back to the menu.
    /// </summary>
    public class ViewBattleLobby : MonoBehaviour
    {
        private const int kMaxPlayers = 4;

        private const int kTeamCount = 2;

        private InputField mRoomName;

        private void Start()
        {
            mRoomName = transform.Find("RoomNameInputField").GetComponent<InputField>();
            foreach (string mode in new[] { "Race", "Arena", "Team" })
            {
                string roomMode = mode;
                transform.Find("ButtonCreate" + mode).GetComponent<Button>().onClick.AddListener(() => OnCreateRoom(roomMode));
            }
            transform.Find("ButtonBack").GetComponent<Button>().onClick.AddListener(OnBackToMenu);
        }

        public void OnCreateRoom(string mode)
        {
            int time = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "Time", "value");
            int hpMax = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "MaxHP", "value");
            EventMachine.SendEvent(BattleEventID.EventID_UI2CreateRoom, mRoomName.text, mode, time, hpMax, kMaxPlayers, kTeamCount, global::System.Guid.NewGuid().ToString(), GlobeValue.BattleVersion);
        }

        public void OnBackToMenu()
        {
            EventMachine.SendEvent(BattleEventID.EventID_UI2BackToMenu);
        }
    }
}

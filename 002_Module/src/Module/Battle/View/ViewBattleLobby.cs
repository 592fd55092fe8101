using System.Collections.Generic;
using System.Text;
using COMMON;
using Module.Battle.System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Module.Battle.View
{
    /// <summary>
    /// The lobby panel (BattleViews/LobbyPanel): creates a room of the mode whose button is pressed,
    /// with the room name typed and the judge configuration's time and HP, lists the rooms the
    /// discovery hears (RoomList, a row per room cloned from RoomList/Room) and joins the one chosen,
    /// or goes back to the menu.
    /// </summary>
    public class ViewBattleLobby : MonoBehaviour
    {
        /// <summary>
        /// Race and arena players each take a colour of their own and count as a team of one (their
        /// lobby players give 16 teams); the team room seats two teams of three and a referee.
        /// </summary>
        private const int kTeamRoomPlayers = 7;

        private const int kTeamRoomTeams = 2;

        private const int kOwnTeams = 16;

        private InputField mRoomName;

        private Transform mRoomList;

        private readonly Dictionary<string, GameObject> mListedRooms = new Dictionary<string, GameObject>();

        private void Start()
        {
            mRoomName = transform.Find("RoomNameInputField").GetComponent<InputField>();
            foreach (string mode in new[] { "Race", "Arena", "Team" })
            {
                string roomMode = mode;
                transform.Find("ButtonCreate" + mode).GetComponent<Button>().onClick.AddListener(() => OnCreateRoom(roomMode));
            }
            transform.Find("ButtonBack").GetComponent<Button>().onClick.AddListener(OnBackToMenu);
            mRoomList = transform.Find("RoomList");
            mRoomList.Find("Room").gameObject.SetActive(false);
        }

        /// <summary>
        /// The list follows the announcements the discovery holds
        /// (Name;Mode;Time;HPMax;MaxNum;TeamCount;Guid;BattleVersion;IsPlaying): a row per room not
        /// playing, under its guid, showing its latest announcement; a room no longer heard or now
        /// playing leaves the list.
        /// </summary>
        private void Update()
        {
            if (NatDiscovery.Instance == null || !NatDiscovery.Instance.isClient)
            {
                return;
            }
            List<string> heard = new List<string>();
            foreach (NetworkBroadcastResult broadcast in NatDiscovery.Instance.broadcastsReceived.Values)
            {
                string[] room = Encoding.Unicode.GetString(broadcast.broadcastData).Split(';');
                if (room.Length < 9 || bool.Parse(room[8]))
                {
                    continue;
                }
                heard.Add(room[6]);
                GameObject row;
                if (!mListedRooms.TryGetValue(room[6], out row))
                {
                    row = Instantiate(mRoomList.Find("Room").gameObject, mRoomList);
                    row.name = room[6];
                    row.SetActive(true);
                    mListedRooms.Add(room[6], row);
                }
                row.transform.Find("Name").GetComponent<Text>().text = room[0] + " (" + room[1] + ")";
                string ip = broadcast.serverAddress;
                row.GetComponent<Button>().onClick.RemoveAllListeners();
                row.GetComponent<Button>().onClick.AddListener(() => OnEnterRoom(ip, room));
            }
            foreach (string guid in new List<string>(mListedRooms.Keys))
            {
                if (!heard.Contains(guid))
                {
                    Destroy(mListedRooms[guid]);
                    mListedRooms.Remove(guid);
                }
            }
        }

        public void OnCreateRoom(string mode)
        {
            int time = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "Time", "value");
            int hpMax = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "MaxHP", "value");
            int maxPlayers = mode == "Team" ? kTeamRoomPlayers : GlobeValue.CommonPlayerUIColors.Length;
            int teamCount = mode == "Team" ? kTeamRoomTeams : kOwnTeams;
            EventMachine.SendEvent(BattleEventID.EventID_UI2CreateRoom, mRoomName.text, mode, time, hpMax, maxPlayers, teamCount, global::System.Guid.NewGuid().ToString(), GlobeValue.BattleVersion);
        }

        /// <summary>
        /// Joins as a client (the server flag is false) with the room's announced fields.
        /// </summary>
        public void OnEnterRoom(string ip, string[] room)
        {
            EventMachine.SendEvent(BattleEventID.EventID_UI2EnterRoom, ip, room[0], room[1], int.Parse(room[2]), int.Parse(room[3]), int.Parse(room[4]), int.Parse(room[5]), false, room[6], int.Parse(room[7]));
        }

        public void OnBackToMenu()
        {
            EventMachine.SendEvent(BattleEventID.EventID_UI2BackToMenu);
        }
    }
}

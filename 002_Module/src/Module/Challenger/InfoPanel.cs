/*
 * Rebuilds a "Challenger" DataPool node with a "JudgeRace" child on Awake. A start click sends
 * StartGame named "Challenger" + mode + "Game". For "Race", it first stores the selected
 * checkpoint as a "CheckPoint" child.
 */
using UnityEngine;
using UnityEngine.UI;
using LOGIC;
using COMMON;
using BRIREREL;

namespace Module.Challenger
{
    public class InfoPanel : MonoBehaviour
    {
        private Data raceData;


        private int raceDataCheckPoint = 0;
        private void Awake()
        {
            if (DataPool.FindChild("Challenger") != null)
            {
                DataPool.DeleteChild("Challenger");
            }

            Data challenger = DataPool.CreateChildData("Challenger", "Challenger");
            raceData = challenger.CreatChildData("JudgeRace", "JudgeRace");    
        }

        public void OnClickStartButton(string mode)
        {
            // Must run before the CheckPoint child is rebuilt, so the freshly read selection is
            // the value stored.
            OnSetJudgeInfo(mode);

            if (mode == "Race")
            {
                // The CheckPoint child of the last race start is replaced, so only one exists.
                raceData.DeleteChildData("CheckPoint");
                raceData.CreatChildData("CheckPoint", raceDataCheckPoint);
            }

            string gameName = "Challenger" + mode + "Game";
            EventMachine.SendEvent(ChallengerEventID.StartGame, gameName);
        }

        public void OnSetJudgeInfo(string mode)
        {
            if (mode == "Race")
            {
                // The selector's string is parsed as an int; non-numeric text throws
                // FormatException.
                raceDataCheckPoint = int.Parse(transform.Find("Scroll View/Viewport/Content/GameInfoRace/Viewport/ExpendPanel/Panel/Marker/ButtonSelect").GetComponent<ButtonSelect>().Select);
            }
        }

    }

}

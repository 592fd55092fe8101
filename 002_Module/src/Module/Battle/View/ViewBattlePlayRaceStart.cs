/*
 * Holds a public callback, OnStartAnimFinish, that broadcasts the battle start-animation-end
 * event; its Start and Update bodies are empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Module.Battle.View
{
    public class ViewBattlePlayRaceStart : MonoBehaviour
    {

        void Start()
        {
        }

        void Update()
        {
        }

        public void OnStartAnimFinish()
        {
            COMMON.EventMachine.SendEvent(BattleEventID.EventID_StartAnimEnd);
        }
    }
}

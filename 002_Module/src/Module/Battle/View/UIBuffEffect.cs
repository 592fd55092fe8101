/*
 * Shows and removes buff effect prefabs as children of this object in response to robot buff
 * events. SingleOrBattle picks whether the single-player or the battle event is listened to.
 * Enabling registers the handler and clears any leftover effects, and disabling or destroying
 * unregisters it again. In battle mode only events carrying the local player's ID are shown.
 */
using Base.TOOL;
using COMMON;
using BRIREREL.Foundations;
using Module.SinglePlayer;
using UnityEngine;
using UnityEngine.UI;

namespace Module.Battle.View
{
    public class UIBuffEffect : MonoBehaviour {

        /// <summary>
        /// OnDestroy reads this flag again to choose which event to unregister, so it must keep its
        /// value while the component is enabled for the same handler to be removed.
        /// </summary>
        public bool SingleOrBattle = false;

        void OnEnable()
        {
            if(SingleOrBattle){
                EventMachine.Register(SPEventID.Event_RobotBuff, OnRobotBuff);
            }else
            {
                EventMachine.Register(BattleEventID.EventID_RobotBuff, OnRobotBuff);
            }
            // Removes effects left over from an earlier enable. Walking from the last index down
            // keeps the indices that are still to be visited valid.
            for(int i=transform.childCount-1;i>=0;i--)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        private void OnDisable()
        {
            OnDestroy();
        }

        private void OnDestroy()
        {
            if (SingleOrBattle) {
                EventMachine.Unregister(SPEventID.Event_RobotBuff, OnRobotBuff);
                return;
            }
            EventMachine.Unregister(BattleEventID.EventID_RobotBuff, OnRobotBuff);
        }

        private void OnRobotBuff(params object[] args)
        {
            int nbuff = (int)args[0];
            bool bAdd = (bool)args[1];
            int id = (int)args[2];
            // Battle mode shows only the local player's buffs, while in single-player mode every
            // event passes.
            if (!SingleOrBattle && id != CurrentPlayerID) return;

            if (bAdd)
            {
                GameObject prefabs = Resources.Load<GameObject>("UIs/buffs/buff_" + nbuff + "_Effect");
                if(prefabs != null)
                {
                    GameObject buff = Instantiate(prefabs, transform);
                    // The instance is renamed without the Clone suffix so that the removal branch
                    // can find it by name; for example, nbuff 3 gives buff_3_Effect.
                    buff.name = "buff_" + nbuff + "_Effect";
                }
            }
            else
            {
                // Removes one matching child; if no effect with that name exists, nothing happens.
                Transform node = transform.Find("buff_" + nbuff + "_Effect");
                if (node != null) Destroy(node.gameObject);
            }
        }

        private int CurrentPlayerID
        {
            get {
                if (SingleOrBattle)
                {
                    return 0;
                }
                return Common.FindData("BattleData", "LocalPlayerData", "ID").GetValue<int>();
            }
        }

    }
}

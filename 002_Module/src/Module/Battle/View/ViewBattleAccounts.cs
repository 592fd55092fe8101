/*
 * Base for result screens. The object stays active only when BattleData holds JudgeData. On Start,
 * the subclass shows its results, and then a request to clear that judge data is sent.
 */
using Base.TOOL;
using COMMON;
using BRIREREL.Foundations;
using UnityEngine;

namespace Module.Battle.View
{
    public abstract class ViewBattleAccounts : MonoBehaviour
    {
        private void Awake()
        {
            IDataNode judgeData = Common.FindData("BattleData","JudgeData");
            gameObject.SetActive(judgeData != null);
        }

        // Start is called before the first frame update
        void Start()
        {
            ShowAccounts();
            EventMachine.SendEvent(BattleEventID.EventID_UI2ClearJudgeData);
        }

        public abstract void ShowAccounts();
    }
}

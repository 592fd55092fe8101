using System.Collections;
using COMMON;
using UnityEngine;
using UnityEngine.Networking;

namespace Module.Battle.System
{
    /// <summary>
    /// The team mode's judge (BattleJudge/BattleTeam/BattleJudgeTeam): on the host it brings every player
    /// through the base's synchronisation, starts the match and counts the room's time down; when the
    /// time is up it ends the match and takes the room back to its room screen.
    /// </summary>
    public class BattleJudgeTeam : BattleJudge
    {
        public override void ServerStart()
        {
            StartCoroutine(Judge());
        }

        public override void ServerStop()
        {
        }

        private IEnumerator Judge()
        {
            yield return JudgeReady();
            State = state.Playing;
            int left = ConfigurationManager.GetValue<int>("MultiPlayerConfigurationData", "JudgeConfiguration", "Time", "value") / 1000;
            while (left > 0)
            {
                RpcTimeChange(left);
                yield return new WaitForSeconds(1);
                left--;
            }
            RpcTimeChange(0);
            State = state.GameEnd;
            RpcMatchEnd();
            RpcReturnToRoom();
        }

        [ClientRpc]
        private void RpcTimeChange(int secondsLeft)
        {
            EventMachine.SendEvent(BattleEventID.EventID_BattleTimeChange, secondsLeft);
        }

        [ClientRpc]
        private void RpcMatchEnd()
        {
            EventMachine.SendEvent(BattleEventID.EventID_BattleEnd, 0);
        }

        [ClientRpc]
        private void RpcReturnToRoom()
        {
            EventMachine.SendEvent(BattleEventID.EventID_ReturnToRoom);
        }
    }
}

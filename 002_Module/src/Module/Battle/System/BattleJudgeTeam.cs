using System.Collections;
using COMMON;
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
            yield return CountDown();
            State = state.GameEnd;
            RpcMatchEnd();
            RpcReturnToRoom();
        }

        [ClientRpc]
        private void RpcMatchEnd()
        {
            EventMachine.SendEvent(BattleEventID.EventID_BattleEnd, 0);
        }
    }
}

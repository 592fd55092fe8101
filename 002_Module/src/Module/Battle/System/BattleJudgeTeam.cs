using System.Collections;

namespace Module.Battle.System
{
    /// <summary>
    /// The team mode's judge (BattleJudge/BattleTeam/BattleJudgeTeam): on the host it brings every player
    /// through the base's synchronisation and then starts the match.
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
        }
    }
}

using System.Collections;

namespace Module.Battle.System
{
    /// <summary>
    /// The judge on each mode's BattleJudge/Battle&lt;Mode&gt;/BattleJudge&lt;Mode&gt; prefab: on the host it brings
    /// every player through the base's synchronisation and then starts the match.
    /// </summary>
    public class BattleJudgeCommon : BattleJudge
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

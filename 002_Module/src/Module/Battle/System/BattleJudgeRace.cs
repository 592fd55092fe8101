using System.Collections;
using System.Collections.Generic;
using COMMON;
using UnityEngine;
using UnityEngine.Networking;

namespace Module.Battle.System
{
    /// <summary>
    /// The race's judge (BattleJudge/BattleRace/BattleJudgeRace). On the host it brings every player
    /// through the base's synchronisation and starts the race; then it times each player until its
    /// last lap, ranks the players (finished ones by place, the others by checkpoints passed and the
    /// time of their last one), gives each finisher its place and, when everyone has finished, ends
    /// the match and takes the room back to its room screen.
    /// </summary>
    public class BattleJudgeRace : BattleJudge
    {
        private const float kTick = 0.1f;

        // How long the final ranks show before the room comes back.
        private const float kResultSeconds = 5f;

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
            float start = Time.time;
            int finished = 0;
            RpcInitRank(RankInfo());
            bool allOver = false;
            while (!allOver)
            {
                yield return new WaitForSeconds(kTick);
                long elapsed = (long)((Time.time - start) * 1000);
                BattlePlayerRace[] players = GetAllPlayers<BattlePlayerRace>();
                allOver = players.Length > 0;
                foreach (BattlePlayerRace player in players)
                {
                    if (!player.IsRaceOver)
                    {
                        player.RaceTime = elapsed;
                        allOver = false;
                    }
                    else if (player.FinalRank < 0)
                    {
                        player.FinalRank = ++finished;
                    }
                }
                RpcTimeChange(elapsed);
                RpcUpdateRank(RankInfo());
            }
            State = state.GameEnd;
            yield return new WaitForSeconds(kResultSeconds);
            RpcReturnToRoom();
        }

        // "name,checkpoints,color,id/" for each player, best first.
        private string RankInfo()
        {
            List<BattlePlayerRace> players = new List<BattlePlayerRace>(GetAllPlayers<BattlePlayerRace>());
            players.Sort((a, b) =>
            {
                if (a.FinalRank > 0 || b.FinalRank > 0)
                {
                    return (a.FinalRank > 0 ? a.FinalRank : int.MaxValue).CompareTo(b.FinalRank > 0 ? b.FinalRank : int.MaxValue);
                }
                if (a.CurrentCheckPointID != b.CurrentCheckPointID)
                {
                    return b.CurrentCheckPointID.CompareTo(a.CurrentCheckPointID);
                }
                return a.CurrentCheckPointTime.CompareTo(b.CurrentCheckPointTime);
            });
            string info = string.Empty;
            foreach (BattlePlayerRace player in players)
            {
                info += player.Name + "," + player.CurrentCheckPointID + "," + player.ColorID + "," + player.ID + "/";
            }
            return info;
        }

        [ClientRpc]
        private void RpcTimeChange(long elapsed)
        {
            EventMachine.SendEvent(BattleEventID.EventID_BattleTimeChange, elapsed);
        }

        [ClientRpc]
        private void RpcInitRank(string info)
        {
            EventMachine.SendEvent(BattleRaceEventID.EventID_InitRealTimeRankUI, info);
        }

        [ClientRpc]
        private void RpcUpdateRank(string info)
        {
            EventMachine.SendEvent(BattleRaceEventID.EventID_UpdateRealTimeRankUI, info);
        }
    }
}

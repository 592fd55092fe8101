using System.Collections;
using System.Collections.Generic;
using COMMON;
using LOGIC;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace Module.Battle.System
{
    /// <summary>
    /// The arena's judge (BattleJudge/BattleArena/BattleJudgeArena). On the host it brings every player
    /// through the base's synchronisation, starts the match and counts the configured time down; it
    /// keeps each player's damage, kills and deaths from the hits the players report, ranks the
    /// players by kills (then damage) and, when the time is up, ends the match, gives every device the
    /// results and takes the room back to its room screen.
    /// </summary>
    public class BattleJudgeArena : BattleJudge
    {
        // How long the result panel shows before the room comes back.
        private const float kResultSeconds = 5f;

        private class Record
        {
            public int ID;
            public int TeamID;
            public float HP;
            public string Name;
            public int AvatarID;
            public float DamageDone;
            public int Kill;
            public int Death;
            public int Rank;
        }

        private readonly Dictionary<int, Record> mRecords = new Dictionary<int, Record>();

        public override void ServerStart()
        {
            EventMachine.Register(BattleEventID.EventID_RobotDamageDone, OnRobotDamageDone);
            StartCoroutine(Judge());
        }

        public override void ServerStop()
        {
            EventMachine.Unregister(BattleEventID.EventID_RobotDamageDone, OnRobotDamageDone);
        }

        private IEnumerator Judge()
        {
            yield return JudgeReady();
            State = state.Playing;
            yield return CountDown();
            State = state.GameEnd;
            RpcMatchEnd(JsonConvert.SerializeObject(Ranked()));
            yield return new WaitForSeconds(kResultSeconds);
            RpcReturnToRoom();
        }

        // A hit reported by the player that took it: attacker, victim, damage, and whether it left the victim with no HP.
        private void OnRobotDamageDone(params object[] args)
        {
            int attacker = (int)args[0];
            int victim = (int)args[1];
            float damage = (float)args[2];
            bool isKill = (bool)args[3];
            RecordOf(attacker).DamageDone += damage;
            if (isKill)
            {
                RecordOf(attacker).Kill++;
                RecordOf(victim).Death++;
                RpcKillSuccess(attacker);
            }
            RpcAttackSuccess(attacker, damage);
            List<Record> ranked = Ranked();
            string info = string.Empty;
            foreach (Record record in ranked)
            {
                info += "ID[" + record.ID + "]TeamID[" + record.TeamID + "]Rank[" + record.Rank + "]ColorID[" + record.TeamID + "]Name[" + record.Name + "]Score[" + record.Kill + "]";
            }
            RpcUpdateRank(ranked.Count, info);
        }

        private Record RecordOf(int id)
        {
            Record record;
            if (!mRecords.TryGetValue(id, out record))
            {
                record = new Record { ID = id };
                mRecords[id] = record;
            }
            return record;
        }

        // The match's players, best first.
        private List<Record> Ranked()
        {
            List<Record> ranked = new List<Record>();
            foreach (BattlePlayer player in GetAllPlayers<BattlePlayer>())
            {
                Record record = RecordOf(player.ID);
                record.TeamID = player.TeamID;
                record.HP = player.HP;
                record.Name = player.Name;
                record.AvatarID = player.AvaterID;
                ranked.Add(record);
            }
            ranked.Sort((a, b) => a.Kill != b.Kill ? b.Kill.CompareTo(a.Kill) : b.DamageDone.CompareTo(a.DamageDone));
            for (int i = 0; i < ranked.Count; i++)
            {
                ranked[i].Rank = i + 1;
            }
            return ranked;
        }

        private static int LocalPlayerID()
        {
            Data id = DataPool.FindChild("BattleData", "LocalPlayerData", "ID");
            return id == null ? -1 : id.GetValue<int>();
        }

        [ClientRpc]
        private void RpcAttackSuccess(int attacker, float damage)
        {
            EventMachine.SendEvent(BattleEventID.EventID_RobotAttackSuccess, attacker, damage);
        }

        [ClientRpc]
        private void RpcKillSuccess(int attacker)
        {
            if (attacker == LocalPlayerID())
            {
                EventMachine.SendEvent(BattleArenaEventID.EventID_KillSuccess);
            }
        }

        [ClientRpc]
        private void RpcUpdateRank(int count, string info)
        {
            EventMachine.SendEvent(BattleArenaEventID.EventID_UpdateRankUI, count, info);
        }

        // Every device keeps the results for the room's accounts panel and shows its own rank.
        [ClientRpc]
        private void RpcMatchEnd(string results)
        {
            Data battleData = DataPool.FindChild("BattleData");
            battleData.DeleteChildData("JudgeData");
            Data judgeData = battleData.CreatChildData("JudgeData", "judge");
            int rank = -1;
            List<Record> records = JsonConvert.DeserializeObject<List<Record>>(results);
            for (int i = 0; i < records.Count; i++)
            {
                Record record = records[i];
                Data player = judgeData.CreatChildData("Player" + i, record.ID);
                player.CreatChildData("TeamID", record.TeamID);
                player.CreatChildData("HP", record.HP);
                player.CreatChildData("Name", record.Name);
                player.CreatChildData("AvatarID", record.AvatarID);
                player.CreatChildData("ColorID", record.TeamID);
                player.CreatChildData("DamageDone", record.DamageDone);
                player.CreatChildData("Kill", record.Kill);
                player.CreatChildData("Death", record.Death);
                player.CreatChildData("Score", record.Kill);
                player.CreatChildData("Rank", record.Rank);
                if (record.ID == LocalPlayerID())
                {
                    rank = record.Rank;
                }
            }
            EventMachine.SendEvent(BattleEventID.EventID_BattleEnd, 0);
            EventMachine.SendEvent(BattleArenaEventID.EventID_ShowFinalRankUI, rank);
        }
    }
}

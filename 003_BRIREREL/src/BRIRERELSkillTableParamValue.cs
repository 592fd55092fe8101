/*
 * Carries a players list for JSON that the constructor starts empty, and AddPlayer appends to it.
 * Entries keep the order they were added in, and duplicates are kept.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELSkillTableParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public List<BRIRERELPlayerSkillConfigs> players
        {
            get;
            set;
        }

        public BRIRERELSkillTableParamValue()
        {
            players = new List<BRIRERELPlayerSkillConfigs>();
        }

        public void AddPlayer(BRIRERELPlayerSkillConfigs player)
        {
            players.Add(player);
        }
    }
}

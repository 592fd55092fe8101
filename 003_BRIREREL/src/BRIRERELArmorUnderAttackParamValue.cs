/*
 * Carries one armour hit as seven properties that Json.NET reads and writes under their own names;
 * the class only holds data.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// One hit on an armour: which armour, how, by whom and the HP it took.
    /// </summary>
    public class BRIRERELArmorUnderAttackParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public int index
        {
            get;
            set;
        }

        /// <summary>
        /// By default Json.NET writes the enum as a number and also reads numbers the enum does not
        /// declare, which the hand-tap case relies on.
        /// </summary>
        [JsonProperty]
        public BRIRERELArmorUnderAttackType attackType
        {
            get;
            set;
        }

        [JsonProperty]
        public float damage
        {
            get;
            set;
        }

        [JsonProperty]
        public int playerID
        {
            get;
            set;
        }

        [JsonProperty]
        public int teamID
        {
            get;
            set;
        }

        [JsonProperty]
        public int micValue
        {
            get;
            set;
        }

        [JsonProperty]
        public int accValue
        {
            get;
            set;
        }
    }
}

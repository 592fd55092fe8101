using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// A skill hit: who cast it, which skill, and the device that was hit.
    /// </summary>
    public class BRIRERELAbilitiesAttackParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public int playerID
        {
            get;
            set;
        }

        [JsonProperty]
        public int skillID
        {
            get;
            set;
        }

        [JsonProperty]
        public int deviceID
        {
            get;
            set;
        }

        public BRIRERELAbilitiesAttackParamValue()
        {
        }

        public BRIRERELAbilitiesAttackParamValue(int deviceID, int skillID, int playerID)
        {
            this.deviceID = deviceID;
            this.skillID = skillID;
            this.playerID = playerID;
        }
    }
}

using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Starts, cancels or deletes the robot's copy of the program with this guid and sign.
    /// </summary>
    public class BRIRERELControlScratchParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public BRIRERELControlScratchType type
        {
            get;
            set;
        }

        [JsonProperty]
        public string guid
        {
            get;
            set;
        }

        [JsonProperty]
        public string sign
        {
            get;
            set;
        }
    }
}

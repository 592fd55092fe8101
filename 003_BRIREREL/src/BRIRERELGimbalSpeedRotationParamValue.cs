using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Speeds in tenths of a degree per second.
    /// </summary>
    public class BRIRERELGimbalSpeedRotationParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public short pitch
        {
            get;
            set;
        }

        [JsonProperty]
        public short yaw
        {
            get;
            set;
        }

        [JsonProperty]
        public short roll
        {
            get;
            set;
        }
    }
}

using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Angles in tenths of a degree, time in milliseconds.
    /// </summary>
    public class BRIRERELGimbalAngleRotationParamValue : BRIRERELParamValue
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
        public short time
        {
            get;
            set;
        }
    }
}

/*
 * Holds three float speeds, each serialized by Newtonsoft.Json under its own property name:
 * xSpeed, ySpeed and zSpeed.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    public class RMRobomasterChassisSpeedParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public float xSpeed
        {
            get;
            set;
        }

        [JsonProperty]
        public float ySpeed
        {
            get;
            set;
        }

        [JsonProperty]
        public float zSpeed
        {
            get;
            set;
        }
    }
}

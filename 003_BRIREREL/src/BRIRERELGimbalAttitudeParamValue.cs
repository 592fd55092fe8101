/*
 * Gimbal attitude as JSON: pitch, yaw and roll, a yawOpposite value, and a speed for each of the
 * three axes. All are floats, serialized under the property names as written, and all start at 0.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELGimbalAttitudeParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public float pitch
        {
            get;
            set;
        }

        [JsonProperty]
        public float yaw
        {
            get;
            set;
        }

        [JsonProperty]
        public float roll
        {
            get;
            set;
        }

        [JsonProperty]
        public float yawOpposite
        {
            get;
            set;
        }

        [JsonProperty]
        public float pitchSpeed
        {
            get;
            set;
        }

        [JsonProperty]
        public float yawSpeed
        {
            get;
            set;
        }

        [JsonProperty]
        public float rollSpeed
        {
            get;
            set;
        }
    }
}

/*
 * Carries X, Y and Z float attitude angles as JSON properties of one gyro reading.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELMobileGyroAttitudeAngleParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public float X
        {
            get;
            set;
        }

        [JsonProperty]
        public float Y
        {
            get;
            set;
        }

        [JsonProperty]
        public float Z
        {
            get;
            set;
        }
    }
}

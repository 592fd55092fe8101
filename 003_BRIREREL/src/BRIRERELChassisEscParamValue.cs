using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// One wheel motor: speed, and its angle in degrees.
    /// </summary>
    public class BRIRERELChassisEscParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public int speed
        {
            get;
            set;
        }

        [JsonProperty]
        public float degree
        {
            get;
            set;
        }
    }
}

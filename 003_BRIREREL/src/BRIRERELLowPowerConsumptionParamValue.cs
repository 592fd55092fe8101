/*
 * Holds a low-power switch and an integer time as JSON properties.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELLowPowerConsumptionParamValue : BRIRERELParamValue
    {

        [JsonProperty]
        public bool enable
        {
            get;
            set;
        }

        [JsonProperty]
        public int time
        {
            get;
            set;
        }
    }
}

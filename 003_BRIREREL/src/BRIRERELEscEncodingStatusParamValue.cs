/*
 * Reports an encoding state code and a percent value as two integer JSON properties.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELEscEncodingStatusParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public int state
        {
            get;
            set;
        }

        [JsonProperty]
        public int percent
        {
            get;
            set;
        }
    }
}

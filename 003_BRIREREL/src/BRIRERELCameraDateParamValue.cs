/*
 * Carries a camera date and time as six separate integers, each serialized under its own name;
 * nothing here checks ranges, so a value such as month 13 passes through unchanged.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELCameraDateParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public int year
        {
            get;
            set;
        }

        [JsonProperty]
        public int month
        {
            get;
            set;
        }

        [JsonProperty]
        public int day
        {
            get;
            set;
        }

        [JsonProperty]
        public int hour
        {
            get;
            set;
        }

        [JsonProperty]
        public int minute
        {
            get;
            set;
        }

        [JsonProperty]
        public int second
        {
            get;
            set;
        }
    }
}

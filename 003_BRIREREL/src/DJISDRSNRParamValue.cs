using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Signal-to-noise values of the SDR link, one per channel.
    /// </summary>
    public class DJISDRSNRParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public List<float> value
        {
            get;
            set;
        }
    }
}

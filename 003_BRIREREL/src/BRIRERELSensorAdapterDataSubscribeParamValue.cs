/*
 * Holds a SensorAdapterData list for JSON; it starts empty rather than null until replaced.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELSensorAdapterDataSubscribeParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public List<BRIRERELSensorAdapterData> SensorAdapterData
        {
            get;
            set;
        } = new List<BRIRERELSensorAdapterData>();
    }
}

/*
 * Holds a Datas list of ServoSubscribeData for JSON, starting empty rather than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELServoInfoSubscribeParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public List<ServoSubscribeData> Datas
        {
            get;
            set;
        } = new List<ServoSubscribeData>();
    }
}

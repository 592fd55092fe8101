/*
 * Carries a JSON list of ints, which starts as an empty list rather than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELListParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public List<int> list
        {
            get;
            set;
        } = new List<int>();
    }
}

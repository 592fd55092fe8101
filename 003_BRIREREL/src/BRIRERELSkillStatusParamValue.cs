/*
 * Holds a skillStatus list of BRIRERELSkillInfo for JSON, starting empty rather than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELSkillStatusParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public List<BRIRERELSkillInfo> skillStatus
        {
            get;
            set;
        } = new List<BRIRERELSkillInfo>();
    }
}

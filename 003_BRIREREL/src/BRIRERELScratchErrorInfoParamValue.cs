using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// An error of the running program (guid key) at a line.
    /// </summary>
    public class BRIRERELScratchErrorInfoParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public string key
        {
            get;
            set;
        }

        [JsonProperty]
        public int errorLine
        {
            get;
            set;
        }

        [JsonProperty]
        public string errorMsg
        {
            get;
            set;
        }
    }
}

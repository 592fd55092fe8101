using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Result of an upload of the program whose guid is key.
    /// </summary>
    public class BRIRERELScratchCallbackParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public string key
        {
            get;
            set;
        }

        [JsonProperty]
        public BRIRERELScratchResult resultCode
        {
            get;
            set;
        }
    }
}

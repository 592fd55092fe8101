using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// retCode 0 is a valid answer; match 1 means the robot holds that version.
    /// </summary>
    public class BRIRERELInquiryDspMd5AckParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public int retCode
        {
            get;
            set;
        }

        [JsonProperty]
        public int match
        {
            get;
            set;
        }
    }
}

using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Asks whether the robot holds this program (guid) in this version (sign).
    /// </summary>
    public class BRIRERELInquiryDspMd5ParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public string guid
        {
            get;
            set;
        }

        [JsonProperty]
        public string sign
        {
            get;
            set;
        }

        public BRIRERELInquiryDspMd5ParamValue()
        {
        }

        public BRIRERELInquiryDspMd5ParamValue(string guid, string sign)
        {
            this.guid = guid;
            this.sign = sign;
        }
    }
}

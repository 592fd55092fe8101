using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// retCode 0 is a valid answer, with one entry per resource asked about.
    /// </summary>
    public class BRIRERELInquiryDspResourceMd5AckParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public int retCode
        {
            get;
            set;
        }

        [JsonProperty]
        public BRIRERELInquiryDspResourceMd5ParamValue.EResourceType type
        {
            get;
            set;
        }

        [JsonProperty]
        public List<BRIRERELInquiryDspResourceMd5AckStruct> resList
        {
            get;
            set;
        }
    }
}

/*
 * Pairs a file path with an unsigned 32-bit file ID, and both are written as JSON properties.
 */
using System;
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELFileInfoParamValue : BRIRERELParamValue
    {

        [JsonProperty]
        public string FilePath
        {
            get;
            set;
        }

        [JsonProperty]
        public UInt32 FileID
        {
            get;
            set;
        }
    }
}

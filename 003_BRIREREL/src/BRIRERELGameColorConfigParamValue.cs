/*
 * Carries a color as three int components R, G and B. Nothing here limits them, so values outside
 * 0–255 pass through unchanged.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIREREL
{
    public class BRIRERELGameColorConfigParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public int R
        {
            get;
            set ;
        }

        [JsonProperty]
        public int G
        {
            get;
            set ;
        }

        [JsonProperty]
        public int B
        {
            get;
            set ;
        }
    }
}

/*
 * Holds two screen points as unsigned 16-bit X/Y pairs, one for the zoomed-in view and one for the
 * zoomed-out view. Each coordinate is therefore limited to 0–65535.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIREREL
{
    public class BRIRERELForesightPositionParamValue : BRIRERELParamValue
    {
         [JsonProperty]
        public UInt16 zoomInPositionX
        {
            get;
            set;
        }

        [JsonProperty]
        public UInt16 zoomInPositionY
        {
            get;
            set;
        }

         [JsonProperty]
        public UInt16 zoomOutPositionX
        {
            get;
            set;
        }

        [JsonProperty]
        public UInt16 zoomOutPositionY
        {
            get;
            set;
        }
    }
}

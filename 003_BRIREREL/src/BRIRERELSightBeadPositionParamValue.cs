/*
 * Holds sight-bead positions as signed int X/Y pairs for the zoomed-in and zoomed-out views. The
 * layout matches the foresight position, but these fields are int instead of 16-bit.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIREREL
{
    public class BRIRERELSightBeadPositionParamValue : BRIRERELParamValue
    {
         [JsonProperty]
        public int zoomInSightBeadPositionX
        {
            get;
            set;
        }

        [JsonProperty]
        public int zoomInSightBeadPositionY
        {
            get;
            set;
        }

         [JsonProperty]
        public int zoomOutSightBeadPositionX
        {
            get;
            set;
        }

        [JsonProperty]
        public int zoomOutSightBeadPositionY
        {
            get;
            set;
        }
    }
}

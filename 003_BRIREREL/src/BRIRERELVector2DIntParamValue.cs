/*
 * Holds two integers, X and Y, each serialized by Newtonsoft.Json under its property name.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELVector2DIntParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public int X
        {
            get;
            set;
        }

        [JsonProperty]
        public int Y
        {
            get;
            set;
        }
    }
}

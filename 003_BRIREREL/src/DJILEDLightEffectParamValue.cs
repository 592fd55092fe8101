/*
 * Selects a light effect with an unsigned percent and an unsigned enable value, written as JSON
 * properties.
 */
using System;
using Newtonsoft.Json;

namespace BRIREREL
{
    public class DJILEDLightEffectParamValue : BRIRERELParamValue {

        [JsonProperty]
        public DJILEDLightEffect EffectID;

        [JsonProperty]
        public UInt32 Percent;

        [JsonProperty]
        public UInt32 EffectEnable;


    }
}

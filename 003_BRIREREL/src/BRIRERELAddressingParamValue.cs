/*
 * Carries an addressing step and a one-byte ID. Both are opted-in JSON properties, so they are
 * what the base Encode writes and what BRIRERELResult fills when it deserializes.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// 对频状态更改
    /// </summary>
    public class BRIRERELAddressingParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public BRIRERELAddressingStep Step
        {
            get;
            set;
        }


        [JsonProperty]
        public byte ID
        {
            get;
            set;
        }


        /// <summary>
        /// Newtonsoft.Json uses this parameterless constructor and then sets Step and ID from the
        /// JSON.
        /// </summary>
        public BRIRERELAddressingParamValue()
        {
        }

        public BRIRERELAddressingParamValue(BRIRERELExternalAccessoryType type,BRIRERELAddressingStep step, byte id)
        {
            Step = step;
            ID = id;
        }
    }
}

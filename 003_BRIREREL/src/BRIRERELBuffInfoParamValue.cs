/*
 * Describes one buff with three unsigned 16-bit fields: the buff ID, the player it came from and
 * the skill it came from. BRIRERELGameBuffsParamValue holds a list of these.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIREREL
{
    public class BRIRERELBuffInfoParamValue : BRIRERELParamValue
    {
         [JsonProperty]
        public UInt16 buffID
        {
            get;
            set;
        }

        [JsonProperty]
        public UInt16 fromPlayer
        {
            get;
            set;
        }

         [JsonProperty]
        public UInt16 fromSkill
        {
            get;
            set;
        }
    }
}

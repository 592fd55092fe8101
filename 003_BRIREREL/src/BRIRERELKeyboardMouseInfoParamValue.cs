/*
 * Carries one keyboard and mouse sample: mouse X and Y, right and left button bytes, a key count
 * and a list of unsigned 16-bit key codes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIREREL
{
    public class BRIRERELKeyboardMouseInfoParamValue : BRIRERELParamValue
    {
         [JsonProperty]
        public byte mouseX
        {
            get;
            set;
        }

        [JsonProperty]
        public byte mouseY
        {
            get;
            set;
        }

        [JsonProperty]
        public byte mouseRight
        {
            get;
            set;
        }

        [JsonProperty]
        public byte mouseLeft
        {
            get;
            set;
        }

        [JsonProperty]
        public byte keyCodeNum
        {
            get;
            set;
        }

        [JsonProperty]
        public List<UInt16> keyCodeList
        {
            get;
            set;
        }

         /// <summary>
         /// keyCodeList starts empty so codes can be added at once. keyCodeNum is not derived from
         /// the list and has to be set on its own.
         /// </summary>
         public BRIRERELKeyboardMouseInfoParamValue():base(){
            this.keyCodeList = new List<UInt16>();
        }


    }
}

/*
 * Describes an LED setting for one device: flash and control modes, an RGB color, a loop count and
 * two unsigned 16-bit time values, all as JSON properties.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIREREL
{
    public class DJILEDColorParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public int deviceID
        {
            get;
            set;
        }

        [JsonProperty]
        public DJILEDFlashMode flashMode
        {
            get;
            set;
        }

        [JsonProperty]
        public DJILEDControlMode controlMode
        {
            get;
            set;
        }

        /// <summary>
        /// As bytes, the color channels are limited to 0–255, unlike the int channels of the game
        /// color config.
        /// </summary>
        [JsonProperty]
        public byte R
        {
            get;
            set;
        }

        [JsonProperty]
        public byte G
        {
            get;
            set;
        }

        [JsonProperty]
        public byte B
        {
            get;
            set;
        }

        [JsonProperty]
        public byte loopCount
        {
            get;
            set;
        }

        [JsonProperty]
        public UInt16 time1
        {
            get;
            set;
        }

        [JsonProperty]
        public UInt16 time2
        {
            get;
            set;
        }
    }
}

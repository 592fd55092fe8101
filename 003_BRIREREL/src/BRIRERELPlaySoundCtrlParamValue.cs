/*
 * A request to play a sound: its ID, play mode, interval between plays and number of plays, with
 * every field except the mode unsigned 32-bit.
 */
using System;
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELPlaySoundCtrlParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public UInt32 SoundID
        {
            get;
            set;
        }

        [JsonProperty]
        public BRIRERELPlaySoundMode PlayMode
        {
            get;
            set;
        }

        [JsonProperty]
        public UInt32 PlayInterval
        {
            get;
            set;
        }

        [JsonProperty]
        public UInt32 PlayTimes
        {
            get;
            set;
        }
    }
}

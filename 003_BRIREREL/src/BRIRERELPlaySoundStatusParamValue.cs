/*
 * Reports playback of one sound: its ID, an unsigned progress value and whether it is still
 * playing.
 */
using System;
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELPlaySoundStatusParamValue : BRIRERELParamValue
    {

        [JsonProperty]
        public UInt32 SoundID
        {
            get;
            set;
        }

        [JsonProperty]
        public UInt32 PlayProgress
        {
            get;
            set;
        }

        [JsonProperty]
        public bool IsPlaying
        {
            get;
            set;
        }
    }
}

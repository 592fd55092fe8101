using Newtonsoft.Json;

namespace Virtual
{
    /// <summary>
    /// One custom audio clip of the program being edited.
    /// </summary>
    public class VirtualWebAudioNodeMessage
    {
        [JsonProperty]
        public string audio_name;

        [JsonProperty]
        public uint audio_id;

        [JsonProperty]
        public string audio_length;

        public VirtualWebAudioNodeMessage(string audioName, uint audioId, string audioLength)
        {
            audio_name = audioName;
            audio_id = audioId;
            audio_length = audioLength;
        }
    }
}

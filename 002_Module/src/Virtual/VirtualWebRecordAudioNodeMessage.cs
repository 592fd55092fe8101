using Newtonsoft.Json;

namespace Virtual
{
    /// <summary>
    /// One voice recording on this device: its file name without extension and its length in
    /// seconds.
    /// </summary>
    public class VirtualWebRecordAudioNodeMessage
    {
        [JsonProperty]
        public string audio_name;

        [JsonProperty]
        public string audio_length;

        public VirtualWebRecordAudioNodeMessage(string audioName, string audioLength)
        {
            audio_name = audioName;
            audio_length = audioLength;
        }
    }
}

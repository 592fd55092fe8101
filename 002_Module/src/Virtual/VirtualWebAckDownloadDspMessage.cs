using Newtonsoft.Json;

namespace Virtual
{
    /// <summary>
    /// A program that came into the lab: its guid and its kind ("Scratch" or "Python").
    /// </summary>
    public class VirtualWebAckDownloadDspMessage
    {
        [JsonProperty]
        public string guid;

        [JsonProperty]
        public string type;

        public VirtualWebAckDownloadDspMessage(string guid, string type)
        {
            this.guid = guid;
            this.type = type;
        }
    }
}

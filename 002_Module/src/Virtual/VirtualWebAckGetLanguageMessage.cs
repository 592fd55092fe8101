using Newtonsoft.Json;

namespace Virtual
{
    /// <summary>
    /// The app's language, as the number of its BRIRERELLanguageType.
    /// </summary>
    public class VirtualWebAckGetLanguageMessage
    {
        [JsonProperty]
        public int lang;

        public VirtualWebAckGetLanguageMessage(int lang)
        {
            this.lang = lang;
        }
    }
}

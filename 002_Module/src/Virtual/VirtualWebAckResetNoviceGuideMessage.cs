using Newtonsoft.Json;

namespace Virtual
{
    /// <summary>
    /// Whether the user asked (in settings) to see the novice guide again: the stored flag, 1 for
    /// yes.
    /// </summary>
    public class VirtualWebAckResetNoviceGuideMessage
    {
        [JsonProperty]
        public int reset;

        public VirtualWebAckResetNoviceGuideMessage(int reset)
        {
            this.reset = reset;
        }
    }
}

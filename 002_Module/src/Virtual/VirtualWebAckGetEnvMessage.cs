using Newtonsoft.Json;

namespace Virtual
{
    /// <summary>
    /// The environment the page runs in (0: inside the app).
    /// </summary>
    public class VirtualWebAckGetEnvMessage
    {
        [JsonProperty]
        public int env;

        public VirtualWebAckGetEnvMessage(int env)
        {
            this.env = env;
        }
    }
}

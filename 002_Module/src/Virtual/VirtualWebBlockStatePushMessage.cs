using Newtonsoft.Json;

namespace Virtual
{
    /// <summary>
    /// The block the robot is running and how many times it has run it, for the page to light it.
    /// </summary>
    public class VirtualWebBlockStatePushMessage
    {
        [JsonProperty]
        public string block_id;

        [JsonProperty]
        public int run_count;

        public VirtualWebBlockStatePushMessage(string blockId, int runCount)
        {
            block_id = blockId;
            run_count = runCount;
        }
    }
}

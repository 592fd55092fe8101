using Newtonsoft.Json;

namespace Virtual
{
    /// <summary>
    /// The state of the program on the robot, as the number of its LABScriptState.
    /// </summary>
    public class VirtualWebAckGetCarStatusMessage
    {
        [JsonProperty]
        public int state;

        public VirtualWebAckGetCarStatusMessage(int state)
        {
            this.state = state;
        }
    }
}

using Module.LAB;
using Newtonsoft.Json;

namespace Virtual
{
    /// <summary>
    /// An answer to a page message, sent back as JSON to the callback the page named (cb_id): an
    /// error code and, for requests that read something, the data.
    /// </summary>
    public class VirtualWebAckMessage
    {
        [JsonProperty]
        public VirtualWebAckError error;

        [JsonProperty]
        public object data;

        public VirtualWebAckMessage()
        {
            error = new VirtualWebAckError(0);
        }

        public VirtualWebAckMessage(WebAckErrorType errorType)
        {
            error = new VirtualWebAckError((int)errorType);
        }

        public VirtualWebAckMessage(object data) : this()
        {
            this.data = data;
        }
    }
}

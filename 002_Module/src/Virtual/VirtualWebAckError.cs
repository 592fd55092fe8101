using Newtonsoft.Json;

namespace Virtual
{
    /// <summary>
    /// The error part of an answer to the page: code 0 is success.
    /// </summary>
    public class VirtualWebAckError
    {
        [JsonProperty]
        public int code;

        public VirtualWebAckError(int code)
        {
            this.code = code;
        }
    }
}

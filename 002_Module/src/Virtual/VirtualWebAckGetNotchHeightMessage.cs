/*
 * Answer data holding the notch height, written by Json.NET under the key notch_height.
 */
using Newtonsoft.Json;

namespace Virtual
{
    public class VirtualWebAckGetNotchHeightMessage
    {
        [JsonProperty]
        public int notch_height;

        public VirtualWebAckGetNotchHeightMessage(int notchHeight)
        {
            notch_height = notchHeight;
        }
    }
}

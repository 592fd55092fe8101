using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Signal-to-noise value of each Wi-Fi channel the robot measured.
    /// </summary>
    public class BRIRERELWiFiSNRParamValue : BRIRERELParamValue
    {
        public class ChannelSNR
        {
            public long channel;
            public int value;
        }

        [JsonProperty]
        public List<ChannelSNR> channels
        {
            get;
            set;
        } = new List<ChannelSNR>();
    }
}

/*
 * Wraps a list of custom audio clips so Json.NET writes them as an array under the key list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Virtual
{
    public class VirtualWebAudioNodeListDataMessage
    {
        [JsonProperty]
        public List<VirtualWebAudioNodeMessage> list;

        public VirtualWebAudioNodeListDataMessage(List<VirtualWebAudioNodeMessage> list)
        {
            this.list = list;
        }
    }
}

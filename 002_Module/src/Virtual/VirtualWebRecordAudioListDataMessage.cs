/*
 * Wraps recording entries for JSON as {"list": [...]}; the constructor keeps the caller's list
 * object, so later changes to that list show up.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Virtual
{
    public class VirtualWebRecordAudioListDataMessage
    {
        [JsonProperty]
        public List<VirtualWebRecordAudioNodeMessage> list;

        public VirtualWebRecordAudioListDataMessage(List<VirtualWebRecordAudioNodeMessage> list)
        {
            this.list = list;
        }
    }
}

using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// State of the program with guid key; while it runs, blockId is the running block and
    /// blockExecuteState its run count.
    /// </summary>
    public class BRIRERELScratchStateParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public BRIRERELScratchState state
        {
            get;
            set;
        }

        [JsonProperty]
        public string key
        {
            get;
            set;
        }

        [JsonProperty]
        public string blockId
        {
            get;
            set;
        }

        [JsonProperty]
        public List<BRIRERELScratchVariableInfo> variables
        {
            get;
            set;
        }

        [JsonProperty]
        public List<BRIRERELScratchListVariableInfo> lists
        {
            get;
            set;
        }

        [JsonProperty]
        public int blockExecuteState
        {
            get;
            set;
        }
    }
}

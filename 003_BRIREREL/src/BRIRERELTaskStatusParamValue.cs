using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Progress of a robot task; a non-zero status means it has ended.
    /// </summary>
    public class BRIRERELTaskStatusParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public BRIRERELTaskType taskId
        {
            get;
            set;
        }

        [JsonProperty]
        public int percent
        {
            get;
            set;
        }

        [JsonProperty]
        public int status
        {
            get;
            set;
        }
    }
}

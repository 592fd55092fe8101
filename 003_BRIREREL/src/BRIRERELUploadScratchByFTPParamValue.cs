using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Tells the robot to fetch the program file at filePath.
    /// </summary>
    public class BRIRERELUploadScratchByFTPParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public string guid
        {
            get;
            set;
        }

        [JsonProperty]
        public string sign
        {
            get;
            set;
        }

        [JsonProperty]
        public int SkillIndex
        {
            get;
            set;
        }

        [JsonProperty]
        public string filePath
        {
            get;
            set;
        }
    }
}

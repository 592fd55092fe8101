/*
 * Carries a source file path, a save path and an isDecrypt flag, which is false unless the JSON or
 * the caller sets it.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELRobomasterLogFilesParamValue : BRIRERELParamValue
    {

        [JsonProperty]
        public string filePath
        {
            get;
            set;
        }

        [JsonProperty]
        public string savePath
        {
            get;
            set;
        }

        [JsonProperty]
        public bool isDecrypt
        {
            get;
            set;
        }

        public BRIRERELRobomasterLogFilesParamValue(){
            isDecrypt = false;
        }
    }
}

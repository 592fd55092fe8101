/*
 * Names a program by guid and sign and pairs it with a SkillIndex, serialized as JSON under these
 * names.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELInstallScratchSkillParamValue : BRIRERELParamValue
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
    }
}

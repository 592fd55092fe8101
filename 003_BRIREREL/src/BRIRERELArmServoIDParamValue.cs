using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// The two servos the robotic arm is built on; kInvalidServoID marks an arm without servos.
    /// </summary>
    public class BRIRERELArmServoIDParamValue : BRIRERELParamValue
    {
        public const int kInvalidServoID = 0xFF;

        [JsonProperty]
        public int MainServoID
        {
            get;
            set;
        }

        [JsonProperty]
        public int ViceServoID
        {
            get;
            set;
        }
    }
}

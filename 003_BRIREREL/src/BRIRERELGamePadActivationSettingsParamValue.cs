/*
 * Gamepad activation state as JSON, using these PascalCase property names; a new instance has
 * ActivateTime 0, IsActivated false and SerialNumber null.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// ActivateTime is 0 while the gamepad is not activated.
    /// </summary>
    public class BRIRERELGamePadActivationSettingsParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public long ActivateTime
        {
            get;
            set;
        }

        [JsonProperty]
        public bool IsActivated
        {
            get;
            set;
        }

        [JsonProperty]
        public string SerialNumber
        {
            get;
            set;
        }
    }
}

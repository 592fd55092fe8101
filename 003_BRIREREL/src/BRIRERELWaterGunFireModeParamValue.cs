using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// How the gun fires; param is the shot count or duration the mode needs.
    /// </summary>
    public class BRIRERELWaterGunFireModeParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public BRIRERELGunType type
        {
            get;
            set;
        }

        [JsonProperty]
        public BRIRERELWaterGunFireMode mode
        {
            get;
            set;
        }

        [JsonProperty]
        public uint param
        {
            get;
            set;
        }
    }
}

using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Carried as {"value": true}; the base class views (BoolValue...) follow the value.
    /// </summary>
    public class BRIRERELBoolParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public bool value
        {
            get { return BoolValue; }
            set { Value = value.ToString(); }
        }

        public BRIRERELBoolParamValue()
        {
        }

        public BRIRERELBoolParamValue(bool value)
        {
            this.value = value;
        }
    }
}

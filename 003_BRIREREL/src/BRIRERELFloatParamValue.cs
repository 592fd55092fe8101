using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Carried as {"value": 1.5}; the base class views (FloatValue...) follow the value.
    /// </summary>
    public class BRIRERELFloatParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public float value
        {
            get { return FloatValue; }
            set { Value = value.ToString(); }
        }

        public BRIRERELFloatParamValue()
        {
        }

        public BRIRERELFloatParamValue(float value)
        {
            this.value = value;
        }
    }
}

using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Carried as {"value": "text"}; StringValue of the base class is the same text.
    /// </summary>
    public class BRIRERELStringParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public string value
        {
            get { return Value; }
            set { Value = value; }
        }

        public BRIRERELStringParamValue()
        {
        }

        public BRIRERELStringParamValue(string value)
        {
            this.value = value;
        }
    }
}

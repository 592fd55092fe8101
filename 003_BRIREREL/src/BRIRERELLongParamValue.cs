using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Carried as {"value": 12}; the base class views (LongValue...) follow the value.
    /// </summary>
    public class BRIRERELLongParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public long value
        {
            get { return LongValue; }
            set { Value = value.ToString(); }
        }

        public BRIRERELLongParamValue()
        {
        }

        public BRIRERELLongParamValue(long value)
        {
            this.value = value;
        }
    }
}

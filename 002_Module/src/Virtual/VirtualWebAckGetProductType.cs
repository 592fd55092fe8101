using Newtonsoft.Json;

namespace Virtual
{
    /// <summary>
    /// The product type the app works with, by its BRIRERELProductType name.
    /// </summary>
    public class VirtualWebAckGetProductType
    {
        [JsonProperty]
        public string product_type;

        public VirtualWebAckGetProductType(string productType)
        {
            product_type = productType;
        }
    }
}

/*
 * Names a product by category and type for JSON. The parameterless constructor leaves both at 0,
 * the Unknown members. The other constructor sets both in one step.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELProductParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public BRIRERELProductCategory productCategory
        {
            get;
            set;
        }

        [JsonProperty]
        public BRIRERELProductType productType
        {
            get;
            set;
        }

        public BRIRERELProductParamValue()
        {
        }

        public BRIRERELProductParamValue(BRIRERELProductCategory productCategory, BRIRERELProductType productType)
        {
            this.productCategory = productCategory;
            this.productType = productType;
        }
    }
}

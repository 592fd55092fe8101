using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// A call from the robot's program on a custom UI widget (widgetType, widgetIndex):
    /// invokeFunction with attributeParams.
    /// </summary>
    public class BRIRERELCustomUIAttributeInfoParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public int widgetType
        {
            get;
            set;
        }

        [JsonProperty]
        public int widgetIndex
        {
            get;
            set;
        }

        [JsonProperty]
        public int invokeFunction
        {
            get;
            set;
        }

        [JsonProperty]
        public List<BRIRERELCustomUIParamStruct> attributeParams
        {
            get;
            set;
        }
    }
}

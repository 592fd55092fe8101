using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// An event of a custom UI widget (widgetType, widgetIndex) sent to the robot's program.
    /// </summary>
    public class BRIRERELCustomUIFunctionEventInfoParamValue : BRIRERELParamValue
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
        public int eventType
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

/*
 * Holds one value, curr_side, serialized by Newtonsoft.Json under that name.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    public class DJIIMUCalibrateCurrSideParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public IMUCalibrationCurrSide curr_side
        {
            get;
            set;
        }
    }
}

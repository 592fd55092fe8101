/*
 * Holds one value, status, serialized by Newtonsoft.Json under that name.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    public class DJIIMUCalibrateStatusParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public IMUCalibrationStatus status
        {
            get;
            set;
        }
    }
}

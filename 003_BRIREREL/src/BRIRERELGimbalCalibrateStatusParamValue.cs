/*
 * Carries one gimbal calibration status as JSON, under the name status.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELGimbalCalibrateStatusParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public GimbalCalibrationStatus status
        {
            get;
            set;
        }
    }
}

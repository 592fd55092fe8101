/*
 * Reports the app's current page, scene and device as three JSON properties. The second
 * constructor presets only deviceName, so currentPage and currentScene keep their enum defaults
 * until they are set.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace BRIREREL
{
    public class BRIRERELAppStatusParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public BRIRERELAppPage currentPage
        {
            get;
            set;
        }

        [JsonProperty]
        public BRIRERELAppSupportedDevice deviceName
        {
            get;
            set;
        }
        [JsonProperty]
        public BRIRERELAppScene currentScene
        {
            get;
            set;
        }

        public BRIRERELAppStatusParamValue()
        {
        }

        public BRIRERELAppStatusParamValue(BRIRERELAppSupportedDevice deviceType)
    	{
    	  deviceName = deviceType;
    	}
    }
}

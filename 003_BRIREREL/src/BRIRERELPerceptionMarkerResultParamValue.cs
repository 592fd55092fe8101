/*
 * Marker detection result as JSON: four corner points, each an x,y float pair, under the names
 * point1 to point4.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// The four corners of a detected marker in camera pixels (1280x720).
    /// </summary>
    public class BRIRERELPerceptionMarkerResultParamValue : BRIRERELParamValue
    {
        /// <summary>
        /// Public fields with no attributes, which Json.NET still serializes and reads under their
        /// own names x and y.
        /// </summary>
        public class Point
        {
            public float x;
            public float y;
        }

        [JsonProperty]
        public Point point1
        {
            get;
            set;
        }

        [JsonProperty]
        public Point point2
        {
            get;
            set;
        }

        [JsonProperty]
        public Point point3
        {
            get;
            set;
        }

        [JsonProperty]
        public Point point4
        {
            get;
            set;
        }
    }
}

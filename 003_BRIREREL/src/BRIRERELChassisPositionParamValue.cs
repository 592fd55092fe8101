/*
 * Holds the data for a chassis position move, which Json.NET serializes under its six property
 * names; the class does no checks of its own.
 */
using Newtonsoft.Json;

namespace BRIREREL
{
    /// <summary>
    /// Moves the chassis to a position; isCancel 1 cancels the running move instead.
    /// </summary>
    public class BRIRERELChassisPositionParamValue : BRIRERELParamValue
    {
        [JsonProperty]
        public int taskId
        {
            get;
            set;
        }

        /// <summary>
        /// This is an int rather than a bool, so the JSON carries 0 or 1 here, not false or true.
        /// </summary>
        [JsonProperty]
        public int isCancel
        {
            get;
            set;
        }

        [JsonProperty]
        public int controlMode
        {
            get;
            set;
        }

        [JsonProperty]
        public float positionX
        {
            get;
            set;
        }

        [JsonProperty]
        public float positionY
        {
            get;
            set;
        }

        [JsonProperty]
        public float positionYaw
        {
            get;
            set;
        }
    }
}

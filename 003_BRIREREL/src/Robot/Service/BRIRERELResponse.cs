using Newtonsoft.Json.Linq;

namespace BRIREREL.Robot.Service
{
    /// <summary>
    /// An account service reply: code and status (0 is success; the sign-in calls read code, the profile
    /// calls status), the service's message and data, the JSON text of the reply's data object (null when it
    /// has none).
    /// </summary>
    public class BRIRERELResponse
    {
        public int code;
        public int status;
        public string message;
        public string data;

        /// <summary>
        /// A reply body that is not a JSON object gives code and status -1.
        /// </summary>
        public BRIRERELResponse(string text)
        {
            JObject reply = null;
            try
            {
                reply = JObject.Parse(text);
            }
            catch (Newtonsoft.Json.JsonException)
            {
            }
            if (reply == null)
            {
                code = -1;
                status = -1;
                return;
            }
            code = reply.Value<int?>("code") ?? -1;
            status = reply.Value<int?>("status") ?? -1;
            message = reply.Value<string>("message");
            JToken dataToken = reply["data"];
            if (dataToken != null && dataToken.Type != JTokenType.Null)
            {
                data = dataToken.ToString(Newtonsoft.Json.Formatting.None);
            }
        }
    }
}

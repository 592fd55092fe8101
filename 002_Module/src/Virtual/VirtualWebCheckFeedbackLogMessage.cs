using Newtonsoft.Json;

namespace Virtual
{
    /// <summary>
    /// Whether the app writes its log (the System/PrintLog setting), so the feedback page knows a
    /// log can be sent.
    /// </summary>
    public class VirtualWebCheckFeedbackLogMessage
    {
        [JsonProperty]
        public bool print_log;

        public VirtualWebCheckFeedbackLogMessage(bool printLog)
        {
            print_log = printLog;
        }
    }
}

using System.Collections.Generic;
using BRIREREL.Base.Service;

namespace BRIREREL.Robot.Service
{
    /// <summary>
    /// An account service request: the service it goes to (url) and its address (URLString), the HTTP
    /// method, the headers and the parameters.
    /// </summary>
    public class BRIRERELRequest
    {
        public BRIRERELServerURL url;
        public string URLString;
        public string method;
        public Dictionary<string, string> headers;
        public Dictionary<string, string> parameters;
    }
}

using System;
using System.Collections.Generic;

namespace Virtual
{
    /// <summary>
    /// A message from the web page, written as a URL: "control://rotateSpeed?speed=30&amp;axis=0" gives
    /// Scheme "control", Path "rotateSpeed" and the decoded query arguments. Text without "://" has
    /// no Scheme. A struct: the empty message (new VirtualWebMessage()) has a null RawMessage, which
    /// is how a held request reads as none.
    /// </summary>
    public struct VirtualWebMessage
    {
        public string RawMessage { get; private set; }
        public string Scheme { get; private set; }
        public string Path { get; private set; }
        public Dictionary<string, string> Args { get; private set; }

        /// <summary>
        /// An empty message: no RawMessage, no Scheme or Path, no arguments.
        /// </summary>
        public VirtualWebMessage()
        {
            Args = new Dictionary<string, string>();
        }

        public VirtualWebMessage(string message) : this()
        {
            RawMessage = message;
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            int schemeEnd = message.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd < 0)
            {
                return;
            }
            Scheme = message.Substring(0, schemeEnd);
            string rest = message.Substring(schemeEnd + 3);
            int queryStart = rest.IndexOf('?');
            Path = (queryStart < 0 ? rest : rest.Substring(0, queryStart)).TrimEnd('/');
            if (queryStart < 0)
            {
                return;
            }
            foreach (string pair in rest.Substring(queryStart + 1).Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int equals = pair.IndexOf('=');
                string key = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? "" : pair.Substring(equals + 1);
                Args[Uri.UnescapeDataString(key)] = Uri.UnescapeDataString(value);
            }
        }
    }
}

/*
 * Holds release and debug URL strings plus an int-keyed dictionary of extra strings, created empty
 * by the constructor.
 */
using System.Collections.Generic;
using BRIREREL.Robot.Service;

namespace Internal
{
    public class URLInfo
    {
        public URLInfo()
        {
            this.Extras = new Dictionary<int, string>();
        }
        public string ReleaseURL { get; set; }
        public string DebugURL { get; set; }
        public Dictionary<int, string> Extras;

    }
}

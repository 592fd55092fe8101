using System;
using System.IO;
using BRIREREL.Base.Service.Internal;

namespace BRIREREL.Base.Service
{
    /// <summary>
    /// Returns the release or debug URL for each BRIRERELServerURL key. It gives null when the key
    /// has no entry.
    /// </summary>
    public class BRIRERELServerURLManager
    {
        /// <summary>
        /// Environment setting (e.g. http://127.0.0.1:5080): when set, every URL handed out keeps its path and
        /// query but goes to this scheme, host and port.
        /// </summary>
        public const string kServerURLSetting = "BRIREREL_SERVER_URL";

        private readonly BRIRERELServerURLCollection mURLCollections = new BRIRERELServerURLCollection();

        private static readonly BRIRERELServerURLManager serverURLManager = new BRIRERELServerURLManager();

        public static BRIRERELServerURLManager defaultManager()
        {
            return serverURLManager;
        }

        /// <summary>
        /// 根据特定的 Key 从本类获取 URL
        /// </summary>
        /// <param name="url"> 请求的 URL 类型 </param>
        /// <param name="debug"> 是否使用 Debug 环境的 URL </param>
        /// <returns></returns>
        public string GetURLString(BRIRERELServerURL url, bool debug = false)
        {
            URLInfo urlInfo = mURLCollections.GetURLInfo(url);
            if (urlInfo != null)
            {
                if (debug)
                {
                    return Redirect(urlInfo.DebugURL);
                }
                else
                {
                    return Redirect(urlInfo.ReleaseURL);
                }
            }
            return null;
        }

        /// <summary>
        /// 根据特定的 Key 从本类获取 URL
        /// </summary>
        /// <param name="url"> 请求的 URL 类型 </param>
        /// <param name="language"> 请求的 URL 针对的语言 </param>
        /// <param name="debug"> 是否使用 Debug 环境的 URL </param>
        /// <returns></returns>
        public string GetURLStringWithLanguage(BRIRERELServerURL url, BRIRERELServerLanguage language, bool debug = false)
        {
            string urlString = null;
            URLInfo urlInfo = mURLCollections.GetURLInfo(url);
            if (urlInfo != null)
            {
                urlString = debug ? urlInfo.DebugURL : urlInfo.ReleaseURL;
                // The Extras dictionary is keyed by the language enum's integer value.
                int key = (int)language;
                if (urlInfo.Extras.ContainsKey(key))
                {
                    string value = urlInfo.Extras[key];
                    // The base URL and the extra are joined with a single '/' separator; an empty
                    // base leaves the extra, a whole address, as it is.
                    urlString = string.IsNullOrEmpty(urlString) ? value : urlString.TrimEnd('/') + "/" + value.TrimStart('/');
                    return Redirect(urlString);
                }
            }
            // Also gives null when the language has no extra, not just when the URL is missing.
            return null;
        }

        public static string Redirect(string url)
        {
            string server = Environment.GetEnvironmentVariable(kServerURLSetting);
            Uri address;
            if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out address))
            {
                return url;
            }
            return server.TrimEnd('/') + address.PathAndQuery;
        }
    }

}

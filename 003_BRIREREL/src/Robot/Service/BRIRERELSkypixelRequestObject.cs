/*
 * Wraps a BRIRERELRequest together with caller data and builds the UnityWebRequest that sends it.
 * CreateWebRequest encodes the parameters as URL-encoded form text in UTF-8 and uploads that text
 * raw. It also buffers the response, so its text can be read once the request completes. The
 * default Content-Type is set before the request's own headers are applied.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace BRIREREL.Robot.Service
{
    /// <summary>
    /// An account service request ready to send: CreateWebRequest gives the UnityWebRequest for it (the
    /// parameters as a URL-encoded form body), whose response text becomes a BRIRERELResponse.
    /// </summary>
    public class BRIRERELSkypixelRequestObject
    {
        public BRIRERELRequest Request { get; private set; }

        /// <summary>
        /// Whatever the caller keeps with the request.
        /// </summary>
        public object UserInfo { get; private set; }

        /// <summary>
        /// Only stores both values; nothing is sent until CreateWebRequest builds the request and
        /// the caller sends it.
        /// </summary>
        public static BRIRERELSkypixelRequestObject requestWithMethod(BRIRERELRequest request, object userInfo)
        {
            BRIRERELSkypixelRequestObject requestObject = new BRIRERELSkypixelRequestObject();
            requestObject.Request = request;
            requestObject.UserInfo = userInfo;
            return requestObject;
        }

        public UnityWebRequest CreateWebRequest()
        {
            byte[] form = Encoding.UTF8.GetBytes(FormText(Request.parameters));
            UnityWebRequest webRequest = new UnityWebRequest(Request.URLString, Request.method, new DownloadHandlerBuffer(), new UploadHandlerRaw(form));
            webRequest.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            if (Request.headers != null)
            {
                foreach (KeyValuePair<string, string> header in Request.headers)
                {
                    webRequest.SetRequestHeader(header.Key, header.Value);
                }
            }
            return webRequest;
        }

        /// <summary>
        /// Each pair becomes key=value with both sides percent-escaped, and pairs are joined by
        /// '&amp;'. A null value is sent as empty, and null or empty parameters give an empty body.
        /// For example, {a: "x y", b: null} gives a=x%20y&amp;b=.
        /// </summary>
        private static string FormText(Dictionary<string, string> parameters)
        {
            StringBuilder form = new StringBuilder();
            if (parameters != null)
            {
                foreach (KeyValuePair<string, string> parameter in parameters)
                {
                    if (form.Length > 0)
                    {
                        form.Append('&');
                    }
                    form.Append(Uri.EscapeDataString(parameter.Key)).Append('=').Append(Uri.EscapeDataString(parameter.Value ?? ""));
                }
            }
            return form.ToString();
        }
    }
}

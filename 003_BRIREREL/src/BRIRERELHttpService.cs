/*
 * Wraps one UnityWebRequest in a coroutine. The caller sets the properties, calls Start, and later
 * gets exactly one OnHttpCompleted call, or none if Destroy came first. Send and Destroy share
 * mRequest, and a resumed Send checks it to learn whether it was cancelled while waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BRIREREL.Foundations;
using UnityEngine.Networking;
using ValnoRex;

namespace BRIREREL
{
    /// <summary>
    /// One HTTP request: SendParams go as a URL-encoded form body with Method to the URL, the Signature (if
    /// any) in the "Signature" header. OnHttpCompleted gets the service, the error (HTTP 5xx is ServerError,
    /// other HTTP errors HttpError) and the response body (the error text when no body came).
    /// </summary>
    public class BRIRERELHttpService
    {
        public event Action<BRIRERELHttpService, BRIRERELHttpError, string> OnHttpCompleted;

        public string Tag { get; set; }

        public string Method { get; set; }

        public string ContentType { get; set; }

        public string Signature { get; set; }

        public Dictionary<string, string> SendParams { get; set; }

        private readonly string mURL;
        private CoroutineTool mCoroutineTool;
        private UnityWebRequest mRequest;

        public BRIRERELHttpService(string url)
        {
            mURL = url;
        }

        public void Start()
        {
            // The request runs on a coroutine host made for this service, so Destroy can remove
            // that host without touching other requests.
            mCoroutineTool = CoroutineTool.CreateCoroutineTool(typeof(BRIRERELHttpService).Name);
            mCoroutineTool.StartCoroutine(Send());
        }

        /// <summary>
        /// Stops the request if it is still running; no completion is reported after this.
        /// </summary>
        public void Destroy()
        {
            CoroutineTool.DeleteCoroutineTool(mCoroutineTool);
            mCoroutineTool = null;
            if (mRequest != null)
            {
                mRequest.Abort();
                mRequest.Dispose();
                mRequest = null;
            }
        }

        private IEnumerator Send()
        {
            // With Method unset the verb falls back to POST, and the body is built once here from
            // SendParams as they stand at that moment.
            UnityWebRequest request = new UnityWebRequest(mURL, Method ?? UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(FormBody())));
            if (!string.IsNullOrEmpty(ContentType))
            {
                request.SetRequestHeader("Content-Type", ContentType);
            }
            if (!string.IsNullOrEmpty(Signature))
            {
                request.SetRequestHeader("Signature", Signature);
            }
            mRequest = request;
            yield return request.SendWebRequest();
            // Destroy sets mRequest to null, so if Send still resumes after a cancel it stops here
            // without reporting.
            if (mRequest != request)
            {
                yield break;
            }

            BRIRERELHttpError error = BRIRERELHttpError.None;
            string message = request.downloadHandler.text;
            if (request.isNetworkError)
            {
                error = BRIRERELHttpError.NetworkError;
                message = request.error;
            }
            else if (request.isHttpError)
            {
                // Status codes 500 and above count as ServerError, so a 503 gives ServerError and
                // a 404 gives HttpError.
                error = request.responseCode >= 500 ? BRIRERELHttpError.ServerError : BRIRERELHttpError.HttpError;
                if (string.IsNullOrEmpty(message))
                {
                    message = request.error;
                }
            }
            // mRequest is cleared before Dispose so that a later Destroy does not abort or dispose
            // this request a second time.
            mRequest = null;
            request.Dispose();
            if (OnHttpCompleted != null)
            {
                OnHttpCompleted(this, error, message);
            }
        }

        private string FormBody()
        {
            StringBuilder body = new StringBuilder();
            if (SendParams != null)
            {
                foreach (KeyValuePair<string, string> param in SendParams)
                {
                    if (body.Length > 0)
                    {
                        body.Append('&');
                    }
                    // Keys and values are percent-escaped and a null value becomes empty, so {"a
                    // b": "x&y"} gives a%20b=x%26y; pairs follow the dictionary's own order.
                    body.Append(Uri.EscapeDataString(param.Key)).Append('=').Append(Uri.EscapeDataString(param.Value ?? ""));
                }
            }
            return body.ToString();
        }
    }
}

/*
 * Downloads a .dsp file's text over HTTP on a coroutine and reports either the body or the
 * response code through callbacks.
 */
namespace COMMON
{
    using BRIREREL;
    using BRIREREL.Foundations;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Networking;

    public class DspDownloadHandler
    {
        /// <summary>
        /// Uses a two-second timeout and BRIRERELWebRequestCertHandler for certificate checks.
        /// Either callback may be null and is then skipped; a timeout counts as a network error.
        /// </summary>
        private IEnumerator DownDspContentWithURL(string url, Action<string> successCallback, Action<long> failedCallback)
        {
            string text = "";
            UnityWebRequest request = UnityWebRequest.Get(url);
            request.timeout = 2;
            request.certificateHandler = new BRIRERELWebRequestCertHandler();
            yield return request.SendWebRequest();
            // Network errors and HTTP error responses count as failure and reach
            // failedCallback with the response code.
            if (!request.isNetworkError && !request.isHttpError)
            {
                Debuger.Log("log_ver1.0", new string[] { "lab: download dsp succeed." });
                text = request.downloadHandler.text;
                if (successCallback != null)
                {
                    successCallback(text);
                }
            }
            else
            {
                Debuger.Log("log_ver1.0", new string[] { "lab: download dsp failed." + request.error });
                if (failedCallback != null)
                {
                    failedCallback(request.responseCode);
                }
            }
        }

        /// <summary>
        /// Starts the coroutine on the object CreateCoroutineTool returns, so this call returns at
        /// once and the callbacks fire later.
        /// </summary>
        public void DownloadDsp(string url, Action<string> successCallback, Action<long> failedCallback)
        {
            BRIREREL.Foundations.CoroutineTool.CreateCoroutineTool("BRIRERELDspDownload").StartCoroutine(this.DownDspContentWithURL(url, successCallback, failedCallback));
        }
    }
}

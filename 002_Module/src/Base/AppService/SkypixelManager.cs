using System;
using System.Collections;
using Base.ExceptionHandler;
using Base.TOOL;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service;
using UnityEngine;
using UnityEngine.Networking;

namespace Base.AppService
{
    /// <summary>
    /// Sends the account service's requests and fetches its pictures. Each reply is handed over on the main
    /// thread: a reply that came back goes to sucess (whatever its code), no reply or an HTTP error to failure.
    /// </summary>
    public class SkypixelManager : U3DSingleton<SkypixelManager>
    {
        private const int kDefaultTimeout = 10;

        /// <param name="timeout">Seconds before the request gives up; null for the default.</param>
        public void doAccountRequest(BRIRERELSkypixelRequestObject requestObject, int? timeout, Action<BRIRERELResponse> sucess, Action<SkypixelError> failure)
        {
            UnityWebRequest webRequest = requestObject.CreateWebRequest();
            webRequest.timeout = timeout ?? kDefaultTimeout;
            StartCoroutine(Send(webRequest, () =>
            {
                sucess?.Invoke(new BRIRERELResponse(webRequest.downloadHandler.text));
            }, failure));
        }

        public void GetImage(string url, Action<Sprite> completion, Action<SkypixelError> failure)
        {
            DownloadHandlerTexture download = new DownloadHandlerTexture();
            UnityWebRequest webRequest = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET, download, null);
            webRequest.timeout = kDefaultTimeout;
            StartCoroutine(Send(webRequest, () =>
            {
                Texture2D texture = download.texture;
                if (texture == null)
                {
                    failure?.Invoke(new SkypixelError { message = "Failed to decode the picture" });
                    return;
                }
                completion?.Invoke(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
            }, failure));
        }

        private IEnumerator Send(UnityWebRequest webRequest, Action replied, Action<SkypixelError> failure)
        {
            Debuger.Log("log_ver1.0", webRequest.method + " " + webRequest.url);
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                Debuger.Warning("log_ver1.0", webRequest.url + ": " + webRequest.error);
                failure?.Invoke(new SkypixelError { message = webRequest.error });
            }
            else
            {
                replied();
            }
            webRequest.Dispose();
        }
    }
}

// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: real HTTP through HttpClient to this machine; the response is handed over on the next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Sends a request by building an HttpRequestMessage from the URL, method, upload handler and
    /// headers and running it on a background task, while the instance joins a static pending list.
    /// A frame-update hook, registered on the first send, finishes every pending request: it copies
    /// the status, error and headers into the instance, hands the body to the download handler and
    /// marks the operation done. URLs that are not loopback get an immediate network error instead.
    /// Timeout and Abort both cancel the same token, and Finish tells them apart by the aborted
    /// flag.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbCREATE = "CREATE";
        public const string kHttpVerbDELETE = "DELETE";

        // What the background exchange found; read on the main thread once the exchange has ended.
        private sealed class Exchange
        {
            public long ResponseCode;
            public string ReasonPhrase;
            public byte[] Body;
            public long ContentLength = -1;
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
            public string NetworkError;
        }

        // Requests sent and not yet handed over; the frame loop finishes them.
        private static readonly List<UnityWebRequest> sPending = new List<UnityWebRequest>();
        private static bool sHooked;

        private readonly Dictionary<string, string> mRequestHeaders = new Dictionary<string, string>();
        private Task<Exchange> mTask;
        private CancellationTokenSource mCancel;
        private UnityWebRequestAsyncOperation mOperation;
        private bool mIsDone;
        private bool mAborted;
        private long mResponseCode;
        private string mError;
        private bool mIsNetworkError;
        private ulong mDownloadedBytes;
        private Dictionary<string, string> mResponseHeaders;

        public UnityWebRequest()
        {
            method = kHttpVerbGET;
        }

        public UnityWebRequest(string url) : this()
        {
            this.url = url;
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }

        public string method { get; set; }

        // Seconds before the request gives up; 0 waits for ever.
        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public CertificateHandler certificateHandler { get; set; }

        /// <summary>
        /// Stored only: BuildMessage never reads it, so the body is sent the same way either way,
        /// unlike Unity, where true asks for HTTP/1.1 chunked transfer encoding of the upload.
        /// </summary>
        public bool chunkedTransfer { get; set; }

        public bool disposeDownloadHandlerOnDispose { get; set; } = true;

        public bool disposeUploadHandlerOnDispose { get; set; } = true;

        public bool disposeCertificateHandlerOnDispose { get; set; } = true;

        public bool isDone
        {
            get { return mIsDone; }
        }

        public bool isNetworkError
        {
            get { return mIsNetworkError; }
        }

        public bool isHttpError
        {
            get { return mResponseCode >= 400; }
        }

        public string error
        {
            get { return mError; }
        }

        public long responseCode
        {
            get { return mResponseCode; }
        }

        public ulong downloadedBytes
        {
            get { return mDownloadedBytes; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Delete(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbDELETE);
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return Put(uri, Encoding.UTF8.GetBytes(bodyData));
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UploadHandler upload = null;
            byte[] body = formData == null ? new byte[0] : formData.data;
            if (body.Length > 0)
            {
                upload = new UploadHandlerRaw(body);
                upload.mContentType = formData.headers["Content-Type"];
            }
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            UploadHandler upload = null;
            if (formFields != null && formFields.Count > 0)
            {
                upload = new UploadHandlerRaw(WWWForm.EncodeFields(formFields));
                upload.mContentType = "application/x-www-form-urlencoded";
            }
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public void SetRequestHeader(string name, string value)
        {
            mRequestHeaders[name] = value;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return mResponseHeaders;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (mOperation != null)
            {
                Debug.LogError("UnityWebRequest has already been sent; a request can be sent only once.");
                return mOperation;
            }
            mOperation = new UnityWebRequestAsyncOperation();
            if (!sHooked)
            {
                sHooked = true;
                Engine.FrameUpdated += FinishPending;
                Engine.Resetting += () => sPending.Clear();
            }
            mCancel = new CancellationTokenSource();
            if (timeout > 0)
            {
                mCancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            }
            Uri target;
            if (!Uri.TryCreate(url, UriKind.Absolute, out target) || !target.IsLoopback)
            {
                // Only this machine is reached: the service host names are placeholders that resolve nowhere.
                mTask = Task.FromResult(new Exchange { NetworkError = "Cannot resolve destination host" });
            }
            else
            {
                HttpRequestMessage message = BuildMessage();
                HttpClient client = certificateHandler == null ? SharedClient : CreateClient(certificateHandler);
                CancellationToken token = mCancel.Token;
                mTask = Task.Run(() => Run(client, message, token, certificateHandler != null));
            }
            sPending.Add(this);
            return mOperation;
        }

        // The older name of SendWebRequest.
        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        public void Abort()
        {
            if (mIsDone || mTask == null)
            {
                return;
            }
            mAborted = true;
            mCancel.Cancel();
        }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null)
            {
                downloadHandler.Dispose();
            }
            if (disposeUploadHandlerOnDispose && uploadHandler != null)
            {
                uploadHandler.Dispose();
            }
            if (disposeCertificateHandlerOnDispose && certificateHandler != null)
            {
                certificateHandler.Dispose();
            }
        }

        // The response of every request sent before this frame is handed over now, so a run repeats exactly whatever the network's timing.
        private static void FinishPending()
        {
            foreach (UnityWebRequest request in sPending.ToArray())
            {
                sPending.Remove(request);
                request.Finish();
            }
        }

        private void Finish()
        {
            Exchange exchange;
            try
            {
                // GetResult blocks until the background exchange has ended, so a slow server holds
                // up the frame that finishes this request, and isDone turns true on that frame. In
                // Unity a request never blocks a frame, and isDone stays false until the response
                // arrives.
                exchange = mTask.GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                exchange = new Exchange { NetworkError = e.Message };
            }
            if (mAborted)
            {
                exchange = new Exchange { NetworkError = "Request aborted" };
            }
            mResponseHeaders = exchange.Headers;
            if (exchange.NetworkError != null)
            {
                mIsNetworkError = true;
                mError = exchange.NetworkError;
            }
            else
            {
                mResponseCode = exchange.ResponseCode;
                mDownloadedBytes = (ulong)exchange.Body.Length;
                if (mResponseCode >= 400)
                {
                    mError = "HTTP/1.1 " + mResponseCode + " " + exchange.ReasonPhrase;
                }
                if (downloadHandler != null)
                {
                    downloadHandler.Deliver(exchange.ContentLength, exchange.Body);
                }
            }
            mIsDone = true;
            mOperation.SetDone();
        }

        private HttpRequestMessage BuildMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
            string contentType = null;
            if (uploadHandler != null && uploadHandler.mData != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.mData);
                contentType = uploadHandler.mContentType ?? "application/octet-stream";
            }
            foreach (KeyValuePair<string, string> header in mRequestHeaders)
            {
                if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    contentType = header.Value;
                }
                else if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            // A body-less request has nowhere to carry a content type, so it is left out.
            if (message.Content != null && contentType != null)
            {
                message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            return message;
        }

        private static async Task<Exchange> Run(HttpClient client, HttpRequestMessage message, CancellationToken token, bool ownClient)
        {
            Exchange exchange = new Exchange();
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(message, token).ConfigureAwait(false))
                {
                    exchange.ResponseCode = (long)response.StatusCode;
                    exchange.ReasonPhrase = response.ReasonPhrase;
                    exchange.Body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    exchange.ContentLength = response.Content.Headers.ContentLength ?? -1;
                    foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                    {
                        exchange.Headers[header.Key] = string.Join(", ", header.Value);
                    }
                    foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
                    {
                        exchange.Headers[header.Key] = string.Join(", ", header.Value);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                exchange.NetworkError = "Request timeout";
            }
            catch (HttpRequestException e)
            {
                exchange.NetworkError = e.InnerException is System.Security.Authentication.AuthenticationException
                    ? "Unable to complete SSL connection"
                    : (e.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host" : "Cannot connect to destination host");
            }
            finally
            {
                message.Dispose();
                if (ownClient)
                {
                    client.Dispose();
                }
            }
            return exchange;
        }

        private static HttpClient sSharedClient;

        private static HttpClient SharedClient
        {
            get
            {
                if (sSharedClient == null)
                {
                    sSharedClient = CreateClient(null);
                }
                return sSharedClient;
            }
        }

        // No proxy: requests go straight to their host, so nothing is relayed off this machine by a proxy setting.
        private static HttpClient CreateClient(CertificateHandler handler)
        {
            HttpClientHandler httpHandler = new HttpClientHandler { UseProxy = false };
            if (handler != null)
            {
                httpHandler.ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) =>
                    certificate != null && handler.ValidateCertificateNative(certificate.GetRawCertData());
            }
            return new HttpClient(httpHandler) { Timeout = Timeout.InfiniteTimeSpan };
        }
    }
}

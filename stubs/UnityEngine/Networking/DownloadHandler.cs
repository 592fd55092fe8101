// Stand-in for Unity's UnityEngine.Networking.DownloadHandler (receives the response body of a request; subclasses choose what to keep).
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private const int kChunkSize = 64 * 1024;

        private bool mIsDone;

        public bool isDone
        {
            get { return mIsDone; }
        }

        public byte[] data
        {
            get { return GetData(); }
        }

        public string text
        {
            get { return GetText(); }
        }

        protected virtual byte[] GetData()
        {
            return null;
        }

        protected virtual string GetText()
        {
            byte[] bytes = GetData();
            // This stub always decodes the body as UTF-8, unlike Unity, which takes the encoding
            // from the response's Content-Type charset and uses UTF-8 only when none is given.
            return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes);
        }

        protected virtual bool ReceiveData(byte[] data, int dataLength)
        {
            return true;
        }

        protected virtual void ReceiveContentLength(int contentLength)
        {
        }

        protected virtual void CompleteContent()
        {
        }

        // Hands the received body over on the main thread as Unity does: the length, the data in chunks, then completion.
        internal void Deliver(long contentLength, byte[] body)
        {
            if (contentLength >= 0)
            {
                ReceiveContentLength((int)contentLength);
            }
            for (int offset = 0; offset < body.Length; offset += kChunkSize)
            {
                int length = Math.Min(kChunkSize, body.Length - offset);
                byte[] chunk = new byte[length];
                Buffer.BlockCopy(body, offset, chunk, 0, length);
                if (!ReceiveData(chunk, length))
                {
                    break;
                }
            }
            CompleteContent();
            mIsDone = true;
        }

        public virtual void Dispose()
        {
        }
    }
}

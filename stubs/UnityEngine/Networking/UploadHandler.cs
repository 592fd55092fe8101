// Stand-in for Unity's UnityEngine.Networking.UploadHandler (the body a request sends, with its content type).
using System;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] mData;
        internal string mContentType;

        public void Dispose()
        {
        }
    }
}

// Stand-in for Unity's UnityEngine.Networking.DownloadHandlerBuffer (keeps the whole response body in memory).
using System.IO;

namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        private readonly MemoryStream mBuffer = new MemoryStream();

        protected override byte[] GetData()
        {
            return mBuffer.ToArray();
        }

        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            mBuffer.Write(data, 0, dataLength);
            return true;
        }
    }
}

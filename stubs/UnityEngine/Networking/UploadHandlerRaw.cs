// Stand-in for Unity's UnityEngine.Networking.UploadHandlerRaw (sends a byte array as the request body).
namespace UnityEngine.Networking
{
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            mData = data ?? new byte[0];
        }
    }
}

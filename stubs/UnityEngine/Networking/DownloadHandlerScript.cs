// Stand-in for Unity's UnityEngine.Networking.DownloadHandlerScript (base of script-written download handlers that override ReceiveData and its siblings).
namespace UnityEngine.Networking
{
    public class DownloadHandlerScript : DownloadHandler
    {
        public DownloadHandlerScript()
        {
        }

        public DownloadHandlerScript(byte[] preallocatedBuffer)
        {
        }
    }
}

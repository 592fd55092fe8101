// Stand-in for Unity's UnityEngine.Networking.UnityWebRequestAsyncOperation (what SendWebRequest returns; done when the response has arrived).
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }
}

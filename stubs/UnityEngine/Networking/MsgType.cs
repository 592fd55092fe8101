// Stand-in for Unity's UnityEngine.Networking.MsgType (numbers of UNet's message types).
namespace UnityEngine.Networking
{
    public class MsgType
    {
        public const short Rpc = 2;
        public const short Command = 5;
    }
}

// Stand-in for Unity's UnityEngine.Networking.NetworkSystem namespace (UNet's built-in messages); the program imports it but uses none of them.
namespace UnityEngine.Networking.NetworkSystem
{
    internal static class NetworkSystemMarker
    {
    }
}

// Stand-in for UnityEngine.TextureWrapMode (how a texture repeats outside its area).
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        MirrorOnce = 3
    }
}

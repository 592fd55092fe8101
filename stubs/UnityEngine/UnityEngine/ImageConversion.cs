// Stand-in for UnityEngine.ImageConversion (loads image files into textures): images are not decoded, as nothing is drawn, so the texture keeps its size.
namespace UnityEngine
{
    public static class ImageConversion
    {
        /// <summary>
        /// True when there is data to load.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            return data != null && data.Length > 0;
        }
    }
}

// Stand-in for UnityEngine.Texture (base of images: size and wrap mode).
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int mWidth;
        internal int mHeight;

        public virtual int width
        {
            get { return mWidth; }
            set { mWidth = value; }
        }

        public virtual int height
        {
            get { return mHeight; }
            set { mHeight = value; }
        }

        public TextureWrapMode wrapMode { get; set; }
    }
}

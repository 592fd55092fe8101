// Stand-in for UnityEngine.Sprite (an area of a texture shown by UI images).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Texture2D mTexture;
        private Rect mRect;
        private Vector2 mPivot;

        // A blank placeholder (a missing sprite asset).
        internal Sprite() : this(new Texture2D(), new Rect(0f, 0f, 1f, 1f), Vector2.zero)
        {
        }

        private Sprite(Texture2D texture, Rect rect, Vector2 pivot)
        {
            mTexture = texture;
            mRect = rect;
            mPivot = pivot;
        }

        public Texture2D texture
        {
            get { return mTexture; }
        }

        public Rect rect
        {
            get { return mRect; }
        }

        public Vector2 pivot
        {
            get { return mPivot; }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite(texture, rect, pivot);
        }
    }
}

// Stand-in for UnityEngine.RenderTexture: a render target of a given size; nothing is rendered into it.
using System;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        private bool mCreated;

        public static RenderTexture active { get; set; }

        // A blank placeholder (a missing render texture asset) of the screen's size.
        internal RenderTexture() : this(Screen.width, Screen.height, 24)
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            mWidth = width;
            mHeight = height;
        }

        public bool IsCreated()
        {
            return mCreated;
        }

        public bool Create()
        {
            mCreated = true;
            return true;
        }

        public void Release()
        {
            mCreated = false;
        }

        public IntPtr GetNativeTexturePtr()
        {
            return IntPtr.Zero;
        }
    }
}

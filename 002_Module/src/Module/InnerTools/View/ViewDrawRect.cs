/*
 * Draws a debug rectangle overlay whose position, size and colour arrive on a vision debug key of
 * the service command channel. The listener set up in Start only writes the three public fields.
 * Update copies those fields onto the child "Rect" every frame, scaled by the current screen size.
 */
using BRIREREL;
using BRIREREL.Foundations;
using UI;
using UnityEngine;
using UnityEngine.UI;
namespace Module.InnerTools.View
{
    public class ViewDrawRect : Base.TOOL.U3DSingleton<ViewDrawRect>
    {
        public enum DrawType
        {
            Rect,
            Circle
        }
        /// <summary>
        /// Position and size are fractions of the screen, not pixels; the defaults put a 5% by 5%
        /// box at the centre.
        /// </summary>
        public Vector2 mPos = Vector2.one * 0.5f;
        public Vector2 mSize = Vector2.one * 0.05f;
        public Color mColor = Color.red;
        private RectTransform mRect;
        private Image mImage;
        void Awake()
        {
            // Both references come from a child named "Rect", and Update reads them every frame,
            // so that child must exist.
            mRect = transform.Find("Rect").GetComponent<RectTransform>();
            mImage = mRect.GetComponent<Image>();
        }
        private void Start()
        {
            Singleton<BRIRERELServiceManager>.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELVisionDebugRect, this, (result) => 
            {
                // Each successful push overwrites position, size and colour together; a failed
                // result leaves the previous box on screen.
                if (result.Succeeded)
                {
                    BRIRERELVisionDebugRectParamValue value = result.Value as BRIRERELVisionDebugRectParamValue;
                    mPos.x = value.X;
                    mPos.y = value.Y;

                    mSize.x = value.Width;
                    mSize.y = value.Height;

                    mColor.r = value.R;
                    mColor.g = value.G;
                    mColor.b = value.B;
                    mColor.a = value.A;

                    Debuger.Log("log_ver1.0", "Center : (" + value.X + "," + value.Y + ")\tRect : (" + value.Width + "," + value.Height + ")" );
                }
            }, true);
        }
        private void OnDestroy()
        {
            Singleton<BRIRERELServiceManager>.Instance.Command.StopListening(this);
        }
        void Update()
        {
            int height = Screen.height;
            int width = Screen.width;

            // Y is negated so a larger mPos.y moves the box down; on a 1920x1080 screen, mPos
            // (0.5, 0.5) gives (960, -540) and mSize (0.05, 0.05) gives 96 by 54.
            mRect.anchoredPosition = new Vector2(mPos.x * Screen.width, -mPos.y * Screen.height);
            mRect.sizeDelta = new Vector2(mSize.x * Screen.width, mSize.y * Screen.height);
            mImage.color = mColor;
        }

    }
}

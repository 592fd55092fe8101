// Stand-in for UnityEngine.RectTransform (UI rectangle: anchors, pivot, size and anchored position relative to the parent rectangle).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        private Vector2 mAnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 mAnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 mAnchoredPosition = Vector2.zero;
        private Vector2 mSizeDelta = new Vector2(100f, 100f);
        private Vector2 mPivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get { return mAnchorMin; }
            set { mAnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return mAnchorMax; }
            set { mAnchorMax = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return mAnchoredPosition; }
            set { mAnchoredPosition = value; }
        }

        public Vector2 sizeDelta
        {
            get { return mSizeDelta; }
            set { mSizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return mPivot; }
            set { mPivot = value; }
        }

        public Rect rect
        {
            get
            {
                Vector2 parentSize = ParentRect().size;
                Vector2 size = new Vector2(
                    parentSize.x * (mAnchorMax.x - mAnchorMin.x) + mSizeDelta.x,
                    parentSize.y * (mAnchorMax.y - mAnchorMin.y) + mSizeDelta.y);
                return new Rect(-mPivot.x * size.x, -mPivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get
            {
                return new Vector2(mAnchoredPosition.x - mSizeDelta.x * mPivot.x, mAnchoredPosition.y - mSizeDelta.y * mPivot.y);
            }
            set
            {
                Vector2 offset = value - offsetMin;
                mSizeDelta -= offset;
                mAnchoredPosition += new Vector2(offset.x * (1f - mPivot.x), offset.y * (1f - mPivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get
            {
                return new Vector2(mAnchoredPosition.x + mSizeDelta.x * (1f - mPivot.x), mAnchoredPosition.y + mSizeDelta.y * (1f - mPivot.y));
            }
            set
            {
                Vector2 offset = value - offsetMax;
                mSizeDelta += offset;
                mAnchoredPosition += new Vector2(offset.x * mPivot.x, offset.y * mPivot.y);
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool fromEnd = edge == Edge.Top || edge == Edge.Right;
            float anchor = fromEnd ? 1f : 0f;
            SetAxis(ref mAnchorMin, axis, anchor);
            SetAxis(ref mAnchorMax, axis, anchor);
            SetAxis(ref mSizeDelta, axis, size);
            float pivotValue = axis == 0 ? mPivot.x : mPivot.y;
            SetAxis(ref mAnchoredPosition, axis, fromEnd ? -inset - size * (1f - pivotValue) : inset + size * pivotValue);
        }

        /// <summary>
        /// Unity takes the parent size as zero when the parent is not a RectTransform, so sizeDelta
        /// becomes the size itself; here ParentRect gives the screen size instead. For example,
        /// anchors 0 to 1 on a 1920-wide screen and a size of 1920 give sizeDelta.x 0 here but 1920
        /// in Unity.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parentSize = ParentRect().size;
            if (axis == Axis.Horizontal)
            {
                mSizeDelta.x = size - parentSize.x * (mAnchorMax.x - mAnchorMin.x);
            }
            else
            {
                mSizeDelta.y = size - parentSize.y * (mAnchorMax.y - mAnchorMin.y);
            }
        }

        private static void SetAxis(ref Vector2 vector, int axis, float value)
        {
            if (axis == 0)
            {
                vector.x = value;
            }
            else
            {
                vector.y = value;
            }
        }

        // A rectangle without a rectangle parent is laid out in a screen-sized area centred on its origin, as a root canvas is.
        private Rect ParentRect()
        {
            RectTransform parentRect = mParent as RectTransform;
            if ((object)parentRect != null)
            {
                return parentRect.rect;
            }
            return new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
        }

        internal override Vector3 GetLocalPosition()
        {
            Rect parentRect = ParentRect();
            float x = parentRect.x + parentRect.width * Mathf.Lerp(mAnchorMin.x, mAnchorMax.x, mPivot.x) + mAnchoredPosition.x;
            float y = parentRect.y + parentRect.height * Mathf.Lerp(mAnchorMin.y, mAnchorMax.y, mPivot.y) + mAnchoredPosition.y;
            return new Vector3(x, y, mLocalPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            Rect parentRect = ParentRect();
            mAnchoredPosition = new Vector2(
                value.x - parentRect.x - parentRect.width * Mathf.Lerp(mAnchorMin.x, mAnchorMax.x, mPivot.x),
                value.y - parentRect.y - parentRect.height * Mathf.Lerp(mAnchorMin.y, mAnchorMax.y, mPivot.y));
            mLocalPosition = new Vector3(0f, 0f, value.z);
        }
    }
}

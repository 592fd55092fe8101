// Stand-in for Unity's UnityEngine.UI.Graphic (base of what the UI draws: colour, material, raycast target; nothing is drawn here).
using DG.Tweening;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Color mColor = Color.white;
        private Material mMaterial;
        // The alpha the canvas renderer multiplies the colour with; CrossFadeAlpha moves it, not color.
        private float mCrossFadeAlpha = 1f;
        private Tweener mCrossFadeTween;

        public virtual Color color
        {
            get { return mColor; }
            set { mColor = value; }
        }

        // Without an assigned material a graphic uses the UI default one, as in Unity.
        public virtual Material material
        {
            get
            {
                if (mMaterial == null)
                {
                    mMaterial = new Material(Shader.Find("UI/Default"));
                }
                return mMaterial;
            }
            set { mMaterial = value; }
        }

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (mCrossFadeTween != null)
            {
                mCrossFadeTween.Kill();
                mCrossFadeTween = null;
            }
            if (duration <= 0f)
            {
                mCrossFadeAlpha = alpha;
                return;
            }
            mCrossFadeTween = DOTween.To(() => mCrossFadeAlpha, a => mCrossFadeAlpha = a, alpha, duration).SetEase(Ease.Linear);
        }
    }
}

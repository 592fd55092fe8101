// Stand-in for Unity's UnityEngine.UI.Image (shows a sprite; keeps the sprite and the fill amount).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private float mFillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return mFillAmount; }
            set { mFillAmount = Mathf.Clamp01(value); }
        }
    }
}

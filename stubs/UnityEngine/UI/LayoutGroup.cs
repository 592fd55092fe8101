// Stand-in for Unity's UnityEngine.UI.LayoutGroup (arranges its children; the stand-in keeps the settings, positions are not computed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        private RectOffset mPadding = new RectOffset();

        public RectOffset padding
        {
            get { return mPadding; }
            set { mPadding = value; }
        }
    }
}

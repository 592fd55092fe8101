// Stand-in for Unity's UnityEngine.UI.ScrollRect (a scroll view: its content rectangle, scroll sensitivity and velocity).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }

        public float scrollSensitivity { get; set; } = 1f;

        // Nothing is dragged in the stand-in, so the content never moves by itself.
        public Vector2 velocity { get; set; }
    }
}

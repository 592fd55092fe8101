using UnityEngine;
using UnityEngine.EventSystems;

namespace COMMON
{
    /// <summary>
    /// A touch stick: while it is dragged, Delta is the finger's offset from the stick's centre
    /// over its radius (half its width), at most 1 long; it is zero once released.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ArmJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        /// <summary>
        /// The knob that follows the finger.
        /// </summary>
        [SerializeField]
        private RectTransform mStick;

        public Vector2 Delta { get; private set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            Follow(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Follow(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Delta = Vector2.zero;
            mStick.anchoredPosition = Vector2.zero;
        }

        private void Follow(PointerEventData eventData)
        {
            float radius = GetComponent<RectTransform>().sizeDelta.x / 2;
            if (radius <= 0)
            {
                return;
            }
            Vector2 offset = eventData.position - (Vector2)transform.position;
            Vector2 delta = offset / radius;
            Delta = delta.magnitude > 1 ? delta.normalized : delta;
            mStick.anchoredPosition = Delta * radius;
        }
    }
}

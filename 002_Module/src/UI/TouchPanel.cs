using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UI
{
    /// <summary>
    /// TouchPanel
    /// a transparent image that covers the whole screen will help better manipulation of joystick.
    /// </summary>
    public class TouchPanel : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField]
        private TouchEvent OnTouch;

        //all the events are driven by the way of Unity UI
        public virtual void OnPointerDown(PointerEventData pointerEventData)
        {
            // pressPosition is in screen pixels, not local panel space.
            OnTouch.Invoke(pointerEventData.pressPosition);
        }

        [Serializable]
        public class TouchEvent : UnityEvent<Vector2>
        { }
    }
}

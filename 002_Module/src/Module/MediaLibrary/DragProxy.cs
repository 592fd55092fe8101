/*
 * Relays pointer down, drag and up events from the Unity event system to assignable callbacks. The
 * isDown flag makes sure a drag or up is forwarded only after a forwarded down, and a second down
 * is ignored until an up.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Module.MediaLibrary
{
    public class DragProxy : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, IDragHandler
    {
        public Action<PointerEventData> OnPointerDownAction;
        public Action<PointerEventData> OnPointerUpAction;
        public Action<PointerEventData> OnDragAction;

        /// <summary>
        /// Cleared on disable and on focus loss, so a release that never arrives cannot block the
        /// next press.
        /// </summary>
        private bool isDown;

        public void OnPointerDown(PointerEventData eventData)
        {
            // Without a down callback the flag never gets set, so drags and ups are dropped as
            // well.
            if (OnPointerDownAction != null && !isDown)
            {
                isDown = true;
                OnPointerDownAction(eventData);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (OnPointerUpAction != null && isDown)
            {
                isDown = false;
                OnPointerUpAction(eventData);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (OnDragAction != null && isDown)
            {
                OnDragAction(eventData);
            }
        }

        private void OnDisable()
        {
            if (isDown)
            {
                isDown = false;
            }
        }

        private void OnApplicationFocus(bool focus)
        {
            if (!focus && isDown)
            {
                isDown = false;
            }
        }
    }
}

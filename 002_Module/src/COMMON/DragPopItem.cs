using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace COMMON
{
    /// <summary>
    /// Tells OnDragAction when the user drags over it (a list being scrolled).
    /// </summary>
    public class DragPopItem : MonoBehaviour, IDragHandler
    {
        public Action<PointerEventData> OnDragAction;

        public void OnDrag(PointerEventData eventData)
        {
            if (OnDragAction != null)
            {
                OnDragAction(eventData);
            }
        }
    }
}

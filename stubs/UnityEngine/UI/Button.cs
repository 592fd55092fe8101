// Stand-in for Unity's UnityEngine.UI.Button (a click on it, when active and interactable, invokes onClick).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent mOnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return mOnClick; }
            set { mOnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            mOnClick.Invoke();
        }

        /// <summary>
        /// Describe has no Unity counterpart; it only labels the control and its interactable
        /// state.
        /// </summary>
        internal override string Describe()
        {
            return IsInteractable() ? "Button" : "Button (not interactable)";
        }
    }
}

// Stand-in for Unity's UnityEngine.UI.Selectable (base of the UI controls: interactable state, target graphic, pointer press).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private bool mInteractable = true;
        private Graphic mTargetGraphic;

        public bool interactable
        {
            get { return mInteractable; }
            set { mInteractable = value; }
        }

        // Unity wires the graphic on the same object when the control is added; the stand-in looks it up on first use.
        public Graphic targetGraphic
        {
            get
            {
                if (mTargetGraphic == null)
                {
                    mTargetGraphic = GetComponent<Graphic>();
                }
                if (mTargetGraphic == null)
                {
                    mTargetGraphic = GetComponent<Image>();
                }
                return mTargetGraphic;
            }
            set { mTargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        // A CanvasGroup above the control that is not interactable makes it not interactable, up to a group that ignores its parents.
        public virtual bool IsInteractable()
        {
            if (!mInteractable)
            {
                return false;
            }
            for (Transform current = transform; current != null; current = current.parent)
            {
                CanvasGroup group = current.gameObject.GetComponent<CanvasGroup>();
                if (group != null && group.enabled)
                {
                    if (!group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        break;
                    }
                }
            }
            return true;
        }

        // Makes this control the selected one of the event system (an input field then takes the keyboard).
        public virtual void Select()
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}

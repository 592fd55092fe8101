using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// An on/off switch: a tap flips it. Setting isOn reports a change through onToggle;
    /// SetIsOnImmediately shows a state without reporting it.
    /// </summary>
    public class ButtonSwitch : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent<bool> onToggle = new UnityEvent<bool>();

        private bool mIsOn;

        public bool isOn
        {
            get { return mIsOn; }
            set
            {
                if (mIsOn == value)
                {
                    return;
                }
                mIsOn = value;
                onToggle.Invoke(value);
            }
        }

        public void SetIsOnImmediately(bool value)
        {
            mIsOn = value;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            isOn = !isOn;
        }
    }
}

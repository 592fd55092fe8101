// Stand-in for Unity's UnityEngine.UI.Scrollbar (a position from 0 to 1; a change invokes onValueChanged).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        private float mValue;
        private ScrollEvent mOnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged
        {
            get { return mOnValueChanged; }
            set { mOnValueChanged = value; }
        }

        public float value
        {
            get { return mValue; }
            set
            {
                float newValue = Mathf.Clamp01(value);
                if (mValue == newValue)
                {
                    return;
                }
                mValue = newValue;
                mOnValueChanged.Invoke(mValue);
            }
        }
    }
}

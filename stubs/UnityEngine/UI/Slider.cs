// Stand-in for Unity's UnityEngine.UI.Slider (a value kept between minValue and maxValue; a change invokes onValueChanged).
using System;
using System.Globalization;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float mMinValue;
        private float mMaxValue = 1f;
        private bool mWholeNumbers;
        private float mValue;
        private SliderEvent mOnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return mOnValueChanged; }
            set { mOnValueChanged = value; }
        }

        // As in Unity, changing a bound or wholeNumbers clamps the value again and reports a change.
        public float minValue
        {
            get { return mMinValue; }
            set
            {
                if (mMinValue == value)
                {
                    return;
                }
                mMinValue = value;
                Set(mValue, true);
            }
        }

        public float maxValue
        {
            get { return mMaxValue; }
            set
            {
                if (mMaxValue == value)
                {
                    return;
                }
                mMaxValue = value;
                Set(mValue, true);
            }
        }

        public bool wholeNumbers
        {
            get { return mWholeNumbers; }
            set
            {
                if (mWholeNumbers == value)
                {
                    return;
                }
                mWholeNumbers = value;
                Set(mValue, true);
            }
        }

        public float value
        {
            get { return mWholeNumbers ? Mathf.Round(mValue) : mValue; }
            set { Set(value, true); }
        }

        private void Set(float input, bool sendCallback)
        {
            float newValue = Mathf.Clamp(input, mMinValue, mMaxValue);
            if (mWholeNumbers)
            {
                newValue = Mathf.Round(newValue);
            }
            if (mValue == newValue)
            {
                return;
            }
            // No fill or handle rectangle is moved here, unlike Unity, which updates them before
            // invoking onValueChanged.
            mValue = newValue;
            if (sendCallback)
            {
                mOnValueChanged.Invoke(newValue);
            }
        }

        internal override string Describe()
        {
            return "Slider " + value.ToString(CultureInfo.InvariantCulture)
                + " (" + mMinValue.ToString(CultureInfo.InvariantCulture) + ".." + mMaxValue.ToString(CultureInfo.InvariantCulture) + ")"
                + (IsInteractable() ? string.Empty : " (not interactable)");
        }
    }
}

// Stand-in for Unity's UnityEngine.UI.Dropdown (a list of options and the index of the chosen one; a change invokes onValueChanged).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }

            public Sprite image { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private List<OptionData> mOptions = new List<OptionData>();
        private int mValue;
        private DropdownEvent mOnValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return mOptions; }
            set { mOptions = value; }
        }

        public DropdownEvent onValueChanged
        {
            get { return mOnValueChanged; }
            set { mOnValueChanged = value; }
        }

        public int value
        {
            get { return mValue; }
            set { Set(value, true); }
        }

        public void SetValueWithoutNotify(int input)
        {
            Set(input, false);
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                mOptions.Add(new OptionData(option));
            }
        }

        private void Set(int input, bool sendCallback)
        {
            if (input == mValue || mOptions.Count == 0)
            {
                return;
            }
            // No caption text or image is refreshed after the clamp, unlike Unity's Dropdown,
            // which shows the chosen option's text and image on its caption.
            mValue = Mathf.Clamp(input, 0, mOptions.Count - 1);
            if (sendCallback)
            {
                mOnValueChanged.Invoke(mValue);
            }
        }

        internal override string Describe()
        {
            string shown = mValue >= 0 && mValue < mOptions.Count ? mOptions[mValue].text : string.Empty;
            return "Dropdown " + mValue + " \"" + shown + "\"" + (IsInteractable() ? string.Empty : " (not interactable)");
        }
    }
}

// Stand-in for Unity's UnityEngine.UI.InputField (an editable text: setting or typing it invokes onValueChanged, ending the edit onEndEdit).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string mText = string.Empty;
        private OnChangeEvent mOnValueChanged = new OnChangeEvent();
        private SubmitEvent mOnEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged
        {
            get { return mOnValueChanged; }
            set { mOnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return mOnEndEdit; }
            set { mOnEndEdit = value; }
        }

        public OnValidateInput onValidateInput { get; set; }

        // A text set from code passes the validator character by character, as in Unity.
        public string text
        {
            get { return mText; }
            set
            {
                string input = (value ?? string.Empty).Replace("\0", string.Empty);
                if (mText == input)
                {
                    return;
                }
                if (onValidateInput != null)
                {
                    mText = string.Empty;
                    foreach (char c in input)
                    {
                        Append(c);
                    }
                }
                else
                {
                    mText = input;
                }
                mOnValueChanged.Invoke(mText);
            }
        }

        public void ActivateInputField()
        {
            // Only selects the field here; Unity also starts the edit and, on touch devices, opens
            // the on-screen keyboard.
            Select();
        }

        // The user selects the field, types over its content one key at a time and leaves it.
        internal void Type(string typed)
        {
            ActivateInputField();
            if (mText.Length > 0)
            {
                mText = string.Empty;
                mOnValueChanged.Invoke(mText);
            }
            foreach (char c in typed)
            {
                if (Append(c))
                {
                    mOnValueChanged.Invoke(mText);
                }
            }
            EventSystem.current.SetSelectedGameObject(null);
            mOnEndEdit.Invoke(mText);
        }

        private bool Append(char c)
        {
            if (onValidateInput != null)
            {
                // The index passed is always the text's end, since the stub has no caret; Unity
                // passes the caret position when a key is typed.
                c = onValidateInput(mText, mText.Length, c);
            }
            if (c == '\0')
            {
                return false;
            }
            mText += c;
            return true;
        }

        internal override string Describe()
        {
            return "InputField \"" + mText.Replace("\n", "\\n") + "\"" + (IsInteractable() ? string.Empty : " (not interactable)");
        }
    }
}

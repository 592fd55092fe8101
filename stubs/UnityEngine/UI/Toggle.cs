// Stand-in for Unity's UnityEngine.UI.Toggle (an on/off switch; changing isOn invokes onValueChanged, a group keeps one on).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool mIsOn;
        private ToggleGroup mGroup;
        private ToggleEvent mOnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return mOnValueChanged; }
            set { mOnValueChanged = value; }
        }

        public bool isOn
        {
            get { return mIsOn; }
            set { Set(value); }
        }

        public ToggleGroup group
        {
            get { return mGroup; }
            set
            {
                if (mGroup != null)
                {
                    mGroup.UnregisterToggle(this);
                }
                mGroup = value;
                // This registers and notifies even while the toggle's object is inactive, unlike
                // Unity, which does both only for an active toggle.
                if (mGroup != null)
                {
                    mGroup.RegisterToggle(this);
                    if (mIsOn)
                    {
                        mGroup.NotifyToggleOn(this);
                    }
                }
            }
        }

        private void Set(bool value)
        {
            if (mIsOn == value)
            {
                return;
            }
            mIsOn = value;
            if (mGroup != null && mGroup.isActiveAndEnabled && IsActive())
            {
                // In a group that may not be switched off, the last toggle on stays on.
                if (mIsOn || (!mGroup.AnyTogglesOn() && !mGroup.allowSwitchOff))
                {
                    mIsOn = true;
                    mGroup.NotifyToggleOn(this);
                }
            }
            // No checkmark graphic is shown or hidden here; Unity plays the toggle's graphic
            // transition before this callback.
            mOnValueChanged.Invoke(mIsOn);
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
            isOn = !isOn;
        }

        protected override void OnDestroy()
        {
            if (mGroup != null)
            {
                mGroup.UnregisterToggle(this);
            }
            base.OnDestroy();
        }

        internal override string Describe()
        {
            return "Toggle " + (mIsOn ? "on" : "off") + (IsInteractable() ? string.Empty : " (not interactable)");
        }
    }
}

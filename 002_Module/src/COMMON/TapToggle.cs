using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace COMMON
{
    /// <summary>
    /// A row of child toggles of which one is on, like tabs: SetType shows a choice without
    /// reporting it; the user turning a toggle on reports its index through onValueChanged.
    /// </summary>
    public class TapToggle : MonoBehaviour
    {
        [Serializable]
        public class TapToggleEvent : UnityEvent<int>
        {
        }

        public TapToggleEvent onValueChanged = new TapToggleEvent();

        private Toggle[] mToggles;
        private int mType = -1;
        private bool mIsSetting;

        private void Awake()
        {
            Collect();
        }

        /// <summary>
        /// SetType may come before Awake, on a row that is not active yet.
        /// </summary>
        private void Collect()
        {
            if (mToggles != null)
            {
                return;
            }
            mToggles = GetComponentsInChildren<Toggle>(true);
            for (int index = 0; index < mToggles.Length; index++)
            {
                int type = index;
                mToggles[index].onValueChanged.AddListener(isOn => OnToggle(type, isOn));
            }
        }

        public void SetType(int type)
        {
            Collect();
            mType = type;
            Select();
        }

        private void OnToggle(int type, bool isOn)
        {
            if (mIsSetting)
            {
                return;
            }
            bool changed = isOn && type != mType;
            if (isOn)
            {
                mType = type;
            }
            Select();
            if (changed)
            {
                onValueChanged.Invoke(type);
            }
        }

        private void Select()
        {
            mIsSetting = true;
            for (int index = 0; index < mToggles.Length; index++)
            {
                mToggles[index].isOn = index == mType;
            }
            mIsSetting = false;
        }
    }
}

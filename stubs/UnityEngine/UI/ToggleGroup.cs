// Stand-in for Unity's UnityEngine.UI.ToggleGroup (of its toggles at most one is on; with allowSwitchOff false exactly one).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> mToggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!mToggles.Contains(toggle))
            {
                mToggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            mToggles.Remove(toggle);
        }

        public void NotifyToggleOn(Toggle toggle)
        {
            // A toggle that is not in this group is not checked for, unlike Unity, which throws an
            // ArgumentException for it.
            foreach (Toggle other in mToggles.ToArray())
            {
                if (other == toggle)
                {
                    continue;
                }
                other.isOn = false;
            }
        }

        public bool AnyTogglesOn()
        {
            return mToggles.Find(toggle => toggle.isOn) != null;
        }
    }
}

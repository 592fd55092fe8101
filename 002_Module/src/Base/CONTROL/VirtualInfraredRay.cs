/*
 * Holds a single Enable flag behind a property and has no other behaviour.
 */
using UnityEngine;

namespace Base.CONTROL
{
    public class VirtualInfraredRay : MonoBehaviour
    {
        private bool mEnable;
        public bool Enable
        {
            get
            {
                return mEnable;
            }
            set
            {
                mEnable = value;
            }
        }
    }
}

// Stand-in for Unity's UnityEngine.Events.UnityEventBase: the listener list every UnityEvent shares.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> mCalls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                mCalls.Add(call);
            }
        }

        protected void RemoveCall(Delegate call)
        {
            mCalls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            mCalls.Clear();
        }

        // Listeners added or removed while the event runs take effect from the next Invoke, as in Unity.
        protected Delegate[] GetCalls()
        {
            return mCalls.ToArray();
        }
    }
}

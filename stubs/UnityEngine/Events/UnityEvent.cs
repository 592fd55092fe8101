// Stand-in for Unity's UnityEngine.Events.UnityEvent (zero-argument event).
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            // Removes one copy only; Unity's RemoveListener removes all copies.
            RemoveCall(call);
        }

        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (Delegate call in GetCalls())
            {
                ((UnityAction)call)();
            }
        }
    }
}

// Stand-in for Unity's UnityEngine.Events.UnityEventBase: the listener list every UnityEvent shares.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> mCalls = new List<Delegate>();

        // The listeners a prefab's script list wires (persistent calls): method names of scripts on the owner's object or above it.
        private readonly List<string> mPersistentMethods = new List<string>();
        private Component mPersistentOwner;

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

        internal void AddPersistentCall(Component owner, string method)
        {
            mPersistentOwner = owner;
            mPersistentMethods.Add(method);
        }

        // A copy of the prefab keeps its persistent calls, now on the copy's component.
        internal void CopyPersistentCalls(UnityEventBase source, Component owner)
        {
            mPersistentOwner = owner;
            mPersistentMethods.AddRange(source.mPersistentMethods);
        }

        // As in Unity, the persistent calls run before the listeners added by code.
        protected void InvokePersistentCalls(params object[] arguments)
        {
            foreach (string method in mPersistentMethods)
            {
                ScriptMessages.SendUpwards(mPersistentOwner.gameObject, method, arguments);
            }
        }

        // Listeners added or removed while the event runs take effect from the next Invoke, as in Unity.
        protected Delegate[] GetCalls()
        {
            return mCalls.ToArray();
        }
    }
}

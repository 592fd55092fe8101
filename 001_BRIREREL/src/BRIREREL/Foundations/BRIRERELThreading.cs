using System;
using System.Collections.Generic;

namespace BRIREREL.Foundations
{
    /// <summary>
    /// Runs actions handed in from any thread on the main thread, in the order they came, during
    /// the next Update.
    /// </summary>
    public class BRIRERELThreading : MonoSingleton<BRIRERELThreading>
    {
        private readonly Queue<Action> mActions = new Queue<Action>();

        public void DispatchOnMainThread(Action action)
        {
            if (action == null)
            {
                return;
            }
            lock (mActions)
            {
                mActions.Enqueue(action);
            }
        }

        private void Update()
        {
            // Actions queued while this batch runs wait for the next frame.
            int count;
            lock (mActions)
            {
                count = mActions.Count;
            }
            for (int i = 0; i < count; i++)
            {
                Action action;
                lock (mActions)
                {
                    action = mActions.Dequeue();
                }
                action();
            }
        }
    }
}

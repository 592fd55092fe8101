/*
 * Counters are ticked once per CustomUpdate; a counter that reaches zero is removed under the
 * lock, and its action runs after the lock is released.
 */
using System;
using System.Collections.Generic;

namespace BRIREREL.Foundations
{
    /// <summary>
    /// Frame counters: an action made with CreateCounter(n, ...) runs in the n-th CustomUpdate
    /// after it was made. Counters may be made from any thread.
    /// </summary>
    public class CounterMachine : Singleton<CounterMachine>
    {
        private class Counter
        {
            public int Count;
            public Action Action;
        }

        private readonly object mLock = new object();
        private readonly List<Counter> mCounters = new List<Counter>();

        public void CreateCounter(int count, Action action)
        {
            lock (mLock)
            {
                mCounters.Add(new Counter { Count = count, Action = action });
            }
        }

        public void CustomUpdate()
        {
            List<Counter> fired = new List<Counter>();
            lock (mLock)
            {
                for (int index = 0; index < mCounters.Count; index++)
                {
                    Counter counter = mCounters[index];
                    counter.Count--;
                    // A count of 2 reaches 0 and fires on the second update; a count of 0 or less
                    // fires on the next update.
                    if (counter.Count <= 0)
                    {
                        fired.Add(counter);
                        mCounters.RemoveAt(index);
                        // Stepping back avoids skipping the counter that moved into the removed
                        // slot.
                        index--;
                    }
                }
            }
            // Because they run outside the lock, actions may create counters, which are first
            // counted down in the next update.
            for (int index = 0; index < fired.Count; index++)
            {
                fired[index].Action();
            }
        }
    }
}

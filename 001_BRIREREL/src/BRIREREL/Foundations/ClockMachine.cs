using System;
using System.Collections.Generic;

namespace BRIREREL.Foundations
{
    /// <summary>
    /// Timers driven by the app's frame loop: CustomUpdate advances the scaled clocks,
    /// RealTimeUpdate the real-time ones. A clock fires its action once its time has passed; a
    /// loop clock fires again every period until destroyed. Clocks may be made from any thread;
    /// actions run in the update that fires them.
    /// </summary>
    public class ClockMachine : Singleton<ClockMachine>
    {
        private class Clock
        {
            public string Name;
            public float Time;
            public float Elapsed;
            public bool Loop;
            public Action Action;
        }

        private readonly object mLock = new object();
        private readonly List<Clock> mClocks = new List<Clock>();
        private readonly List<Clock> mRealClocks = new List<Clock>();

        public void CreateClock(float time, Action action)
        {
            Add(mClocks, null, time, false, action);
        }

        /// <summary>
        /// A named clock replaces any clock of that name and can be stopped with DestroyClock.
        /// </summary>
        public void CreateClock(string name, float time, Action action)
        {
            Add(mClocks, name, time, false, action);
        }

        public void CreateLoopClock(string name, float time, Action action)
        {
            Add(mClocks, name, time, true, action);
        }

        public void CreateRealClock(float time, Action action)
        {
            Add(mRealClocks, null, time, false, action);
        }

        public void DestroyClock(string name)
        {
            lock (mLock)
            {
                mClocks.RemoveAll(clock => clock.Name == name);
                mRealClocks.RemoveAll(clock => clock.Name == name);
            }
        }

        public void CustomUpdate(float deltaTime)
        {
            Advance(mClocks, deltaTime);
        }

        public void RealTimeUpdate(float deltaTime)
        {
            Advance(mRealClocks, deltaTime);
        }

        private void Add(List<Clock> clocks, string name, float time, bool loop, Action action)
        {
            lock (mLock)
            {
                if (name != null)
                {
                    mClocks.RemoveAll(clock => clock.Name == name);
                    mRealClocks.RemoveAll(clock => clock.Name == name);
                }
                clocks.Add(new Clock { Name = name, Time = time, Loop = loop, Action = action });
            }
        }

        private void Advance(List<Clock> clocks, float deltaTime)
        {
            List<Clock> fired = new List<Clock>();
            lock (mLock)
            {
                for (int index = 0; index < clocks.Count; index++)
                {
                    Clock clock = clocks[index];
                    clock.Elapsed += deltaTime;
                    if (clock.Elapsed >= clock.Time)
                    {
                        fired.Add(clock);
                        if (clock.Loop)
                        {
                            clock.Elapsed -= clock.Time;
                        }
                        else
                        {
                            clocks.RemoveAt(index);
                            index--;
                        }
                    }
                }
            }
            // Actions run outside the lock, so they may make or destroy clocks. A loop clock
            // destroyed by an earlier action in this pass does not fire.
            for (int index = 0; index < fired.Count; index++)
            {
                Clock clock = fired[index];
                if (clock.Loop)
                {
                    lock (mLock)
                    {
                        if (!clocks.Contains(clock))
                        {
                            continue;
                        }
                    }
                }
                clock.Action();
            }
        }
    }
}

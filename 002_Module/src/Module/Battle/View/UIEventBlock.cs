using COMMON;
using BRIREREL.Foundations;
using UnityEngine;

namespace Module.Battle.View
{
    /// <summary>
    /// A global lock that ignores repeated taps within a short window.
    /// </summary>
    class UIEventBlock
    {
        public static bool mIsEventBlock = false;

        /// <summary>
        /// Returns true when the caller should ignore the tap: either a lock was already active, or
        /// this call has just set one.
        /// </summary>
        public static bool EventBlock(bool wiat = false, float clock = 0.5f)
        {
            if (!mIsEventBlock)
            {
                mIsEventBlock = true;
                // With wiat set, a waiting overlay is shown until the lock is released after clock
                // seconds.
                if (wiat)
                {
                    COMMON.Waitting.ShowWaitting("");
                }
                Singleton<ClockMachine>.Instance.CreateClock(clock, () => {
                    mIsEventBlock = false;
                    if (wiat)
                    {
                        COMMON.Waitting.CloseWitting();
                    }
                });
            }
            return mIsEventBlock;
        }
    }
}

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
        /// Returns true when this call set the lock and the tap goes ahead, false when the lock
        /// of an earlier tap is still active and the caller should ignore this one.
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
                return true;
            }
            return false;
        }
    }
}

// Stand-in for UnityEngine.WaitForSecondsRealtime (coroutine wait in unscaled simulated time).
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float mWaitUntilTime = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (mWaitUntilTime < 0f)
                {
                    mWaitUntilTime = Time.realtimeSinceStartup + waitTime;
                }
                bool wait = Time.realtimeSinceStartup < mWaitUntilTime;
                if (!wait)
                {
                    mWaitUntilTime = -1f;
                }
                return wait;
            }
        }
    }
}

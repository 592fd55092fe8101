// Stand-in for UnityEngine.AsyncOperation (an operation that completes on a later frame; coroutines can wait on it).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool mIsDone;
        private float mProgress;

        public bool isDone
        {
            get { return mIsDone; }
        }

        public float progress
        {
            get { return mProgress; }
        }

        public event Action<AsyncOperation> completed;

        // Called by the stand-in that runs the operation when it has finished.
        internal void SetDone()
        {
            if (mIsDone)
            {
                return;
            }
            mIsDone = true;
            mProgress = 1f;
            if (completed != null)
            {
                completed(this);
            }
        }

        internal void SetProgress(float value)
        {
            mProgress = value;
        }
    }
}

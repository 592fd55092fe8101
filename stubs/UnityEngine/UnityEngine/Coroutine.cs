// Stand-in for UnityEngine.Coroutine (a running coroutine; the Engine frame loop resumes it when what it waits for is over).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        private enum WaitKind
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Routine,
            Operation
        }

        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoutine;
        internal readonly string mMethodName;
        internal bool mDone;
        private readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        private WaitKind mWaitKind;
        private int mYieldFrame;
        private bool mYieldAtEndOfFrame;
        private float mResumeTime;
        private Coroutine mWaitRoutine;
        private AsyncOperation mWaitOperation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            mOwner = owner;
            mRoutine = routine;
            mMethodName = methodName;
            mStack.Push(routine);
        }

        // Runs the coroutine until its next yield (or its end).
        internal void Step()
        {
            while (!mDone)
            {
                if (mStack.Count == 0)
                {
                    mDone = true;
                    return;
                }
                IEnumerator top = mStack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    mDone = true;
                    Debug.LogException(e);
                    return;
                }
                if (mDone)
                {
                    return;
                }
                if (!moved)
                {
                    mStack.Pop();
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    mStack.Push(nested);
                    continue;
                }
                SetWait(current);
                return;
            }
        }

        private void SetWait(object current)
        {
            mYieldFrame = Time.frameCount;
            mYieldAtEndOfFrame = Engine.sInEndOfFrame;
            mWaitRoutine = null;
            mWaitOperation = null;
            WaitForSeconds seconds = current as WaitForSeconds;
            if (seconds != null)
            {
                mWaitKind = WaitKind.Seconds;
                mResumeTime = Time.time + seconds.mSeconds;
            }
            else if (current is WaitForEndOfFrame)
            {
                mWaitKind = WaitKind.EndOfFrame;
            }
            else if (current is Coroutine)
            {
                mWaitKind = WaitKind.Routine;
                mWaitRoutine = (Coroutine)current;
            }
            else if (current is AsyncOperation)
            {
                mWaitKind = WaitKind.Operation;
                mWaitOperation = (AsyncOperation)current;
            }
            else
            {
                // Any other yielded value waits one frame here, even values that Unity treats
                // apart, such as WaitForFixedUpdate, which in Unity resumes after the next fixed
                // step.
                mWaitKind = WaitKind.NextFrame;
            }
        }

        // True when the coroutine may resume in the current phase of the frame.
        internal bool IsReady(bool endOfFrame)
        {
            if (mWaitKind == WaitKind.EndOfFrame)
            {
                return endOfFrame && (mYieldFrame < Time.frameCount || !mYieldAtEndOfFrame);
            }
            if (endOfFrame || mYieldFrame >= Time.frameCount)
            {
                return false;
            }
            switch (mWaitKind)
            {
                case WaitKind.Seconds:
                    return Time.time >= mResumeTime;
                case WaitKind.Routine:
                    return mWaitRoutine.mDone;
                case WaitKind.Operation:
                    return mWaitOperation.isDone;
                default:
                    return true;
            }
        }
    }
}

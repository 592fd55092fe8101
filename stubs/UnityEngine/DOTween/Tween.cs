// Stand-in for DOTween's DG.Tweening.Tween (a run over simulated time: delay, loops, ease, play state, completion and kill).
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object mTarget;
        internal float mDuration;
        internal float mDelay;
        internal int mLoops = 1;
        internal LoopType mLoopType = LoopType.Restart;
        internal Ease mEase = Ease.OutQuad;
        internal bool mAutoKill = true;
        internal bool mIsPlaying = true;
        internal bool mIsComplete;
        internal bool mIsKilled;
        internal bool mStarted;
        internal Sequence mSequenceParent;
        internal TweenCallback mOnComplete;

        private float mDelayElapsed;
        private float mElapsed;

        // Duration of all loops; infinite loops make it endless.
        internal float FullDuration
        {
            get { return mLoops < 0 ? float.PositiveInfinity : mDuration * mLoops; }
        }

        // Reads the values the tween starts from, the first time it runs.
        internal abstract void Startup();

        // Applies the state at position (0..mDuration) of one loop.
        internal abstract void Apply(float position);

        // True while the object the tween moves still exists.
        private bool TargetAlive()
        {
            UnityEngine.Object unityTarget = mTarget as UnityEngine.Object;
            return (object)unityTarget == null || unityTarget != null;
        }

        internal void Advance(float deltaTime)
        {
            if (mIsKilled || !mIsPlaying || mIsComplete)
            {
                return;
            }
            if (mDelayElapsed < mDelay)
            {
                mDelayElapsed += deltaTime;
                if (mDelayElapsed < mDelay)
                {
                    return;
                }
                deltaTime = mDelayElapsed - mDelay;
            }
            Goto(mElapsed + deltaTime);
        }

        // Moves the tween to an elapsed time (after its delay), applying the values and calling back on completion.
        internal void Goto(float elapsed)
        {
            if (mIsKilled)
            {
                return;
            }
            // Tweens of destroyed objects end quietly, as in DOTween's safe mode.
            if (!TargetAlive())
            {
                DoKill();
                return;
            }
            if (!mStarted)
            {
                mStarted = true;
                Startup();
            }
            float full = FullDuration;
            bool reachedEnd = elapsed >= full;
            mElapsed = reachedEnd ? full : elapsed;
            if (mDuration <= 0f)
            {
                Apply(0f);
            }
            else if (reachedEnd)
            {
                bool backwards = mLoopType == LoopType.Yoyo && mLoops % 2 == 0;
                Apply(backwards ? 0f : mDuration);
            }
            else
            {
                int loop = (int)Math.Floor(mElapsed / mDuration);
                float position = mElapsed - loop * mDuration;
                bool backwards = mLoopType == LoopType.Yoyo && loop % 2 == 1;
                Apply(backwards ? mDuration - position : position);
            }
            if (reachedEnd && !mIsComplete)
            {
                mIsComplete = true;
                if (mOnComplete != null)
                {
                    mOnComplete();
                }
                if (mAutoKill && mSequenceParent == null)
                {
                    DoKill();
                }
            }
        }

        // Back to the start of the run without calling back, for a sequence that loops.
        internal void Rewind()
        {
            mIsComplete = false;
            mElapsed = 0f;
            if (mStarted)
            {
                Apply(0f);
            }
        }

        internal float Evaluate(float position)
        {
            float t = mDuration <= 0f ? 1f : position / mDuration;
            switch (mEase)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad:
                    return t * t;
                case Ease.OutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                default:
                    return -t * (t - 2f);
            }
        }

        internal virtual void DoKill()
        {
            if (mIsKilled)
            {
                return;
            }
            mIsKilled = true;
            TweenManager.Remove(this);
        }
    }
}

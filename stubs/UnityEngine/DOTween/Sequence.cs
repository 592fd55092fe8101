// Stand-in for DOTween's DG.Tweening.Sequence (tweens, intervals and callbacks placed on one timeline).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private class Entry
        {
            public float mStart;
            public Tween mTween;
            public TweenCallback mCallback;
            public bool mFired;
        }

        private readonly List<Entry> mEntries = new List<Entry>();
        private float mLastAppendStart;
        private float mPosition;

        internal Sequence()
        {
            mEase = Ease.Linear;
            TweenManager.Add(this);
        }

        public Sequence Append(Tween t)
        {
            mLastAppendStart = mDuration;
            Insert(mDuration, t);
            return this;
        }

        public Sequence Join(Tween t)
        {
            Insert(mLastAppendStart, t);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            mDuration += interval;
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            mEntries.Add(new Entry { mStart = atPosition, mCallback = callback });
            mDuration = Math.Max(mDuration, atPosition);
            return this;
        }

        // The tween leaves the global list: from now on the sequence moves it.
        private void Insert(float atPosition, Tween t)
        {
            TweenManager.Remove(t);
            t.mSequenceParent = this;
            mEntries.Add(new Entry { mStart = atPosition + t.mDelay, mTween = t });
            // A nested tween with endless loops makes the whole sequence endless here, while
            // DOTween changes such loops to one.
            mDuration = Math.Max(mDuration, atPosition + t.mDelay + t.FullDuration);
        }

        internal override void Startup()
        {
        }

        /// <summary>
        /// The position is used unchanged, so an ease set on the sequence has no effect here, while
        /// DOTween eases a sequence's whole timeline.
        /// </summary>
        internal override void Apply(float position)
        {
            // A smaller position means a new loop began: everything goes back to its start.
            if (position < mPosition)
            {
                foreach (Entry entry in mEntries)
                {
                    entry.mFired = false;
                    if (entry.mTween != null)
                    {
                        entry.mTween.Rewind();
                    }
                }
            }
            mPosition = position;
            foreach (Entry entry in mEntries.ToArray())
            {
                if (position < entry.mStart)
                {
                    continue;
                }
                if (entry.mTween != null)
                {
                    entry.mTween.Goto(Math.Min(position - entry.mStart, entry.mTween.FullDuration));
                }
                else if (!entry.mFired)
                {
                    entry.mFired = true;
                    entry.mCallback();
                }
            }
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (Entry entry in mEntries)
            {
                if (entry.mTween != null)
                {
                    entry.mTween.DoKill();
                }
            }
        }
    }
}

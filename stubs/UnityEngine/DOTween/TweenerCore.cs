// Stand-in for DOTween's DG.Tweening.Core.TweenerCore (the tweener of one value type, read and written through a getter and setter).
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> mGetter;
        private readonly DOSetter<T> mSetter;
        private readonly Func<T, T, float, T> mLerp;
        private T mStartValue;
        private readonly T mEndValue;
        private bool mHasStartValue;

        // lerp gets the start and end values and the eased share of the run (0..1).
        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            mGetter = getter;
            mSetter = setter;
            mEndValue = endValue;
            mDuration = duration;
            mLerp = lerp;
            TweenManager.Add(this);
        }

        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1f)
        {
            mStartValue = (T)newStartValue;
            mHasStartValue = true;
            if (newDuration > 0f)
            {
                mDuration = newDuration;
            }
            return this;
        }

        internal override void Startup()
        {
            if (!mHasStartValue)
            {
                mStartValue = mGetter();
                mHasStartValue = true;
            }
        }

        internal override void Apply(float position)
        {
            mSetter(mLerp(mStartValue, mEndValue, Evaluate(position)));
        }
    }
}

// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions (settings chained on a new tween: ease, loops, delay, completion callback).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.mEase = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return t.SetLoops(loops, t.mLoopType);
        }

        // -1 loops for ever, 0 means once; settings after the tween started are ignored, as in DOTween.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t.mStarted)
            {
                return t;
            }
            t.mLoops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
            t.mLoopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.mStarted)
            {
                t.mDelay = delay;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.mOnComplete = action;
            return t;
        }
    }
}

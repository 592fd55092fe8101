// Stand-in for DOTween's DG.Tweening.TweenExtensions (control of a running tween: pause, play, kill).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween
        {
            t.mIsPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.mIsPlaying = true;
            return t;
        }

        // Completing first jumps to the end and calls back; an endless tween cannot complete and is only killed.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.mIsKilled)
            {
                return;
            }
            if (complete && t.mLoops >= 0)
            {
                t.Goto(t.FullDuration);
            }
            t.DoKill();
        }
    }
}

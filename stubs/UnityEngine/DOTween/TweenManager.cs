// Stand-in for DOTween's DG.Tweening.Core.TweenManager (the list of running tweens, moved once a frame).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> sTweens = new List<Tween>();
        private static bool sHooked;

        // The frame loop moves the tweens once a frame by the frame's simulated time; a reset of the scene ends them.
        internal static void Add(Tween tween)
        {
            sTweens.Add(tween);
            if (!sHooked)
            {
                sHooked = true;
                Engine.FrameUpdated += () => Update(Time.deltaTime);
                Engine.Resetting += Clear;
            }
        }

        internal static void Remove(Tween tween)
        {
            sTweens.Remove(tween);
        }

        private static void Update(float deltaTime)
        {
            foreach (Tween tween in sTweens.ToArray())
            {
                if (!tween.mIsKilled)
                {
                    tween.Advance(deltaTime);
                }
            }
        }

        internal static int Kill(object target, bool complete)
        {
            int killed = 0;
            foreach (Tween tween in sTweens.ToArray())
            {
                if (tween.mIsKilled || !Equals(tween.mTarget, target))
                {
                    continue;
                }
                tween.Kill(complete);
                killed++;
            }
            return killed;
        }

        private static void Clear()
        {
            foreach (Tween tween in sTweens.ToArray())
            {
                tween.mIsKilled = true;
            }
            sTweens.Clear();
        }
    }
}

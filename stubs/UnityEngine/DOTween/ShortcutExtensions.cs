// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (tweens of a Transform's position, rotation and scale, and DOKill).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored by these moves, while in DOTween true rounds the tweened values to
        /// whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Track(new TweenerCore<Vector3>(() => target.position, v => target.position = v, endValue, duration, LerpVector3), target);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Track(new TweenerCore<float>(() => target.position.x, x =>
            {
                Vector3 position = target.position;
                position.x = x;
                target.position = position;
            }, endValue, duration, LerpFloat), target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Track(new TweenerCore<float>(() => target.position.y, y =>
            {
                Vector3 position = target.position;
                position.y = y;
                target.position = position;
            }, endValue, duration, LerpFloat), target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Track(new TweenerCore<float>(() => target.localPosition.y, y =>
            {
                Vector3 position = target.localPosition;
                position.y = y;
                target.localPosition = position;
            }, endValue, duration, LerpFloat), target);
        }

        // Fast turns the shortest way; FastBeyond360 turns through the whole angle between the Euler values.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.FastBeyond360)
            {
                return Track(new TweenerCore<Vector3>(() => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, LerpVector3), target);
            }
            return Track(new TweenerCore<Quaternion>(() => target.rotation, q => target.rotation = q, Quaternion.Euler(endValue), duration, Quaternion.Slerp), target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Track(new TweenerCore<Vector3>(() => target.localScale, v => target.localScale = v, endValue, duration, LerpVector3), target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Track(new TweenerCore<float>(() => target.localScale.y, y =>
            {
                Vector3 scale = target.localScale;
                scale.y = y;
                target.localScale = scale;
            }, endValue, duration, LerpFloat), target);
        }

        // The scale swings vibrato times around its start, the swing shrinking by elasticity, and ends where it began.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            // In this stub the scale swings along a sine whose swing shrinks as elasticity grows.
            // In DOTween, elasticity sets how far the scale goes past its start in the opposite
            // direction: 1 gives a full swing both ways, and 0 swings only between the punch and
            // the start.
            Tweener tween = new TweenerCore<Vector3>(() => target.localScale, v => target.localScale = v, punch, duration, (start, amount, t) =>
            {
                float decay = 1f - Mathf.Clamp01(elasticity) * t;
                float swing = (float)Math.Sin(t * Math.PI * vibrato) * decay;
                return start + amount * swing;
            });
            return Track(tween.SetEase(Ease.Linear), target);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        internal static Tweener Track(Tweener tween, object target)
        {
            tween.mTarget = target;
            return tween;
        }

        internal static float LerpFloat(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector3 LerpVector3(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }
    }
}

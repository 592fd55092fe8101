// Stand-in for DOTween's DG.Tweening.DOTweenModuleUI (tweens of UI values: CanvasGroup alpha, Graphic colour, RectTransform position and size).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.Track(new TweenerCore<float>(() => target.alpha, a => target.alpha = a, endValue, duration, ShortcutExtensions.LerpFloat), target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Track(new TweenerCore<float>(() => target.color.a, a =>
            {
                Color color = target.color;
                color.a = a;
                target.color = color;
            }, endValue, duration, ShortcutExtensions.LerpFloat), target);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return ShortcutExtensions.Track(new TweenerCore<Color>(() => target.color, c => target.color = c, endValue, duration, (a, b, t) =>
                new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t)), target);
        }

        /// <summary>
        /// snapping is ignored here, while in DOTween true rounds the tweened values to whole
        /// numbers.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Track(new TweenerCore<Vector2>(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, LerpVector2), target);
        }

        /// <summary>
        /// snapping is ignored here as well.
        /// </summary>
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Track(new TweenerCore<float>(() => target.anchoredPosition.x, x =>
            {
                Vector2 position = target.anchoredPosition;
                position.x = x;
                target.anchoredPosition = position;
            }, endValue, duration, ShortcutExtensions.LerpFloat), target);
        }

        /// <summary>
        /// snapping is ignored here as well.
        /// </summary>
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Track(new TweenerCore<float>(() => target.anchoredPosition.y, y =>
            {
                Vector2 position = target.anchoredPosition;
                position.y = y;
                target.anchoredPosition = position;
            }, endValue, duration, ShortcutExtensions.LerpFloat), target);
        }

        /// <summary>
        /// snapping is ignored here as well.
        /// </summary>
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Track(new TweenerCore<Vector2>(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, LerpVector2), target);
        }

        private static Vector2 LerpVector2(Vector2 a, Vector2 b, float t)
        {
            return a + (b - a) * t;
        }
    }
}

// Stand-in for the tweening library: the tween shortcuts on engine objects.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return To(target, () => target.alpha, x => target.alpha = x, endValue, duration);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return To(target, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return To(target, () => target.value, x => target.value = x, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return TweenRunner.Attach(new Tweener(target, duration, () =>
            {
                Vector3 from = target.localEulerAngles;
                Vector3 change = endValue - from;
                if (mode == RotateMode.Fast)
                    change = new Vector3(ShortestAngle(change.x), ShortestAngle(change.y), ShortestAngle(change.z));
                return t => target.localEulerAngles = from + change * t;
            }));
        }

        /// <summary>
        /// Shakes the scale around its start value with a fading sine (no randomness) and ends on the start value.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return TweenRunner.Attach(new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return t =>
                {
                    float offset = t >= 1 ? 0 : strength * (fadeOut ? 1 - t : 1) * (float)Math.Sin(t * vibrato * Math.PI);
                    target.localScale = from + Vector3.one * offset;
                };
            }));
        }

        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return TweenRunner.CompleteAll(target);
        }

        /// <summary>
        /// A float read when the tween starts and moved linearly to endValue.
        /// </summary>
        static Tweener To(UnityEngine.Object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            return TweenRunner.Attach(new Tweener(target, duration, () =>
            {
                float from = get();
                return t => set(from + (endValue - from) * t);
            }));
        }

        static float ShortestAngle(float degrees)
        {
            degrees %= 360;
            if (degrees > 180)
                return degrees - 360;
            return degrees < -180 ? degrees + 360 : degrees;
        }
    }
}

// Stand-in for DOTween (DG.Tweening): DOColor, DOScaleX and DOScaleY tween over their duration in the frame loop
// (Host.Frame calls DOTween.Step), with TweenParams' loops and OnComplete after the last loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutElastic
    }

    public class TweenParams
    {
        internal int loops = 1;

        /// <summary>
        /// In DOTween, -1 means loop forever. Here it ends after the first pass, because Step only
        /// repeats while the decremented count stays above zero.
        /// </summary>
        public TweenParams SetLoops(int loops)
        {
            this.loops = loops;
            return this;
        }

        /// <summary>
        /// The ease is ignored, so every tween runs linearly. DOTween applies the chosen easing
        /// curve.
        /// </summary>
        public TweenParams SetEase(Ease ease) => this;
    }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal int loops = 1;
        internal Action<float> apply;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween
    {
        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tweener SetAs(TweenParams tweenParams)
        {
            loops = tweenParams.loops;
            return this;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        internal static Tweener To(UnityEngine.Object target, float duration, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            running.Add(tween);
            return tween;
        }

        internal static void Clear() => running.Clear();

        internal static void Step()
        {
            foreach (var tween in running.ToArray())
            {
                if (tween.target == null)
                {
                    running.Remove(tween);
                    continue;
                }

                tween.elapsed += Time.deltaTime;
                tween.apply(tween.duration > 0 ? Mathf.Clamp01(tween.elapsed / tween.duration) : 1);
                if (tween.elapsed < tween.duration)
                {
                    continue;
                }

                if (--tween.loops > 0)
                {
                    tween.elapsed = 0;
                    continue;
                }

                running.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            var start = target.color;
            return DOTween.To(target, duration, t => target.color = Color.Lerp(start, endValue, t));
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            var start = target.localScale.x;
            return DOTween.To(target, duration,
                t => target.localScale = new Vector3(start + (endValue - start) * t, target.localScale.y, target.localScale.z));
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            var start = target.localScale.y;
            return DOTween.To(target, duration,
                t => target.localScale = new Vector3(target.localScale.x, start + (endValue - start) * t, target.localScale.z));
        }
    }
}

// Stand-in for the DOTween package, written for this project: a tween moves its value linearly
// over its duration as frames pass; eases are accepted and not applied.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutBack,
        InBack,
        OutQuad,
        OutBounce
    }

    public class Tween
    {
        internal Action<float> apply;
        internal Object target;
        internal float duration;
        internal float elapsed;
        internal TweenCallback onComplete;
        internal bool killed;

        public void Kill()
        {
            killed = true;
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(Object target, float duration, Action<float> apply)
        {
            Tweener tween = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        /// <summary>
        /// Called by the world once a frame.
        /// </summary>
        public static void Step(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed || tween.target == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += deltaTime;
                float t = tween.duration <= 0 ? 1f : Math.Min(1f, tween.elapsed / tween.duration);
                tween.apply(t);
                if (t >= 1f)
                {
                    tweens.Remove(tween);
                    tween.killed = true;
                    if (tween.onComplete != null)
                    {
                        World.Guard(() => tween.onComplete());
                    }
                }
            }
        }

        public static void Clear()
        {
            tweens.Clear();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return DOTween.Add(target, duration, t => target.localScale = Vector3.Lerp(start, endValue, t));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = target.alpha;
            return DOTween.Add(target, duration, t => target.alpha = start + (endValue - start) * t);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 start = target.anchoredPosition;
            return DOTween.Add(target, duration, t => target.anchoredPosition = Vector3.Lerp(start, endValue, t));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }
}

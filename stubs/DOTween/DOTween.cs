// Stand-in for DOTween (DG.Tweening): tweens that really interpolate over game frames, with the
// default OutQuad ease and completion callbacks.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad }

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        internal Func<bool> targetAlive;
        internal Action<float> apply;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action onComplete;
        public bool IsComplete { get; private set; }

        static Tween()
        {
            World.FrameEnd += Tick;
            World.Resetting += () => running.Clear();
        }
        internal void Begin() { running.Add(this); }
        static void Tick()
        {
            foreach (var t in running.ToArray())
            {
                if (!t.targetAlive()) { running.Remove(t); continue; }
                t.elapsed += Time.deltaTime;
                var f = t.duration <= 0 ? 1f : Mathf.Clamp01(t.elapsed / t.duration);
                t.apply(t.ease == Ease.Linear ? f : f * (2 - f));
                if (f < 1f) continue;
                running.Remove(t);
                t.IsComplete = true;
                try { t.onComplete?.Invoke(); }
                catch (Exception e) { World.LogException(e); }
            }
        }
        /// <summary>
        /// Takes no complete flag, unlike DOTween's Kill(complete), which can jump the tween to its
        /// end and call OnComplete.
        /// </summary>
        public void Kill() { running.Remove(this); }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.localScale;
            var t = new Tweener
            {
                targetAlive = () => target != null,
                apply = f => target.localScale = Vector3.LerpUnclamped(start, endValue, f),
                duration = duration,
            };
            t.Begin();
            return t;
        }
    }
}

// Stand-in for the DOTween library (not the real library): float and position tweens that advance
// with the engine stand-in's frames on scaled time, written from the calls the game makes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, OutQuad, InQuint }

    public class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onUpdate, onComplete;
        internal Action begin;
        internal Action<float> apply;
        bool complete;

        public bool active { get; internal set; } = true;
        public bool playedOnce { get; private set; }
        /// <summary>Elapsed time in the current loop.</summary>
        public float position => elapsed;
        public bool IsComplete() => complete;
        /// <summary>
        /// Loops are not modelled, so this never goes above one, whereas DOTween counts each
        /// finished loop of a repeating tween.
        /// </summary>
        public int CompletedLoops() => complete ? 1 : 0;

        /// <summary>
        /// Only three eases exist here, while DOTween's Ease offers many more curves.
        /// </summary>
        float Eased(float t) => ease == Ease.Linear ? t : ease == Ease.InQuint ? t * t * t * t * t : t * (2 - t);

        internal void Update(float dt)
        {
            if (!playedOnce) { playedOnce = true; begin(); }
            elapsed = Math.Min(duration, elapsed + dt);
            complete = elapsed >= duration;
            apply(complete ? 1 : Eased(elapsed / duration));
            onUpdate?.Invoke();
            if (!complete) return;
            active = false;
            onComplete?.Invoke();
        }
    }

    public sealed class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            EngineHost.onUpdate += Update;
            EngineHost.onReset += tweens.Clear;
        }

        static void Update()
        {
            if (Time.deltaTime <= 0) return;
            foreach (Tween t in tweens.ToArray())
            {
                try { t.Update(Time.deltaTime); }
                catch (Exception ex) { EngineHost.exceptions.Add(ex); Debug.LogException(ex); t.active = false; }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static Tweener Add(float duration, Action begin, Action<float> apply)
        {
            var t = new Tweener { duration = duration, begin = begin, apply = apply };
            tweens.Add(t);
            return t;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0;
            return Add(duration, () => start = getter(), k => setter(start + (endValue - start) * k));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add(duration, () => start = target.position, k => target.position = start + (endValue - start) * k);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.position.y, y => { Vector3 p = target.position; p.y = y; target.position = p; }, endValue, duration);
    }
}

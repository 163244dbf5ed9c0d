// Stand-in for the DOTween tweening library (DG.Tweening): transform tweens with eases, delay and callbacks,
// stepped once per frame by the engine stand-in's loop; not the real library.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only eight eases exist in this stub; DOTween's Ease also has Linear and the Sine, Elastic
    /// and Bounce families, among others.
    /// </summary>
    public enum Ease { OutQuad, InOutQuad, InCubic, OutCubic, OutExpo, InBack, OutBack, InOutBack }

    public abstract class Tween
    {
        internal Ease ease = Ease.OutQuad;
        internal float delay, duration, elapsed;
        internal bool started, killed;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;

        internal abstract void Start();
        internal abstract void Apply(float easedT, bool end);

        // Advances by dt; false once the tween is over.
        internal bool Step(float dt)
        {
            if (killed) return false;
            if (!target) { killed = true; return false; }
            elapsed += dt;
            if (elapsed < delay) return true;
            if (!started) { started = true; Start(); }
            float t = duration <= 0f ? 1f : Math.Min(1f, (elapsed - delay) / duration);
            Apply(Evaluate(ease, t), t >= 1f);
            if (t < 1f) return true;
            killed = true;
            onComplete?.Invoke();
            return false;
        }

        internal static float Evaluate(Ease e, float t)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (e)
            {
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.OutExpo: return t == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
                case Ease.InOutBack:
                    {
                        float u = t * 2f;
                        if (u < 1f) return 0.5f * (u * u * ((s2 + 1f) * u - s2));
                        u -= 2f;
                        return 0.5f * (u * u * ((s2 + 1f) * u + s2) + 2f);
                    }
                default: return t;
            }
        }
    }

    public abstract class Tweener : Tween { }

    sealed class Tweener<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly T end;
        T from;

        internal Tweener(UnityEngine.Object target, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, T end, float duration)
        {
            this.target = target; this.get = get; this.set = set; this.lerp = lerp; this.end = end; this.duration = duration;
        }
        internal override void Start() { from = get(); }
        internal override void Apply(float t, bool atEnd) { set(atEnd ? end : lerp(from, end, t)); }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add<T>(Transform target, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, T end, float duration)
        {
            var t = new Tweener<T>(target, get, set, lerp, end, duration);
            tweens.Add(t);
            return t;
        }

        // Called once per frame by the engine stand-in, after Update.
        internal static void Tick(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                bool alive = false;
                try { alive = t.Step(dt); }
                catch (Exception e) { t.killed = true; Debug.LogException(e); }
                if (!alive) tweens.Remove(t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = Math.Max(0f, delay); return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>
        /// Ignored here: the tween comes back unchanged, whereas DOTween marks it for recycling to
        /// its pool when it ends.
        /// </summary>
        public static T SetRecyclable<T>(this T t) where T : Tween { return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Add(t, () => t.localScale, v => t.localScale = v, Vector3.LerpUnclamped, endValue, duration);
        }
        public static Tweener DOScale(this Transform t, float endValue, float duration) { return t.DOScale(new Vector3(endValue, endValue, endValue), duration); }
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Add(t, () => t.localPosition, v => t.localPosition = v, Vector3.LerpUnclamped, endValue, duration);
        }
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Add(t, () => t.position, v => t.position = v, Vector3.LerpUnclamped, endValue, duration);
        }
        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            return DOTween.Add(t, () => t.rotation, v => t.rotation = v, Quaternion.SlerpUnclamped, endValue, duration);
        }
        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            return DOTween.Add(t, () => t.localRotation, v => t.localRotation = v, Quaternion.SlerpUnclamped, endValue, duration);
        }
    }
}

// Stand-in for DOTween: the tween engine (Tween, Tweener, Sequence, DOTween.To/Sequence), advanced each frame by EngineLoop.TweenUpdate.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only five of DOTween's many eases exist in this stub; Evaluate falls back to the OutQuad
    /// curve for any value not listed.
    /// </summary>
    public enum Ease { Linear, OutQuad, InCubic, OutCubic, InOutExpo }
    public enum PathType { Linear, CatmullRom }
    /// <summary>
    /// PathMode and RotateMode hold one value each in this stub; DOTween's versions have more, such
    /// as PathMode.TopDown2D and RotateMode.FastBeyond360.
    /// </summary>
    public enum PathMode { Full3D }
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        public TweenCallback onStart;
        public TweenCallback onComplete;
        internal object target;
        internal Sequence parent;
        internal float delay, duration, elapsed;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal bool speedBased, autoKill = true, relative, unscaled, active = true, playing = true, started, completed;

        internal abstract void Startup();
        internal abstract void Apply(float eased);

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        /// <summary>Moves the tween to time t (delay included) from its own start; only forwards.</summary>
        internal void Goto(float t)
        {
            if (completed || t < delay)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
                DOTween.Fire(onStart);
            }
            float p = t - delay;
            if (loops >= 0 && p >= duration * loops - 1e-4f)
            {
                Apply(1f);
                completed = true;
                playing = false;
                DOTween.Fire(onComplete);
                if (autoKill && parent == null)
                {
                    DoKill();
                }
            }
            else if (duration > 0)
            {
                Apply(DOTween.Evaluate(ease, p % duration / duration));
            }
        }

        internal void Step(float dt)
        {
            if (TargetDestroyed) { DoKill(); return; }
            if (!playing)
            {
                return;
            }
            try { elapsed += dt; Goto(elapsed); }
            catch (Exception e)
            {
                Debug.LogWarning("Tween killed after an error: " + e);
                DoKill();
            }
        }

        internal void DoComplete()
        {
            if (active && !completed && loops >= 0)
            {
                Goto(float.PositiveInfinity);
            }
        }

        internal virtual void DoKill()
        {
            active = false;
            playing = false;
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void SetFrom();
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> items = new List<Tween>();
        private readonly List<float> starts = new List<float>();

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t)
        {
            if (t == null)
            {
                return this;
            }
            t.parent = this;
            starts.Add(duration);
            items.Add(t);
            duration += t.delay + t.duration * Math.Max(1, t.loops);
            return this;
        }

        internal override void Startup() { }

        internal override void Apply(float eased)
        {
            float time = eased * duration;
            for (int i = 0; i < items.Count; i++)
            {
                if (!items[i].TargetDestroyed)
                {
                    items[i].Goto(time - starts[i]);
                }
            }
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (Tween t in items)
            {
                t.DoKill();
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static bool hooked;

        internal static T Add<T>(T t) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.TweenUpdate += Update;
                EngineLoop.Resetting += () =>
                {
                    foreach (Tween tw in tweens)
                    {
                        tw.DoKill();
                    }
                    tweens.Clear();
                };
            }
            tweens.Add(t);
            return t;
        }

        private static void Update()
        {
            float dt = Time.deltaTime, udt = Time.unscaledDeltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.parent == null)
                {
                    t.Step(t.unscaled ? udt : dt);
                }
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.parent != null || !ReferenceEquals(t.target, target))
                {
                    continue;
                }
                if (complete)
                {
                    t.DoComplete();
                }
                t.DoKill();
                n++;
            }
            return n;
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try { callback(); }
            catch (Exception e) { Debug.LogWarning("Error in a tween callback: " + e); }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1; return t * t * t + 1;
                case Ease.InOutExpo:
                    if (t <= 0)
                    {
                        return 0;
                    }
                    if (t >= 1)
                    {
                        return 1;
                    }
                    return t < 0.5f ? 0.5f * MathF.Pow(2, 20 * t - 10) : 0.5f * (2 - MathF.Pow(2, -20 * t + 10));
                default: return -t * (t - 2);
            }
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => To(ValuePlugin.Float, getter, setter, endValue, duration);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => To(ValuePlugin.Int, getter, setter, endValue, duration);

        public static TweenerCore<T1, T2, TPlugOptions> To<T1, T2, TPlugOptions>(ABSTweenPlugin<T1, T2, TPlugOptions> plugin,
            DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration) where TPlugOptions : struct
            => Add(new TweenerCore<T1, T2, TPlugOptions> { plugin = plugin, getter = getter, setter = setter, endValue = endValue, duration = duration });
    }

    /// <summary>Settings and controls chained on a tween.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>
        /// In this stub loops always restart, since Goto takes the elapsed time modulo the
        /// duration; DOTween also has an overload that takes a LoopType, such as Yoyo.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>Turns a TO tween into a FROM tween: the target jumps to the given value now and tweens back.</summary>
        public static T From<T>(this T t) where T : Tweener { t.SetFrom(); return t; }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.completed)
            {
                t.playing = true;
            }
            return t;
        }

        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
            {
                return;
            }
            if (complete)
            {
                t.DoComplete();
            }
            t.DoKill();
        }
    }
}

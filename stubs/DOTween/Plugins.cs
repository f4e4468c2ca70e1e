// Stand-in for DOTween: TweenerCore, getter/setter delegates, value and path plugins, Path and plugin options.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        public T1 startValue;
        public T2 endValue;
        public TPlugOptions plugOptions;
        internal ABSTweenPlugin<T1, T2, TPlugOptions> plugin;
        internal bool isFrom;

        internal override void Startup()
        {
            if (!isFrom)
            {
                startValue = getter();
            }
            plugin.Startup(this);
            if (speedBased)
            {
                duration = duration > 0 ? plugin.Length(this) / duration : float.PositiveInfinity;
            }
        }

        internal override void Apply(float eased) => setter(plugin.Evaluate(this, eased));

        internal override void SetFrom()
        {
            plugin.SetFrom(this);
            isFrom = true;
            setter(startValue);
        }
    }
}

namespace DG.Tweening.Plugins.Core
{
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        internal virtual void Startup(TweenerCore<T1, T2, TPlugOptions> t) { }
        internal abstract T1 Evaluate(TweenerCore<T1, T2, TPlugOptions> t, float eased);
        internal abstract float Length(TweenerCore<T1, T2, TPlugOptions> t);
        internal virtual void SetFrom(TweenerCore<T1, T2, TPlugOptions> t) => throw new NotSupportedException("From() on this tween");
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }

    public struct PathOptions
    {
        public PathMode mode;
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>Waypoints walked at constant speed from the target's start position; CatmullRom is sampled into segments.</summary>
    public class Path
    {
        private readonly PathType type;
        private readonly Vector3[] waypoints;
        private readonly int resolution;
        private readonly List<Vector3> points = new List<Vector3>();
        private readonly List<float> lengths = new List<float>();
        internal float length;

        public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment, Color? gizmoColor = null)
        {
            this.type = type;
            this.waypoints = waypoints;
            resolution = Math.Max(1, subdivisionsXSegment);
        }

        internal void Build(Vector3 start)
        {
            var wps = new List<Vector3> { start };
            wps.AddRange(waypoints);
            points.Clear();
            points.Add(start);
            for (int i = 0; i < wps.Count - 1; i++)
            {
                if (type == PathType.Linear)
                {
                    points.Add(wps[i + 1]);
                    continue;
                }
                Vector3 p0 = wps[Math.Max(0, i - 1)], p1 = wps[i], p2 = wps[i + 1], p3 = wps[Math.Min(wps.Count - 1, i + 2)];
                for (int s = 1; s <= resolution; s++)
                {
                    float t = (float)s / resolution, t2 = t * t, t3 = t2 * t;
                    points.Add(0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3));
                }
            }
            lengths.Clear();
            length = 0;
            lengths.Add(0);
            for (int i = 1; i < points.Count; i++)
            {
                length += (points[i] - points[i - 1]).magnitude;
                lengths.Add(length);
            }
        }

        internal Vector3 Point(float perc)
        {
            float d = perc * length;
            for (int i = 1; i < points.Count; i++)
            {
                if (d > lengths[i] && i < points.Count - 1)
                {
                    continue;
                }
                float seg = lengths[i] - lengths[i - 1];
                float k = seg > 0 ? Math.Clamp((d - lengths[i - 1]) / seg, 0f, 1f) : 1f;
                return points[i - 1] + (points[i] - points[i - 1]) * k;
            }
            return points[0];
        }
    }
}

namespace DG.Tweening.Plugins
{
    public class PathPlugin : ABSTweenPlugin<Vector3, Path, PathOptions>
    {
        private static readonly PathPlugin instance = new PathPlugin();

        public static ABSTweenPlugin<Vector3, Path, PathOptions> Get() => instance;

        /// <summary>
        /// SetRelative has no effect on path tweens in this stub, because the waypoints are always
        /// used as given; in DOTween a relative path offsets every waypoint by the start position.
        /// </summary>
        internal override void Startup(TweenerCore<Vector3, Path, PathOptions> t) => t.endValue.Build(t.startValue);
        internal override Vector3 Evaluate(TweenerCore<Vector3, Path, PathOptions> t, float eased) => t.endValue.Point(eased);
        internal override float Length(TweenerCore<Vector3, Path, PathOptions> t) => t.endValue.length;
    }
}

namespace DG.Tweening
{
    /// <summary>Plain value tween: lerp, distance (for speed-based) and add (for relative) of one value type.</summary>
    internal class ValuePlugin<T> : ABSTweenPlugin<T, T, NoOptions>
    {
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, float> distance;
        private readonly Func<T, T, T> add;

        internal ValuePlugin(Func<T, T, float, T> lerp, Func<T, T, float> distance, Func<T, T, T> add)
        {
            this.lerp = lerp;
            this.distance = distance;
            this.add = add;
        }

        internal override void Startup(TweenerCore<T, T, NoOptions> t)
        {
            if (t.relative && !t.isFrom)
            {
                t.endValue = add(t.startValue, t.endValue);
            }
        }

        internal override T Evaluate(TweenerCore<T, T, NoOptions> t, float eased) => lerp(t.startValue, t.endValue, eased);
        internal override float Length(TweenerCore<T, T, NoOptions> t) => distance(t.startValue, t.endValue);

        internal override void SetFrom(TweenerCore<T, T, NoOptions> t)
        {
            T current = t.getter();
            t.startValue = t.relative ? add(current, t.endValue) : t.endValue;
            t.endValue = current;
        }
    }

    internal static class ValuePlugin
    {
        internal static readonly ValuePlugin<float> Float = new ValuePlugin<float>((a, b, e) => a + (b - a) * e, (a, b) => Math.Abs(b - a), (a, b) => a + b);
        internal static readonly ValuePlugin<int> Int = new ValuePlugin<int>((a, b, e) => (int)Math.Round(a + (b - a) * (double)e), (a, b) => Math.Abs(b - a), (a, b) => a + b);

        internal static ValuePlugin<float> Floats(bool snapping)
            => snapping ? new ValuePlugin<float>((a, b, e) => MathF.Round(a + (b - a) * e), (a, b) => Math.Abs(b - a), (a, b) => a + b) : Float;

        internal static ValuePlugin<Vector3> Vector3s(bool snapping) => new ValuePlugin<Vector3>((a, b, e) =>
        {
            Vector3 v = a + (b - a) * e;
            return snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
        }, (a, b) => (b - a).magnitude, (a, b) => a + b);

        /// <summary>Euler angles taking the shortest way round on each axis.</summary>
        internal static readonly ValuePlugin<Vector3> Euler = new ValuePlugin<Vector3>((a, b, e) =>
            new Vector3(a.x + Turn(a.x, b.x) * e, a.y + Turn(a.y, b.y) * e, a.z + Turn(a.z, b.z) * e),
            (a, b) => new Vector3(Turn(a.x, b.x), Turn(a.y, b.y), Turn(a.z, b.z)).magnitude, (a, b) => a + b);

        private static float Turn(float a, float b) => ((b - a) % 360f + 540f) % 360f - 180f;
    }
}

// Stand-in for UnityEngine (Physics2D, RaycastHit2D, Collision2D): plain-geometry queries and contacts, no solver. Each frame's
// PhysicsStep moves bodies by velocity (dynamic bodies stop at non-trigger colliders of static/kinematic objects) and sends
// OnTrigger*2D / OnCollision*2D to the scripts of both objects (and of their Rigidbody2D's object).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only collider and point exist, and there is no implicit bool conversion, so callers test
    /// collider != null. Unity's RaycastHit2D also carries distance, normal, fraction, rigidbody
    /// and transform, and converts to true when it hit something.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
    }

    /// <summary>
    /// Only the other collider and rigidbody are filled in. Unity's Collision2D also gives
    /// contacts, relativeVelocity, otherCollider and the other transform.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        /// <summary>The other object: its Rigidbody2D's object if it has one, else its collider's.</summary>
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null;
    }

    public static class Physics2D
    {
        private static readonly List<Collider2D> colliders = new List<Collider2D>();
        private static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        /// <summary>Layer collision matrix: bit b of ignore[a] set = layers a and b do not meet. Project setting, kept across EngineLoop.Reset.</summary>
        private static readonly int[] ignore = new int[32];
        private static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
        private static readonly HashSet<long> touching = new HashSet<long>();

        private sealed class Contact { public Collider2D a, b; public bool trigger; }
        private sealed class Live { public Collider2D c; public Rigidbody2D body; public Shape2D shape; }

        static Physics2D()
        {
            EngineLoop.PhysicsStep += Step;
            EngineLoop.Resetting += () => { colliders.Clear(); bodies.Clear(); contacts.Clear(); touching.Clear(); };
        }

        internal static void Register(Collider2D c) => colliders.Add(c);
        internal static void Register(Rigidbody2D b) => bodies.Add(b);

        /// <summary>
        /// There is no third ignore argument, so a layer pair once ignored stays ignored until the
        /// process ends. Unity's overload takes a bool ignore that defaults to true and can turn
        /// the pair back on.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignore[layer1] |= 1 << layer2;
            ignore[layer2] |= 1 << layer1;
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => (ignore[layer1] & (1 << layer2)) != 0;

        // ---- queries ----
        /// <summary>Nearest hit along the ray, trigger colliders too (a ray starting inside a collider hits it at distance 0); none for a zero direction.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D();
            if (direction.sqrMagnitude < 1e-12f || distance < 0)
            {
                return best;
            }
            var dir = direction.normalized;
            float bestT = float.PositiveInfinity;
            foreach (var c in colliders.ToArray())
            {
                if (!Alive(c) || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                var s = c.Shape();
                if (s.paths.Count == 0 || !RayBox(origin, dir, Math.Min(distance, bestT), s))
                {
                    continue;
                }
                float t = CastShape(s, origin, dir);
                if (t <= distance && t < bestT)
                {
                    bestT = t;
                    best = new RaycastHit2D { collider = c, point = origin + dir * t };
                }
            }
            return best;
        }
        /// <summary>
        /// Both calls here need every argument. Unity's Raycast and Linecast have overloads where
        /// distance and layerMask are optional, plus depth limits.
        /// </summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) => Raycast(start, end - start, (end - start).magnitude, layerMask);

        private static bool Alive(Collider2D c) => c != null && c.enabled && c.gameObject != null && !c.gameObject.isAsset && c.gameObject.activeInHierarchy;

        private static bool RayBox(Vector2 o, Vector2 d, float len, Shape2D s)
        {
            float t0 = 0, t1 = len;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, lo = i == 0 ? s.min.x : s.min.y, hi = i == 0 ? s.max.x : s.max.y;
                if (Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) { return false; } continue; }
                float a = (lo - oi) / di, b = (hi - oi) / di;
                if (a > b)
                {
                    (a, b) = (b, a);
                }
                t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
                if (t0 > t1)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Distance along the ray to the shape, 0 if the origin is inside, +infinity if missed.</summary>
        private static float CastShape(Shape2D s, Vector2 o, Vector2 d)
        {
            if (ContainsPoint(s, o))
            {
                return 0;
            }
            float best = float.PositiveInfinity;
            foreach (var p in s.paths)
            {
                foreach (var (a, b) in Edges(p))
                {
                    if (s.radius <= 0) { best = Nearer(best, RaySegment(o, d, a, b)); continue; }
                    best = Nearer(best, RayCircle(o, d, a, s.radius));
                    var e = b - a;
                    if (e.sqrMagnitude < 1e-12f)
                    {
                        continue;
                    }
                    var n = new Vector2(e.y, -e.x).normalized * s.radius;
                    best = Nearer(best, RaySegment(o, d, a + n, b + n));
                    best = Nearer(best, RaySegment(o, d, a - n, b - n));
                }
            }
            return best;
        }

        private static float Nearer(float best, float t) => !float.IsNaN(t) && t >= 0 && t < best ? t : best;

        private static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        private static float RaySegment(Vector2 o, Vector2 d, Vector2 a, Vector2 b)
        {
            var e = b - a;
            float den = Cross(d, e);
            if (Math.Abs(den) < 1e-9f)
            {
                return float.NaN;
            }
            float t = Cross(a - o, e) / den, u = Cross(a - o, d) / den;
            return u >= -1e-6f && u <= 1 + 1e-6f ? t : float.NaN;
        }

        private static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            var oc = o - c;
            float b = Vector2.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - r * r);
            return disc < 0 ? float.NaN : -b - (float)Math.Sqrt(disc);
        }

        private static IEnumerable<(Vector2, Vector2)> Edges(Vector2[] p)
        {
            if (p.Length < 3) { yield return (p[0], p[p.Length - 1]); yield break; }
            for (int i = 0; i < p.Length; i++)
            {
                yield return (p[i], p[(i + 1) % p.Length]);
            }
        }

        private static bool InPolygon(Vector2[] p, Vector2 q)
        {
            if (p.Length < 3)
            {
                return false;
            }
            bool inside = false;
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
            {
                if ((p[i].y > q.y) != (p[j].y > q.y) && q.x < (p[j].x - p[i].x) * (q.y - p[i].y) / (p[j].y - p[i].y) + p[i].x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        private static bool ContainsPoint(Shape2D s, Vector2 q)
        {
            if (q.x < s.min.x || q.y < s.min.y || q.x > s.max.x || q.y > s.max.y)
            {
                return false;
            }
            foreach (var p in s.paths)
            {
                if (InPolygon(p, q))
                {
                    return true;
                }
                if (s.radius > 0)
                {
                    foreach (var (a, b) in Edges(p))
                    {
                        if (PointSegment(q, a, b) <= s.radius)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private static float PointSegment(Vector2 q, Vector2 a, Vector2 b)
        {
            var e = b - a;
            float l = e.sqrMagnitude, t = l < 1e-12f ? 0 : Mathf.Clamp01(Vector2.Dot(q - a, e) / l);
            return (q - (a + e * t)).magnitude;
        }

        private static float SegmentSegment(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Cross(b - a, c - a), d2 = Cross(b - a, d - a), d3 = Cross(d - c, a - c), d4 = Cross(d - c, b - c);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)))
            {
                return 0;
            }
            return Math.Min(Math.Min(PointSegment(a, c, d), PointSegment(b, c, d)), Math.Min(PointSegment(c, a, b), PointSegment(d, a, b)));
        }

        internal static bool Overlap(Shape2D x, Shape2D y)
        {
            if (x.paths.Count == 0 || y.paths.Count == 0 || x.max.x < y.min.x || y.max.x < x.min.x || x.max.y < y.min.y || y.max.y < x.min.y)
            {
                return false;
            }
            float r = x.radius + y.radius;
            foreach (var p in x.paths)
            {
                foreach (var q in y.paths)
                {
                    if (InPolygon(p, q[0]) || InPolygon(q, p[0]))
                    {
                        return true;
                    }
                    foreach (var (a, b) in Edges(p))
                    {
                        foreach (var (c, d) in Edges(q))
                        {
                            if (SegmentSegment(a, b, c, d) <= r)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        // ---- step ----
        private static bool Meets(Collider2D a, Collider2D b) => !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
        private static bool Dynamic(Rigidbody2D b) => b != null && !b.isKinematic;
        private static long Key(Collider2D a, Collider2D b)
        {
            int i = a.GetInstanceID(), j = b.GetInstanceID();
            return i < j ? ((long)i << 32) | (uint)j : ((long)j << 32) | (uint)i;
        }

        private static List<Live> Gather()
        {
            var list = new List<Live>();
            foreach (var c in colliders)
            {
                if (!Alive(c))
                {
                    continue;
                }
                list.Add(new Live { c = c, body = c.attachedRigidbody, shape = c.Shape() });
            }
            return list;
        }

        private static void Step()
        {
            colliders.RemoveAll(c => c == null);
            bodies.RemoveAll(b => b == null);
            touching.Clear();
            // Advances by Time.deltaTime once per call. Unity steps 2D physics on the fixed
            // timestep, Time.fixedDeltaTime, by default.
            float dt = Time.deltaTime;
            var moving = new List<Rigidbody2D>();
            foreach (var b in bodies.ToArray())
            {
                if (b.gameObject == null || b.gameObject.isAsset || !b.gameObject.activeInHierarchy || b.velocity.sqrMagnitude == 0)
                {
                    continue;
                }
                if (b.isKinematic)
                {
                    b.transform.position += (Vector3)(b.velocity * dt);
                }
                else
                {
                    moving.Add(b);
                }
            }
            if (moving.Count > 0)
            {
                // Only colliders on static or kinematic objects stop a dynamic body. Two dynamic
                // bodies pass through each other and only exchange contact messages. In Unity they
                // push each other apart.
                var blockers = Gather().FindAll(l => !l.c.isTrigger && !Dynamic(l.body));
                foreach (var b in moving)
                {
                    MoveBlocked(b, dt, blockers);
                }
            }

            var live = Gather();
            var now = new Dictionary<long, Contact>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Live x = live[i], y = live[j];
                    if ((x.body == null && y.body == null) || x.body == y.body || !Meets(x.c, y.c))
                    {
                        continue;
                    }
                    bool trigger = x.c.isTrigger || y.c.isTrigger;
                    if (!trigger && !Dynamic(x.body) && !Dynamic(y.body))
                    {
                        continue;
                    }
                    long k = Key(x.c, y.c);
                    if (touching.Contains(k) || Overlap(x.shape, y.shape))
                    {
                        now[k] = new Contact { a = x.c, b = y.c, trigger = trigger };
                    }
                }
            }

            var before = contacts;
            contacts = now;
            foreach (var kv in before)
            {
                if (!now.ContainsKey(kv.Key))
                {
                    Send(kv.Value, "Exit");
                }
            }
            foreach (var kv in now)
            {
                Send(kv.Value, before.ContainsKey(kv.Key) ? "Stay" : "Enter");
            }
        }

        /// <summary>Moves a dynamic body one axis at a time; an axis step that would newly overlap a blocker is undone and that
        /// velocity component is zeroed, or reversed by the bounciness of a PhysicsMaterial2D on either collider.</summary>
        private static void MoveBlocked(Rigidbody2D body, float dt, List<Live> blockers)
        {
            var own = new List<Collider2D>();
            foreach (var c in body.GetComponentsInChildren<Collider2D>())
            {
                if (Alive(c) && !c.isTrigger && c.attachedRigidbody == body)
                {
                    own.Add(c);
                }
            }
            var v = body.velocity;
            for (int axis = 0; axis < 2; axis++)
            {
                var delta = axis == 0 ? new Vector3(v.x * dt, 0, 0) : new Vector3(0, v.y * dt, 0);
                if (delta.sqrMagnitude == 0)
                {
                    continue;
                }
                var old = own.ConvertAll(c => c.Shape());
                body.transform.position += delta;
                var moved = own.ConvertAll(c => c.Shape());
                foreach (var bl in blockers)
                {
                    for (int i = 0; i < own.Count; i++)
                    {
                        if (!Meets(own[i], bl.c) || !Overlap(moved[i], bl.shape) || Overlap(old[i], bl.shape))
                        {
                            continue;
                        }
                        body.transform.position -= delta;
                        touching.Add(Key(own[i], bl.c));
                        float bounce = Math.Max(own[i].sharedMaterial != null ? own[i].sharedMaterial.bounciness : 0, bl.c.sharedMaterial != null ? bl.c.sharedMaterial.bounciness : 0);
                        if (axis == 0)
                        {
                            v.x = -v.x * bounce;
                        }
                        else
                        {
                            v.y = -v.y * bounce;
                        }
                        goto next;
                    }
                }
            next:;
            }
            body.velocity = v;
        }

        private static void Send(Contact k, string phase)
        {
            if (k.trigger)
            {
                Deliver(k.a, "OnTrigger" + phase + "2D", k.b);
                Deliver(k.b, "OnTrigger" + phase + "2D", k.a);
                return;
            }
            Deliver(k.a, "OnCollision" + phase + "2D", new Collision2D { collider = k.b, rigidbody = k.b != null ? k.b.attachedRigidbody : null });
            Deliver(k.b, "OnCollision" + phase + "2D", new Collision2D { collider = k.a, rigidbody = k.a != null ? k.a.attachedRigidbody : null });
        }

        /// <summary>To the scripts on the collider's object and, if elsewhere, on its Rigidbody2D's object (live, active objects only).</summary>
        private static void Deliver(Collider2D to, string message, object arg)
        {
            if (to == null || to.gameObject == null || !to.gameObject.activeInHierarchy)
            {
                return;
            }
            to.SendMessageToBehaviours(message, arg);
            var body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject)
            {
                body.SendMessageToBehaviours(message, arg);
            }
        }
    }
}

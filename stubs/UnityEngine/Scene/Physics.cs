// Stand-in for the Unity engine (headless): physics queries against sphere, box and capsule colliders, and the physics step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
    }

    public struct ContactPoint
    {
        internal Vector3 m_Point, m_Normal; internal Collider m_This, m_Other; internal float m_Separation;
    }

    /// <summary>What a collider's scripts receive about the other collider of a contact.</summary>
    public class Collision
    {
        internal Collider m_Collider; internal ContactPoint[] m_Contacts; internal Vector3 m_RelativeVelocity;
        public GameObject gameObject => m_Collider != null ? m_Collider.gameObject : null;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;
        public static bool autoSimulation = true;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register() { EngineLoop.PhysicsStep += dt => { if (autoSimulation) Simulate(dt); }; }

        // ---- raycasts ----
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, out _);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction, out _);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 d = end - start;
            return Cast(start, d, 0f, d.magnitude, layerMask, queryTriggerInteraction, out hitInfo);
        }

        // ---- sphere casts ----
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);

        // ---- query core ----
        static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if (c is MeshCollider) return false; // mesh colliders have no mesh here, so nothing ever hits them
            if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
            if (c.isTrigger)
            {
                bool hitTriggers = q == QueryTriggerInteraction.UseGlobal ? queriesHitTriggers : q == QueryTriggerInteraction.Collide;
                if (!hitTriggers) return false;
            }
            return true;
        }

        static List<RaycastHit> Hits(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            float len = direction.magnitude;
            if (len < 1e-12f || float.IsNaN(len) || maxDistance < 0f || float.IsNaN(maxDistance)) return hits;
            Vector3 dir = direction / len;
            foreach (var c in Collider.Live())
            {
                if (!Accepts(c, layerMask, q)) continue;
                var s = c.WorldShape();
                if (s.Cast(origin, dir, radius, out float t, out Vector3 n) && t <= maxDistance)
                {
                    // Box sweeps use the grown box with sharp edges and corners, so near an edge a
                    // sphere cast hits earlier than in Unity, which sweeps a rounded shape, and
                    // this point can lie beyond the face, off the box, while Unity reports a point
                    // on the collider's surface.
                    Vector3 p = radius > 0f ? origin + dir * t - n * radius : origin + dir * t;
                    hits.Add(new RaycastHit { m_Collider = c, point = p, normal = n, distance = t });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q, out RaycastHit hit)
        {
            var hits = Hits(origin, direction, radius, maxDistance, layerMask, q);
            hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        // ---- the step: integrate bodies, then find contacts and send the messages ----
        struct PairState { public Collider A, B; public bool Trigger; }
        static Dictionary<(int, int), PairState> s_Pairs = new Dictionary<(int, int), PairState>();

        /// <summary>
        /// Contacts found in this step only produce messages: nothing here pushes overlapping
        /// bodies apart or changes their velocities, unlike Unity's simulation, which resolves
        /// collisions.
        /// </summary>
        public static void Simulate(float step)
        {
            foreach (var rb in Rigidbody.Live()) rb.Integrate(step);

            var cols = new List<Collider>();
            // Mesh colliders take no part in contacts here, so they never send trigger or
            // collision messages, unlike Unity, where they do.
            foreach (var c in Collider.Live()) if (!(c is MeshCollider)) cols.Add(c);
            var shapes = new WShape[cols.Count];
            var bodies = new Rigidbody[cols.Count];
            var boxes = new Bounds[cols.Count];
            for (int i = 0; i < cols.Count; i++) { shapes[i] = cols[i].WorldShape(); bodies[i] = cols[i].attachedRigidbody; boxes[i] = shapes[i].GetBounds(); }

            var now = new Dictionary<(int, int), PairState>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null) continue;
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    if (ra != null && (object)ra == (object)rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))) continue;
                    if (!WShape.Overlap(shapes[i], shapes[j])) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    var key = ia < ib ? (ia, ib) : (ib, ia);
                    now[key] = new PairState { A = a, B = b, Trigger = trigger };
                }

            var old = s_Pairs;
            s_Pairs = now;
            foreach (var kv in now)
            {
                bool stay = old.TryGetValue(kv.Key, out var prev) && prev.Trigger == kv.Value.Trigger;
                Send(kv.Value, stay ? "Stay" : "Enter");
            }
            foreach (var kv in old)
            {
                if (now.ContainsKey(kv.Key) && now[kv.Key].Trigger == kv.Value.Trigger) continue;
                var p = kv.Value;
                if (p.A == null || p.B == null) continue; // destroyed: the engine sends nothing
                if (!p.A.gameObject.activeInHierarchy || !p.B.gameObject.activeInHierarchy || !p.A.enabled || !p.B.enabled) continue;
                Send(p, "Exit");
            }
        }

        static void Send(PairState p, string phase)
        {
            if (p.A == null || p.B == null) return;
            if (p.Trigger)
            {
                Deliver(p.A, "OnTrigger" + phase, p.B);
                if (p.A == null || p.B == null) return;
                Deliver(p.B, "OnTrigger" + phase, p.A);
            }
            else
            {
                Collision forA = MakeCollision(p.A, p.B), forB = MakeCollision(p.B, p.A);
                Deliver(p.A, "OnCollision" + phase, forA);
                if (p.A == null || p.B == null) return;
                Deliver(p.B, "OnCollision" + phase, forB);
            }
        }

        /// <summary>
        /// Each Collision gets exactly one contact, taken from the closest points between the two
        /// shapes, while Unity can report several contact points for one collision.
        /// </summary>
        static Collision MakeCollision(Collider self, Collider other)
        {
            Vector3 sp = self.ClosestPointInternal(other.bounds.center);
            Vector3 op = other.ClosestPointInternal(sp);
            Vector3 n = sp - op; if (n.sqrMagnitude < 1e-12f) n = self.bounds.center - other.bounds.center;
            Vector3 va = self.attachedRigidbody != null ? self.attachedRigidbody.velocity : Vector3.zero;
            Vector3 vb = other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector3.zero;
            return new Collision
            {
                m_Collider = other,
                m_RelativeVelocity = vb - va,
                m_Contacts = new[] { new ContactPoint { m_Point = op, m_Normal = n.normalized, m_This = self, m_Other = other, m_Separation = -(sp - op).magnitude } },
            };
        }

        // The collider's GameObject gets the message, and so does its rigidbody's GameObject when that is another one.
        static void Deliver(Collider target, string message, object arg)
        {
            GameObject go = target.gameObject;
            var rb = target.attachedRigidbody;
            var targets = rb != null && rb.gameObject != go ? new[] { go, rb.gameObject } : new[] { go };
            Messaging.Send(targets, message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>A collider's shape in world space: a capsule (segment A-B with radius R; a sphere when A==B) or an oriented box.</summary>
    internal struct WShape
    {
        public bool Box;
        public Vector3 A, B; public float R;             // capsule / sphere
        public Vector3 C, X, Y, Z, H;                     // box: centre, unit axes, half extents

        public static WShape Capsule(Vector3 a, Vector3 b, float r) => new WShape { A = a, B = b, R = r };
        public static WShape MakeBox(Vector3 c, Quaternion q, Vector3 h)
            => new WShape { Box = true, C = c, X = q * Vector3.right, Y = q * Vector3.up, Z = q * Vector3.forward, H = h };

        Vector3 ToLocal(Vector3 p) { Vector3 d = p - C; return new Vector3(Vector3.Dot(d, X), Vector3.Dot(d, Y), Vector3.Dot(d, Z)); }
        Vector3 ToWorld(Vector3 l) => C + X * l.x + Y * l.y + Z * l.z;
        Vector3 DirToWorld(Vector3 l) => X * l.x + Y * l.y + Z * l.z;

        public Vector3 ClosestPoint(Vector3 p)
        {
            if (Box)
            {
                Vector3 l = ToLocal(p);
                return ToWorld(new Vector3(Mathf.Clamp(l.x, -H.x, H.x), Mathf.Clamp(l.y, -H.y, H.y), Mathf.Clamp(l.z, -H.z, H.z)));
            }
            Vector3 s = ClosestOnSegment(A, B, p);
            Vector3 d = p - s;
            float m = d.magnitude;
            return m <= R ? p : s + d * (R / m);
        }

        public Bounds GetBounds()
        {
            if (Box)
            {
                Vector3 e = new Vector3(
                    Mathf.Abs(X.x) * H.x + Mathf.Abs(Y.x) * H.y + Mathf.Abs(Z.x) * H.z,
                    Mathf.Abs(X.y) * H.x + Mathf.Abs(Y.y) * H.y + Mathf.Abs(Z.y) * H.z,
                    Mathf.Abs(X.z) * H.x + Mathf.Abs(Y.z) * H.y + Mathf.Abs(Z.z) * H.z);
                return new Bounds(C, e * 2f);
            }
            Vector3 min = Vector3.Min(A, B) - Vector3.one * R, max = Vector3.Max(A, B) + Vector3.one * R;
            return new Bounds((min + max) * 0.5f, max - min);
        }

        static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float l2 = ab.sqrMagnitude;
            if (l2 < 1e-12f) return a;
            float t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / l2);
            return a + ab * t;
        }

        /// <summary>Casts a sphere of radius r (0 = a ray) from o along unit dir d. Shapes that already hold the start are not hit.</summary>
        public bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 normal)
        {
            t = 0f; normal = Vector3.zero;
            if (Box) return CastBox(o, d, r, out t, out normal);
            float rr = R + r;
            Vector3 s0 = ClosestOnSegment(A, B, o);
            if ((o - s0).sqrMagnitude <= rr * rr) return false;
            float best = float.PositiveInfinity;
            // the body between the ends
            Vector3 ba = B - A, oa = o - A;
            float baba = Vector3.Dot(ba, ba);
            if (baba > 1e-12f)
            {
                float bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa), rdoa = Vector3.Dot(d, oa), oaoa = Vector3.Dot(oa, oa);
                float qa = baba - bard * bard, qb = baba * rdoa - baoa * bard, qc = baba * oaoa - baoa * baoa - rr * rr * baba;
                float h = qb * qb - qa * qc;
                if (qa > 1e-12f && h >= 0f)
                {
                    float tt = (-qb - Mathf.Sqrt(h)) / qa;
                    float y = baoa + tt * bard;
                    if (tt >= 0f && y > 0f && y < baba) best = tt;
                }
            }
            foreach (var c in baba > 1e-12f ? new[] { A, B } : new[] { A })
            {
                Vector3 oc = o - c;
                float b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - rr * rr, h = b * b - cc;
                if (h < 0f) continue;
                float tt = -b - Mathf.Sqrt(h);
                if (tt >= 0f && tt < best) best = tt;
            }
            if (float.IsPositiveInfinity(best)) return false;
            t = best;
            Vector3 p = o + d * t;
            normal = (p - ClosestOnSegment(A, B, p)).normalized;
            return true;
        }

        bool CastBox(Vector3 o, Vector3 d, float r, out float t, out Vector3 normal)
        {
            t = 0f; normal = Vector3.zero;
            Vector3 lo = ToLocal(o);
            Vector3 ld = new Vector3(Vector3.Dot(d, X), Vector3.Dot(d, Y), Vector3.Dot(d, Z));
            Vector3 h = H + Vector3.one * r; // a sphere sweep is taken as a ray against the box grown by the radius
            if (Mathf.Abs(lo.x) <= h.x && Mathf.Abs(lo.y) <= h.y && Mathf.Abs(lo.z) <= h.z) return false;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = lo[i], di = ld[i], hi = h[i];
                if (Mathf.Abs(di) < 1e-12f) { if (oi < -hi || oi > hi) return false; continue; }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                float s = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false;
            t = tmin;
            Vector3 ln = Vector3.zero; ln[axis] = sign;
            normal = DirToWorld(ln);
            return true;
        }

        // ---- overlap of two shapes ----
        public static bool Overlap(WShape s, WShape o)
        {
            if (!s.Box && !o.Box) return SegSegDist2(s.A, s.B, o.A, o.B) <= (s.R + o.R) * (s.R + o.R);
            if (s.Box && o.Box) return BoxBox(s, o);
            WShape box = s.Box ? s : o, cap = s.Box ? o : s;
            return SegBoxDist2(cap.A, cap.B, box) <= cap.R * cap.R;
        }

        static float SegBoxDist2(Vector3 a, Vector3 b, WShape box)
        {
            // distance from the box to a point moving along the segment is convex: search its minimum
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40 && hi - lo > 1e-5f; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (PointBoxDist2(Vector3.LerpUnclamped(a, b, m1), box) <= PointBoxDist2(Vector3.LerpUnclamped(a, b, m2), box)) hi = m2; else lo = m1;
            }
            return PointBoxDist2(Vector3.LerpUnclamped(a, b, (lo + hi) * 0.5f), box);
        }
        static float PointBoxDist2(Vector3 p, WShape box) => (box.ClosestPoint(p) - p).sqrMagnitude;

        static bool BoxBox(WShape a, WShape b)
        {
            Vector3[] ax = { a.X, a.Y, a.Z }, bx = { b.X, b.Y, b.Z };
            Vector3 d = b.C - a.C;
            var axes = new List<Vector3>(15);
            axes.AddRange(ax); axes.AddRange(bx);
            foreach (var u in ax) foreach (var v in bx) { Vector3 c = Vector3.Cross(u, v); if (c.sqrMagnitude > 1e-10f) axes.Add(c.normalized); }
            foreach (var l in axes)
            {
                float ra = a.H.x * Mathf.Abs(Vector3.Dot(a.X, l)) + a.H.y * Mathf.Abs(Vector3.Dot(a.Y, l)) + a.H.z * Mathf.Abs(Vector3.Dot(a.Z, l));
                float rb = b.H.x * Mathf.Abs(Vector3.Dot(b.X, l)) + b.H.y * Mathf.Abs(Vector3.Dot(b.Y, l)) + b.H.z * Mathf.Abs(Vector3.Dot(b.Z, l));
                if (Mathf.Abs(Vector3.Dot(d, l)) > ra + rb) return false;
            }
            return true;
        }

        static float SegSegDist2(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
            float s, t;
            if (a <= 1e-12f && e <= 1e-12f) return r.sqrMagnitude;
            if (a <= 1e-12f) { s = 0f; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= 1e-12f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            return ((p1 + d1 * s) - (p2 + d2 * t)).sqrMagnitude;
        }
    }
}

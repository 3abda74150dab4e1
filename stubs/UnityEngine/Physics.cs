// Stand-in for the Unity engine (UnityEngine): colliders as plain shapes, Raycast/OverlapSphere, trigger messages; Rigidbody holds values (no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Collide = 2
    }

    public enum CollisionFlags
    {
        None = 0,
        Below = 4
    }

    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < builtIn.Length; i++)
            {
                if (builtIn[i].Length > 0 && builtIn[i] == layerName)
                    return i;
            }
            return -1;
        }
    }

    public struct RaycastHit
    {
        internal Collider colliderValue;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public Collider collider
        {
            get { return colliderValue; }
        }

        public Transform transform
        {
            get { return colliderValue != null ? colliderValue.transform : null; }
        }
    }

    public class Rigidbody : Component
    {
        // Only an impulse changes velocity; nothing moves by itself.
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse && mass > 0f)
                velocity += force / mass;
            else if (mode == ForceMode.VelocityChange)
                velocity += force;
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null)
                        return r;
                }
                return null;
            }
        }

        public abstract Bounds bounds { get; }

        // Nearest point of the shape to p (p itself when inside).
        public abstract Vector3 ClosestPoint(Vector3 position);

        // Entry distance along a normalized ray; false when missed or when the ray starts inside.
        internal abstract bool RayHit(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal);

        // The shape as a capsule (segment a-b, radius r); false for boxes.
        internal virtual bool Segment(out Vector3 a, out Vector3 b, out float r)
        {
            a = b = Vector3.zero;
            r = 0f;
            return false;
        }

        internal static float MaxAbs(Vector3 v)
        {
            return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z)));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 h = size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 c = center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                    b.Encapsulate(transform.TransformPoint(c));
                }
                return b;
            }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position) - center;
            Vector3 h = size * 0.5f;
            p = new Vector3(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y), Mathf.Clamp(p.z, -h.z, h.z));
            return transform.TransformPoint(p + center);
        }

        internal override bool RayHit(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 o = transform.InverseTransformPoint(origin) - center;
            Vector3 d = transform.InverseTransformPoint(origin + dir) - center - o;
            Vector3 h = size * 0.5f;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -h[i] || o[i] > h[i])
                        return false;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i];
                float t2 = (h[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    float s = t1;
                    t1 = t2;
                    t2 = s;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                }
                tMax = Math.Min(tMax, t2);
            }
            if (tMin > tMax || tMin < 0f || axis < 0)
                return false;
            distance = tMin;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            normal = transform.TransformDirection(n).normalized;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal Vector3 WorldCenter
        {
            get { return transform.TransformPoint(center); }
        }

        internal float WorldRadius
        {
            get { return radius * MaxAbs(transform.lossyScale); }
        }

        public override Bounds bounds
        {
            get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f); }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c = WorldCenter;
            Vector3 d = position - c;
            return d.magnitude <= WorldRadius ? position : c + d.normalized * WorldRadius;
        }

        internal override bool Segment(out Vector3 a, out Vector3 b, out float r)
        {
            a = b = WorldCenter;
            r = WorldRadius;
            return true;
        }

        internal override bool RayHit(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            return Physics.RayCapsule(this, origin, dir, out distance, out normal);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override bool Segment(out Vector3 a, out Vector3 b, out float r)
        {
            return Physics.CapsuleSegment(transform, center, radius, height, direction, out a, out b, out r);
        }

        public override Bounds bounds
        {
            get { return Physics.CapsuleBounds(this); }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            return Physics.CapsuleClosest(this, position);
        }

        internal override bool RayHit(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            return Physics.RayCapsule(this, origin, dir, out distance, out normal);
        }
    }

    // Moves its transform by what it is told; always grounded.
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled)
                return CollisionFlags.None;
            transform.position += motion;
            return CollisionFlags.Below;
        }

        internal override bool Segment(out Vector3 a, out Vector3 b, out float r)
        {
            return Physics.CapsuleSegment(transform, center, radius, height, 1, out a, out b, out r);
        }

        public override Bounds bounds
        {
            get { return Physics.CapsuleBounds(this); }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            return Physics.CapsuleClosest(this, position);
        }

        internal override bool RayHit(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            return Physics.RayCapsule(this, origin, dir, out distance, out normal);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;

        public static bool queriesHitTriggers { get; set; } = true;

        static readonly List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();

        // ---- queries ----

        static List<Collider> Colliders(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            List<Collider> list = new List<Collider>();
            foreach (Component c in Engine.components)
            {
                Collider col = c as Collider;
                if (col == null || !Usable(col) || ((1 << col.gameObject.layer) & layerMask) == 0)
                    continue;
                if (col.isTrigger && !triggers)
                    continue;
                list.Add(col);
            }
            return list;
        }

        static bool Usable(Collider c)
        {
            return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.InPrefab;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] all = Hits(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = new RaycastHit();
            if (all.Length == 0)
                return false;
            hitInfo = all[0];
            return true;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        // Every hit, nearest first.
        static RaycastHit[] Hits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
                return hits.ToArray();
            foreach (Collider c in Colliders(layerMask, queryTriggerInteraction))
            {
                float d;
                Vector3 n;
                if (!c.RayHit(origin, dir, out d, out n) || d > maxDistance)
                    continue;
                RaycastHit h = new RaycastHit();
                h.colliderValue = c;
                h.distance = d;
                h.point = origin + dir * d;
                h.normal = n;
                hits.Add(h);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Colliders(layerMask, queryTriggerInteraction))
            {
                if ((c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
                    list.Add(c);
            }
            return list.ToArray();
        }

        // ---- triggers ----

        internal static void Clear()
        {
            touching.Clear();
        }

        internal static void Forget(GameObject go)
        {
            touching.RemoveAll(p => p.Key.destroyed || p.Value.destroyed);
        }

        // Sends OnTriggerEnter/OnTriggerExit when a CharacterController or a collider with a Rigidbody starts/stops overlapping a trigger.
        internal static void CheckTriggers()
        {
            touching.RemoveAll(p => !Usable(p.Key) || !Usable(p.Value));
            List<Collider> all = new List<Collider>();
            foreach (Component c in Engine.components)
            {
                Collider col = c as Collider;
                if (col != null && Usable(col))
                    all.Add(col);
            }
            List<KeyValuePair<Collider, Collider>> enters = new List<KeyValuePair<Collider, Collider>>();
            List<KeyValuePair<Collider, Collider>> exits = new List<KeyValuePair<Collider, Collider>>();
            foreach (Collider mover in all)
            {
                if (!(mover is CharacterController) && mover.attachedRigidbody == null)
                    continue;
                foreach (Collider trigger in all)
                {
                    if (!trigger.isTrigger || trigger == mover || trigger.gameObject == mover.gameObject)
                        continue;
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(mover, trigger);
                    KeyValuePair<Collider, Collider> back = new KeyValuePair<Collider, Collider>(trigger, mover);
                    bool known = touching.Contains(pair) || touching.Contains(back) || enters.Contains(back);
                    bool overlap = Overlap(mover, trigger);
                    if (overlap && !known)
                        enters.Add(pair);
                    else if (!overlap && touching.Contains(pair))
                        exits.Add(pair);
                }
            }
            foreach (KeyValuePair<Collider, Collider> p in exits)
            {
                touching.Remove(p);
                Send(p.Value, "OnTriggerExit", p.Key);
                Send(p.Key, "OnTriggerExit", p.Value);
            }
            foreach (KeyValuePair<Collider, Collider> p in enters)
            {
                touching.Add(p);
                Send(p.Value, "OnTriggerEnter", p.Key);
                Send(p.Key, "OnTriggerEnter", p.Value);
            }
        }

        static void Send(Collider to, string message, Collider other)
        {
            if (to.destroyed || other.destroyed)
                return;
            foreach (Component c in to.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                    Engine.CallMessage(c, message, other);
            }
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 a0, a1, b0, b1;
            float ra, rb;
            bool aCaps = a.Segment(out a0, out a1, out ra);
            bool bCaps = b.Segment(out b0, out b1, out rb);
            if (aCaps && bCaps)
                return SegmentDistance(a0, a1, b0, b1) <= ra + rb;
            if (!aCaps && !bCaps)
                return a.bounds.Intersects(b.bounds);
            Collider box = aCaps ? b : a;
            Vector3 p0 = aCaps ? a0 : b0;
            Vector3 p1 = aCaps ? a1 : b1;
            float r = aCaps ? ra : rb;
            for (int i = 0; i <= 8; i++)
            {
                Vector3 p = Vector3.LerpUnclamped(p0, p1, i / 8f);
                if ((box.ClosestPoint(p) - p).sqrMagnitude <= r * r)
                    return true;
            }
            return false;
        }

        // ---- capsule helpers ----

        internal static bool CapsuleSegment(Transform t, Vector3 center, float radius, float height, int direction,
            out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            Vector3 s = t.lossyScale;
            float along = Math.Abs(s[direction]);
            float across = direction == 0 ? Math.Max(Math.Abs(s.y), Math.Abs(s.z))
                : direction == 2 ? Math.Max(Math.Abs(s.x), Math.Abs(s.y)) : Math.Max(Math.Abs(s.x), Math.Abs(s.z));
            r = radius * across;
            float half = Math.Max(height * along * 0.5f - r, 0f);
            Vector3 c = t.TransformPoint(center);
            Vector3 w = (t.rotation * axis).normalized;
            a = c - w * half;
            b = c + w * half;
            return true;
        }

        internal static Bounds CapsuleBounds(Collider c)
        {
            Vector3 a, b;
            float r;
            c.Segment(out a, out b, out r);
            Bounds bo = new Bounds(a, Vector3.one * r * 2f);
            bo.Encapsulate(new Bounds(b, Vector3.one * r * 2f));
            return bo;
        }

        internal static Vector3 CapsuleClosest(Collider c, Vector3 p)
        {
            Vector3 a, b;
            float r;
            c.Segment(out a, out b, out r);
            Vector3 q = ClosestOnSegment(a, b, p);
            Vector3 d = p - q;
            return d.magnitude <= r ? p : q + d.normalized * r;
        }

        static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            if (len < 1e-12f)
                return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        // Ray against a capsule (a sphere when its segment is a point).
        internal static bool RayCapsule(Collider c, Vector3 o, Vector3 d, out float distance, out Vector3 normal)
        {
            Vector3 a, b;
            float r;
            c.Segment(out a, out b, out r);
            distance = 0f;
            normal = Vector3.zero;
            if ((ClosestOnSegment(a, b, o) - o).sqrMagnitude < r * r)
                return false;
            float best = float.PositiveInfinity;
            float t;
            if (RaySphere(o, d, a, r, out t))
                best = Math.Min(best, t);
            if (RaySphere(o, d, b, r, out t))
                best = Math.Min(best, t);
            Vector3 ab = b - a;
            float len = ab.magnitude;
            if (len > 1e-6f)
            {
                Vector3 axis = ab / len;
                Vector3 oa = o - a;
                Vector3 dp = d - axis * Vector3.Dot(d, axis);
                Vector3 op = oa - axis * Vector3.Dot(oa, axis);
                float qa = Vector3.Dot(dp, dp);
                float qb = 2f * Vector3.Dot(dp, op);
                float qc = Vector3.Dot(op, op) - r * r;
                float disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-12f && disc >= 0f)
                {
                    t = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
                    float s = Vector3.Dot(oa + d * t, axis);
                    if (t >= 0f && s >= 0f && s <= len)
                        best = Math.Min(best, t);
                }
            }
            if (float.IsPositiveInfinity(best))
                return false;
            distance = best;
            Vector3 p = o + d * best;
            normal = (p - ClosestOnSegment(a, b, p)).normalized;
            return true;
        }

        static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d);
            float cc = Vector3.Dot(m, m) - r * r;
            t = 0f;
            float disc = b * b - cc;
            if (disc < 0f)
                return false;
            t = -b - (float)Math.Sqrt(disc);
            return t >= 0f;
        }

        // Distance between segments p1-q1 and p2-q2.
        static float SegmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 d1 = q1 - p1;
            Vector3 d2 = q2 - p2;
            Vector3 r = p1 - p2;
            float a = Vector3.Dot(d1, d1);
            float e = Vector3.Dot(d2, d2);
            float f = Vector3.Dot(d2, r);
            float s;
            float t;
            if (a <= 1e-9f && e <= 1e-9f)
                return r.magnitude;
            if (a <= 1e-9f)
            {
                s = 0f;
                t = Mathf.Clamp01(f / e);
            }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= 1e-9f)
                {
                    t = 0f;
                    s = Mathf.Clamp01(-c / a);
                }
                else
                {
                    float b = Vector3.Dot(d1, d2);
                    float denom = a * e - b * b;
                    s = denom != 0f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f)
                    {
                        t = 0f;
                        s = Mathf.Clamp01(-c / a);
                    }
                    else if (t > 1f)
                    {
                        t = 1f;
                        s = Mathf.Clamp01((b - c) / a);
                    }
                }
            }
            return ((p1 + d1 * s) - (p2 + d2 * t)).magnitude;
        }
    }
}

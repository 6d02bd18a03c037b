// Stand-in for Unity's physics as the scripts use it: colliders (box, mesh) with world bounds and ray tests,
// Bounds, Ray, RaycastHit, and the trigger messages (OnTriggerEnter / OnTriggerExit) sent when colliders,
// one of them a trigger, start or stop overlapping. Plain geometry, no rigid bodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } }
        public Vector3 direction { get { return m_Direction; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    /// <summary>An axis-aligned box.</summary>
    public struct Bounds
    {
        Vector3 m_Center;
        Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

        public Vector3 min { get { return m_Center - m_Extents; } }
        public Vector3 max { get { return m_Center + m_Extents; } }

        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            lo = new Vector3(Math.Min(lo.x, point.x), Math.Min(lo.y, point.y), Math.Min(lo.z, point.z));
            hi = new Vector3(Math.Max(hi.x, point.x), Math.Max(hi.y, point.y), Math.Max(hi.z, point.z));
            m_Center = (lo + hi) * 0.5f;
            m_Extents = (hi - lo) * 0.5f;
        }

        public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
    }

    public class Collider : Component
    {
        static readonly Registry<Collider> colliders = new Registry<Collider>();
        // Pairs that overlapped at the last trigger step, kept apart from the colliders' fields so that a
        // copy made by Instantiate starts with none.
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(new PairComparer());

        public Collider() { colliders.Add(this); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The world box around the collider's local shape.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                Vector3 lo = local.min, hi = local.max;
                var b = new Bounds(transform.TransformPoint(lo), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
                return b;
            }
        }

        /// <summary>The shape's box in the object's own space.</summary>
        internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

        /// <summary>The first point where the ray meets this collider alone, within maxDistance. A miss leaves
        /// hitInfo empty (its collider null).</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!enabled || !gameObject.activeInHierarchy) return false;
            // In local space the ray keeps its parameter: world point origin + t * direction maps to
            // localOrigin + t * localStep.
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            if (!LocalRaycast(o, d, out float t) || t < 0f || t > maxDistance) return false;
            hitInfo.point = ray.GetPoint(t);
            hitInfo.collider = this;
            return true;
        }

        internal virtual bool LocalRaycast(Vector3 o, Vector3 d, out float t)
        {
            return RayBox(LocalBounds(), o, d, out t);
        }

        /// <summary>Slab test: where the ray enters the box (0 when it starts inside).</summary>
        internal static bool RayBox(Bounds box, Vector3 o, Vector3 d, out float t)
        {
            t = 0f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 lo = box.min, hi = box.max;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > near) near = t1;
                if (t2 < far) far = t2;
                if (near > far || far < 0f) return false;
            }
            t = Math.Max(near, 0f);
            return true;
        }

        /// <summary>Once a frame: for each pair of active, enabled colliders, at least one a trigger, whose
        /// world bounds begin to overlap, both objects get OnTriggerEnter with the other collider; when they
        /// stop overlapping, OnTriggerExit. A pair that loses a collider (destroyed, disabled, inactive) is
        /// dropped without a message.</summary>
        public static void StepTriggers()
        {
            var live = colliders.Live().Where(c => c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy).ToList();
            var liveSet = new HashSet<Collider>(live, ReferenceEqualityComparer.Instance);
            lock (touching) touching.RemoveWhere(p => !liveSet.Contains(p.Item1) || !liveSet.Contains(p.Item2));
            var boxes = live.Select(c => c.bounds).ToList();
            var entered = new List<(Collider, Collider)>();
            var exited = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    bool now = Overlap(boxes[i], boxes[j]);
                    bool was;
                    lock (touching) was = touching.Contains((a, b));
                    if (now && !was) entered.Add((a, b));
                    else if (!now && was) exited.Add((a, b));
                }
            foreach (var p in exited)
            {
                lock (touching) touching.Remove(p);
                Send(p, "OnTriggerExit");
            }
            foreach (var p in entered)
            {
                lock (touching) touching.Add(p);
                Send(p, "OnTriggerEnter");
            }
        }

        static void Send((Collider, Collider) p, string message)
        {
            Collider a = p.Item1, b = p.Item2;
            if (a != null && b != null) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            if (a != null && b != null) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Overlap with some depth on every axis; boxes that only touch do not count.</summary>
        static bool Overlap(Bounds a, Bounds b)
        {
            const float eps = 1e-4f;
            Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
            return a0.x < b1.x - eps && b0.x < a1.x - eps
                && a0.y < b1.y - eps && b0.y < a1.y - eps
                && a0.z < b1.z - eps && b0.z < a1.z - eps;
        }

        /// <summary>A pair is the same pair in either order, compared by identity.</summary>
        class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) x, (Collider, Collider) y)
            {
                return (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2))
                    || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
            }
            public int GetHashCode((Collider, Collider) p)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item1)
                    ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item2);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBounds() { return new Bounds(Vector3.zero, size); }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal override Bounds LocalBounds() { return sharedMesh == null ? base.LocalBounds() : sharedMesh.bounds; }

        /// <summary>The nearest triangle of the mesh the ray crosses (either face).</summary>
        internal override bool LocalRaycast(Vector3 o, Vector3 d, out float t)
        {
            t = 0f;
            if (sharedMesh == null) return false;
            Vector3[] v = sharedMesh.vertices;
            int[] tri = sharedMesh.triangles;
            bool hit = false;
            float best = float.PositiveInfinity;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = v[tri[i]], b = v[tri[i + 1]], c = v[tri[i + 2]];
                Vector3 e1 = b - a, e2 = c - a;
                Vector3 p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (Math.Abs(det) < 1e-12f) continue;
                float inv = 1f / det;
                Vector3 s = o - a;
                float u = Vector3.Dot(s, p) * inv;
                if (u < 0f || u > 1f) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(d, q) * inv;
                if (w < 0f || u + w > 1f) continue;
                float k = Vector3.Dot(e2, q) * inv;
                if (k < 0f || k >= best) continue;
                best = k; hit = true;
            }
            if (hit) t = best;
            return hit;
        }
    }
}

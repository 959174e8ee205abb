// Stand-in for the Unity engine (headless): colliders placed by their Transforms, and the registry of live scene components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keeps the live components of one kind (added when attached or copied); destroyed ones drop out.</summary>
    internal sealed class ComponentSet<T> where T : Component
    {
        readonly List<T> m_Items = new List<T>();
        readonly HashSet<T> m_Set = new HashSet<T>(ReferenceEqualityComparer.Instance);
        public void Add(T item) { if (m_Set.Add(item)) m_Items.Add(item); }
        /// <summary>Live items (not destroyed) in order of creation; when activeOnly, only those on active GameObjects.</summary>
        public List<T> Snapshot(bool activeOnly)
        {
            var list = new List<T>(m_Items.Count);
            for (int i = 0; i < m_Items.Count; i++)
            {
                T c = m_Items[i];
                if (c == null) { m_Set.Remove(c); m_Items.RemoveAt(i); i--; continue; }
                // assets (prefab placeholders outside every scene) never take part
                if (activeOnly && (c.m_GameObject == null || c.m_GameObject.m_Scene == null || !c.m_GameObject.activeInHierarchy)) continue;
                list.Add(c);
            }
            return list;
        }
    }

    public class Collider : Component
    {
        static readonly ComponentSet<Collider> s_All = new ComponentSet<Collider>();
        bool m_Enabled = true;

        internal override void OnEngineAttached() { base.OnEngineAttached(); s_All.Add(this); }
        internal override void OnEngineCopied() { base.OnEngineCopied(); s_All.Add(this); }

        /// <summary>Colliders that take part in physics: enabled and on an active GameObject.</summary>
        internal static IEnumerable<Collider> Live()
        {
            foreach (var c in s_All.Snapshot(true)) if (c.m_Enabled) yield return c;
        }

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual WShape WorldShape() => WShape.Capsule(transform.position, transform.position, 0f);
        internal Vector3 ClosestPointInternal(Vector3 p) => WorldShape().ClosestPoint(p);

        public Bounds bounds => m_Enabled && gameObject.activeInHierarchy ? WorldShape().GetBounds() : new Bounds(Vector3.zero, Vector3.zero);

        internal static float MaxAbs(float a, float b) => Mathf.Max(Mathf.Abs(a), Mathf.Abs(b));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override WShape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(center);
            return WShape.Capsule(c, c, radius * MaxAbs(MaxAbs(s.x, s.y), s.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override WShape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            Vector3 h = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
            return WShape.MakeBox(transform.TransformPoint(center), transform.rotation, h);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>0 = X, 1 = Y, 2 = Z.</summary>
        public int direction { get; set; } = 1;

        internal override WShape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            int d = Mathf.Clamp(direction, 0, 2);
            float axisScale = Mathf.Abs(s[d]);
            float rScale = d == 0 ? MaxAbs(s.y, s.z) : d == 1 ? MaxAbs(s.x, s.z) : MaxAbs(s.x, s.y);
            float r = radius * rScale;
            float half = Mathf.Max(height * axisScale * 0.5f, r) - r;
            Vector3 localAxis = Vector3.zero; localAxis[d] = 1f;
            Vector3 axis = transform.rotation * localAxis;
            Vector3 c = transform.TransformPoint(center);
            return WShape.Capsule(c - axis * half, c + axis * half, r);
        }
    }

    /// <summary>Holds its mesh and flags; with no mesh data here it is never hit and never touches.</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }
}

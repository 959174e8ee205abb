// Stand-in for the Unity engine (headless): Transform hierarchy and local/world pose.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();

        internal Transform() { }

        // ---- hierarchy ----
        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent)) return;
            if (p is not null && p.m_Destroyed) p = null;
            for (var t = p; t != null; t = t.m_Parent)
                if (t == this) { Debug.LogError("Cannot set the parent: it would create a cycle."); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            var go = m_GameObject;
            bool wasActive = go.activeInHierarchy;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else SceneManagement.SceneRegistry.RemoveRoot(go);
            m_Parent = p;
            if (p != null) { p.m_Children.Add(this); SceneManagement.SceneRegistry.SetSceneRecursive(go, p.m_GameObject.m_Scene); }
            else SceneManagement.SceneRegistry.AddRoot(go.m_Scene ?? SceneManagement.SceneRegistry.TargetScene, go);
            if (worldPositionStays)
            {
                rotation = wr; position = wp;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (wasActive != go.activeInHierarchy) Lifecycle.HierarchyActiveChanged(go);
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public int childCount => m_Children.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.m_Children) if (!c.m_Destroyed && c.m_GameObject.GetEngineName() == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public int GetSiblingIndex() => m_Parent != null ? m_Parent.m_Children.IndexOf(this) : SceneManagement.SceneRegistry.RootIndex(m_GameObject);
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) { SceneManagement.SceneRegistry.SetRootIndex(m_GameObject, index); return; }
            var list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }
        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        // ---- local pose ----
        internal virtual Vector3 GetLocalPosition() => m_LocalPosition;
        internal virtual void SetLocalPosition(Vector3 v) => m_LocalPosition = v;
        public Vector3 localPosition { get => GetLocalPosition(); set => SetLocalPosition(value); }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = Norm(value); }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
        static Quaternion Norm(Quaternion q)
        {
            float m = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return m > 0f ? new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m) : Quaternion.identity;
        }

        // ---- world pose ----
        public Vector3 position
        {
            get => m_Parent != null ? m_Parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation;
            set => m_LocalRotation = Norm(m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_LocalScale;
                // Only the local scales are multiplied axis by axis, ignoring the ancestors'
                // rotations, whereas Unity's lossyScale takes rotation into account, so a rotated
                // parent with non-uniform scale gives a different result here.
                for (var t = m_Parent; t != null; t = t.m_Parent) s = Vector3.Scale(s, t.m_LocalScale);
                return s;
            }
        }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(localPosition, m_LocalRotation, m_LocalScale);
                return m_Parent != null ? m_Parent.localToWorldMatrix * m : m;
            }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        // ---- conversions ----
        public Vector3 TransformPoint(Vector3 p)
        {
            for (var t = this; t != null; t = t.m_Parent) p = t.m_LocalRotation * Vector3.Scale(p, t.m_LocalScale) + t.localPosition;
            return p;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
            return InvScale(Quaternion.Inverse(m_LocalRotation) * (p - localPosition), m_LocalScale);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        static Vector3 InvScale(Vector3 v, Vector3 s) => new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));

        // ---- motion ----
        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : TransformDirection(translation);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }
}

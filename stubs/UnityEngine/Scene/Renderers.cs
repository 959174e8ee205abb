// Stand-in for the Unity engine (headless): renderers, meshes, lines and lights as data holders that keep what is set.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        HashSet<Material> m_Instances = new HashSet<Material>(ReferenceEqualityComparer.Instance);
        bool m_Enabled = true;

        internal override void OnEngineCopied()
        {
            base.OnEngineCopied();
            m_Materials = (Material[])m_Materials.Clone();
            m_Instances = new HashSet<Material>(ReferenceEqualityComparer.Instance);
        }

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>Nothing is drawn here: a renderer counts as visible when it is enabled on an active GameObject.</summary>
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; else m_Materials = (Material[])m_Materials.Clone(); m_Materials[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
        }

        Material Instance(int i)
        {
            Material m = m_Materials[i];
            if (m != null && m_Instances.Contains(m)) return m;
            var copy = m != null ? new Material(m) { name = m.name + " (Instance)" } : new Material(Shader.Find("Standard")) { name = "Default-Material (Instance)" };
            m_Instances.Add(copy);
            m_Materials[i] = copy;
            return copy;
        }

        /// <summary>This renderer's own copy of its first material, made on first use as the engine does.</summary>
        public Material material
        {
            get { if (m_Materials.Length == 0) m_Materials = new Material[1]; return Instance(0); }
            set => sharedMaterial = value;
        }
        /// <summary>This renderer's own copies of all its materials.</summary>
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Instance(i); return (Material[])m_Materials.Clone(); }
            set => sharedMaterials = value;
        }

        internal virtual Mesh BoundsMesh { get { var f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; } }

    }


    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        internal override Mesh BoundsMesh => sharedMesh;
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh; bool m_Own;
        public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; m_Own = false; } }
        /// <summary>This filter's own copy of its mesh, made on first use as the engine does.</summary>
        public Mesh mesh
        {
            get
            {
                if (!m_Own)
                {
                    var copy = new Mesh();
                    if (m_Mesh != null) { copy.CopyFrom(m_Mesh); copy.name = m_Mesh.name + " Instance"; }
                    m_Mesh = copy; m_Own = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Own = true; }
        }
        internal override void OnEngineCopied() { base.OnEngineCopied(); m_Own = false; }
    }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        Color[] m_Colors = new Color[0];
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

        public Mesh() { }

        internal void CopyFrom(Mesh src)
        {
            m_Vertices = (Vector3[])src.m_Vertices.Clone(); m_Normals = (Vector3[])src.m_Normals.Clone();
            m_Uv = (Vector2[])src.m_Uv.Clone(); m_Colors = (Color[])src.m_Colors.Clone();
            m_SubMeshes = src.m_SubMeshes.ConvertAll(a => (int[])a.Clone());
            bounds = src.bounds;
        }

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); } }
        public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        public Bounds bounds { get; set; }

        public int subMeshCount
        {
            get => m_SubMeshes.Count;
            set
            {
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
                if (value >= 0 && m_SubMeshes.Count > value) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
            }
        }


        void CheckSub(int submesh) { if (submesh < 0 || submesh >= m_SubMeshes.Count) throw new IndexOutOfRangeException("Failed getting triangles. Submesh index is out of bounds."); }
        public int[] GetTriangles(int submesh) { CheckSub(submesh); return (int[])m_SubMeshes[submesh].Clone(); }
        public int[] GetIndices(int submesh) => GetTriangles(submesh);
        public void SetTriangles(int[] triangles, int submesh)
        {
            // An index past the last submesh grows the submesh list here, unlike Unity, which
            // gives an out-of-bounds error when the submesh index is not below subMeshCount.
            if (submesh >= m_SubMeshes.Count) subMeshCount = submesh + 1;
            CheckSub(submesh);
            // Indices are stored without checking them against the vertex count, unlike Unity,
            // which rejects triangles that refer to vertices out of bounds.
            m_SubMeshes[submesh] = triangles != null ? (int[])triangles.Clone() : new int[0];
        }


        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default(Bounds); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (var v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        internal override Mesh BoundsMesh => null;
    }

    /// <summary>Keeps its points, widths and colours as data.</summary>
    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];
        public int positionCount
        {
            get => m_Positions.Length;
            set { int n = Math.Max(0, value); if (n != m_Positions.Length) Array.Resize(ref m_Positions, n); }
        }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }
        public Vector3 GetPosition(int index) => index >= 0 && index < m_Positions.Length ? m_Positions[index] : Vector3.zero;
        public void SetPositions(Vector3[] positions) { if (positions == null) return; for (int i = 0; i < positions.Length && i < m_Positions.Length; i++) m_Positions[i] = positions[i]; }
        public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, m_Positions.Length); Array.Copy(m_Positions, positions, n); return n; }

        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
    }

    /// <summary>Keeps its settings as data; no trail points are recorded.</summary>
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public void Clear() { }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
    }
}

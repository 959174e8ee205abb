// Stand-in for the Unity engine (headless): UnityEngine.UI graphics — Graphic, MaskableGraphic, Text, Image, RawImage, VertexHelper, mesh effects.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Builds its mesh (OnPopulateMesh, then the mesh effects) into its CanvasRenderer when dirty
    /// (or its rect changed): once a frame after Update, or at once through Canvas.ForceUpdateCanvases.</summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultGraphicMaterial;
        public static Material defaultGraphicMaterial => s_DefaultGraphicMaterial ?? (s_DefaultGraphicMaterial = new Material((Shader)null) { name = "Default UI Material" });

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        bool m_VertsDirty = true, m_MaterialDirty = true;
        internal Rect m_LastRect;

        public virtual Color color { get => m_Color; set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual Material defaultMaterial => defaultGraphicMaterial;
        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial;
            set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); }
        }
        public virtual Material materialForRendering => material;
        public virtual Texture mainTexture => Texture2D.whiteTexture;

        public CanvasRenderer canvasRenderer
        {
            get { var cr = GetComponent<CanvasRenderer>(); return cr != null ? cr : gameObject.AddComponent<CanvasRenderer>(); }
        }
        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() => m_VertsDirty = true;
        public virtual void SetMaterialDirty() => m_MaterialDirty = true;

        /// <summary>Rebuilds what is dirty now.</summary>
        public virtual void Rebuild(CanvasUpdate executing)
        {
            if (m_Destroyed || m_GameObject == null) return;
            if (m_VertsDirty) { UpdateGeometry(); m_VertsDirty = false; }
            if (m_MaterialDirty) { UpdateMaterial(); m_MaterialDirty = false; }
        }
        internal bool IsDirty => m_VertsDirty || m_MaterialDirty;

        protected virtual void UpdateGeometry()
        {
            var vh = new VertexHelper();
            if (rectTransform != null && rectTransform.rect.width >= 0f && rectTransform.rect.height >= 0f) OnPopulateMesh(vh);
            else vh.Clear();
            foreach (var m in GetComponents<IMeshModifier>())
                if (!(m is Behaviour b) || b.isActiveAndEnabled) m.ModifyMesh(vh);
            vh.FillCanvasRenderer(canvasRenderer);
        }

        protected virtual void UpdateMaterial()
        {
            canvasRenderer.SetMaterial(materialForRendering, mainTexture);
            canvasRenderer.SetColor(Color.white);
        }

        /// <summary>Default mesh: one quad over the rect in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            vh.Clear();
            AddQuad(vh, new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMax), color, Vector2.zero, Vector2.one);
        }

        internal static void AddQuad(VertexHelper vh, Vector2 min, Vector2 max, Color32 c, Vector2 uvMin, Vector2 uvMax)
        {
            int i = vh.currentVertCount;
            vh.AddVert(new Vector3(min.x, min.y), c, new Vector2(uvMin.x, uvMin.y));
            vh.AddVert(new Vector3(min.x, max.y), c, new Vector2(uvMin.x, uvMax.y));
            vh.AddVert(new Vector3(max.x, max.y), c, new Vector2(uvMax.x, uvMax.y));
            vh.AddVert(new Vector3(max.x, min.y), c, new Vector2(uvMax.x, uvMin.y));
            vh.AddTriangle(i, i + 1, i + 2);
            vh.AddTriangle(i + 2, i + 3, i);
        }

        /// <summary>
        /// This stub returns the rect without snapping. Unity snaps it to whole pixels when its
        /// canvas is pixel-perfect in a screen-space mode.
        /// </summary>
        public Rect GetPixelAdjustedRect() => rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);

        public virtual void SetNativeSize() { }

        protected override void OnEnable() { CanvasUpdates.Add(this); SetAllDirty(); }
        protected override void OnDisable()
        {
            CanvasUpdates.Remove(this);
            var cr = m_GameObject != null ? m_GameObject.GetComponent<CanvasRenderer>() : null;
            if (cr != null) cr.Clear();
        }
        internal override void OnEngineCopied() => SetAllDirty();
    }

    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    /// <summary>The canvas update: layouts, then rebuilds of dirty graphics. Runs every frame after Update
    /// and coroutines (through EngineLoop.FrameUpdate), and on Canvas.ForceUpdateCanvases.</summary>
    internal static class CanvasUpdates
    {
        static readonly List<UIBehaviour> s_Live = new List<UIBehaviour>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register() => EngineLoop.FrameUpdate += Run;

        internal static void Add(UIBehaviour b) { if (!s_Live.Contains(b)) s_Live.Add(b); }
        internal static void Remove(UIBehaviour b) => s_Live.Remove(b);

        internal static void Run()
        {
            s_Live.RemoveAll(b => b == null);
            var live = s_Live.ToArray();
            foreach (var b in live)
                if (b is LayoutGroup lg) lg.SetLayoutNow();
            foreach (var b in live)
            {
                if (!(b is Graphic g) || g == null || !g.isActiveAndEnabled) continue;
                var rt = g.rectTransform;
                var r = rt != null ? rt.rect : default(Rect);
                if (r != g.m_LastRect) { g.m_LastRect = r; g.SetVerticesDirty(); }
                if (g.IsDirty) g.Rebuild(CanvasUpdate.PreRender);
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>Text: holds the string and its settings; there is no font rendering, so no glyph mesh is made.</summary>
    public class Text : MaskableGraphic
    {
        [TextArea(3, 10)] [SerializeField] protected string m_Text = string.Empty;
        Font m_Font;
        int m_FontSize = 14;
        FontStyle m_FontStyle;
        TextAnchor m_Alignment;

        public virtual string text
        {
            get => m_Text;
            set { value = value ?? string.Empty; if (m_Text == value) return; m_Text = value; SetVerticesDirty(); }
        }
        public int fontSize { get => m_FontSize; set { m_FontSize = value; SetVerticesDirty(); } }
        public TextAnchor alignment { get => m_Alignment; set { m_Alignment = value; SetVerticesDirty(); } }
        public override Texture mainTexture => Texture2D.whiteTexture;

        protected override void OnPopulateMesh(VertexHelper toFill) => toFill.Clear();
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        [SerializeField] Sprite m_Sprite;
        Sprite m_OverrideSprite;
        /// <summary>
        /// No member here assigns m_Type, m_FillMethod or m_FillOrigin, so every Image draws as
        /// Simple. Unity's Image exposes type, fillMethod and fillOrigin, and meshes Sliced and
        /// Tiled sprites as nine-slice and tiled quads.
        /// </summary>
        Type m_Type;
        FillMethod m_FillMethod = FillMethod.Radial360;
        float m_FillAmount = 1f;
        int m_FillOrigin;

        public Sprite sprite { get => m_Sprite; set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; set { m_OverrideSprite = value; SetAllDirty(); } }
        public float fillAmount { get => m_FillAmount; set { float v = Mathf.Clamp01(value); if (v == m_FillAmount) return; m_FillAmount = v; SetVerticesDirty(); } }
        public bool preserveAspect { get; set; }
        public override Texture mainTexture => overrideSprite != null && overrideSprite.texture != null ? overrideSprite.texture : Texture2D.whiteTexture;

        /// <summary>Makes the rect the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            var s = overrideSprite;
            if (s == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            // This stub uses the sprite's pixel rect directly. Unity divides the rect by the
            // image's pixelsPerUnit (the sprite's pixels per unit over the canvas reference, both
            // 100 by default), so the two agree only when those values match.
            rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
            SetAllDirty();
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            var r = GetPixelAdjustedRect();
            var s = overrideSprite;
            if (preserveAspect && s != null && s.rect.width > 0f && s.rect.height > 0f)
            {
                float spriteRatio = s.rect.width / s.rect.height, rectRatio = r.height > 0f ? r.width / r.height : 0f;
                if (spriteRatio > rectRatio) { float h = r.width / spriteRatio; r.y += (r.height - h) * 0.5f; r.height = h; }
                else { float w = r.height * spriteRatio; r.x += (r.width - w) * 0.5f; r.width = w; }
            }
            // Here the UVs span the whole texture. Unity's Image takes them from the sprite's
            // outer UV, which covers a smaller range when the sprite sits in an atlas or a sheet.
            Vector2 min = r.min, max = r.max, uvMin = Vector2.zero, uvMax = Vector2.one;
            if (m_Type == Type.Filled)
            {
                if (m_FillAmount <= 0f) return;
                if (m_FillMethod == FillMethod.Horizontal)
                {
                    float w = r.width * m_FillAmount;
                    if (m_FillOrigin == 1) { min.x = max.x - w; uvMin.x = 1f - m_FillAmount; } else { max.x = min.x + w; uvMax.x = m_FillAmount; }
                }
                else if (m_FillMethod == FillMethod.Vertical)
                {
                    float h = r.height * m_FillAmount;
                    if (m_FillOrigin == 1) { min.y = max.y - h; uvMin.y = 1f - m_FillAmount; } else { max.y = min.y + h; uvMax.y = m_FillAmount; }
                }
                // radial fills keep the whole quad (the cut-out is a drawing matter)
            }
            AddQuad(toFill, min, max, color, uvMin, uvMax);
        }
    }

    public class RawImage : MaskableGraphic
    {
        Texture m_Texture;
        /// <summary>
        /// This field has no setter here, so the whole texture is always drawn. Unity's RawImage
        /// exposes it as the settable uvRect.
        /// </summary>
        Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get => m_Texture; set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); } }
        public override Texture mainTexture => m_Texture != null ? m_Texture : Texture2D.whiteTexture;

        public override void SetNativeSize()
        {
            if (m_Texture == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            vh.Clear();
            AddQuad(vh, r.min, r.max, color, m_UVRect.min, m_UVRect.max);
        }
    }

    /// <summary>Collects vertices and triangles while a Graphic builds its mesh.</summary>
    public class VertexHelper : System.IDisposable
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public VertexHelper() { }
        public int currentVertCount => m_Verts.Count;

        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void Dispose() => Clear();

        public void AddVert(UIVertex v) => m_Verts.Add(v);
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            var v = UIVertex.simpleVert; v.position = position; v.color = color; v.uv0 = uv0; m_Verts.Add(v);
        }
        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }

        /// <summary>Replaces the content with a triangle list (three vertices per triangle).</summary>
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null) return;
            int start = currentVertCount;
            m_Verts.AddRange(verts);
            for (int i = 0; i + 2 < verts.Count; i += 3) AddTriangle(start + i, start + i + 1, start + i + 2);
        }
        /// <summary>The mesh as a triangle list (one vertex per triangle corner).</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_Indices) stream.Add(m_Verts[i]);
        }

        internal void FillCanvasRenderer(CanvasRenderer cr) => cr.SetMesh(m_Verts, m_Indices);
    }

    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public abstract void ModifyMesh(VertexHelper vh);
        protected void Changed() { var g = m_GameObject != null ? m_GameObject.GetComponent<Graphic>() : null; if (g != null) g.SetVerticesDirty(); }
        protected override void OnEnable() => Changed();
        protected override void OnDisable() => Changed();
    }

    /// <summary>Adds a copy of the mesh, moved by effectDistance and tinted effectColor, under the original.</summary>
    public class Shadow : BaseMeshEffect
    {
        Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        Vector2 m_EffectDistance = new Vector2(1f, -1f);
        bool m_UseGraphicAlpha = true;

        public Color effectColor { get => m_EffectColor; set { m_EffectColor = value; Changed(); } }
        /// <summary>
        /// This stub stores the value as given. Unity's Shadow clamps each component of the
        /// distance to plus or minus 600.
        /// </summary>
        public Vector2 effectDistance { get => m_EffectDistance; set { m_EffectDistance = value; Changed(); } }

        protected void ApplyShadow(List<UIVertex> source, List<UIVertex> output, Color32 c, float x, float y)
        {
            foreach (var v0 in source)
            {
                var v = v0;
                v.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
                var nc = c;
                if (m_UseGraphicAlpha) nc.a = (byte)(nc.a * v0.color.a / 255);
                v.color = nc;
                output.Add(v);
            }
        }

        protected virtual void Offsets(List<Vector2> offsets) => offsets.Add(m_EffectDistance);

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            var output = new List<UIVertex>();
            var offsets = new List<Vector2>();
            Offsets(offsets);
            foreach (var o in offsets) ApplyShadow(stream, output, m_EffectColor, o.x, o.y);
            output.AddRange(stream);
            vh.Clear();
            vh.AddUIVertexTriangleStream(output);
        }
    }
}

// Stand-in for the Unity engine (headless): Canvas, CanvasGroup, CanvasRenderer, UIVertex, RectTransformUtility and text enums.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal = 0, Bold, Italic, BoldAndItalic }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0, uv1, uv2, uv3;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero, normal = Vector3.back, tangent = new Vector4(1f, 0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255), uv0 = Vector2.zero, uv1 = Vector2.zero, uv2 = Vector2.zero, uv3 = Vector2.zero
        };
    }

    /// <summary>
    /// Places the UI. A root canvas in a screen-space mode drives its RectTransform as the engine does:
    /// overlay (or camera mode without a camera) spans the screen in pixels; camera mode stands
    /// planeDistance in front of worldCamera, scaled to fill its view.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        RenderMode m_RenderMode;
        /// <summary>
        /// This field has no setter here, so a ScreenSpaceCamera canvas finds no camera and is
        /// placed as an overlay. Unity's Canvas exposes this field as the settable worldCamera.
        /// </summary>
        Camera m_WorldCamera;
        /// <summary>
        /// This value stays 1 in this stub because nothing here assigns it. Unity's
        /// Canvas.scaleFactor is settable (a CanvasScaler drives it), and the screen-space sizing
        /// in Place divides the screen by this value.
        /// </summary>
        float m_ScaleFactor = 1f;

        public RenderMode renderMode { get => m_RenderMode; set { m_RenderMode = value; Place(); } }
        public float planeDistance { get; set; } = 100f;

        public bool isRootCanvas
        {
            get
            {
                for (var t = transform.parent; t != null; t = t.parent)
                    if (t.GetComponent<Canvas>() != null) return false;
                return true;
            }
        }

        internal override void OnEngineAttached() => Place();
        internal override void OnEngineFrame(float dt) => Place();

        internal void Place()
        {
            if (m_GameObject == null || m_Destroyed || !(transform is RectTransform rt) || !isRootCanvas) return;
            if (m_RenderMode == RenderMode.WorldSpace) return;
            float s = m_ScaleFactor;
            var cam = m_WorldCamera;
            if (m_RenderMode == RenderMode.ScreenSpaceOverlay || cam == null)
            {
                float w = Screen.width, h = Screen.height;
                rt.rotation = Quaternion.identity;
                rt.localScale = new Vector3(s, s, s);
                rt.sizeDelta = new Vector2(w / s, h / s);
                rt.position = new Vector3(w * 0.5f, h * 0.5f, 0f);
                return;
            }
            Rect px = cam.pixelRect;
            float d = planeDistance;
            float worldHeight = cam.orthographic ? 2f * cam.orthographicSize : 2f * d * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float unit = px.height > 0f ? worldHeight / px.height : 1f;   // world size of one screen pixel
            rt.sizeDelta = new Vector2(px.width / s, px.height / s);
            rt.localScale = new Vector3(unit * s, unit * s, unit * s);
            rt.rotation = cam.transform.rotation;
            rt.position = cam.transform.position + cam.transform.forward * d;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool blocksRaycasts { get; set; } = true;
    }

    /// <summary>Holds what a Graphic (or a script) hands over to be drawn: vertices, material, texture, colour.</summary>
    public sealed class CanvasRenderer : Component
    {
        readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();
        Material m_Material;
        Texture m_Texture;
        Color m_Color = Color.white;

        /// <summary>Vertices as quads (four per quad), as the engine takes them.</summary>
        public void SetVertices(List<UIVertex> vertices) => SetVertices(vertices?.ToArray() ?? new UIVertex[0], vertices?.Count ?? 0);
        public void SetVertices(UIVertex[] vertices, int size)
        {
            m_Vertices.Clear(); m_Indices.Clear();
            for (int i = 0; i < size && i < vertices.Length; i++) m_Vertices.Add(vertices[i]);
            for (int q = 0; q + 3 < m_Vertices.Count; q += 4)
                m_Indices.AddRange(new[] { q, q + 1, q + 2, q + 2, q + 3, q });
        }
        internal void SetMesh(List<UIVertex> verts, List<int> indices)
        {
            m_Vertices.Clear(); m_Vertices.AddRange(verts);
            m_Indices.Clear(); m_Indices.AddRange(indices);
        }
        public void SetMaterial(Material material, Texture texture) { m_Material = material; m_Texture = texture; }
        public void Clear() { m_Vertices.Clear(); m_Indices.Clear(); }
        public void SetColor(Color color) => m_Color = color;
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen position of a world point through cam; without a camera the world x/y are the screen pixels.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            var p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }

        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
            var origin = new Vector3(screenPos.x, screenPos.y, -100f);
            return new Ray(origin, Vector3.forward);
        }

        /// <summary>Where the ray through the screen point meets the plane of rect, in world space.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            var ray = ScreenPointToRay(cam, screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            if (!plane.Raycast(ray, out float enter)) return false;
            worldPoint = ray.GetPoint(enter);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world)) return false;
            var local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}

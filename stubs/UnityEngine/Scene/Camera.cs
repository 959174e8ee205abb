// Stand-in for the Unity engine (headless): cameras and their projection from the transform, field of view and the screen size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        static readonly ComponentSet<Camera> s_All = new ComponentSet<Camera>();

        internal override void OnEngineAttached() { base.OnEngineAttached(); s_All.Add(this); }
        internal override void OnEngineCopied() { base.OnEngineCopied(); s_All.Add(this); }

        static List<Camera> Enabled()
        {
            var list = s_All.Snapshot(true);
            list.RemoveAll(c => !c.enabled);
            return list;
        }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in Enabled()) if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        /// <summary>Set while a camera renders; nothing renders here, so it stays null.</summary>
        public static Camera current { get; internal set; }

        float m_Aspect = -1f;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        /// <summary>
        /// cullingMask and depthTextureMode are only stored, since nothing renders here; Unity uses
        /// them when it draws the camera.
        /// </summary>
        public int cullingMask { get; set; } = -1;
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderTexture targetTexture { get; set; }

        float TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        float TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;

        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight); }
        }
        public float aspect
        {
            get { if (m_Aspect > 0f) return m_Aspect; Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
            set => m_Aspect = value;
        }

        // camera space: x right, y up, z forward (distance in front of the camera)
        Vector3 ToCamera(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        Vector3 FromCamera(Vector3 local) => transform.position + transform.rotation * local;

        float F => 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = ToCamera(position);
            float nx, ny;
            if (orthographic) { nx = l.x / (orthographicSize * aspect); ny = l.y / orthographicSize; }
            else { nx = F / aspect * l.x / l.z; ny = F * l.y / l.z; }
            return new Vector3(nx * 0.5f + 0.5f, ny * 0.5f + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f, z = position.z;
            Vector3 l = orthographic
                ? new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z)
                : new Vector3(nx * z * aspect / F, ny * z / F, z);
            return FromCamera(l);
        }
        public Vector3 ViewportToScreenPoint(Vector3 position) { Rect p = pixelRect; return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z); }
        public Vector3 ScreenToViewportPoint(Vector3 position) { Rect p = pixelRect; return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z); }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : (near - transform.position);
            return new Ray(near, dir.normalized);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}

// Stand-in for the Unity engine (headless): shaders, materials and textures as plain property stores (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly List<string> s_Names = new List<string>();
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>Names of the properties this shader declares (the standard shader's usual ones, or what the host adds).</summary>
        internal readonly HashSet<string> m_Properties = new HashSet<string>();

        /// <summary>Stable name-to-id table: the first name asked gets 1, the next 2, and so on.</summary>
        public static int PropertyToID(string name)
        {
            if (name == null) name = "";
            if (!s_Ids.TryGetValue(name, out int id)) { s_Names.Add(name); id = s_Names.Count; s_Ids[name] = id; }
            return id;
        }
        internal static string IdToName(int id) => id >= 1 && id <= s_Names.Count ? s_Names[id - 1] : "#" + id;

        /// <summary>A shader by name; the same name always gives the same shader.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Any name not seen before makes a new shader here, so Find never returns null for a
            // non-null name, where Unity returns null when no shader of that name is available.
            // Names outside the listed families get a shader that declares no properties.
            if (!s_Shaders.TryGetValue(name, out var s))
            {
                s = new Shader { name = name };
                if (name == "Standard" || name.StartsWith("Legacy Shaders/") || name.StartsWith("Unlit/") || name.StartsWith("Sprites/") || name == "UI/Default")
                    foreach (var p in new[] { "_Color", "_MainTex" }) s.m_Properties.Add(p);
                if (name == "Standard") foreach (var p in new[] { "_EmissionColor", "_Glossiness", "_Metallic", "_BumpMap", "_Cutoff" }) s.m_Properties.Add(p);
                if (name.StartsWith("Particles/") || name.StartsWith("Legacy Shaders/Particles/")) { s.m_Properties.Add("_TintColor"); s.m_Properties.Add("_MainTex"); }
                s_Shaders[name] = s;
            }
            return s;
        }

    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();
        int m_RenderQueue = -1;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader; name = source.name;
            m_RenderQueue = source.m_RenderQueue;
            foreach (var kv in source.m_Floats) m_Floats[kv.Key] = kv.Value;
            foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
            foreach (var kv in source.m_Textures) m_Textures[kv.Key] = kv.Value;
            foreach (var kv in source.m_Offsets) m_Offsets[kv.Key] = kv.Value;
            foreach (var kv in source.m_Scales) m_Scales[kv.Key] = kv.Value;
            foreach (var k in source.m_Keywords) m_Keywords.Add(k);
        }
        /// <summary>A placeholder asset made by the engine (Resources.Load and the like): the standard shader.</summary>
        public Material() : this(Shader.Find("Standard")) { }

        public Shader shader { get; set; }

        static string N(int id) => Shader.IdToName(id);

        /// <summary>
        /// A name set on this material through SetFloat, SetColor or SetTexture counts here even if
        /// its shader lacks it, where Unity's HasProperty looks only at the material's shader.
        /// </summary>
        public bool HasProperty(string name) =>
            m_Floats.ContainsKey(name) || m_Colors.ContainsKey(name) || m_Textures.ContainsKey(name)
            || (shader != null && shader.m_Properties.Contains(name));
        public bool HasProperty(int nameID) => HasProperty(N(nameID));

        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public void SetFloat(int nameID, float value) => SetFloat(N(nameID), value);

        public void SetColor(string name, Color value) => m_Colors[name] = value;
        public void SetColor(int nameID, Color value) => SetColor(N(nameID), value);
        public Color GetColor(string name) => m_Colors.TryGetValue(name, out var v) ? v : (name == "_Color" || name == "_TintColor" ? Color.white : default(Color));
        public Color GetColor(int nameID) => GetColor(N(nameID));
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }


        public void SetTexture(string name, Texture value) => m_Textures[name] = value;

        public void SetTextureOffset(string name, Vector2 value) => m_Offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => m_Offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
        public void SetTextureScale(string name, Vector2 value) => m_Scales[name] = value;
        public Vector2 GetTextureScale(string name) => m_Scales.TryGetValue(name, out var v) ? v : Vector2.one;
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);

    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>A placeholder asset made by the engine (Resources.Load and the like).</summary>
        Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        static Texture2D s_White;
        public static Texture2D whiteTexture => s_White ?? (s_White = new Texture2D(4, 4) { name = "UnityWhite" });
    }

    public class RenderTexture : Texture
    {
        bool m_Created;
        /// <summary>A placeholder asset made by the engine (Resources.Load and the like).</summary>
        RenderTexture() : this(256, 256, 24) { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public int depth { get; set; }

    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Texture2D texture { get; private set; }
        public Rect textureRect => rect;

        /// <summary>A placeholder asset made by the engine (Resources.Load and the like).</summary>
        public Sprite() { }

    }

    public static class Graphics
    {
        /// <summary>
        /// No pixels are drawn here. Only dest is kept in LastBlitTarget, and source, mat and pass
        /// are ignored, where Unity renders source into dest through the material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { LastBlitTarget = dest; }
        internal static RenderTexture LastBlitTarget;
    }

    public static class RenderSettings
    {
        public static float ambientIntensity { get; set; } = 1f;
        public static float reflectionIntensity { get; set; } = 1f;
        public static bool fog { get; set; }
        public static float fogDensity { get; set; } = 0.01f;
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
    }
}

// Stand-in for the Unity engine (headless): Resources.Load gives blank placeholders (the art is not there).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
        /// <summary>Asset type (full name) of an untyped Load, guessed from a folder name of the path (the game loads movies this way).</summary>
        public static readonly Dictionary<string, string> UntypedFolders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["Movies"] = "UnityEngine.Video.VideoClip", ["Movie"] = "UnityEngine.Video.VideoClip", ["Video"] = "UnityEngine.Video.VideoClip",
            ["Sounds"] = "UnityEngine.AudioClip", ["Sound"] = "UnityEngine.AudioClip", ["Audio"] = "UnityEngine.AudioClip",
        };
        /// <summary>Puts a real asset at a path (hosts and tests); Load gives it instead of a placeholder.</summary>
        public static void Register(string path, Object asset) { if (asset == null) s_Registered.Remove(path); else s_Registered[path] = asset; }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, GuessType(path));
        /// <summary>
        /// Unlike Unity, which gives null when nothing is at the path, this stub makes and caches a
        /// blank placeholder for most non-null paths, unless an asset was registered there with a
        /// matching type.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            if (s_Registered.TryGetValue(path, out var reg) && reg && systemTypeInstance.IsInstanceOfType(reg)) return reg;
            var key = (path, systemTypeInstance);
            if (s_Cache.TryGetValue(key, out var o) && o) return o;
            o = Placeholder(path, systemTypeInstance);
            if (o != null) s_Cache[key] = o;
            return o;
        }
        internal static void ClearCache() => s_Cache.Clear();

        /// <summary>
        /// An untyped Load in Unity gives whatever asset lies at the path; this stub can only guess
        /// the type from a folder name, and falls back to a plain Object.
        /// </summary>
        static Type GuessType(string path)
        {
            foreach (var part in (path ?? "").Split('/'))
                if (UntypedFolders.TryGetValue(part, out var tn) && typeof(Object).Assembly.GetType(tn) is Type t) return t;
            return typeof(Object);
        }

        internal static Object Placeholder(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Object o;
            if (type == typeof(GameObject))
            {
                var go = new GameObject((SceneManagement.SceneData)null, false);   // an asset: in no scene
                go.SetEngineName(name);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                var go = new GameObject((SceneManagement.SceneData)null, type == typeof(RectTransform));
                go.SetEngineName(name);
                return go.AddComponent(type);
            }
            if (type.IsAbstract && type != typeof(Object)) return null;
            if (type == typeof(Object)) o = new Object();
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else
            {
                try { o = (Object)Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { o = (Object)RuntimeHelpers.GetUninitializedObject(type); }
            }
            o.SetEngineName(name);
            return o;
        }
    }
}

// Stand-in for the Unity engine (headless): scenes, loading/unloading and AsyncOperation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal float m_Progress;
        internal bool m_Done;
        bool m_AllowActivation = true;
        public AsyncOperation() { }
        public bool isDone => m_Done;
        public float progress => m_Progress;
        public bool allowSceneActivation { get => m_AllowActivation; set => m_AllowActivation = value; }
        /// <summary>
        /// No public completed event writes this field, so it stays null and Complete invokes
        /// nothing, unlike Unity, where handlers added through AsyncOperation.completed run when
        /// the operation finishes.
        /// </summary>
        Action<AsyncOperation> m_Completed;
        internal void Complete()
        {
            m_Progress = 1f; m_Done = true;
            var c = m_Completed; m_Completed = null;
            try { c?.Invoke(this); } catch (Exception e) { Lifecycle.Report(e, null); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    internal sealed class SceneData
    {
        static int s_NextHandle;
        public readonly int handle = ++s_NextHandle;
        public string name, path;
        public int buildIndex = -1;
        public bool isLoaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }
        public int handle => m_Data?.handle ?? 0;
        public string name { get => m_Data?.name; set { if (m_Data != null) m_Data.name = value; } }
        public bool isLoaded => m_Data != null && m_Data.isLoaded;
        /// <summary>
        /// An unloaded or default scene yields an empty array in this stub, unlike Unity, which
        /// throws an ArgumentException for a scene that is not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects() => m_Data == null || !m_Data.isLoaded ? new GameObject[0] : m_Data.roots.Where(g => !g.m_Destroyed).ToArray();
        public bool Equals(Scene other) => ReferenceEquals(m_Data, other.m_Data);
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public override string ToString() => name ?? "";
    }

    /// <summary>Loaded scenes, their root objects, and where new GameObjects go.</summary>
    internal static class SceneRegistry
    {
        internal static readonly List<SceneData> Loaded = new List<SceneData>();
        internal static SceneData Active;
        internal static SceneData Building;        // scene whose builder is running
        static SceneData s_DontDestroy;

        static SceneRegistry() => Reset();
        internal static void Reset()
        {
            Loaded.Clear();
            s_DontDestroy = null;
            Building = null;
            Active = new SceneData { name = "", path = "", isLoaded = true };
            Loaded.Add(Active);
        }
        internal static SceneData DontDestroyScene => s_DontDestroy ??= new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
        internal static SceneData TargetScene => Building ?? Active ?? Loaded.FirstOrDefault();
        internal static IEnumerable<SceneData> AllScenesWithDontDestroy()
        {
            foreach (var s in Loaded.ToArray()) yield return s;
            if (s_DontDestroy != null) yield return s_DontDestroy;
        }

        internal static void AddRoot(SceneData s, GameObject go)
        {
            SetSceneRecursive(go, s);
            if (s != null && !s.roots.Contains(go)) s.roots.Add(go);
        }
        internal static void RemoveRoot(GameObject go) => go.m_Scene?.roots.Remove(go);
        internal static void SetSceneRecursive(GameObject go, SceneData s)
        {
            go.m_Scene = s;
            foreach (var c in go.m_Transform.m_Children) SetSceneRecursive(c.m_GameObject, s);
        }
        internal static void MoveToScene(GameObject go, SceneData s)
        {
            if (go.m_Scene == s) return;
            bool was = go.activeInHierarchy;
            RemoveRoot(go);
            AddRoot(s, go);
            if (was != go.activeInHierarchy) Lifecycle.HierarchyActiveChanged(go);
        }
        internal static int RootIndex(GameObject go) => go.m_Scene?.roots.IndexOf(go) ?? 0;
        internal static void SetRootIndex(GameObject go, int index)
        {
            var l = go.m_Scene?.roots;
            if (l == null) return;
            l.Remove(go);
            l.Insert(Math.Clamp(index, 0, l.Count), go);
        }
    }

    public static class SceneManager
    {
        sealed class Pending
        {
            public string Name; public LoadSceneMode Mode; public AsyncOperation Op; public bool Unload; public SceneData Target;
            public int QueuedFrame;
        }
        static readonly List<Pending> s_Pending = new List<Pending>();
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static string[] s_BuildScenes = new string[0];

        /// <summary>Every scene name the game asked to load, in order.</summary>
        public static readonly List<string> Requested = new List<string>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        /// <summary>Registers what a load of the named scene puts in it (scenes have no content of their own).</summary>
        public static void SetSceneBuilder(string sceneName, Action builder)
        {
            if (builder == null) s_Builders.Remove(sceneName); else s_Builders[sceneName] = builder;
        }

        public static Scene GetActiveScene() => new Scene(SceneRegistry.Active);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || !SceneRegistry.Loaded.Contains(scene.m_Data)) return false;
            var old = SceneRegistry.Active;
            if (old == scene.m_Data) return true;
            SceneRegistry.Active = scene.m_Data;
            try { activeSceneChanged?.Invoke(new Scene(old), scene); } catch (Exception e) { Lifecycle.Report(e, null); }
            return true;
        }
        public static Scene GetSceneByName(string name) => new Scene(SceneRegistry.Loaded.FirstOrDefault(s => s.name == name || s.path == name));

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode, null);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { var op = new AsyncOperation(); Queue(sceneName, mode, op); return op; }

        static void Queue(string name, LoadSceneMode mode, AsyncOperation op)
        {
            if (name != null && (name.IndexOf('/') >= 0 || name.EndsWith(".unity"))) name = System.IO.Path.GetFileNameWithoutExtension(name);
            Requested.Add(name);
            // Any name is queued and later loads, as an empty scene when no builder is registered
            // for it; Unity instead reports an error for a scene that is not in the build settings
            // and does not load it.
            s_Pending.Add(new Pending { Name = name, Mode = mode, Op = op, QueuedFrame = EngineLoop.FrameCount });
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadSceneAsync(scene, UnloadSceneOptions.None);
        /// <summary>
        /// The options argument is ignored in this stub; in Unity, UnloadAllEmbeddedSceneObjects
        /// also unloads the objects that were loaded from the scene's file.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options)
        {
            if (!scene.isLoaded || !CanUnload(scene.m_Data)) return null;
            var op = new AsyncOperation();
            s_Pending.Add(new Pending { Unload = true, Target = scene.m_Data, Op = op, QueuedFrame = EngineLoop.FrameCount });
            return op;
        }
        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(string sceneName) => UnloadScene(GetSceneByName(sceneName));
        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(Scene scene)
        {
            if (!scene.isLoaded || !CanUnload(scene.m_Data)) return false;
            Unload(scene.m_Data);
            return true;
        }
        static bool CanUnload(SceneData s) => SceneRegistry.Loaded.Count(x => x.isLoaded) > 1 && SceneRegistry.Loaded.Contains(s);

        static void Unload(SceneData s, bool announceActive = true)
        {
            if (!SceneRegistry.Loaded.Contains(s)) return;
            foreach (var r in s.roots.ToArray()) Lifecycle.DestroyNow(r);
            s.roots.Clear();
            s.isLoaded = false;
            SceneRegistry.Loaded.Remove(s);
            if (SceneRegistry.Active == s && !announceActive) SceneRegistry.Active = null;
            else if (SceneRegistry.Active == s)
            {
                var old = s;
                SceneRegistry.Active = SceneRegistry.Loaded.FirstOrDefault();
                try { activeSceneChanged?.Invoke(new Scene(old), new Scene(SceneRegistry.Active)); } catch (Exception e) { Lifecycle.Report(e, null); }
            }
            try { sceneUnloaded?.Invoke(new Scene(s)); } catch (Exception e) { Lifecycle.Report(e, null); }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            var prevActive = SceneRegistry.Active;
            if (mode == LoadSceneMode.Single)
                foreach (var s in SceneRegistry.Loaded.ToArray()) Unload(s, false);
            // The path always follows the Assets/Scenes pattern, and buildIndex comes from
            // s_BuildScenes, whereas Unity takes both from the scene asset and the build settings.
            var data = new SceneData { name = name, path = "Assets/Scenes/" + name + ".unity", buildIndex = Array.IndexOf(s_BuildScenes, name) };
            SceneRegistry.Loaded.Add(data);
            bool single = mode == LoadSceneMode.Single || SceneRegistry.Active == null;
            if (single) SceneRegistry.Active = data;
            if (single) Time.MarkLevelLoad();
            data.isLoaded = true;
            if (s_Builders.TryGetValue(name, out var builder))
            {
                var saved = SceneRegistry.Building;
                SceneRegistry.Building = data;
                try { Lifecycle.Deferred(builder); } catch (Exception e) { Lifecycle.Report(e, null); }
                finally { SceneRegistry.Building = saved; }
            }
            if (single && prevActive != data)
                try { activeSceneChanged?.Invoke(new Scene(prevActive), new Scene(data)); } catch (Exception e) { Lifecycle.Report(e, null); }
            try { sceneLoaded?.Invoke(new Scene(data), mode); } catch (Exception e) { Lifecycle.Report(e, null); }
        }

        /// <summary>
        /// End of frame: performs the loads and unloads asked for (async loads reach 0.9 first and wait for allowSceneActivation, in order).
        /// The scenes activated in one frame wake together: Awake/OnEnable of their objects run once all of them are in.
        /// </summary>
        internal static void ProcessPending() => Lifecycle.Deferred(ProcessPendingNow);

        static void ProcessPendingNow()
        {
            bool blocked = false;
            foreach (var p in s_Pending.ToArray())
            {
                if (p.Unload)
                {
                    s_Pending.Remove(p);
                    if (SceneRegistry.Loaded.Contains(p.Target)) Unload(p.Target);
                    p.Op.Complete();
                    continue;
                }
                if (p.Op != null)
                {
                    // Progress jumps straight to 0.9 the first time the queue is processed,
                    // whereas in Unity it rises over several frames while the scene loads.
                    if (p.Op.m_Progress < 0.9f) { p.Op.m_Progress = 0.9f; }
                    if (blocked || !p.Op.allowSceneActivation) { blocked = true; continue; }
                }
                s_Pending.Remove(p);
                Load(p.Name, p.Mode);
                p.Op?.Complete();
            }
        }

        internal static void Reset()
        {
            s_Pending.Clear();
            Requested.Clear();
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }
    }
}

// Stand-in for the Unity engine (headless): script life cycle (Awake/OnEnable/Start/OnDisable/OnDestroy), registry and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Life-cycle methods of a script type, found by name on the most-derived type and up its bases.</summary>
    internal sealed class ScriptInfo
    {
        public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDisable, OnDestroy;
        public int Order;
        static readonly Dictionary<Type, ScriptInfo> s_Cache = new Dictionary<Type, ScriptInfo>();

        public static ScriptInfo Get(Type t)
        {
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(t, out var i)) return i;
                i = new ScriptInfo
                {
                    Awake = Find(t, "Awake"), OnEnable = Find(t, "OnEnable"), Start = Find(t, "Start"),
                    Update = Find(t, "Update"), FixedUpdate = Find(t, "FixedUpdate"), LateUpdate = Find(t, "LateUpdate"), OnGUI = Find(t, "OnGUI"),
                    OnDisable = Find(t, "OnDisable"), OnDestroy = Find(t, "OnDestroy"),
                    Order = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0,
                };
                s_Cache[t] = i;
                return i;
            }
        }
        internal static MethodInfo Find(Type t, string name, Type[] args = null)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args ?? Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }
    }

    internal static class Lifecycle
    {
        static int s_Defer;
        static readonly List<Component> s_Deferred = new List<Component>();

        /// <summary>Runs a build (scene builder, EngineLoop.Build) with Awake/OnEnable held back until it returns, as a scene load does.</summary>
        internal static void Deferred(Action build)
        {
            s_Defer++;
            try { build(); }
            finally
            {
                if (--s_Defer == 0)
                {
                    var list = s_Deferred.ToArray();
                    s_Deferred.Clear();
                    foreach (var c in list) Refresh(c);
                }
            }
        }
        internal static void ClearDeferred() { s_Defer = 0; s_Deferred.Clear(); }

        internal static object Call(object target, MethodInfo m, object[] args = null)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e, target as Object); return null; }
        }
        internal static void Report(Exception e, Object context)
        {
            Debug.LogException(e, context);
            // With EngineLoop.RethrowExceptions set, the logged exception is thrown again with its
            // original stack trace, so it escapes the calling callback; Unity only logs exceptions
            // from script callbacks and carries on.
            if (EngineLoop.RethrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb) { mb.m_Info = ScriptInfo.Get(mb.GetType()); mb.m_Order = mb.m_Info.Order; Registry.AddBehaviour(mb); }
            else Registry.AddBuiltin(c);
            c.OnEngineAttached();
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            go.EnsureAlive();
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type '" + type + "'");
                return null;
            }
            if (type == typeof(Transform)) return go.m_Transform;
            if (type == typeof(RectTransform))
            {
                if (go.m_Transform is RectTransform rt0) return rt0;
                var old = go.m_Transform;
                var rt = new RectTransform();
                rt.m_GameObject = go;
                rt.TakePose(old);
                rt.m_Parent = old.m_Parent;
                if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
                rt.m_Children = old.m_Children;
                foreach (var ch in rt.m_Children) ch.m_Parent = rt;
                go.m_Components[go.m_Components.IndexOf(old)] = rt;
                go.m_Transform = rt;
                old.m_Destroyed = true;
                return rt;
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true))
            {
                var dt = type;
                while (dt.BaseType != null && dt.BaseType.IsDefined(typeof(DisallowMultipleComponent), true)) dt = dt.BaseType;
                if (go.GetComponent(dt) != null)
                {
                    Debug.LogWarning("The component " + type.Name + " can't be added because " + go.name + " already contains the same component.");
                    return null;
                }
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && go.GetComponent(req) == null && !req.IsAbstract) AddComponent(go, req);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            Refresh(c);
            return c;
        }

        /// <summary>Brings a component's Awake/OnEnable/OnDisable state in line with its GameObject's active state and its enabled flag.</summary>
        internal static void Refresh(Component c)
        {
            if (c.m_Destroyed || c.m_Dying || c.m_GameObject == null) return;
            if (s_Defer > 0) { s_Deferred.Add(c); return; }
            var go = c.m_GameObject;
            if (c is MonoBehaviour mb)
            {
                var info = mb.m_Info;
                if (!mb.m_Awoken && go.activeInHierarchy)
                {
                    mb.m_Awoken = true;
                    Call(mb, info.Awake);
                    if (mb.m_Destroyed) return;
                }
                bool live = mb.m_Awoken && !mb.m_Destroyed && mb.m_Enabled && go.activeInHierarchy;
                if (live && !mb.m_Live)
                {
                    mb.m_Live = true;
                    Call(mb, info.OnEnable);
                    if (!mb.m_Started && !mb.m_StartQueued && mb.m_Live) { mb.m_StartQueued = true; EngineLoop.s_StartQueue.Add(mb); }
                }
                else if (!live && mb.m_Live)
                {
                    mb.m_Live = false;
                    Call(mb, info.OnDisable);
                }
                if (!go.activeInHierarchy) Coroutines.StopAll(mb);
            }
            else
            {
                bool live = c.EngineLive;
                if (live != c.m_EngineLive) { c.m_EngineLive = live; try { c.OnEngineActiveChanged(live); } catch (Exception e) { Report(e, c); } }
            }
        }

        internal static void HierarchyActiveChanged(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) Refresh(c);
            foreach (var t in go.m_Transform.m_Children.ToArray()) HierarchyActiveChanged(t.m_GameObject);
        }

        static void Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var t in go.m_Transform.m_Children) Subtree(t.m_GameObject, into);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || obj.m_Dying) return;
            obj.m_Dying = true;
            switch (obj)
            {
                case GameObject go:
                {
                    var all = new List<GameObject>();
                    Subtree(go, all);
                    var comps = new List<Component>();
                    foreach (var g in all) { g.m_Dying = true; foreach (var c in g.m_Components) if (!c.m_Dying && !c.m_Destroyed) { c.m_Dying = true; comps.Add(c); } }
                    foreach (var c in comps) Disable(c);
                    foreach (var c in comps) Finish(c);
                    foreach (var c in comps) c.m_Destroyed = true;
                    var t = go.m_Transform;
                    if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t); else SceneRegistry.RemoveRoot(go);
                    foreach (var g in all) g.m_Destroyed = true;
                    break;
                }
                case Component c:
                    Disable(c);
                    Finish(c);
                    c.m_GameObject?.m_Components.Remove(c);
                    break;
                case ScriptableObject so:
                    Call(so, ScriptInfo.Find(so.GetType(), "OnDisable"));
                    Call(so, ScriptInfo.Find(so.GetType(), "OnDestroy"));
                    Registry.RemoveScriptable(so);
                    break;
            }
            obj.m_Destroyed = true;
        }
        static void Disable(Component c)
        {
            if (c is MonoBehaviour mb) { if (mb.m_Live) { mb.m_Live = false; Call(mb, mb.m_Info.OnDisable); } }
            else if (c.m_EngineLive) { c.m_EngineLive = false; try { c.OnEngineActiveChanged(false); } catch (Exception e) { Report(e, c); } }
        }
        static void Finish(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                Invoker.Cancel(mb, null);
                if (mb.m_Awoken) Call(mb, mb.m_Info.OnDestroy);
                Coroutines.StopAll(mb);
                Registry.RemoveBehaviour(mb);
            }
            else
            {
                try { c.OnEngineDestroyed(); } catch (Exception e) { Report(e, c); }
                Registry.RemoveBuiltin(c);
            }
        }
    }

    internal static class Registry
    {
        // every MonoBehaviour, ordered by DefaultExecutionOrder then creation
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static MonoBehaviour[] s_Snapshot;
        static readonly List<Component> s_Builtins = new List<Component>();
        static Component[] s_BuiltinSnapshot;
        static readonly List<ScriptableObject> s_Scriptables = new List<ScriptableObject>();
        static readonly Dictionary<Type, bool> s_HasFrame = new Dictionary<Type, bool>();

        /// <summary>
        /// Scripts with the same execution order are kept in instance ID order here; Unity makes no
        /// promise about the order among such scripts.
        /// </summary>
        static int Compare(MonoBehaviour a, MonoBehaviour b) => a.m_Order != b.m_Order ? a.m_Order.CompareTo(b.m_Order) : a.m_InstanceID.CompareTo(b.m_InstanceID);
        internal static void AddBehaviour(MonoBehaviour mb)
        {
            int lo = 0, hi = s_Behaviours.Count;
            while (lo < hi) { int mid = (lo + hi) / 2; if (Compare(s_Behaviours[mid], mb) < 0) lo = mid + 1; else hi = mid; }
            s_Behaviours.Insert(lo, mb);
            s_Snapshot = null;
        }
        internal static void RemoveBehaviour(MonoBehaviour mb) { if (s_Behaviours.Remove(mb)) s_Snapshot = null; }
        internal static MonoBehaviour[] Behaviours => s_Snapshot ??= s_Behaviours.ToArray();

        internal static void AddBuiltin(Component c)
        {
            var t = c.GetType();
            if (!s_HasFrame.TryGetValue(t, out bool has))
                s_HasFrame[t] = has = t.GetMethod("OnEngineFrame", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(float) }, null)?.DeclaringType != typeof(Component);
            if (has) { s_Builtins.Add(c); s_BuiltinSnapshot = null; }
        }
        internal static void RemoveBuiltin(Component c) { if (s_Builtins.Remove(c)) s_BuiltinSnapshot = null; }
        internal static Component[] Builtins => s_BuiltinSnapshot ??= s_Builtins.ToArray();

        internal static void AddScriptable(ScriptableObject so) { if (!s_Scriptables.Contains(so)) s_Scriptables.Add(so); }
        internal static void RemoveScriptable(ScriptableObject so) => s_Scriptables.Remove(so);

        internal static void Clear()
        {
            s_Behaviours.Clear(); s_Snapshot = null; s_Builtins.Clear(); s_BuiltinSnapshot = null; s_Scriptables.Clear();
        }

        internal static IEnumerable<GameObject> AllGameObjects(bool includeInactive)
        {
            foreach (var s in SceneRegistry.AllScenesWithDontDestroy())
                foreach (var r in s.roots.ToArray())
                    foreach (var g in r.Walk(includeInactive)) yield return g;
        }
        internal static IEnumerable<GameObject> ActiveGameObjects() => AllGameObjects(false);

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject)) return AllGameObjects(includeInactive);
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                var found = AllGameObjects(includeInactive).SelectMany(g => g.m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c))).Cast<Object>();
                if (!type.IsInterface) return found;
                return found.Concat(s_Scriptables.Where(type.IsInstanceOfType));
            }
            return s_Scriptables.Where(s => !s.m_Destroyed && type.IsInstanceOfType(s)).Cast<Object>().ToList();
        }

        internal static GameObject FindGameObject(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') < 0)
                return ActiveGameObjects().FirstOrDefault(g => g.GetEngineName() == name);
            bool rootOnly = name[0] == '/';
            var path = name.TrimStart('/');
            int cut = path.IndexOf('/');
            string first = cut < 0 ? path : path.Substring(0, cut), rest = cut < 0 ? "" : path.Substring(cut + 1);
            foreach (var g in rootOnly ? SceneRegistry.AllScenesWithDontDestroy().SelectMany(s => s.roots.ToArray()).Where(r => r.activeInHierarchy) : ActiveGameObjects())
            {
                if (g.GetEngineName() != first) continue;
                var t = rest.Length == 0 ? g.m_Transform : g.m_Transform.Find(rest);
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }
    }

    internal static class Messaging
    {
        /// <summary>Calls a method by name (any visibility, on the type or its bases) with no argument or one.</summary>
        internal static object InvokeByName(object target, string methodName, object value, bool logMissing)
        {
            var m = FindMethod(target.GetType(), methodName, value, out bool withArg);
            if (m == null)
            {
                if (logMissing) Debug.LogError("Method '" + methodName + "' not found on " + target.GetType().Name);
                return null;
            }
            return Lifecycle.Call(target, m, withArg ? new[] { value } : null);
        }
        internal static MethodInfo FindMethod(Type t, string name, object value, out bool withArg)
        {
            withArg = false;
            for (; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) return m;
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { withArg = true; return m; }
                }
            }
            return null;
        }
        internal static void Send(GameObject[] targets, string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var go in targets)
                foreach (var c in go.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed || !go.activeInHierarchy) continue;
                    var m = FindMethod(mb.GetType(), methodName, value, out bool withArg);
                    if (m == null) continue;
                    received = true;
                    Lifecycle.Call(mb, m, withArg ? new[] { value } : null);
                }
            if (!received && options == SendMessageOptions.RequireReceiver && targets.Length > 0)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}

// Stand-in for the Unity engine (headless): Object base (identity, null-equality, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int s_NextId;
        internal int m_InstanceID = NextId();
        internal static int NextId() => System.Threading.Interlocked.Increment(ref s_NextId);
        internal bool m_Destroyed, m_Dying;
        string m_Name = "";

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { EnsureAlive(); return GetEngineName(); }
            set { EnsureAlive(); SetEngineName(value); }
        }
        internal virtual string GetEngineName() => m_Name;
        internal virtual void SetEngineName(string value) => m_Name = value ?? "";

        public int GetInstanceID() => m_InstanceID;
        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && !IsAlive(this));
        public override string ToString() => IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null";

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;
        internal void EnsureAlive()
        {
            if (m_Destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        public static implicit operator bool(Object exists) => IsAlive(exists);
        public static bool operator ==(Object x, Object y)
        {
            bool xa = IsAlive(x), ya = IsAlive(y);
            if (!xa || !ya) return xa == ya;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);

        internal Object EngineMemberwiseClone() => (Object)MemberwiseClone();
        /// <summary>Called on an Instantiate copy after its fields were remapped (built-in types deepen their own state here).</summary>
        internal virtual void OnEngineCopied() { }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            EngineLoop.ScheduleDestroy(obj, t);
        }
        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// Unlike Unity, which refuses to destroy an asset unless allowDestroyingAssets is true,
        /// this stub ignores that argument and destroys any live object at once through
        /// Lifecycle.DestroyNow.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            Lifecycle.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsAlive(go)) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            SceneRegistry.MoveToScene(go, SceneRegistry.DontDestroyScene);
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => Registry.FindObjects(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Registry.FindObjects(typeof(T), false).Cast<T>().ToArray();
    }

    public class UnityException : Exception { public UnityException() { } public UnityException(string message) : base(message) { } }
    public class MissingReferenceException : Exception { public MissingReferenceException() { } public MissingReferenceException(string message) : base(message) { } }
}

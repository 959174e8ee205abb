// Stand-in for the Unity engine (headless): Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_EngineLive;

        public GameObject gameObject { get { EnsureAlive(); return m_GameObject; } }
        public Transform transform { get { EnsureAlive(); return m_GameObject.m_Transform; } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        internal override string GetEngineName() => m_GameObject != null ? m_GameObject.GetEngineName() : base.GetEngineName();
        internal override void SetEngineName(string value) { if (m_GameObject != null) m_GameObject.SetEngineName(value); else base.SetEngineName(value); }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        // Engine hooks for built-in components (other stand-in parts override these).
        /// <summary>Called every frame on every enabled built-in component of an active GameObject.</summary>
        internal virtual void OnEngineFrame(float dt) { }
        /// <summary>Called once the component is attached to its GameObject.</summary>
        internal virtual void OnEngineAttached() { }
        /// <summary>Called when the component (or its GameObject) is destroyed.</summary>
        internal virtual void OnEngineDestroyed() { }
        /// <summary>Called when the component becomes (or stops being) enabled on an active GameObject.</summary>
        internal virtual void OnEngineActiveChanged(bool live) { }
        /// <summary>True when OnEngineFrame runs for it (enabled Behaviour, or any non-Behaviour, on an active GameObject).</summary>
        internal bool EngineLive => !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy && (!(this is Behaviour b) || b.m_Enabled);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (m_GameObject != null) Lifecycle.Refresh(this); }
        }
        public bool isActiveAndEnabled => !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Live, m_Started, m_StartQueued;
        internal int m_Order;
        internal ScriptInfo m_Info;

        public static void print(object message) => Debug.Log(message);

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Coroutines.Start(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var e = Messaging.InvokeByName(this, methodName, value, true) as IEnumerator;
            if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Coroutines.Start(this, e, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, routine);
        public void StopAllCoroutines() => Coroutines.StopAll(this);

        // ---- invoke ----
        public void Invoke(string methodName, float time) => Invoker.Add(this, methodName, time, -1f);
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.SetEngineName("");
            Registry.AddScriptable(so);
            Messaging.InvokeByName(so, "Awake", null, false);
            Messaging.InvokeByName(so, "OnEnable", null, false);
            return so;
        }
    }
}

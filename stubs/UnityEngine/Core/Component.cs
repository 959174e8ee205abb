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
        public Component GetComponent(string type) => gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => gameObject.GetComponents(results);
        public Component[] GetComponents(Type type) => gameObject.GetComponents(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type t) => gameObject.GetComponentInChildren(t, false);
        public Component GetComponentInChildren(Type t, bool includeInactive) => gameObject.GetComponentInChildren(t, includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => gameObject.GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => gameObject.GetComponentsInChildren(includeInactive, results);
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => gameObject.GetComponentsInChildren(t, includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => gameObject.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type t) => gameObject.GetComponentInParent(t);
        public T[] GetComponentsInParent<T>() => gameObject.GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => gameObject.GetComponentsInParent<T>(includeInactive);
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) => gameObject.GetComponentsInParent(includeInactive, results);

        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.BroadcastMessage(methodName, parameter, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => gameObject.BroadcastMessage(methodName, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessageUpwards(methodName, value, options);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => gameObject.SendMessageUpwards(methodName, options);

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

        public bool useGUILayout { get; set; } = true;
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
        [Obsolete] public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, routine);
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, methodName);
        public void StopAllCoroutines() => Coroutines.StopAll(this);

        // ---- invoke ----
        public void Invoke(string methodName, float time) => Invoker.Add(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invoker.Add(this, methodName, time, repeatRate);
        public void CancelInvoke() => Invoker.Cancel(this, null);
        public void CancelInvoke(string methodName) => Invoker.Cancel(this, methodName);
        public bool IsInvoking() => Invoker.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Invoker.IsInvoking(this, methodName);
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
        public static ScriptableObject CreateInstance(string className)
        {
            var t = Registry.FindType(className);
            return t == null ? null : CreateInstance(t);
        }
        public void SetDirty() { }
    }
}

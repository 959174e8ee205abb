// Stand-in for the Unity engine (headless): GameObject (components, active state, tag/layer, lookups).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal SceneData m_Scene;          // null: an asset (prefab placeholder), outside every scene
        string m_Tag = "Untagged";
        int m_Layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            SetEngineName(name);
            bool rect = components != null && components.Contains(typeof(RectTransform));
            m_Transform = rect ? new RectTransform() : new Transform();
            Lifecycle.Attach(this, m_Transform);
            SceneRegistry.AddRoot(SceneRegistry.TargetScene, this);
            if (components != null)
                foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }
        internal GameObject(SceneData scene, bool rect)   // raw: used by Instantiate and asset placeholders
        {
            m_Transform = rect ? new RectTransform() : new Transform();
            Lifecycle.Attach(this, m_Transform);
            if (scene != null) SceneRegistry.AddRoot(scene, this);
        }

        public GameObject gameObject => this;
        public Transform transform { get { EnsureAlive(); return m_Transform; } }
        public Scene scene => new Scene(m_Scene);
        public bool isStatic { get; set; }
        public int layer { get => m_Layer; set { if (value < 0 || value > 31) Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]"); else m_Layer = value; } }
        /// <summary>
        /// Any non-empty string is stored as the tag here and empty or null becomes "Untagged";
        /// Unity rejects a tag that is not defined in the project's tag list instead of storing it.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        public bool CompareTag(string tag) => m_Tag == tag;

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !m_Destroyed && m_Scene != null && m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            EnsureAlive();
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Lifecycle.HierarchyActiveChanged(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => Lifecycle.AddComponent(this, componentType);

        public T GetComponent<T>() { foreach (var c in m_Components) if (!c.m_Destroyed && c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => Walk(includeInactive).SelectMany(g => g.GetComponents<T>()).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Walk(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => Up(includeInactive).SelectMany(g => g.GetComponents<T>()).FirstOrDefault();

        // depth-first over this object and its descendants (inactive ones skipped unless asked, like the engine)
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var c in m_Transform.m_Children.ToArray())
                foreach (var g in c.m_GameObject.Walk(includeInactive)) yield return g;
        }
        IEnumerable<GameObject> Up(bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy) yield return t.m_GameObject;
        }

        // ---- lookups ----
        public static GameObject Find(string name) => Registry.FindGameObject(name);
        /// <summary>
        /// A tag that nothing carries, including one that is not defined, gives null in this stub,
        /// unlike Unity, which throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Registry.ActiveGameObjects().FirstOrDefault(g => g.m_Tag == tag);
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}

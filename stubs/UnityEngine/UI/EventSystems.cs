// Stand-in for the Unity engine (headless): UnityEngine.EventSystems — event data, handlers, ExecuteEvents, EventSystem.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components (Graphic, Selectable, EventSystem ...).</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public class BaseEventData
    {
        private readonly EventSystem eventSystem;
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        public bool used { get; private set; }
        public void Use() => used = true;
        public void Reset() => used = false;
        public GameObject selectedObject
        {
            get => eventSystem != null ? eventSystem.currentSelectedGameObject : null;
            set { if (eventSystem != null) eventSystem.SetSelectedGameObject(value, this); }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerPress { get; set; }
    }

    /// <summary>Holds the selected object; no input module runs here (the scripts read input themselves).</summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        private GameObject selected;
        public GameObject firstSelectedGameObject;

        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
            set
            {
                if (value == null) return;
                systems.Remove(value);
                systems.Insert(0, value);
            }
        }

        protected override void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); }

        public GameObject currentSelectedGameObject => selected;
        public bool alreadySelecting { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting || selected == this.selected) return;
            alreadySelecting = true;
            this.selected = selected;
            alreadySelecting = false;
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        private static bool ShouldSendTo(Component c)
        {
            var b = c as Behaviour;
            return b == null ? c != null : b.isActiveAndEnabled;
        }

        private static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (var c in go.GetComponents<Component>())
                if (c is T h && ShouldSendTo(c)) list.Add(h);
            return list;
        }

        /// <summary>Calls functor on every enabled component of target implementing T; true if there was one.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            foreach (var h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }
    }
}

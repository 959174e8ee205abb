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
        /// <summary>
        /// Nothing in this stub sets this flag, so it stays false. Unity's event data has a Use()
        /// method that sets it.
        /// </summary>
        public bool used { get; private set; }
        public void Reset() => used = false;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    /// <summary>Holds the selected object; no input module runs here (the scripts read input themselves).</summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        private GameObject selected;
        public GameObject firstSelectedGameObject;

        protected override void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); }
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
    }
}

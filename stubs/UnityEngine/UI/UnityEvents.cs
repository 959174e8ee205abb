// Stand-in for the Unity engine (headless): UnityEngine.Events — UnityEvent and UnityAction delegates.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>Runtime listeners (no editor, so no persistent calls); invoked in the order added.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not copied by Instantiate (as in the engine): a memberwise copy
        // sees that it is not the owner of the list and starts a list of its own.
        [NonSerialized] private List<Delegate> calls;
        [NonSerialized] private UnityEventBase owner;
        private List<Delegate> Calls
        {
            get
            {
                if (calls == null || !ReferenceEquals(owner, this)) { calls = new List<Delegate>(); owner = this; }
                return calls;
            }
        }

        protected void Add(Delegate d) { if (d != null) Calls.Add(d); }
        /// <summary>Snapshot so listeners may add or remove listeners while being called.</summary>
        protected Delegate[] Snapshot() => Calls.ToArray();
        public override string ToString() => GetType().Name + " (" + Calls.Count + " listeners)";
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
    }
}

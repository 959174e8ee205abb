// Stand-in for the Unity engine (headless): coroutines, yield instructions and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Runs coroutines and Invoke timers without a real engine. Start runs a routine at once, up to
    /// its first yield that must wait, and keeps nested IEnumerators on a stack for each coroutine.
    /// It records what the coroutine waits for and in which phase it resumes. EngineLoop calls Run
    /// with phase 0 after Update, 1 at end of frame and 2 on each fixed step, and calls Invoker.Run
    /// after the phase-0 coroutines. A coroutine ends when its stack empties, when it throws or is
    /// stopped, or when its owner is destroyed or its GameObject inactive at its next step.
    /// WaitForSecondsRealtime counts stepped frame time here, not the wall clock it reads in Unity.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntil;
                if (!wait) m_WaitUntil = -1f;
                return wait;
            }
        }
        public override void Reset() => m_WaitUntil = -1f;
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal string m_MethodName;
        internal IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal int m_Phase;             // 0 frame (after Update), 1 end of frame, 2 fixed step
        internal object m_Wait;           // what it waits for
        internal float m_Until;           // WaitForSeconds: scaled time to resume
        internal int m_YieldFrame;        // frame it yielded in
        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner.m_GameObject?.GetEngineName()) + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_MethodName = methodName, m_Root = routine };
            co.m_Stack.Push(routine);
            s_All.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs the coroutine until its next yield that must wait.</summary>
        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy) { Finish(co); return; }
                var e = co.m_Stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Lifecycle.Report(ex, co.m_Owner); Finish(co); return; }
                if (co.m_Done) return;  // stopped from inside
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;          // the enclosing routine goes on in the same frame
                }
                var y = e.Current;
                co.m_YieldFrame = EngineLoop.FrameCount;
                co.m_Wait = y;
                co.m_Phase = y is WaitForEndOfFrame ? 1 : y is WaitForFixedUpdate ? 2 : 0;
                if (y is WaitForSeconds w) co.m_Until = Time.time + w.m_Seconds;
                else if (y is WaitForSecondsRealtime rt) _ = rt.keepWaiting;   // its clock starts now
                else if (y is CustomYieldInstruction cy && !(y is WaitForSecondsRealtime))
                {
                    // like a nested routine, a custom instruction is first asked at once
                    bool wait;
                    try { wait = cy.keepWaiting; } catch (Exception ex) { Lifecycle.Report(ex, co.m_Owner); wait = false; }
                    if (!wait) continue;
                }
                else if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;          // a nested routine starts at once
                }
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.m_Wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= co.m_Until;
                case CustomYieldInstruction c:
                    try { return !c.keepWaiting; } catch (Exception ex) { Lifecycle.Report(ex, co.m_Owner); return true; }
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        /// <summary>Resumes the coroutines of the given phase whose wait is over (phase 0 after Update, 1 end of frame, 2 fixed step).</summary>
        internal static void Run(int phase)
        {
            foreach (var co in s_All.ToArray())
            {
                if (co.m_Done || co.m_Phase != phase) continue;
                if (phase == 0 && co.m_YieldFrame >= EngineLoop.FrameCount) continue;
                if (phase == 2 && co.m_YieldFrame > EngineLoop.FrameCount) continue;
                if (phase == 1 && co.m_YieldFrame > EngineLoop.FrameCount) continue;
                if (!Ready(co)) continue;
                Step(co);
            }
        }

        static void Finish(Coroutine co) { co.m_Done = true; s_All.Remove(co); }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return;
            foreach (var co in s_All.ToArray()) if (co.m_Owner == (object)owner && co.m_Root == routine) Finish(co);
        }
        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == (object)owner) Finish(routine);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            if (s_All.Count == 0) return;
            foreach (var co in s_All.ToArray()) if (co.m_Owner == (object)owner) Finish(co);
        }
        internal static void Clear() { foreach (var co in s_All) co.m_Done = true; s_All.Clear(); }
    }

    internal static class Invoker
    {
        sealed class Entry { public MonoBehaviour Owner; public string Method; public float Due, Rate; public bool Dead; }
        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float rate)
        {
            s_Entries.Add(new Entry { Owner = owner, Method = method, Due = Time.time + Math.Max(0f, time), Rate = rate });
        }
        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (var e in s_Entries) if (e.Owner == (object)owner && (method == null || e.Method == method)) e.Dead = true;
            s_Entries.RemoveAll(e => e.Dead);
        }
        internal static void Run()
        {
            if (s_Entries.Count == 0) return;
            foreach (var e in s_Entries.ToArray())
            {
                if (e.Dead || Time.time < e.Due) continue;
                if (e.Owner.m_Destroyed) { e.Dead = true; continue; }
                if (e.Rate > 0f) e.Due += e.Rate; else e.Dead = true;
                Messaging.InvokeByName(e.Owner, e.Method, null, true);
            }
            s_Entries.RemoveAll(e => e.Dead);
        }
        internal static void Clear() => s_Entries.Clear();
    }
}

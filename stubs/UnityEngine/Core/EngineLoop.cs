// Stand-in for the Unity engine (headless): the frame loop that hosts and tests step, and Time.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Steps the headless engine. One frame is 1/60 s of unscaled time; scaled time follows Time.timeScale.</summary>
    public static class EngineLoop
    {
        /// <summary>
        /// Drives the headless engine one frame at a time for hosts and tests. Each frame adds
        /// exactly FrameSeconds of unscaled time and runs queued Starts. It then runs as many fixed
        /// steps (FixedUpdate, physics, phase-2 coroutines) as the scaled-time accumulator allows.
        /// After that come Update, phase-0 coroutines, Invoke timers, built-in component frames,
        /// FrameUpdate handlers, LateUpdate, OnGUI, end-of-frame coroutines, due destroys and
        /// pending scene loads. Step throws if called from inside a frame, and Reset clears this
        /// shared static state between runs.
        /// </summary>
        public const float FrameSeconds = 1f / 60f;
        internal static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        static readonly List<(Object obj, float due)> s_Destroys = new List<(Object, float)>();
        static double s_FixedAccumulator;
        static bool s_InFrame;

        /// <summary>Frames stepped since start or the last Reset.</summary>
        public static int FrameCount { get; private set; }
        /// <summary>When true, exceptions thrown by scripts propagate out of Step instead of only being logged.</summary>
        public static bool RethrowExceptions { get; set; }
        /// <summary>Raised every frame after the built-in components' frame work and before LateUpdate (used by tween and plug-in stand-ins).</summary>
        public static event Action FrameUpdate;
        /// <summary>Registered by the physics stand-in; called once per fixed step with the fixed delta.</summary>
        internal static event Action<float> PhysicsStep;

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }
        public static void RunSeconds(float s)
        {
            int n = (int)Math.Ceiling(s / FrameSeconds - 1e-4);
            Step(Math.Max(0, n));
        }

        /// <summary>Destroys everything, clears scenes, time, input, coroutines, timers and the preferences cache.</summary>
        public static void Reset()
        {
            foreach (var s in SceneRegistry.AllScenesWithDontDestroy())
                foreach (var r in s.roots.ToArray()) { try { Lifecycle.DestroyNow(r); } catch (Exception e) { Debug.LogException(e); } }
            Lifecycle.ClearDeferred();
            Coroutines.Clear();
            Invoker.Clear();
            Registry.Clear();
            s_StartQueue.Clear();
            s_Destroys.Clear();
            SceneRegistry.Reset();
            SceneManager.Reset();
            Time.Reset();
            Input.ResetAll();
            GUI.BeginPass(); GUI.EndPass();
            Screen.Reset();
            Application.Reset();
            Debug.Clear();
            PlayerPrefs.ClearCache();
            Resources.ClearCache();
            s_FixedAccumulator = 0;
            FrameCount = 0;
            s_InFrame = false;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroys.Add((obj, delay > 0f ? Time.time + delay : float.NegativeInfinity));
        }

        static void Frame()
        {
            if (s_InFrame) throw new InvalidOperationException("EngineLoop.Step cannot be called from inside a frame.");
            s_InFrame = true;
            try
            {
                FrameCount++;
                Time.Advance(FrameSeconds);
                Input.BeginFrame();

                // Start of what woke since the last frame runs before the physics step, as the engine's start-up pass does
                RunStarts();
                // fixed steps (scaled time)
                s_FixedAccumulator += FrameSeconds * Time.timeScale;
                double fdt = Math.Max(1e-4, Time.fixedDeltaTime);
                while (s_FixedAccumulator + 1e-6 >= fdt)
                {
                    s_FixedAccumulator -= fdt;
                    Time.BeginFixed();
                    foreach (var mb in Registry.Behaviours)
                    {
                        var m = mb.m_Info.FixedUpdate;
                        if (m != null && mb.m_Live && mb.m_Started) Lifecycle.Call(mb, m);
                    }
                    try { PhysicsStep?.Invoke(Time.fixedDeltaTime); } catch (Exception e) { Lifecycle.Report(e, null); }
                    Coroutines.Run(2);
                    Time.EndFixed();
                }

                RunStarts();
                foreach (var mb in Registry.Behaviours)
                {
                    var m = mb.m_Info.Update;
                    if (m != null && mb.m_Live && mb.m_Started) Lifecycle.Call(mb, m);
                }
                Coroutines.Run(0);
                Invoker.Run();
                float dt = Time.deltaTime;
                foreach (var c in Registry.Builtins)
                    if (c.EngineLive) { try { c.OnEngineFrame(dt); } catch (Exception e) { Lifecycle.Report(e, c); } }
                if (FrameUpdate != null)
                    foreach (Action a in FrameUpdate.GetInvocationList()) { try { a(); } catch (Exception e) { Lifecycle.Report(e, null); } }
                foreach (var mb in Registry.Behaviours)
                {
                    var m = mb.m_Info.LateUpdate;
                    if (m != null && mb.m_Live && mb.m_Started) Lifecycle.Call(mb, m);
                }
                GUI.BeginPass();
                foreach (var mb in Registry.Behaviours)
                    if (mb.m_Info.OnGUI != null && mb.m_Live && mb.m_Started) Lifecycle.Call(mb, mb.m_Info.OnGUI);
                GUI.EndPass();
                Coroutines.Run(1);
                RunDestroys();
                SceneManager.ProcessPending();
            }
            finally { s_InFrame = false; }
        }

        internal static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                var batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                Array.Sort(batch, (a, b) => a.m_Order != b.m_Order ? a.m_Order.CompareTo(b.m_Order) : a.m_InstanceID.CompareTo(b.m_InstanceID));
                foreach (var mb in batch)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Destroyed || mb.m_Started || !mb.m_Live) continue;
                    mb.m_Started = true;
                    var r = Lifecycle.Call(mb, mb.m_Info.Start);
                    if (r is System.Collections.IEnumerator e && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Coroutines.Start(mb, e, "Start");
                }
            }
        }

        static void RunDestroys()
        {
            if (s_Destroys.Count == 0) return;
            for (int round = 0; round < 8; round++)
            {
                var due = new List<Object>();
                for (int i = 0; i < s_Destroys.Count; i++)
                    if (s_Destroys[i].due <= Time.time) { due.Add(s_Destroys[i].obj); s_Destroys.RemoveAt(i--); }
                if (due.Count == 0) return;
                foreach (var o in due)
                    if (!o.m_Destroyed) { try { Lifecycle.DestroyNow(o); } catch (Exception e) { Lifecycle.Report(e, null); } }
            }
        }
    }

    public static class Time
    {
        static float s_Time, s_Unscaled, s_Real, s_Fixed, s_LevelLoad, s_FixedTime, s_SavedDelta;
        static float s_DeltaTime = EngineLoop.FrameSeconds, s_UnscaledDeltaTime = EngineLoop.FrameSeconds;
        static bool s_InFixed;

        public static float time => s_InFixed ? s_FixedTime : s_Time;
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_DeltaTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        /// <summary>
        /// This value grows only by the stepped unscaled time, 1/60 s per frame however long the
        /// frame really takes, unlike Unity, where it follows the real clock.
        /// </summary>
        public static float realtimeSinceStartup => s_Real;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 1f / 60f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount => EngineLoop.FrameCount;

        internal static void Advance(float unscaled)
        {
            s_UnscaledDeltaTime = unscaled;
            s_DeltaTime = unscaled * timeScale;
            s_Unscaled += unscaled;
            s_Real += unscaled;
            s_Time += s_DeltaTime;
        }
        internal static void BeginFixed() { s_InFixed = true; s_FixedTime += fixedDeltaTime; }
        internal static void EndFixed() { s_InFixed = false; }
        internal static void MarkLevelLoad() { s_LevelLoad = s_Time; }
        internal static void Reset()
        {
            s_Time = s_Unscaled = s_Real = s_LevelLoad = s_FixedTime = 0f;
            s_DeltaTime = s_UnscaledDeltaTime = EngineLoop.FrameSeconds;
            s_InFixed = false;
            timeScale = 1f; fixedDeltaTime = 1f / 60f; maximumDeltaTime = 1f / 3f;
        }
    }
}

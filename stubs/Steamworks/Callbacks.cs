// Stand-in for Steamworks.NET (headless): SteamAPI and callback / call-result delivery on the following frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>The client is always there and signed in, so start-up succeeds.</summary>
        public static bool Init() { SteamState.initialized = true; return true; }
        /// <summary>Stops the client; results not yet delivered are dropped.</summary>
        public static void Shutdown() { SteamState.initialized = false; Dispatcher.Clear(); }
        /// <summary>Delivers the callbacks and call results posted before the current frame.</summary>
        public static void RunCallbacks() => Dispatcher.Run();
        /// <summary>Test hook: forgets boards, achievements, pending results and test settings.</summary>
        public static void ResetForTest() => SteamState.Reset();
    }

    /// <summary>Broadcast callback: every live registration of T receives each posted T.</summary>
    public sealed class Callback<T> : IDisposable
    {
        public delegate void DispatchDelegate(T param);
        static readonly List<Callback<T>> live = new List<Callback<T>>();
        DispatchDelegate func;

        public static Callback<T> Create(DispatchDelegate func) => new Callback<T>(func);
        public Callback(DispatchDelegate func) { this.func = func; live.Add(this); }
        public void Unregister() => live.Remove(this);
        public void Dispose() => Unregister();

        internal static void Dispatch(T data)
        {
            foreach (var c in live.ToArray())
            {
                if (Dispatcher.OwnerGone(c.func)) { live.Remove(c); continue; }
                Dispatcher.Invoke(() => c.func(data));
            }
        }
    }

    /// <summary>Result of one asynchronous call: Set binds the call handle whose result is awaited.</summary>
    public sealed class CallResult<T> : IDisposable
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);
        static readonly List<CallResult<T>> pending = new List<CallResult<T>>();
        APIDispatchDelegate func;
        SteamAPICall_t handle;

        public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T>(func);
        public CallResult(APIDispatchDelegate func = null) { this.func = func; }

        /// <summary>Awaits hAPICall; a later Set replaces the awaited call.</summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) this.func = func;
            handle = hAPICall;
            if (!pending.Contains(this)) pending.Add(this);
        }
        public void Cancel() { handle = SteamAPICall_t.Invalid; pending.Remove(this); }
        public void Dispose() => Cancel();

        internal static void Dispatch(SteamAPICall_t h, T data)
        {
            foreach (var c in pending.ToArray())
            {
                if (c.handle != h) continue;
                c.Cancel();
                if (c.func != null && !Dispatcher.OwnerGone(c.func)) Dispatcher.Invoke(() => c.func(data, false));
            }
        }
    }

    internal static class Dispatcher
    {
        struct Pending { public int frame; public Action deliver; }
        static readonly List<Pending> queue = new List<Pending>();
        static ulong nextCall = 1;

        internal static void Post<T>(T data, Action before = null)
            => queue.Add(new Pending { frame = EngineLoop.FrameCount, deliver = () => { before?.Invoke(); Callback<T>.Dispatch(data); } });

        internal static SteamAPICall_t Call<T>(T result)
        {
            var h = new SteamAPICall_t(nextCall++);
            queue.Add(new Pending { frame = EngineLoop.FrameCount, deliver = () => CallResult<T>.Dispatch(h, result) });
            return h;
        }

        internal static void Run()
        {
            int now = EngineLoop.FrameCount;
            var due = queue.FindAll(p => p.frame < now);
            queue.RemoveAll(p => p.frame < now);
            foreach (var p in due) p.deliver();
        }

        internal static void Clear() => queue.Clear();

        /// <summary>A handler on a destroyed component is dropped, as the component would have released it.</summary>
        internal static bool OwnerGone(Delegate d) => d.Target is UnityEngine.Object o && o == null;

        internal static void Invoke(Action a)
        {
            try { a(); }
            catch (Exception ex) { Debug.LogError("Steam callback threw: " + ex); }
        }
    }
}

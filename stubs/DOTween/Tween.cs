// Stand-in for DOTween (headless): tweens, sequences and the manager that advances them every engine frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core.Enums;

namespace DG.Tweening
{
    /// <summary>
    /// A tween: waits its delay, then plays its duration loops times (-1 = forever), easing each loop.
    /// It starts playing on creation and is killed when it completes.
    /// </summary>
    public abstract class Tween
    {
        const float Eps = 1e-5f;

        public object id;
        public object target { get; internal set; }

        internal float duration, delay, delayElapsed, elapsed;
        internal int loops = 1, loopIndex;
        internal LoopType loopType;
        internal Ease ease;
        internal bool isRelative, ignoreTimeScale, active = true, isPlaying = true, started, completed, isSequenced;
        internal TweenCallback onStart, onUpdate, onComplete, onKill, onStepComplete;

        internal Tween(Ease ease) { this.ease = ease; TweenManager.Add(this); }

        internal float FullDuration => duration <= 0f ? 0f : loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>Captures start values; called once, when the tween first plays past its delay.</summary>
        internal virtual void Startup() { }
        /// <summary>Shows the tween at pos seconds into one loop (after yoyo mirroring).</summary>
        internal abstract void Render(float pos);
        internal virtual void OnLoopRestart() { }

        /// <summary>Advances a top-level tween by dt seconds.</summary>
        internal void Tick(float dt)
        {
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay - Eps) return;
                dt = Math.Max(0f, delayElapsed - delay);
                delayElapsed = delay;
            }
            Goto(elapsed + dt);
        }

        /// <summary>Sends the tween to e seconds after its delay, firing the callbacks passed on the way.</summary>
        internal void Goto(float e)
        {
            if (!active) return;
            if (!started)
            {
                started = true;
                Startup();
                if (!active) return;
                Fire(onStart);
            }
            float full = FullDuration;
            bool done = e >= full - Eps;
            int li; float pos;
            if (done) { e = full; li = Math.Max(loops, 1) - 1; pos = duration; }
            else { e = Math.Max(0f, e); li = (int)(e / duration); pos = e - li * duration; }
            elapsed = e;
            if (li < loopIndex) loopIndex = li;
            while (loopIndex < li && active)
            {
                RenderLoop(duration, loopIndex);
                Fire(onStepComplete);
                loopIndex++;
                if (loopType == LoopType.Restart) OnLoopRestart();
            }
            if (!active) return;
            RenderLoop(pos, li);
            if (!active) return;
            Fire(onUpdate);
            if (!done) { completed = false; return; }
            if (completed) return;
            completed = true;
            Fire(onStepComplete);
            Fire(onComplete);
            if (!isSequenced) DoKill(false);
        }

        void RenderLoop(float pos, int li)
        {
            if (loopType == LoopType.Yoyo && (li & 1) == 1) pos = duration - pos;
            if (DOTween.useSafeMode)
            {
                try { Render(pos); }
                catch (Exception ex) { Log("target or setter failed, tween killed", ex); DoKill(false); }
            }
            else Render(pos);
        }

        internal void DoComplete()
        {
            if (!active || loops < 0) return;
            Goto(FullDuration);
        }

        internal void DoKill(bool complete)
        {
            if (!active) return;
            if (complete) DoComplete();
            if (!active) return;
            active = false;
            isPlaying = false;
            KillChildren();
            Fire(onKill);
            TweenManager.Remove(this);
        }
        internal virtual void KillChildren() { }

        internal void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            if (!DOTween.useSafeMode) { cb(); return; }
            try { cb(); }
            catch (Exception ex) { Log("a tween callback threw", ex); }
        }

        static void Log(string what, Exception ex)
        {
            string msg = "DOTween safe mode: " + what + ": " + ex;
            switch (DOTween.safeModeLogBehaviour)
            {
                case SafeModeLogBehaviour.Info: Debug.Log(msg); break;
                case SafeModeLogBehaviour.Warning: Debug.LogWarning(msg); break;
                case SafeModeLogBehaviour.Error: Debug.LogError(msg); break;
            }
        }

        /// <summary>True when the target is an engine object that has been destroyed.</summary>
        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() : base(DOTween.defaultEaseType) { }
    }

    /// <summary>Tweens one value of type T through a getter and a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        readonly Func<T, T, T> shortest; // turns the end value into the nearest equivalent (rotations)
        readonly T endValue;
        T from, to;

        internal ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add, object target, Func<T, T, T> shortest = null)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.lerp = lerp; this.add = add;
            this.duration = Math.Max(0f, duration); this.target = target; this.shortest = shortest;
        }

        internal override void Startup()
        {
            if (TargetDestroyed) { DoKill(false); return; }
            from = getter();
            to = isRelative ? add(from, endValue) : shortest != null ? shortest(from, endValue) : endValue;
        }

        internal override void Render(float pos)
        {
            if (TargetDestroyed) { DoKill(false); return; }
            float t = duration > 0f ? pos / duration : 1f;
            setter(lerp(from, to, EaseMath.Evaluate(ease, t)));
        }
    }

    /// <summary>A timeline of nested tweens; its own ease maps its time onto theirs.</summary>
    public sealed class Sequence : Tween
    {
        struct Item { public Tween tween; public float at; }
        readonly List<Item> items = new List<Item>();
        float lastAppendAt;

        internal Sequence() : base(Ease.Linear) { }

        internal void Add(float at, Tween t)
        {
            if (t == null || !t.active || t.isSequenced || t == this) return;
            t.isSequenced = true;
            t.isPlaying = false;
            if (t.loops < 0) t.loops = 1; // nested tweens cannot loop forever
            TweenManager.Remove(t);
            int i = items.Count;
            while (i > 0 && items[i - 1].at > at) i--;
            items.Insert(i, new Item { tween = t, at = at });
            float span = t.delay + t.FullDuration;
            duration = Math.Max(duration, at + span);
            lastAppendAt = at;
        }
        internal void AppendNext(Tween t) => Add(duration, t);
        internal void JoinLast(Tween t) => Add(lastAppendAt, t);

        internal override void Render(float pos)
        {
            float time = duration > 0f ? EaseMath.Evaluate(ease, pos / duration) * duration : pos;
            foreach (var it in items.ToArray())
            {
                var t = it.tween;
                if (!active) return;
                if (!t.active) continue;
                float lt = time - it.at - t.delay;
                if (lt < 0f && !t.started) continue;
                lt = Math.Clamp(lt, 0f, t.FullDuration);
                if (t.started && lt == t.elapsed) continue;
                t.Goto(lt);
            }
        }

        internal override void OnLoopRestart()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var t = items[i].tween;
                if (t.active && t.started) t.Goto(0f);
            }
        }

        internal override void KillChildren()
        {
            foreach (var it in items) it.tween.DoKill(false);
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        static DG.Tweening.Core.DOTweenComponent host;

        internal static void Add(Tween t)
        {
            // Tweens advance through the EngineLoop.FrameUpdate event, and the [DOTween] object
            // only watches for its own destruction; in DOTween, that object's own update calls
            // drive the tweens.
            if (!hooked) { hooked = true; EngineLoop.FrameUpdate += Update; }
            if (host == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                host = go.AddComponent<DG.Tweening.Core.DOTweenComponent>();
            }
            tweens.Add(t);
        }

        internal static void HostDestroyed(DG.Tweening.Core.DOTweenComponent c)
        {
            if (!ReferenceEquals(host, c)) return;
            host = null;
            Clear();
        }
        internal static void Remove(Tween t) => tweens.Remove(t);
        internal static Tween[] Snapshot() => tweens.ToArray();

        internal static void Clear()
        {
            foreach (var t in tweens) { t.active = false; t.isPlaying = false; }
            tweens.Clear();
        }

        static void Update()
        {
            float dt = Time.deltaTime, udt = Time.unscaledDeltaTime;
            foreach (var t in Snapshot())
                if (t.active && t.isPlaying && !t.isSequenced) t.Tick(t.ignoreTimeScale ? udt : dt);
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>
    /// The "[DOTween]" object kept across scene loads while tweens exist. When it is destroyed
    /// (EngineLoop.Reset destroys everything) every tween goes with it, without callbacks.
    /// </summary>
    public sealed class DOTweenComponent : MonoBehaviour
    {
        void OnDestroy() => TweenManager.HostDestroyed(this);
    }
}

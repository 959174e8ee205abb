// Stand-in for DOTween (headless): the global entry points, enums and delegates.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Core.Enums
{
    /// <summary>How an error caught in safe mode (a destroyed target, a throwing callback) is logged.</summary>
    public enum SafeModeLogBehaviour { None, Info, Warning, Error }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    /// <summary>
    /// LoopType has no Incremental value here, unlike DOTween, where Incremental adds each loop's
    /// change onto the next loop.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Ease holds only the sine, power and bounce curves; DOTween also offers Expo, Circ, Elastic,
    /// Back, Flash and custom curves, which this stub does not have.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InBounce, OutBounce, InOutBounce
    }

    public static class DOTween
    {
        public static bool useSafeMode = true;
        public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;
        public static SafeModeLogBehaviour safeModeLogBehaviour = SafeModeLogBehaviour.Warning;
        public static Ease defaultEaseType = Ease.OutQuad;

        /// <summary>
        /// recycleAllByDefault is ignored and nothing is returned, unlike DOTween, whose Init
        /// applies the default recycling setting and returns an object for chaining further
        /// settings.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (useSafeMode.HasValue) DOTween.useSafeMode = useSafeMode.Value;
            if (logBehaviour.HasValue) DOTween.logBehaviour = logBehaviour.Value;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => new ValueTweener<float>(() => getter(), v => setter(v), endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, null);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => new ValueTweener<Vector3>(() => getter(), v => setter(v), endValue, duration, LerpV3, (a, b) => a + b, null);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => new ValueTweener<Color>(() => getter(), v => setter(v), endValue, duration, LerpColor, (a, b) => a + b, null);
        /// <summary>Virtual tween: calls the setter with a value going from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            var t = new ValueTweener<float>(() => startValue, v => setter(v), endValue, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b, null);
            return t;
        }

        public static Sequence Sequence() => new Sequence();

        /// <summary>Kills the running tweens whose id or target is targetOrId; null matches nothing.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            int n = 0;
            foreach (var t in TweenManager.Snapshot())
                if (t.active && !t.isSequenced && (targetOrId.Equals(t.id) || targetOrId.Equals(t.target))) { t.DoKill(complete); n++; }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Snapshot())
                if (t.active && !t.isSequenced) { t.DoKill(complete); n++; }
            return n;
        }

        internal static Vector3 LerpV3(Vector3 a, Vector3 b, float t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        internal static Color LerpColor(Color a, Color b, float t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }

    public static class DOVirtual
    {
        /// <summary>Calls back after delay seconds; by default the delay runs in unscaled time.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var s = new Sequence();
            s.duration = Math.Max(0f, delay);
            s.onStepComplete = callback;
            s.ignoreTimeScale = ignoreTimeScale;
            return s;
        }
    }

    internal static class EaseMath
    {
        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2f);
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
                case Ease.InQuad: return In(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InBounce: return 1f - Bounce(1f - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
                default: return Out(t, 2); // OutQuad, the default
            }
        }
        static float In(float t, int p) => MathF.Pow(t, p);
        static float Out(float t, int p) => 1f - MathF.Pow(1f - t, p);
        static float InOut(float t, int p) => t < 0.5f ? MathF.Pow(2f * t, p) / 2f : 1f - MathF.Pow(2f - 2f * t, p) / 2f;
        // Piecewise parabolas of a ball bouncing three times before resting at 1.
        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }
    }
}

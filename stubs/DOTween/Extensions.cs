// Stand-in for DOTween (headless): chained settings, controls and shortcut tweens on engine objects.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        { if (t != null) t.ease = ease == Ease.Unset ? DOTween.defaultEaseType : ease; return t; }

        /// <summary>loops = -1 loops forever; 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.started) return t;
            t.loops = loops < 0 ? (t.isSequenced ? 1 : -1) : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        { if (t != null && !t.started) t.isRelative = isRelative; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        { if (t != null && !t.started) t.delay = Math.Max(0f, delay); return t; }

        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }

        /// <summary>Adds t at the end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t) { s.AppendNext(t); return s; }
        /// <summary>Adds t at the start time of the tween appended, joined or inserted last.</summary>
        public static Sequence Join(this Sequence s, Tween t) { s.JoinLast(t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(Math.Max(0f, atPosition), t); return s; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { if (t != null && t.active && !t.isSequenced) t.isPlaying = true; return t; }
        public static void Kill(this Tween t, bool complete = false) { if (t != null && !t.isSequenced) t.DoKill(complete); }
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.isPlaying;
        public static float Duration(this Tween t, bool includeLoops = true)
            => t == null ? 0f : includeLoops ? (t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops) : t.duration;
    }

    public static class ShortcutExtensions
    {
        static Tweener V3(Transform tr, Func<Vector3> get, Action<Vector3> set, Vector3 end, float dur, Func<Vector3, Vector3, Vector3> shortest = null)
            => new ValueTweener<Vector3>(get, set, end, dur, DOTween.LerpV3, (a, b) => a + b, tr, shortest);
        static Tweener F(object target, Func<float> get, Action<float> set, float end, float dur)
            => new ValueTweener<float>(get, set, end, dur, (a, b, t) => a + (b - a) * t, (a, b) => a + b, target);
        static Tweener C(object target, Func<Color> get, Action<Color> set, Color end, float dur)
            => new ValueTweener<Color>(get, set, end, dur, DOTween.LerpColor, (a, b) => a + b, target);
        // Fast rotation: each Euler angle takes the short way round.
        static Vector3 Nearest(Vector3 from, Vector3 to)
            => new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y), from.z + Mathf.DeltaAngle(from.z, to.z));

        /// <summary>
        /// The snapping argument is ignored by every shortcut here (DOMove, DOMoveX, DOMoveY,
        /// DOLocalMove, DOLocalMoveY); in DOTween it rounds each tweened value to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => V3(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => F(t, () => t.position.x, v => { var p = t.position; p.x = v; t.position = p; }, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => F(t, () => t.position.y, v => { var p = t.position; p.y = v; t.position = p; }, endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => F(t, () => t.localPosition.y, v => { var p = t.localPosition; p.y = v; t.localPosition = p; }, endValue, duration);
        /// <summary>
        /// Only the Fast rotate mode exists here, so there is no RotateMode argument and each Euler
        /// angle always takes the short way round; DOTween takes a RotateMode whose default, Fast,
        /// does the same.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
            => V3(t, () => t.eulerAngles, v => t.rotation = Quaternion.Euler(v), endValue, duration, Nearest);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
            => V3(t, () => t.localEulerAngles, v => t.localRotation = Quaternion.Euler(v), endValue, duration, Nearest);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => DOScale(t, new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
            => F(t, () => t.localScale.y, v => { var s = t.localScale; s.y = v; t.localScale = s; }, endValue, duration);

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
            => F(g, () => g.alpha, v => g.alpha = v, endValue, duration);
        public static Tweener DOFade(this Graphic g, float endValue, float duration)
            => F(g, () => g.color.a, v => { var c = g.color; c.a = v; g.color = c; }, endValue, duration);
        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
            => C(g, () => g.color, v => g.color = v, endValue, duration);
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
            => F(r, () => r.color.a, v => { var c = r.color; c.a = v; r.color = c; }, endValue, duration);
        public static Tweener DOIntensity(this Light l, float endValue, float duration)
            => F(l, () => l.intensity, v => l.intensity = v, endValue, duration);
    }
}

// Stand-in for the Unity engine (headless): AnimationCurve (Hermite keys), Keyframe, WrapMode and Gradient.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1,
    }

    [Serializable]
    public struct Keyframe
    {
        [SerializeField] float m_Time, m_Value, m_InSlope, m_OutSlope;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time; m_Value = value; m_InSlope = inTangent; m_OutSlope = outTangent;
        }

        public float time { get => m_Time; set => m_Time = value; }
        public float value { get => m_Value; set => m_Value = value; }
        public float inTangent { get => m_InSlope; set => m_InSlope = value; }
        public float outTangent { get => m_OutSlope; set => m_OutSlope = value; }
    }

    /// <summary>A curve through keys, cubic Hermite between them with each key's tangents; an infinite tangent holds the value (step).</summary>
    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        [SerializeField] Keyframe[] m_Curve;
        [SerializeField] WrapMode m_PreInfinity = WrapMode.ClampForever;
        [SerializeField] WrapMode m_PostInfinity = WrapMode.ClampForever;

        public AnimationCurve() { m_Curve = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => (Keyframe[])(m_Curve ?? new Keyframe[0]).Clone();
            set
            {
                var list = new List<Keyframe>(value ?? new Keyframe[0]);
                list.Sort((a, b) => a.time.CompareTo(b.time));
                m_Curve = list.ToArray();
            }
        }
        public int length => m_Curve?.Length ?? 0;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float s = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, s), new Keyframe(timeEnd, valueEnd, s, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = m_Curve;
            if (k == null || k.Length == 0) return 0f;
            if (k.Length == 1) return k[0].value;
            float start = k[0].time, end = k[k.Length - 1].time, span = end - start;
            if (time < start) time = Wrap(time, start, span, m_PreInfinity);
            else if (time > end) time = Wrap(time, start, span, m_PostInfinity);
            if (time <= start) return k[0].value;
            if (time >= end) return k[k.Length - 1].value;
            int i = 1;
            while (k[i].time < time) i++;
            Keyframe a = k[i - 1], b = k[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f, h10 = s3 - 2f * s2 + s, h01 = -2f * s3 + 3f * s2, h11 = s3 - s2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        static float Wrap(float time, float start, float span, WrapMode mode)
        {
            if (span <= 0f) return start;
            switch (mode)
            {
                case WrapMode.Loop: return start + Mathf.Repeat(time - start, span);
                case WrapMode.PingPong: return start + Mathf.PingPong(time - start, span);
                default: return time;
            }
        }

        public bool Equals(AnimationCurve other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            if (m_PreInfinity != other.m_PreInfinity || m_PostInfinity != other.m_PostInfinity || length != other.length) return false;
            for (int i = 0; i < length; i++) if (!m_Curve[i].Equals(other.m_Curve[i])) return false;
            return true;
        }
        public override bool Equals(object o) => o is AnimationCurve c && Equals(c);
        public override int GetHashCode() => length;
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    /// <summary>Colour and alpha keys over time 0..1, blended linearly.</summary>
    [Serializable]
    public class Gradient : IEquatable<Gradient>
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color c = Color.white;
            var ck = m_ColorKeys;
            if (ck != null && ck.Length > 0)
            {
                if (time <= ck[0].time) c = ck[0].color;
                else if (time >= ck[ck.Length - 1].time) c = ck[ck.Length - 1].color;
                else
                {
                    int i = 1;
                    while (ck[i].time < time) i++;
                    float d = ck[i].time - ck[i - 1].time;
                    c = Color.Lerp(ck[i - 1].color, ck[i].color, d > 0f ? (time - ck[i - 1].time) / d : 1f);
                }
            }
            float alpha = 1f;
            var ak = m_AlphaKeys;
            if (ak != null && ak.Length > 0)
            {
                if (time <= ak[0].time) alpha = ak[0].alpha;
                else if (time >= ak[ak.Length - 1].time) alpha = ak[ak.Length - 1].alpha;
                else
                {
                    int i = 1;
                    while (ak[i].time < time) i++;
                    float d = ak[i].time - ak[i - 1].time;
                    alpha = Mathf.Lerp(ak[i - 1].alpha, ak[i].alpha, d > 0f ? (time - ak[i - 1].time) / d : 1f);
                }
            }
            c.a = alpha;
            return c;
        }

        public bool Equals(Gradient other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            if (m_ColorKeys.Length != other.m_ColorKeys.Length || m_AlphaKeys.Length != other.m_AlphaKeys.Length) return false;
            for (int i = 0; i < m_ColorKeys.Length; i++) if (!m_ColorKeys[i].Equals(other.m_ColorKeys[i])) return false;
            for (int i = 0; i < m_AlphaKeys.Length; i++) if (!m_AlphaKeys[i].Equals(other.m_AlphaKeys[i])) return false;
            return true;
        }
        public override bool Equals(object o) => o is Gradient g && Equals(g);
        public override int GetHashCode() => m_ColorKeys.Length ^ (m_AlphaKeys.Length << 4);
    }
}

// Stand-in for the Unity engine (headless): Random, a seeded xorshift128 generator (default seed 0, so runs repeat).
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            [SerializeField] internal uint s0, s1, s2, s3;
        }

        static State st = Seeded(0);

        static State Seeded(int seed)
        {
            State s;
            s.s0 = (uint)seed;
            s.s1 = s.s0 * 1812433253u + 1u;
            s.s2 = s.s1 * 1812433253u + 1u;
            s.s3 = s.s2 * 1812433253u + 1u;
            return s;
        }

        public static void InitState(int seed) { st = Seeded(seed); }
        public static State state { get => st; set => st = value; }

        static uint Next()
        {
            uint t = st.s0 ^ (st.s0 << 11);
            st.s0 = st.s1; st.s1 = st.s2; st.s2 = st.s3;
            st.s3 = st.s3 ^ (st.s3 >> 19) ^ t ^ (t >> 8);
            return st.s3;
        }

        /// <summary>Uniform in [0, 1], both ends included.</summary>
        public static float value => (Next() & 0x7FFFFFu) / 8388607f;

        /// <summary>Float in [min, max], both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>Int in [min, max) (max excluded); if max &lt; min, in (max, min].</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return (int)(min + (long)(Next() % (ulong)((long)max - min)));
            return (int)(min - (long)(Next() % (ulong)((long)min - max)));
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2f * MathF.PI), r = MathF.Sqrt(MathF.Max(0f, 1f - z * z));
                return new Vector3(r * MathF.Cos(a), r * MathF.Sin(a), z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * MathF.Cbrt(value);
        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = Range(0f, 2f * MathF.PI), r = MathF.Sqrt(value);
                return new Vector2(r * MathF.Cos(a), r * MathF.Sin(a));
            }
        }
        public static Quaternion rotation => rotationUniform;
        public static Quaternion rotationUniform
        {
            get
            {
                float u1 = value, u2 = value * 2f * MathF.PI, u3 = value * 2f * MathF.PI;
                float a = MathF.Sqrt(1f - u1), b = MathF.Sqrt(u1);
                return new Quaternion(a * MathF.Sin(u2), a * MathF.Cos(u2), b * MathF.Sin(u3), b * MathF.Cos(u3));
            }
        }
        public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            Color c = Color.HSVToRGB(Mathf.Lerp(hueMin, hueMax, value), Mathf.Lerp(saturationMin, saturationMax, value), Mathf.Lerp(valueMin, valueMax, value), true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}

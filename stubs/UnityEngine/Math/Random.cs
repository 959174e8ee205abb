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
    }
}

namespace ShootingEngine
{
	/// <summary>
	/// 再現可能な乱数 (xorshift64*)
	/// The same seed always gives the same sequence, independent of UnityEngine.Random.
	/// </summary>
	public class Xorshift
	{
		private const ulong DefaultSeed = 88172645463325252UL;

		private ulong state = DefaultSeed;

		public Xorshift()
		{
		}

		public Xorshift(ulong seed)
		{
			SetSeed(seed);
		}

		/// <summary>
		/// The seed is spread over the state first, so small seeds (0, 1, 2 ...) still start far
		/// apart, and a zero state, which xorshift never leaves, cannot occur.
		/// </summary>
		public void SetSeed(ulong seed)
		{
			ulong z = seed + 0x9E3779B97F4A7C15UL;
			z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
			z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
			z ^= z >> 31;
			state = z != 0 ? z : DefaultSeed;
		}

		public ulong Next()
		{
			state ^= state >> 12;
			state ^= state << 25;
			state ^= state >> 27;
			return state * 0x2545F4914F6CDD1DUL;
		}

		/// <summary>
		/// Integer from min up to max, max excluded; min when the range is empty.
		/// </summary>
		public int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			ulong span = (ulong)((long)max - min);
			return (int)((long)min + (long)(Next() % span));
		}
	}
}

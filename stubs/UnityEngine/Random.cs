// Stand-in for UnityEngine's Random: one System.Random stream; setting seed restarts it, so a host
// that sets Random.seed gets the same numbers on every run.
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		static int s_Seed = Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		public static int seed
		{
			get { return s_Seed; }
			set
			{
				s_Seed = value;
				s_Rng = new System.Random(value);
			}
		}

		// 0 to 1, both ends included.
		public static float value
		{
			get { return s_Rng.Next(0x1000001) / (float)0x1000000; }
		}

		// min to max, both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min up to max - 1 (max is left out); when max < min, max + 1 up to min; min when equal.
		public static int Range(int min, int max)
		{
			if (min < max)
				return min + (int)(s_Rng.NextDouble() * ((long)max - min));
			if (min > max)
				return min - (int)(s_Rng.NextDouble() * ((long)min - max));
			return min;
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 p = new Vector2(Range(-1F, 1F), Range(-1F, 1F));
					if (p.sqrMagnitude <= 1F)
						return p;
				}
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1F, 1F), Range(-1F, 1F), Range(-1F, 1F));
					if (p.sqrMagnitude <= 1F)
						return p;
				}
			}
		}
	}
}

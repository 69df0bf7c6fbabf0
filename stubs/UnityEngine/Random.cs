// Stand-in for Unity's Random (engine).
namespace UnityEngine
{
	public static class Random
	{
		static uint state = (uint)System.Environment.TickCount;

		/// <summary>
		/// The same seed gives a different sequence here than Unity's Xorshift generator does.
		/// </summary>
		public static int seed { get { return (int)state; } set { state = (uint)value; } }

		static uint Next()
		{
			unchecked
			{
				state += 0x9E3779B9u;
				uint z = state;
				z = (z ^ (z >> 16)) * 0x85EBCA6Bu;
				z = (z ^ (z >> 13)) * 0xC2B2AE35u;
				return z ^ (z >> 16);
			}
		}

		public static float value { get { return (Next() & 0x7FFFFF) / (float)0x7FFFFF; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max)
		{
			if (min < max) return (int)(min + (long)(Next() % (uint)((long)max - min)));
			if (min > max) return (int)(min - (long)(Next() % (uint)((long)min - max)));
			return min;
		}

		public static Quaternion rotation
		{
			get
			{
				float u1 = value, u2 = value * 2f * Mathf.PI, u3 = value * 2f * Mathf.PI;
				float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
				return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
			}
		}
	}
}

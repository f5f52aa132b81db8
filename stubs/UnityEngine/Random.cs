// Stand-in for the Unity engine: UnityEngine.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Random = new System.Random();

		// int: max exclusive
		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			return s_Random.Next(min, max);
		}

		// float: max inclusive
		public static float Range(float min, float max)
		{
			// NextDouble stays below 1, so max itself never comes back, though Unity's float Range
			// includes it.
			return min + (float)s_Random.NextDouble() * (max - min);
		}

		public static float value { get { return (float)s_Random.NextDouble(); } }

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				Vector2 v;
				do
					v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		public static void InitState(int seed)
		{
			s_Random = new System.Random(seed);
		}

		public static int seed
		{
			set { InitState(value); }
		}
	}
}

// Stand-in for Unity's Random (System.Random underneath).
namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// Fixed seed 1, so every run draws the same numbers; Unity seeds itself randomly at
		/// startup.
		/// </summary>
		static System.Random rng = new System.Random(1);

		public static int seed { set => rng = new System.Random(value); }
		public static float value => (float)rng.NextDouble();
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static float Range(float min, float max) => min + (max - min) * value;
		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					var v = insideUnitSphere;
					float m = v.magnitude;
					if (m > 1e-3f) return v / m;
				}
			}
		}
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}

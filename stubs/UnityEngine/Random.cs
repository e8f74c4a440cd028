// Stand-in for the Unity engine: Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		// Starts the draws over from a seed (the host sets it so a run repeats).
		public static int seed
		{
			set { generator = new System.Random(value); }
		}

		// A whole number from min up to max, max left out; min itself when the two are equal.
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return generator.Next(min, max);
			}
			if (min > max)
			{
				return generator.Next(max + 1, min + 1);
			}
			return min;
		}

		// A number from min to max, both ends included.
		public static float Range(float min, float max)
		{
			float t = generator.Next(0, (1 << 24) + 1) / (float)(1 << 24);
			return min + (max - min) * t;
		}
	}
}

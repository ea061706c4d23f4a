// Stand-in for the engine's Random: one shared pseudo-random source.
namespace UnityEngine
{
	public class Random
	{
		static readonly System.Random source = new System.Random();

		// min..max, both included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)source.NextDouble();
		}

		// min included, max excluded; min when the range is empty.
		public static int Range(int min, int max)
		{
			return max > min ? source.Next(min, max) : min;
		}

		// A point inside the sphere of radius 1.
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f)
						return v;
				}
			}
		}
	}
}

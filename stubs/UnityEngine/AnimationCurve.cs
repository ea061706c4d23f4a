// Stand-in for the engine's AnimationCurve and Keyframe: keys evaluated linearly, no tangents.
namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;
	}

	public class AnimationCurve
	{
		Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = (Keyframe[])keys.Clone();
			System.Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
		}

		// A curve with no keys gives 0; outside its keys it holds the first or last value.
		public float Evaluate(float time)
		{
			if (keys.Length == 0)
				return 0f;
			if (time <= keys[0].time)
				return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					float span = b.time - a.time;
					return span > 0f ? a.value + (b.value - a.value) * (time - a.time) / span : b.value;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}

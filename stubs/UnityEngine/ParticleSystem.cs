// Stand-in for the engine's ParticleSystem and legacy ParticleEmitter: they keep their play
// state and emit nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		// No particles are ever alive, so there is nothing to clear.
		public void Clear()
		{
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; }
	}
}

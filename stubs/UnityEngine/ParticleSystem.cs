// Stand-in for the engine's ParticleSystem and legacy ParticleEmitter: they emit nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float time { get; set; }

		// Nothing is emitted, so starting and stopping change nothing seen.
		public void Play()
		{
		}

		public void Stop()
		{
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

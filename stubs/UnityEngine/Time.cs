// Stand-in for the engine's Time: advanced by EngineHost.Frame.
namespace UnityEngine
{
	public class Time
	{
		/// <summary>Scaled seconds of the current frame.</summary>
		public static float deltaTime { get; internal set; }
		/// <summary>Unscaled seconds of the current frame.</summary>
		public static float unscaledDeltaTime { get; internal set; }
		/// <summary>Scaled seconds since the start.</summary>
		public static float time { get; internal set; }
		/// <summary>Unscaled seconds since the start (the host's frame steps, not the wall clock).</summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}
}

// Stand-in for the engine's Screen: a fixed 1280x720 screen.
namespace UnityEngine
{
	public class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 160f; } }
	}
}

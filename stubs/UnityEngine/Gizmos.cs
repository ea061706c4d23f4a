// Stand-in for the engine's Gizmos: editor drawing, which draws nothing here.
namespace UnityEngine
{
	public class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawRay(Ray r)
		{
		}
	}
}

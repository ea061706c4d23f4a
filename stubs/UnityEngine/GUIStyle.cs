// Stand-in for the engine's GUIStyle: an immediate-mode GUI style with no settings here.
namespace UnityEngine
{
	public class GUIStyle
	{
	}
}

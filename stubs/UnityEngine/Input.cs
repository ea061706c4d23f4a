// Stand-in for the engine's Input and KeyCode, fed by EngineHost.KeyUp / SetAxis.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		V = 118,
	}

	public class Input
	{
		internal static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> s_PendingUp = new HashSet<KeyCode>();
		internal static Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		public static bool GetKeyUp(KeyCode key)
		{
			return s_Up.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			float v;
			return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		internal static void BeginFrame()
		{
			HashSet<KeyCode> up = s_Up;
			s_Up = s_PendingUp;
			s_PendingUp = up;
			s_PendingUp.Clear();
		}

		internal static void EndFrame()
		{
			s_Up.Clear();
		}

		internal static void Clear()
		{
			s_Up.Clear();
			s_PendingUp.Clear();
			s_Axes.Clear();
		}
	}
}

// Stand-in for the engine's Input and KeyCode, fed by EngineHost.KeyUp; no axis input.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		V = 118,
	}

	public class Input
	{
		internal static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> s_PendingUp = new HashSet<KeyCode>();

		public static bool GetKeyUp(KeyCode key)
		{
			return s_Up.Contains(key);
		}

		// This host has no joystick or keys for the axes, so every axis rests at 0.
		public static float GetAxis(string axisName)
		{
			return 0f;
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
		}
	}
}

/*
 * Returns the screen DPI, using 160 when Unity reports 0.
 */
using UnityEngine;

public class ScreenHelper
{
		public static float GetDpi ()
		{
				return Screen.dpi == 0 ? 160f : Screen.dpi;
		}
}

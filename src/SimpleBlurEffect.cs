using UnityEngine;

/// <summary>
/// Camera blur behind result and menu panels, drawn by nothing here: a camera would blur while its
/// component is enabled and the blur is switched on for the whole game with setBlurActive.
/// </summary>
public class SimpleBlurEffect : MonoBehaviour
{
	public static void setBlurActive(bool active)
	{
	}
}

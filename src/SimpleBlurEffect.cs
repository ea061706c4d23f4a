using UnityEngine;

/// <summary>
/// Camera blur behind result and menu panels. A camera blurs while its component is enabled and
/// the blur is switched on for the whole game with setBlurActive; the strength eases in and out in
/// real time.
/// </summary>
public class SimpleBlurEffect : MonoBehaviour
{
	private static bool blurActive;

	public float FadeSpeed = 4f;

	/// <summary>
	/// 0 = no blur, 1 = full blur.
	/// </summary>
	[HideInInspector]
	public float strength;

	public static void setBlurActive(bool active)
	{
		blurActive = active;
	}

	void OnDisable()
	{
		strength = 0;
	}

	void Update()
	{
		float target = blurActive ? 1f : 0f;
		float step = FadeSpeed * RealTime.deltaTime;
		strength = Mathf.Clamp(target, strength - step, strength + step);
	}
}

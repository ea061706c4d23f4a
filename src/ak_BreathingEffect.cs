using UnityEngine;

/// <summary>
/// Slow-motion ("breathing") look on the main camera. Duration is how many seconds of real time the
/// skill lasts; while it runs the strength pulses with a breath period of BreathPeriod seconds.
/// </summary>
public class ak_BreathingEffect : MonoBehaviour
{
	public float Duration = 5f;
	public float BreathPeriod = 1.5f;

	[HideInInspector]
	public bool Breathing;

	/// <summary>
	/// 0..1, how strong the effect is this frame.
	/// </summary>
	[HideInInspector]
	public float strength;

	private float elapsed;

	public void BreathingStart()
	{
		Breathing = true;
		elapsed = 0;
	}

	public void BreathingEnd()
	{
		Breathing = false;
		elapsed = 0;
		strength = 0;
	}

	void Update()
	{
		if (!Breathing)
		{
			return;
		}
		// Real time, because the skill runs at a tenth of normal speed.
		elapsed += RealTime.deltaTime;
		strength = 0.5f + 0.5f * Mathf.Sin(2 * Mathf.PI * elapsed / BreathPeriod);
	}
}

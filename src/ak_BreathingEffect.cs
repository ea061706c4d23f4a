using UnityEngine;

/// <summary>
/// Slow-motion ("breathing") look on the main camera, drawn by nothing here: it keeps whether the
/// skill is on. Duration is how many seconds of real time the skill lasts.
/// </summary>
public class ak_BreathingEffect : MonoBehaviour
{
	public float Duration = 5f;

	[HideInInspector]
	public bool Breathing;

	public void BreathingStart()
	{
		Breathing = true;
	}

	public void BreathingEnd()
	{
		Breathing = false;
	}
}

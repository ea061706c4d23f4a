using UnityEngine;

/// <summary>
/// Slow-motion ("breathing") look on the main camera, drawn by nothing here. Duration is how many
/// seconds of real time the skill lasts.
/// </summary>
public class ak_BreathingEffect : MonoBehaviour
{
	public float Duration = 5f;

	public void BreathingStart()
	{
	}

	public void BreathingEnd()
	{
	}
}

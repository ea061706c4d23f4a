using System.Collections;
using UnityEngine;

/// <summary>
/// Player overlay camera; PlayHitEffect flashes its HitEffect object for
/// FlashTime seconds of real time when an arrow strikes a shield.
/// </summary>
public class ak_EffectCamera : MonoBehaviour
{
	public GameObject HitEffect;
	public float FlashTime = 0.2f;

	public void PlayHitEffect()
	{
		StopCoroutine("hitEffectC");
		StartCoroutine("hitEffectC");
	}

	IEnumerator hitEffectC()
	{
		HitEffect.SetActiveRecursively(true);
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - start < FlashTime)
		{
			yield return null;
		}
		HitEffect.SetActiveRecursively(false);
	}
}

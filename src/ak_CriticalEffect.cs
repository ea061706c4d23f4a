/*
 * Shows a critical or headshot popup whose size grows with the squared distance to the main
 * camera. It restarts its position and scale tweens and deactivates itself once the position
 * tween's duration has passed.
 */
using UnityEngine;
using System.Collections;
using jalriNor;
using jalriNor.Unity;

public class ak_CriticalEffect : MonoBehaviour 
{	
	[SerializeField]
	private GameObject criticalTex;
	[SerializeField]
	private GameObject headshotTex;
	
	public void Show(bool show, bool isHeadshot = false)
	{
		gameObject.SetActiveRecursively(show);
		
		float nearDist = 10*10;
		float farDist = 60*60;
		float dist = Vector3.SqrMagnitude(transform.position - SingletonScript<ak_InGameManager>.Instance.GetMainCamera().transform.position);
		// Distances are squared so no root is taken. E.g. 35 m gives 1225, (1225-100)/3500 ≈ 0.32
		// and a scale of ≈ 2.29; 10 m or closer clamps to 1, and about 43 m or more clamps to 3.
		float scale = 1 + 4*(dist-nearDist)/(farDist-nearDist);
		scale = Mathf.Clamp(scale, 1, 3);
		criticalTex.transform.parent.localScale = scale * Vector3.one;
		if(show)
		{
			headshotTex.active = isHeadshot;
			if(isHeadshot)
				criticalTex.active = false;
			GetComponentInChildren<TweenPosition>().ResetToBeginning();
			GetComponentInChildren<TweenPosition>().enabled = true;
			GetComponentInChildren<TweenScale>().from = scale * Vector3.one;
			GetComponentInChildren<TweenScale>().to = 0.8f * scale * Vector3.one;
			GetComponentInChildren<TweenScale>().ResetToBeginning();
			GetComponentInChildren<TweenScale>().enabled = true;
			// Restarting by name resets the hide timer when Show is called again before the last
			// popup has ended.
			StopCoroutine("effectEndC");
			StartCoroutine("effectEndC");
		}
	}

	IEnumerator effectEndC()
	{
		yield return new WaitForSeconds(GetComponentInChildren<TweenPosition>().duration);
		gameObject.SetActiveRecursively(false);
	}
}

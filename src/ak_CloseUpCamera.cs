using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Boss close-up: once given a target it sits Distance in front of it, looking at it, for Duration
/// seconds, then switches itself off and calls the end callback.
/// </summary>
public class ak_CloseUpCamera : MonoBehaviour
{
	public float Duration = 2f;
	public float Distance = 3f;
	public float Height = 0.3f;

	private Transform target;
	private Action endCallback;

	public void SetTarget(Transform target)
	{
		this.target = target;
		StopCoroutine("closeUpC");
		StartCoroutine("closeUpC");
	}

	public void SetEndCallback(Action callback)
	{
		endCallback = callback;
	}

	IEnumerator closeUpC()
	{
		float elapsed = 0;
		while (elapsed < Duration)
		{
			transform.position = target.position + target.forward * Distance + Vector3.up * Height;
			transform.LookAt(target);
			elapsed += Time.deltaTime;
			yield return null;
		}

		Action callback = endCallback;
		endCallback = null;
		target = null;
		if (callback != null)
		{
			callback();
		}
		gameObject.SetActiveRecursively(false);
	}
}

/*
 * Reticle whose Circle slides up from the origin to y 49 over 0.7 seconds of game time while
 * drawing, ignoring the draw percent. Entering a draw shows the circle; exiting hides it and
 * resets the timer and the position.
 */
using UnityEngine;

public class ak_CrysisReticle : ak_UIReticle
{
	public GameObject Circle;
	
	private float currentLerpTime;

	private Vector3 startPos = new Vector3(0, 0, 0);
	private Vector3 endPos = new Vector3(0, 49, 0);
	
	Vector3 startingScale = new Vector3(1, 1, 1);
	
	float lerpTime = 0.7f;
	
	protected override void init()
	{
		base.init();
		
		currentLerpTime = 0;
		Circle.SetActiveRecursively(false);
	}
	
	public override void SetActive(bool active)
	{
		base.SetActive(active);
		gameObject.SetActiveRecursively(active);
		Circle.SetActiveRecursively(false);
	}

	public override void EnterDraw()
	{
		Circle.SetActiveRecursively(true);
	}

	public override void Drawing(float percent)
	{
		// Progress is read before this frame's time is added, and Vector3.Lerp clamps it. For
		// example, after 0.35 seconds y is 24.5, and past 0.7 seconds it stays at 49.
		float progress = 1.0f * currentLerpTime / lerpTime;
		currentLerpTime += Time.deltaTime;
		Circle.transform.localPosition = Vector3.Lerp(startPos, endPos, progress);
	}

	public override void ExitDraw()
	{
		Circle.SetActiveRecursively(false);
		currentLerpTime = 0;
		Circle.transform.localPosition = startPos;
	}
}

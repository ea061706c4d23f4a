// Stand-in for the NGUI toolkit's tweens: each moves its value over its duration on the frame loop, then stops.
using System.Collections.Generic;
using UnityEngine;

// Not abstract here so that a blank prefab can still hand out a plain tweener (it moves nothing).
// Tweens run on unscaled time, so they play while the game is paused.
public class UITweener : MonoBehaviour
{
	public float duration = 1f;

	float mFactor;
	float mDirection = 1f;

	protected void Update()
	{
		mFactor += (duration > 0f ? RealTime.deltaTime / duration : 1f) * mDirection;
		if (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
		}
		else Sample(mFactor, false);
	}

	/// <summary>Applies the tweened value; factor runs 0 (from) to 1 (to).</summary>
	protected void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	protected virtual void OnUpdate(float factor, bool isFinished) { }

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	public void ResetToBeginning()
	{
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>Gets or adds the tween on the object and restarts it forward, once, over the duration.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.enabled = true;
		return comp;
	}
}

/// <summary>Tweens the alpha of the object's widget.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w == null) return;
		Color c = w.color;
		w.color = new Color(c.r, c.g, c.b, Mathf.Lerp(from, to, factor));
	}
}

/// <summary>Tweens the local position.</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

/// <summary>Tweens the local scale.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

/// <summary>Tweens the relative offset of the object's UIAnchor.</summary>
public class TweenAnchor : UITweener
{
	public Vector2 from;
	public Vector2 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIAnchor anchor = GetComponent<UIAnchor>();
		if (anchor != null) anchor.relativeOffset = Vector2.Lerp(from, to, factor);
	}
}

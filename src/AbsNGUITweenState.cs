using System.Collections;
using UnityEngine;
using jalriNor.UI;

/// <summary>
/// A dialog that tweens in and out: it scales up from a little smaller when it is shown and back
/// down before it is hidden. The tween runs on real time, so it also plays while the game is
/// paused (Time.timeScale 0).
/// </summary>
public abstract class AbsNGUITweenState : ak_NGUIState
{
	private const float TWEEN_DURATION = 0.2f;
	private const float TWEEN_MIN_SCALE = 0.8f;

	/// <summary>
	/// What the dialog was last shown with: a dialog uncovered again with nothing new is shown as
	/// it was.
	/// </summary>
	private object[] shownWith = new object[0];

	public override IEnumerator PushIn(IUIState state, params object[] messages)
	{
		shownWith = messages;
		return tweenIn(messages);
	}

	public override IEnumerator PushOut(IUIState state, params object[] messages)
	{
		return tweenOut();
	}

	public override IEnumerator PopIn(IUIState state, params object[] messages)
	{
		if (messages.Length > 0)
		{
			shownWith = messages;
		}
		return tweenIn(shownWith);
	}

	public override IEnumerator PopOut(IUIState state, params object[] messages)
	{
		return tweenOut();
	}

	private IEnumerator tweenIn(object[] messages)
	{
		Active(true);
		Reset(messages);
		IEnumerator tween = scale(TWEEN_MIN_SCALE, 1f);
		while (tween.MoveNext())
		{
			yield return tween.Current;
		}
	}

	private IEnumerator tweenOut()
	{
		IEnumerator tween = scale(1f, TWEEN_MIN_SCALE);
		while (tween.MoveNext())
		{
			yield return tween.Current;
		}
		Active(false);
		go.transform.localScale = Vector3.one;
	}

	private IEnumerator scale(float from, float to)
	{
		float start = Time.realtimeSinceStartup;
		float t = 0;
		while (t < 1f)
		{
			t = Mathf.Clamp01((Time.realtimeSinceStartup - start) / TWEEN_DURATION);
			go.transform.localScale = Vector3.one * (from + (to - from) * t);
			if (t < 1f)
			{
				yield return null;
			}
		}
	}
}

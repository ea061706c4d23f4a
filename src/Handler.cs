using System;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// Scene-wide helper: runs actions every frame, calls delayed callbacks, and hosts coroutines
/// for objects that are not MonoBehaviours (the UI states).
/// </summary>
public class Handler : SingletonScript<Handler>
{
	/// <summary>
	/// Handed to a delayed callback when it is called.
	/// </summary>
	public class Message
	{
	}

	private class Delayed
	{
		public Action<Message> callback;
		public float dueTime;
		public bool ignoreTimeScale;
	}

	private readonly List<Action> updateActions = new List<Action>();
	private readonly List<Delayed> delayed = new List<Delayed>();

	/// <summary>
	/// Calls callback once, delay seconds from now: game time (which stops while Time.timeScale is
	/// 0), or real time when ignoreTimeScale is set.
	/// </summary>
	public void HandleDelay(Action<Message> callback, float delay, bool ignoreTimeScale = false)
	{
		Delayed item = new Delayed();
		item.callback = callback;
		item.ignoreTimeScale = ignoreTimeScale;
		item.dueTime = now(ignoreTimeScale) + delay;
		delayed.Add(item);
	}

	/// <summary>
	/// Calls action every frame until it is removed; an action added twice is called once.
	/// </summary>
	public void AddUpdateAction(Action action)
	{
		if (!updateActions.Contains(action))
		{
			updateActions.Add(action);
		}
	}

	public void RemoveUpdateAction(Action action)
	{
		updateActions.Remove(action);
	}

	void Update()
	{
		// Copies are walked, so actions and callbacks may add or remove entries while they run.
		foreach (Action action in updateActions.ToArray())
		{
			if (updateActions.Contains(action))
			{
				action();
			}
		}

		List<Delayed> due = null;
		for (int i = delayed.Count - 1; i >= 0; i--)
		{
			Delayed item = delayed[i];
			if (now(item.ignoreTimeScale) >= item.dueTime)
			{
				delayed.RemoveAt(i);
				if (due == null)
				{
					due = new List<Delayed>();
				}
				due.Insert(0, item);
			}
		}
		if (due != null)
		{
			foreach (Delayed item in due)
			{
				item.callback(new Message());
			}
		}
	}

	private static float now(bool ignoreTimeScale)
	{
		return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
	}
}

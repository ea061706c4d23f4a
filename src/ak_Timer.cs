using System;

/// <summary>
/// Stopwatch counting currentTime up from 0 towards targetTime. TimerManager, which shares it by
/// name, ticks it every frame with the scaled frame time; while it runs each tick raises OnUpdate,
/// and on reaching targetTime it raises OnTimeUp and stops.
/// </summary>
public class ak_Timer
{
	public enum TimerEvent
	{
		OnUpdate,
		OnTimeUp,
	}

	public Action<TimerEvent> onTimerEvent;

	/// <summary>
	/// Seconds counted since Start; callers set -1 to mark it unused.
	/// </summary>
	public float currentTime = -1;

	/// <summary>
	/// Limit given to Start; -1 means no countdown.
	/// </summary>
	public float targetTime = -1;

	public bool isRunning { get; private set; }

	public void Start(float targetTime)
	{
		this.targetTime = targetTime;
		currentTime = 0;
		isRunning = true;
	}

	public void Stop()
	{
		isRunning = false;
	}

	/// <summary>
	/// Advances a running timer by deltaTime seconds.
	/// </summary>
	public void Tick(float deltaTime)
	{
		if (!isRunning)
		{
			return;
		}

		currentTime += deltaTime;
		bool timeUp = currentTime >= targetTime;
		if (timeUp)
		{
			currentTime = targetTime;
		}
		raise(TimerEvent.OnUpdate);
		// A handler may have stopped or restarted the timer during OnUpdate.
		if (timeUp && isRunning && currentTime >= this.targetTime)
		{
			isRunning = false;
			raise(TimerEvent.OnTimeUp);
		}
	}

	private void raise(TimerEvent timerEvent)
	{
		if (onTimerEvent != null)
		{
			onTimerEvent(timerEvent);
		}
	}
}

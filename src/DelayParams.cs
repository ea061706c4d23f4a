using System;

/// <summary>
/// Arguments of a delayed action: wait Time seconds, then run Callback (which may be null).
/// </summary>
public class DelayParams
{
	public float Time { get; private set; }
	public Action Callback { get; private set; }

	public DelayParams(float time, Action callback)
	{
		Time = time;
		Callback = callback;
	}
}

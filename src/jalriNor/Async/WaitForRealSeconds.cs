using System.Collections;
using UnityEngine;

namespace jalriNor.Async
{
	/// <summary>
	/// Waits the given seconds of real time, so it keeps counting while Time.timeScale is 0:
	/// CoroutineMethod gives the wait to yield from a coroutine or drain by hand.
	/// </summary>
	public class WaitForRealSeconds
	{
		private readonly float endTime;

		public WaitForRealSeconds(float seconds)
		{
			endTime = Time.realtimeSinceStartup + seconds;
		}

		public IEnumerator CoroutineMethod()
		{
			while (Time.realtimeSinceStartup < endTime)
			{
				yield return null;
			}
		}
	}
}

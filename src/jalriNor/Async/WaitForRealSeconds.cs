using System.Collections;
using UnityEngine;

namespace jalriNor.Async
{
	/// <summary>
	/// Waits the given seconds of real time, so it keeps counting while Time.timeScale is 0. It is
	/// itself an IEnumerator yielding null each frame until the time is up (yield it from a
	/// coroutine), and CoroutineMethod gives the same wait to drain by hand.
	/// </summary>
	public class WaitForRealSeconds : IEnumerator
	{
		private readonly float seconds;
		private float endTime;

		public WaitForRealSeconds(float seconds)
		{
			this.seconds = seconds;
			endTime = Time.realtimeSinceStartup + seconds;
		}

		public IEnumerator CoroutineMethod()
		{
			while (Time.realtimeSinceStartup < endTime)
			{
				yield return null;
			}
		}

		public object Current
		{
			get
			{
				return null;
			}
		}

		public bool MoveNext()
		{
			return Time.realtimeSinceStartup < endTime;
		}

		public void Reset()
		{
			endTime = Time.realtimeSinceStartup + seconds;
		}
	}
}

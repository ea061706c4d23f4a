using System;

namespace jalriNor.Unity
{
	/// <summary>
	/// A background timer of TimerManager: it runs out at endTime (UTC) whether or not the game
	/// is running, and is posted on ak_EventManager when it does.
	/// </summary>
	public class BgTimer
	{
		public string key;
		public string data;
		public DateTime endTime;

		public BgTimer(string key, DateTime endTime, string data)
		{
			this.key = key;
			this.endTime = endTime;
			this.data = data;
		}

		/// <summary>
		/// Time left; zero once run out.
		/// </summary>
		public TimeSpan timeSpan
		{
			get
			{
				TimeSpan left = endTime - DateTime.UtcNow;
				return left > TimeSpan.Zero ? left : TimeSpan.Zero;
			}
		}

		/// <summary>
		/// Time left as "hh:mm:ss", hours not wrapped at 24 (e.g. "00:04:59", "36:00:00").
		/// </summary>
		public string GetTimeStr()
		{
			TimeSpan left = timeSpan;
			return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)left.TotalHours, left.Minutes, left.Seconds);
		}
	}
}

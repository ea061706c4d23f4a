using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace jalriNor.Unity
{
	/// <summary>
	/// Owns the named in-game timers, advanced every frame by Time.deltaTime, and the background
	/// timers, which count in real time across restarts: their end times are kept in PlayerPrefs.
	/// A background timer that runs out is removed and posted on ak_EventManager.
	/// </summary>
	public class TimerManager : SingletonScript<TimerManager>
	{
		/// <summary>
		/// The epoch server times count seconds from.
		/// </summary>
		public static readonly DateTime sFromTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private const string PREF_BG_TIMERS = "TimerManager_BgTimers";

		private Dictionary<string, ak_Timer> timers = new Dictionary<string, ak_Timer>();
		private List<ak_Timer> timerList = new List<ak_Timer>();
		private Dictionary<string, BgTimer> bgTimers;

		/// <summary>
		/// The timer called name, created on first use and shared by everyone asking for it.
		/// </summary>
		public ak_Timer GetTimer(string name)
		{
			ak_Timer timer;
			if (!timers.TryGetValue(name, out timer))
			{
				timer = new ak_Timer();
				timers.Add(name, timer);
				timerList.Add(timer);
			}
			return timer;
		}

		/// <summary>
		/// The running background timer called key, or null. One found run out is posted first.
		/// </summary>
		public BgTimer GetBgTimer(string key)
		{
			BgTimer timer;
			if (!BgTimers().TryGetValue(key, out timer))
			{
				return null;
			}
			if (timer.endTime <= DateTime.UtcNow)
			{
				fire(timer);
				return null;
			}
			return timer;
		}

		/// <summary>
		/// Starts the background timer called key to run out after the given time from now, or
		/// restarts it if it is running. data is kept with it.
		/// </summary>
		public BgTimer AddOrUpdateBgTimer(string key, int hours, int minutes, int seconds, string data = null)
		{
			DateTime endTime = DateTime.UtcNow + new TimeSpan(hours, minutes, seconds);
			BgTimer timer;
			if (BgTimers().TryGetValue(key, out timer))
			{
				timer.endTime = endTime;
				timer.data = data;
			}
			else
			{
				timer = new BgTimer(key, endTime, data);
				bgTimers.Add(key, timer);
			}
			save();
			return timer;
		}

		public void RemoveBgTimer(string key)
		{
			if (BgTimers().Remove(key))
			{
				save();
			}
		}

		void Update()
		{
			for (int i = 0; i < timerList.Count; i++)
			{
				timerList[i].Tick(Time.deltaTime);
			}
			DateTime now = DateTime.UtcNow;
			List<BgTimer> due = null;
			foreach (BgTimer timer in BgTimers().Values)
			{
				if (timer.endTime <= now)
				{
					if (due == null)
					{
						due = new List<BgTimer>();
					}
					due.Add(timer);
				}
			}
			if (due != null)
			{
				for (int i = 0; i < due.Count; i++)
				{
					fire(due[i]);
				}
			}
		}

		private void fire(BgTimer timer)
		{
			// A listener may already have restarted it under the same key.
			if (timer.endTime > DateTime.UtcNow || !bgTimers.Remove(timer.key))
			{
				return;
			}
			save();
			ak_EventManager.Instance.Post<BgTimer>(timer);
		}

		/// <summary>
		/// The background timers, read from PlayerPrefs on first use.
		/// </summary>
		private Dictionary<string, BgTimer> BgTimers()
		{
			if (bgTimers == null)
			{
				bgTimers = new Dictionary<string, BgTimer>();
				string text = PlayerPrefs.GetString(PREF_BG_TIMERS, string.Empty);
				if (text.Length > 0)
				{
					JsonData saved = JsonMapper.ToObject(text);
					foreach (string key in saved.Keys)
					{
						JsonData timer = saved[key];
						DateTime endTime = new DateTime(long.Parse((string)timer["end"]), DateTimeKind.Utc);
						bgTimers.Add(key, new BgTimer(key, endTime, (string)timer["data"]));
					}
				}
			}
			return bgTimers;
		}

		private void save()
		{
			JsonData saved = new JsonData();
			saved.SetJsonType(JsonType.Object);
			foreach (BgTimer timer in bgTimers.Values)
			{
				JsonData item = new JsonData();
				item["end"] = timer.endTime.Ticks.ToString();
				item["data"] = timer.data ?? string.Empty;
				saved[timer.key] = item;
			}
			PlayerPrefs.SetString(PREF_BG_TIMERS, saved.ToJson());
		}
	}
}

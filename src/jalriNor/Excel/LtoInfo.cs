/*
 * Table row for a timed offer, keyed by key, with Upgrade columns loaded from the data table and
 * bgTimer and inited kept out of the columns. Init runs once per instance and re-attaches a
 * triggered offer to its background timer named TIMER_LTO_ plus key. Offer starts or removes that
 * timer and passes the row to ak_GameData.Update.
 */
using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;
using jalriNor.Unity;

namespace jalriNor.Excel
{
	[Serializable]
	public class LtoInfo : IDataItem<string>
	{
		[Column(Ignore = true)]
		public BgTimer bgTimer;
		[Column(Ignore = true)]
		public bool inited;
		[Column(IsPrimaryKey = true)]
		public string key;
		[Column(Upgrade = true)]
		public string name;
		[Column(Upgrade = true)]
		public string description;
		[Column(Upgrade = true)]
		public int time;
		[Column(Upgrade = true)]
		public int type;
		[Column(Upgrade = true)]
		public string price;
		[Column(Upgrade = true)]
		public float price_count;
		[Column(Upgrade = true)]
		public float old_price;
		[Column(Upgrade = true)]
		public bool adfree;
		[Column(Upgrade = true)]
		public string rewards;
		[Column(Upgrade = true)]
		public string discount;
		[Column(Upgrade = true)]
		public string trigger;
		public bool triggered;
		public LtoInfo()
		{}

		[Column(Ignore = true)]
		public virtual string DataId
		{
			get
			{
				return key;
			}
			set
			{
				key = value;
			}
		}

		public string GetTimeStr()
		{
			// Gives null while no timer is attached, e.g. before Init or after Offer(false).
			if (bgTimer != null)
				return bgTimer.GetTimeStr();
			return null;
		}

		public void Init()
		{
			if (!inited)
			{
				inited = true;
				if (triggered)
				{
					bgTimer = SingletonScript<TimerManager>.Instance.GetBgTimer("TIMER_LTO_" + key);
					// A triggered offer whose named timer no longer exists is offered again, which
					// creates a new timer from time.
					if (bgTimer == null)
					{
						Offer(true);
						return;
					}
				}
			}
		}

		public void Offer(bool triggerFlag)
		{
			triggered = triggerFlag;
			if (triggered)
			{
				bgTimer = SingletonScript<TimerManager>.Instance.AddOrUpdateBgTimer("TIMER_LTO_" + key, time, 0, 0, trigger);
			}
			else
			{
				SingletonScript<TimerManager>.Instance.RemoveBgTimer("TIMER_LTO_" + key);
				bgTimer = null;
			}
			ak_GameData.Instance.Update(this);
		}

		public override bool Equals(object obj)
		{
			// Equality uses only key; obj must be a non-null LtoInfo, or the cast or field access
			// throws.
			return key.Equals(((LtoInfo) obj).key);
		}
	}
}

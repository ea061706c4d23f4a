using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// Reward row: count of reward_type (an item or weapon id).
	/// </summary>
	[Serializable]
	public class RewardConfig : IDataItem<string>
	{
		[Column(IsPrimaryKey = true)]
		public string id;
		[Column(Upgrade = true)]
		public string reward_type;
		[Column(Upgrade = true)]
		public int count;
		[Column(Upgrade = true)]
		public string icon;
		public RewardConfig()
		{}

		[Column(Ignore = true)]
		public virtual string DataId
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public override bool Equals(object obj)
		{
			return id.Equals(((RewardConfig) obj).id);
		}
	}
}

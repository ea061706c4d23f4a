using System;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// Reward row: count of reward_type (an item or weapon id).
	/// </summary>
	[Serializable]
	public class RewardConfig
	{
		[Column(IsPrimaryKey = true)]
		public string id;
		[Column(Upgrade = true)]
		public string reward_type;
		[Column(Upgrade = true)]
		public int count;
		[Column(Upgrade = true)]
		public string icon;
	}
}

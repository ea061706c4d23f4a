using System;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// Inventory row: the currencies item01-item04 and one row per weapon that can be owned. count
	/// is the player's own state.
	/// </summary>
	[Serializable]
	public class ItemConfig
	{
		[Column(IsPrimaryKey = true)]
		public string id;
		public int count;
		[Column(Upgrade = true)]
		public int count_limit;
		[Column(Upgrade = true)]
		public string icon;
		[Column(Upgrade = true)]
		public string price1;
		[Column(Upgrade = true)]
		public int price1_count;
		[Column(Upgrade = true)]
		public string price2;
		[Column(Upgrade = true)]
		public int price2_count;
	}
}

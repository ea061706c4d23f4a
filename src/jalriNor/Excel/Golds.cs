using System;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// Gold pack on sale: price and the amount granted.
	/// </summary>
	[Serializable]
	public class Golds
	{
		[Column(IsPrimaryKey = true)]
		public string id;
		[Column(Upgrade = true)]
		public string price_dollars;
		[Column(Upgrade = true)]
		public int count;
		[Column(Upgrade = true)]
		public string icon;
		[Column(Upgrade = true)]
		public bool adfree;
	}
}

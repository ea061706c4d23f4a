using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// Gold pack on sale: price and the amount granted.
	/// </summary>
	[Serializable]
	public class Golds : IDataItem<string>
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
		[Column(Upgrade = true)]
		public int vip_point;
		public Golds()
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
			return id.Equals(((Golds) obj).id);
		}
	}
}

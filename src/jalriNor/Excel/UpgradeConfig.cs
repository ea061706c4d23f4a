using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// Weapon level row, id "{type}_{level}": the bow stats, the arrow stats and the cost of
	/// reaching this level. The stats are read by name through ClassHelper.GetValue as floats.
	/// </summary>
	[Serializable]
	public class UpgradeConfig : IDataItem<string>
	{
		[Column(IsPrimaryKey = true)]
		public string id;
		[Column(Upgrade = true)]
		public string cost_type;
		[Column(Upgrade = true)]
		public int cost_amount;
		[Column(Upgrade = true)]
		public float base_atk;
		[Column(Upgrade = true)]
		public float speed;
		[Column(Upgrade = true)]
		public float stability;
		[Column(Upgrade = true)]
		public float convergent;
		[Column(Upgrade = true)]
		public float arrow_atk;
		[Column(Upgrade = true)]
		public float normal_crt;
		[Column(Upgrade = true)]
		public float ex_rng;
		[Column(Upgrade = true)]
		public float div_num;
		public UpgradeConfig()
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
			return id.Equals(((UpgradeConfig) obj).id);
		}
	}
}

using System;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// Weapon level row, id "{type}_{level}": the bow stats, the arrow stats and the cost of
	/// reaching this level. The stats are read by name through ClassHelper.GetValue as floats.
	/// </summary>
	[Serializable]
	public class UpgradeConfig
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
	}
}

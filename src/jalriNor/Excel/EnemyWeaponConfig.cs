using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// Enemy weapon stats.
	/// </summary>
	[Serializable]
	public class EnemyWeaponConfig : IDataItem<string>
	{
		[Column(IsPrimaryKey = true)]
		public string id;
		[Column(Upgrade = true)]
		public float range;
		[Column(Upgrade = true)]
		public float max_damage;
		[Column(Upgrade = true)]
		public float hit_rate;
		[Column(Upgrade = true)]
		public float countdown_time;
		[Column(Upgrade = true)]
		public float attackCD;
		public EnemyWeaponConfig()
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
			return id.Equals(((EnemyWeaponConfig) obj).id);
		}
	}
}

/*
 * Holds one enemy weapon's stats; TableInfo maps the string id to the TEXT primary key and the
 * five float fields to REAL columns.
 */
using System;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// Enemy weapon stats.
	/// </summary>
	[Serializable]
	public class EnemyWeaponConfig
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
	}
}

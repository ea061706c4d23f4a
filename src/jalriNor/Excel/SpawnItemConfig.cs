using System;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// Enemy or item spawn row. Positions and rotations are ak_Vector3 text, ai_events and
	/// reserved are JSON.
	/// </summary>
	[Serializable]
	public class SpawnItemConfig
	{
		[Column(IsPrimaryKey = true)]
		public string id;
		[Column(Upgrade = true)]
		public string prefab_url;
		[Column(Upgrade = true)]
		public string spawn_position;
		[Column(Upgrade = true)]
		public string spawn_rotation;
		[Column(Upgrade = true)]
		public int mission_type;
		[Column(Upgrade = true)]
		public string ai_events;
		[Column(Upgrade = true)]
		public string reserved;
		[Column(Upgrade = true)]
		public string entity_type;
		[Column(Upgrade = true)]
		public string char_tag;
		[Column(Upgrade = true)]
		public string group_id;
		[Column(Upgrade = true)]
		public string armoured_level;
		[Column(Upgrade = true)]
		public string sight;
	}
}

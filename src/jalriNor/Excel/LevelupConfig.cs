using System;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// Player level row; rows ascend by the exp threshold. type and count are the prize paid on
	/// reaching the level.
	/// </summary>
	[Serializable]
	public class LevelupConfig
	{
		[Column(IsPrimaryKey = true)]
		public string id;
		[Column(Upgrade = true)]
		public int level;
		[Column(Upgrade = true)]
		public int exp;
		[Column(Upgrade = true)]
		public string type;
		[Column(Upgrade = true)]
		public int count;
	}
}

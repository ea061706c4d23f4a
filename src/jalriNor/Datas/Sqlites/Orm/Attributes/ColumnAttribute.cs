using System;

namespace jalriNor.Datas.Sqlites.Orm.Attributes
{
	/// <summary>
	/// Column metadata of a table row. Every public instance field is a column unless Ignore is
	/// set; IsPrimaryKey marks the key the rows are written by. Upgrade marks design data that
	/// comes from the shipped tables, as opposed to the player's own state (fields without it).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ColumnAttribute : Attribute
	{
		public bool IsPrimaryKey;
		public bool Upgrade;
		public bool Ignore;
	}
}

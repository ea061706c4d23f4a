namespace jalriNor.Datas.Sqlites.Orm
{
	/// <summary>
	/// A table row keyed by TKey; DataId reads and writes the primary key column.
	/// </summary>
	public interface IDataItem<TKey>
	{
		TKey DataId { get; set; }
	}
}

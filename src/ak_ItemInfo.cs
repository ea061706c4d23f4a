/// <summary>
/// Holds an item id, its type and subtype, and a count; the constructor sets all four.
/// </summary>
public class ak_ItemInfo
{
	public string ItemID { get; set; }

	public int Type { get; set; }

	public int SubType { get; set; }

	public int num { get; set; }

	public ak_ItemInfo(string id, int type, int subType, int num)
	{
		ItemID = id;
		Type = type;
		SubType = subType;
		this.num = num;
	}
}

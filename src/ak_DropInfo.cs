/// <summary>
/// Holds a drop id, a numeric type and a content string, all set by the constructor.
/// </summary>
public class ak_DropInfo
{
	public string DropID { get; set; }

	public int Type { get; set; }

	public string Content { get; set; }

	public ak_DropInfo(string id, int type, string content)
	{
		DropID = id;
		this.Type = type;
		Content = content;
	}
}

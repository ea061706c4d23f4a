/// <summary>
/// One carried arrow kind: its ArrowType as int and how many are left (int.MaxValue = unlimited).
/// </summary>
public class ak_ArrowInfo
{
	public int type;
	public int num;

	public ak_ArrowInfo(int type, int num)
	{
		this.type = type;
		this.num = num;
	}
}

using System;
using System.Collections.Generic;

/// <summary>
/// Gameplay configuration shared by every stage. ArrowList holds one entry per ArrowType, in the
/// enum's order, so an arrow type is also its index in ArrowList and in the bow list; entry 0 is
/// the default arrow, unlimited (int.MaxValue). Each special arrow starts with SPECIAL_ARROW_COUNT
/// carried; a shot takes one off and a pick-up adds to it (its cooldown is what gates a shot).
/// </summary>
public class ak_GlobalConfig
{
	public const int SPECIAL_ARROW_COUNT = 3;

	public List<ak_ArrowInfo> ArrowList;

	public ak_GlobalConfig()
	{
		ArrowList = new List<ak_ArrowInfo>();
		foreach (ArrowType type in Enum.GetValues(typeof(ArrowType)))
		{
			ArrowList.Add(new ak_ArrowInfo((int)type, type == ArrowType.NormalShot ? int.MaxValue : SPECIAL_ARROW_COUNT));
		}
	}
}

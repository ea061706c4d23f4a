using System;
using System.Collections.Generic;

/// <summary>
/// Gameplay configuration shared by every stage. ArrowList holds one entry per ArrowType, in the
/// enum's order, so an arrow type is also its index in ArrowList and in the bow list; entry 0 is
/// the default arrow. Special arrows are limited by their cooldown, not by a count, so every kind
/// starts unlimited (int.MaxValue).
/// </summary>
public class ak_GlobalConfig
{
	public List<ak_ArrowInfo> ArrowList;

	public ak_GlobalConfig()
	{
		ArrowList = new List<ak_ArrowInfo>();
		foreach (ArrowType type in Enum.GetValues(typeof(ArrowType)))
		{
			ArrowList.Add(new ak_ArrowInfo((int)type, int.MaxValue));
		}
	}
}

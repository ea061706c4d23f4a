using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the items of one wave.
/// </summary>
public class ak_ItemManager : MonoBehaviour
{
	public List<ak_Item> Items = new List<ak_Item>();

	/// <summary>
	/// The wave's "items" value in a level file: the SpawnItemConfig ids, comma-separated, in order.
	/// Items without a config have no id and are left out.
	/// </summary>
	public string Items2String()
	{
		List<string> ids = new List<string>();
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].Config != null)
				ids.Add(Items[i].Config.id);
		}
		return string.Join(",", ids.ToArray());
	}
}

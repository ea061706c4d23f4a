using UnityEngine;
using LitJson;
using jalriNor.Excel;

/// <summary>
/// An item placed in a wave. Shooting it with a player arrow picks it up: an ak_GetItemEvent
/// carries its ak_ItemInfo (SubType is the ArrowType granted, Num how many) and the item goes away.
/// Type, SubType and Num are set on the prefab; the config's reserved JSON may override them with
/// "type", "sub_type" and "num".
/// </summary>
public class ak_Item : MonoBehaviour
{
	public int Type;
	public int SubType;
	public int Num = 1;

	[HideInInspector]
	public SpawnItemConfig Config;

	private bool picked = false;

	void OnEnable()
	{
		picked = false;
	}

	void OnTriggerEnter(Collider other)
	{
		if (picked || other.GetComponent<ak_PlayerArrow>() == null)
			return;
		picked = true;
		ak_EventManager.Instance.Post(new ak_GetItemEvent(transform.position, new ak_ItemInfo(Config.id, Type, SubType, Num)));
		gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Makes the item of a wave from its config: the prefab "Prefabs/" + prefab_url at the spawn
	/// position and rotation, under parent. Without a config (a missing id) an empty item is made at
	/// the parent so the wave keeps its slot.
	/// </summary>
	public static ak_Item Generate(SpawnItemConfig config, int index, Transform parent)
	{
		if (config == null)
		{
			GameObject empty = new GameObject(string.Format("Item{0}", index), typeof(ak_Item));
			empty.transform.parent = parent;
			empty.transform.position = parent.position;
			return empty.GetComponent<ak_Item>();
		}

		GameObject go = ak_ResourcesProvider.Instantiate<GameObject>("Prefabs/" + config.prefab_url);
		ak_Item item = go.GetComponent<ak_Item>();
		item.Config = config;
		go.name = string.Format("Item{0}", index);
		go.transform.parent = parent;
		go.transform.position = new ak_Vector3(config.spawn_position).ToVector3();
		go.transform.eulerAngles = new ak_Vector3(config.spawn_rotation).ToVector3();

		if (!string.IsNullOrEmpty(config.reserved))
		{
			JsonData more = JsonMapper.ToObject(config.reserved);
			if (more.Keys.Contains("type"))
				item.Type = int.Parse(more["type"].ToString());
			if (more.Keys.Contains("sub_type"))
				item.SubType = int.Parse(more["sub_type"].ToString());
			if (more.Keys.Contains("num"))
				item.Num = int.Parse(more["num"].ToString());
		}
		return item;
	}
}

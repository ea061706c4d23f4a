using UnityEngine;
using LitJson;
using jalriNor.Excel;

/// <summary>
/// Base of the self-driven AIs (as opposed to the event-driven ak_TriggeredAI with its
/// ak_AIEventsAgent). An enemy gets one when its SpawnItemConfig has no ai_events but has reserved
/// data. It also reads and writes its part of the level files: ExportAsJson / Generate(JsonData)
/// for inline enemies, MakeReservedField / Generate(SpawnItemConfig) for table enemies; InitAI
/// reads both back.
/// </summary>
public class ak_AutoCharacterAIBase : ak_AIControllerBase<CharacterStateEnum>
{
	/// <summary>
	/// The inline form of this enemy: prefab, position and rotation (ak_Vector3 strings) and the
	/// reserved values. ak_Enemy adds ai_type "1".
	/// </summary>
	public virtual JsonData ExportAsJson()
	{
		JsonData root = JsonMapper.ToObject(MakeReservedField());
		ak_Enemy enemy = GetComponent<ak_Enemy>();
		root["prefab_url"] = enemy.SpawnItemConfig.prefab_url;
		root["position"] = new ak_Vector3(transform.position).ToString();
		root["rotation"] = new ak_Vector3(transform.eulerAngles).ToString();
		return root;
	}

	/// <summary>
	/// The reserved JSON: the attack target id ("" for the player) and the parent entity id.
	/// </summary>
	public virtual string MakeReservedField()
	{
		JsonData root = new JsonData();
		root["attack_target_id"] = GetComponent<ak_Enemy>().AttackTargetId;
		ak_BaseGameEntity parentEntity = transform.parent.GetComponent<ak_BaseGameEntity>();
		if (parentEntity != null)
		{
			root["parent_entity"] = parentEntity.SpawnItemConfig.id;
		}
		return root.ToJson();
	}

	/// <summary>
	/// Reads back what ExportAsJson / MakeReservedField wrote. parent is where the generated helper
	/// objects (waypoints) go.
	/// </summary>
	public virtual void InitAI(JsonData data, Transform parent)
	{
		ak_Enemy enemy = GetComponent<ak_Enemy>();
		if (data.Keys.Contains("attack_target_id") && data["attack_target_id"] != null)
		{
			enemy.AttackTargetId = data["attack_target_id"].ToString();
		}
		if (data.Keys.Contains("parent_entity") && data["parent_entity"] != null)
		{
			enemy.ParentEntityId = data["parent_entity"].ToString();
		}
	}

	/// <summary>
	/// An inline enemy: "prefab_url" is required; "position" defaults to the parent's position and
	/// "rotation" to identity. The enemy is left inactive until its spawn point wakes it.
	/// </summary>
	public static ak_Enemy Generate(JsonData data, Transform parent)
	{
		Vector3 position = parent.position;
		Quaternion rotation = Quaternion.identity;
		if (data.Keys.Contains("position"))
		{
			position = new ak_Vector3(data["position"].ToString()).ToVector3();
		}
		if (data.Keys.Contains("rotation"))
		{
			rotation.eulerAngles = new ak_Vector3(data["rotation"].ToString()).ToVector3();
		}

		string prefabUrl = data["prefab_url"].ToString();
		ak_Enemy enemy = ak_ResourcesProvider.InstantiateComponent<ak_Enemy>("Prefabs/" + prefabUrl);
		enemy.gameObject.SetActiveRecursively(false);
		enemy.transform.parent = parent;
		enemy.transform.position = position;
		enemy.transform.rotation = rotation;
		enemy.SpawnItemConfig.prefab_url = prefabUrl;

		enemy.GetComponent<ak_AutoCharacterAIBase>().InitAI(data, parent);
		return enemy;
	}

	/// <summary>
	/// A table enemy: placed from the config's spawn position and rotation, with the reserved JSON
	/// given to InitAI.
	/// </summary>
	public static ak_Enemy Generate(SpawnItemConfig itemConfig, Transform parent)
	{
		ak_Enemy enemy = ak_ResourcesProvider.InstantiateComponent<ak_Enemy>("Prefabs/" + itemConfig.prefab_url);
		enemy.gameObject.SetActiveRecursively(false);
		enemy.SpawnItemConfig = itemConfig;

		enemy.transform.parent = parent;
		enemy.transform.position = new ak_Vector3(itemConfig.spawn_position).ToVector3();
		enemy.transform.eulerAngles = new ak_Vector3(itemConfig.spawn_rotation).ToVector3();
		enemy.MissionType = (CharacterMissionEnum)int.Parse(itemConfig.mission_type.ToString());

		enemy.GetComponent<ak_AutoCharacterAIBase>().InitAI(JsonMapper.ToObject(itemConfig.reserved), parent);
		return enemy;
	}
}

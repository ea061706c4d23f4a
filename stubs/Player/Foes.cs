// Part of the start (stand-in for the engine's player): the prefabs of the other enemy kinds the
// levels name (shielder, RPG soldier, archer, grenadier, vehicle and its driver) and of the markers
// and projectiles they use, with the project's own components only; no art.
using System;
using UnityEngine;

public static partial class PlayingScene
{
	/// <summary>
	/// Registers the prefabs; called from EnemyPrefabs.
	/// </summary>
	static void FoePrefabs()
	{
		EngineHost.AddPrefab("Prefabs/Enemys/Shielder", shielder());
		EngineHost.AddPrefab("Prefabs/Enemys/RPG", rpgSoldier());
		EngineHost.AddPrefab("Prefabs/Enemys/Archer", archer());
		EngineHost.AddPrefab("Prefabs/Enemys/Grenadier", grenadier());
		EngineHost.AddPrefab("Prefabs/Enemys/Car", car());
		EngineHost.AddPrefab("Prefabs/Enemys/Driver", driver());
		EngineHost.AddPrefab("Prefabs/Missile", missile());
		EngineHost.AddPrefab("Prefabs/RedWarnIndicator", redWarnIndicator());
		EngineHost.AddPrefab("Prefabs/WarnIndicator", warnIndicator());
		EngineHost.AddPrefab("Prefabs/FanSightIndicator", sightIndicator());
		EngineHost.AddPrefab("Prefabs/vipIndicator", script("vipIndicator", typeof(ak_VipIndicator)));
		EngineHost.AddPrefab("Prefabs/Items/ExplosiveArrows", item("ExplosiveArrows", ArrowType.ExplosiveShot, 2));
		EngineHost.AddPrefab("Prefabs/Enemys/Boss", boss());
	}

	/// <summary>
	/// What `show` adds to an enemy's line: the shield's health, the RPG warning's fill, the
	/// silent-kill warn marker (seen or not) and the VIP marker.
	/// </summary>
	public static string FoeState(ak_Enemy enemy)
	{
		string text = "";
		ak_SimpleShielderAI shielder = enemy.GetComponent<ak_SimpleShielderAI>();
		if (shielder != null)
		{
			text += shielder.ShieldAlived ? string.Format(", shield {0}/{1}", shielder.shield.Health.currentHealth, shielder.shield.Health.StartingHealth) : ", shield broken";
		}
		if (enemy.rpgWarnIndicator != null && enemy.rpgWarnIndicator.gameObject.activeSelf)
		{
			text += string.Format(System.Globalization.CultureInfo.InvariantCulture, ", rpg warning {0:0.##}", enemy.rpgWarnIndicator.GetComponent<ak_RpgWarnIndicator>().FillAmount);
		}
		if (enemy.WarnIndicator != null && enemy.WarnIndicator.gameObject.activeSelf)
		{
			text += enemy.WarnIndicator.Find("warnTex1").gameObject.activeSelf ? ", seen" : ", unseen";
		}
		if (enemy.GetComponentInChildren<ak_VipIndicator>() != null)
		{
			text += ", vip";
		}
		if (enemy.transform.parent != null && enemy.transform.parent.GetComponent<ak_Enemy>() != null)
		{
			text += ", in " + enemy.transform.parent.GetComponent<ak_Enemy>().SpawnItemConfig.id;
		}
		return text;
	}

	/// <summary>
	/// An enemy without a head collider: the root entity with its health, agent and AI, a body box
	/// with the point split arrows aim at in its middle, and the skinned mesh.
	/// </summary>
	static GameObject body(string name, Type entity, Vector3 center, Vector3 size, params Type[] ai)
	{
		GameObject root = make(name, null, entity, typeof(ak_EnemyHealth), typeof(NavMeshAgent));
		Transform aim = root.GetComponent<ak_Enemy>().AimPoint = make("AimPoint", root).transform;
		aim.localPosition = center;
		foreach (Type t in ai)
		{
			root.AddComponent(t);
		}
		Collider box = root.AddComponent<Collider>();
		box.center = center;
		box.size = size;
		make("Model", root, typeof(SkinnedMeshRenderer));
		return root;
	}

	static void head(GameObject root, string bone)
	{
		GameObject head = make(bone, root, typeof(ak_ColliderObject));
		head.transform.localPosition = new Vector3(0, 1.75f, 0);
		head.AddComponent<Collider>().size = new Vector3(0.3f, 0.3f, 0.3f);
		head.GetComponent<ak_ColliderObject>().parent = root.transform;
	}

	static ak_EnemyWeapon gun(GameObject root, Type weapon, string id)
	{
		GameObject gun = make("Weapon", root, weapon);
		gun.transform.localPosition = new Vector3(0.2f, 1.3f, 0.3f);
		ak_EnemyWeapon w = (ak_EnemyWeapon)gun.GetComponent(weapon);
		w.Owner = root.transform;
		w.WeaponId = id;
		make("firePositionFrom", gun);
		make("firePositionTo", gun).transform.localPosition = new Vector3(0, 0, 1);
		return w;
	}

	/// <summary>
	/// The shielder (Bip002 rig): its pistol, and in front of its body the shield, a breakable
	/// item with its own health (kept disabled: it is no enemy's health and is driven only
	/// through the shield).
	/// </summary>
	static GameObject shielder()
	{
		GameObject root = body("Shielder", typeof(ak_Enemy), new Vector3(0, 0.8f, 0), new Vector3(0.6f, 1.6f, 0.6f), typeof(ak_SimpleShielderAI), typeof(ak_AIEventsAgent));
		head(root, "Bip002 Head");
		gun(root, typeof(ak_EnemyWeaponPistol), "E_weapon_001");
		GameObject shield = make("Shield", root, typeof(ak_EnemyWeaponShield), typeof(ak_EnemyHealth));
		shield.GetComponent<ak_EnemyHealth>().enabled = false;
		shield.transform.localPosition = new Vector3(0, 0, 0.45f);
		Collider box = shield.AddComponent<Collider>();
		box.center = new Vector3(0, 0.75f, 0);
		box.size = new Vector3(0.8f, 1.5f, 0.1f);
		ak_SimpleShielderAI ai = root.GetComponent<ak_SimpleShielderAI>();
		ai.shield = shield.GetComponent<ak_EnemyWeaponShield>();
		ai.shield.triggeredAI = ai;
		deserialized(root);
		return root;
	}

	/// <summary>
	/// The boss: a soldier ranked Boss, its aim point on the chest, where the close-up camera looks.
	/// </summary>
	static GameObject boss()
	{
		GameObject root = soldier("Boss");
		ak_Enemy enemy = root.GetComponent<ak_Enemy>();
		enemy.EnemyType = EnemyType.Boss;
		enemy.AimPoint.localPosition = new Vector3(0, 1.3f, 0);
		return root;
	}

	/// <summary>
	/// The RPG soldier: its launcher with the muzzle flash.
	/// </summary>
	static GameObject rpgSoldier()
	{
		GameObject root = body("RPG", typeof(ak_Enemy), new Vector3(0, 0.8f, 0), new Vector3(0.6f, 1.6f, 0.6f), typeof(ak_SimpleRPGAINew), typeof(ak_AIEventsAgent));
		head(root, "Bip001 Head");
		ak_EnemyWeaponRPG rpg = (ak_EnemyWeaponRPG)gun(root, typeof(ak_EnemyWeaponRPG), "E_weapon_rpg");
		rpg.GunFire = make("GunFire", rpg.gameObject, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		deserialized(root);
		return root;
	}

	/// <summary>
	/// The archer (auto AI): its bow with the three enemy arrows in shoot-type order (normal, the
	/// pair, explosive) and its chances.
	/// </summary>
	static GameObject archer()
	{
		GameObject root = body("Archer", typeof(ak_Enemy), new Vector3(0, 0.8f, 0), new Vector3(0.6f, 1.6f, 0.6f), typeof(ak_ArcherController));
		// Its model holds the animations it plays, and is what it hides.
		root.transform.Find("Model").gameObject.AddComponent<Animation>();
		head(root, "Bip001 Head");
		ak_EnemyWeaponBow bow = (ak_EnemyWeaponBow)gun(root, typeof(ak_EnemyWeaponBow), "E_weapon_bow");
		bow.AttackChances = "60,30,10";
		bow.ArrowObjs = new System.Collections.Generic.List<GameObject>
		{
			enemyArrow("Prefabs/EnemyArrow", ArrowType.NormalShot),
			enemyArrow("Prefabs/EnemyArrowTwice", ArrowType.NormalShot),
			enemyArrow("Prefabs/EnemyArrowExplosive", ArrowType.ExplosiveShot),
		};
		deserialized(root);
		return root;
	}

	/// <summary>
	/// The grenadier: a soldier whose weapon throws the grenade, a small box (a body, so that it meets what it flies into) with its blast.
	/// </summary>
	static GameObject grenadier()
	{
		GameObject root = body("Grenadier", typeof(ak_Enemy), new Vector3(0, 0.8f, 0), new Vector3(0.6f, 1.6f, 0.6f), typeof(ak_SimpleSoldierAINew), typeof(ak_AIEventsAgent));
		head(root, "Bip001 Head");
		GameObject grenade = make("Grenade", null, typeof(ak_Grenade), typeof(Rigidbody));
		grenade.AddComponent<Collider>().size = new Vector3(0.2f, 0.2f, 0.2f);
		grenade.GetComponent<ak_Grenade>().ExplosionEffectObj = make("GrenadeExplosion", null, typeof(ParticleSystem));
		deserialized(grenade);
		EngineHost.AddPrefab("Prefabs/Grenade", grenade);
		ak_EnemyWeapon weapon = gun(root, typeof(ak_EnemyWeaponGrenade), "E_weapon_grenade");
		((ak_EnemyWeaponGrenade)weapon).GrenadeObj = grenade;
		// The throwing hand is in front of the body, so the grenade leaves clear of it.
		weapon.transform.localPosition = new Vector3(0.2f, 1.3f, 0.5f);
		deserialized(root);
		return root;
	}

	static GameObject enemyArrow(string path, ArrowType type)
	{
		GameObject arrow = arrowPrefab(path.Substring(path.LastIndexOf('/') + 1), typeof(ak_EnemyArrow));
		arrow.GetComponent<ak_EnemyArrow>().type = type;
		deserialized(arrow);
		EngineHost.AddPrefab(path, arrow);
		return arrow;
	}

	/// <summary>
	/// The vehicle: a low box with four wheels, no head and no weapon.
	/// </summary>
	static GameObject car()
	{
		GameObject root = body("Car", typeof(ak_Vehicle), new Vector3(0, 0.7f, 0), new Vector3(1.8f, 1.4f, 3f), typeof(ak_SimpleCarAI), typeof(ak_AIEventsAgent));
		for (int i = 0; i < 4; i++)
		{
			make("Wheel" + i, root, typeof(ak_VehicleWheel)).transform.localPosition = new Vector3(i % 2 == 0 ? -0.9f : 0.9f, 0.4f, i < 2 ? 1f : -1f);
		}
		deserialized(root);
		return root;
	}

	/// <summary>
	/// The driver: a soldier-sized body with a head and a gun; it rides its parent entity.
	/// </summary>
	static GameObject driver()
	{
		GameObject root = body("Driver", typeof(ak_Driver), new Vector3(0, 0.8f, 0), new Vector3(0.6f, 1.6f, 0.6f), typeof(ak_SimpleDiverAI), typeof(ak_AIEventsAgent));
		head(root, "Bip001 Head");
		gun(root, typeof(ak_EnemyWeapon), "E_weapon_001");
		deserialized(root);
		return root;
	}

	static GameObject missile()
	{
		GameObject root = make("Missile", null, typeof(ak_Missile));
		root.layer = LayerMask.NameToLayer("Arrow");
		make("Smoke", root, typeof(ParticleSystem));
		deserialized(root);
		return root;
	}

	/// <summary>
	/// A pick-up: ak_Item granting num arrows of the kind, and the box the arrows strike.
	/// </summary>
	static GameObject item(string name, ArrowType type, int num)
	{
		GameObject root = make(name, null, typeof(ak_Item));
		ak_Item item = root.GetComponent<ak_Item>();
		item.SubType = (int)type;
		item.Num = num;
		root.AddComponent<Collider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		deserialized(root);
		return root;
	}

	/// <summary>
	/// The red warning over an RPG soldier: ak_RpgWarnIndicator filling its fore quad.
	/// </summary>
	static GameObject redWarnIndicator()
	{
		GameObject root = make("RedWarnIndicator", null, typeof(ak_RpgWarnIndicator));
		GameObject fore = make("fore", root, typeof(Renderer));
		fore.GetComponent<Renderer>().sharedMaterial = new Material();
		root.GetComponent<ak_RpgWarnIndicator>().fore = fore;
		deserialized(root);
		return root;
	}

	/// <summary>
	/// The silent-kill marker: warnTex1 when the target is seen by another, warnTex2 otherwise.
	/// </summary>
	static GameObject warnIndicator()
	{
		GameObject root = make("WarnIndicator", null);
		make("warnTex1", root, typeof(Renderer));
		make("warnTex2", root, typeof(Renderer));
		return root;
	}

	/// <summary>
	/// The sight cone on the ground, a quad whose material takes the angle.
	/// </summary>
	static GameObject sightIndicator()
	{
		GameObject root = make("FanSightIndicator", null, typeof(Renderer));
		root.GetComponent<Renderer>().sharedMaterial = new Material();
		return root;
	}
}

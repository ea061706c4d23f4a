// Part of the start (stand-in for the engine's player): what the playing scene holds and the
// scripts look for, and the enemy prefabs its levels name, with the project's own components only;
// no art (missing art stays a blank placeholder).
using System;
using System.Reflection;
using UnityEngine;

public static partial class PlayingScene
{
	/// <summary>
	/// The scene: the player rig with its cameras and bows, the in-game manager, the light loader,
	/// and the stage loader and scene block manager that hold the level built into the scene.
	/// Built inactive, then activated in the order the scripts find each other on Awake. The HUD
	/// (ak_PlayingUIManager, the drag surface, the shoot button) is on the playing panel, which
	/// the in-game manager's Init opens first.
	/// </summary>
	public static void Build()
	{
		EnemyPrefabs();
		Hud();

		GameObject player = PlayerRig();
		GameObject manager = make("InGameManager", null, typeof(ak_InGameManager), typeof(ak_TelescopeView));
		GameObject light = make("SimpleLightLoader", null, typeof(ak_SimpleLightLoader));
		GameObject level = make("StageLoader", null, typeof(ak_StageLoader));
		GameObject blocks = make("SceneBlockManager", null, typeof(ak_SceneBlockManager));

		foreach (GameObject root in new GameObject[] { player, manager, light, level, blocks })
		{
			deserialized(root);
		}
		player.SetActive(true);
		manager.SetActive(true);
		light.SetActive(true);
		level.SetActive(true);
		blocks.SetActive(true);
	}

	/// <summary>
	/// The Player-tagged root: ak_Player, its health, the NavMeshAgent, the move controller and a
	/// body collider with ak_PlayerCollider. Its child is the main camera (tagged MainCamera, with
	/// the camera controller and its effects); under that the effect camera and the bow camera,
	/// whose first child holds the four bows in ArrowType order.
	/// </summary>
	static GameObject PlayerRig()
	{
		GameObject root = make("Player", null, typeof(ak_Player), typeof(ak_PlayerHealth), typeof(NavMeshAgent), typeof(ak_PlayerMoveController));
		root.tag = "Player";
		ak_Player player = root.GetComponent<ak_Player>();
		player.playerHealth = root.GetComponent<ak_PlayerHealth>();
		Collider body = root.AddComponent<Collider>();
		body.center = new Vector3(0, 0.9f, 0);
		body.size = new Vector3(0.8f, 1.8f, 0.8f);
		root.AddComponent<ak_PlayerCollider>().Player = player;

		GameObject cam = make("MainCamera", root, typeof(Camera), typeof(ak_CameraController), typeof(ak_BreathingEffect), typeof(ak_CameraShakeEffect), typeof(SimpleBlurEffect));
		// The shake is started by enabling it.
		cam.GetComponent<ak_CameraShakeEffect>().enabled = false;
		cam.tag = "MainCamera";
		cam.transform.localPosition = ak_Player.OriginalCameraPos;
		ak_CameraController controller = cam.GetComponent<ak_CameraController>();
		controller.CurveX = new AnimationCurve();
		controller.CurveY = new AnimationCurve();
		// The boss close-up camera, off until ShowBoss switches it on.
		GameObject closeUp = make("CloseUpCamera", null, typeof(Camera), typeof(ak_CloseUpCamera));
		serialized(controller, "closeUpCamera", closeUp.GetComponent<ak_CloseUpCamera>());
		player.mainCamera = cam.GetComponent<Camera>();
		root.GetComponent<ak_PlayerMoveController>().mainCamera = player.mainCamera;

		player.EffectCamera = make("EffectCamera", cam, typeof(Camera), typeof(ak_EffectCamera)).GetComponent<ak_EffectCamera>();
		player.EffectCamera.HitEffect = make("HitEffect", player.EffectCamera.gameObject);
		player.EffectCamera.HitEffect.SetActive(false);

		GameObject bowCamera = make("BowCamera", cam, typeof(Camera), typeof(ak_BowCamera));
		bowCamera.layer = LayerMask.NameToLayer("Bow");
		player.BowCamera = bowCamera.GetComponent<ak_BowCamera>();
		GameObject bows = make("Bow", bowCamera);
		serialized(player.BowCamera, "bowController", bows.transform);
		foreach (ArrowType type in Enum.GetValues(typeof(ArrowType)))
		{
			GameObject bow = make(type + "Bow", bows, typeof(ak_ShootStrategy));
			ak_ShootStrategy shoot = bow.GetComponent<ak_ShootStrategy>();
			shoot.StringAnchor = make("StringAnchor", bow).transform;
			GameObject hand = make("Hand", bow, typeof(ak_PlayerHand), typeof(Animation));
			hand.GetComponent<ak_PlayerHand>().ArrowAnchor = make("ArrowAnchor", hand).transform;
			shoot.Hand = hand.GetComponent<ak_PlayerHand>();
			shoot.ArrowModel = make("ArrowModel", bow);
			bow.SetActive(type == ArrowType.NormalShot);
		}
		return root;
	}

	/// <summary>
	/// The (blank) playing panel holds the HUD: ak_PlayingUIManager with the widgets it is wired
	/// to (the hurt flash, the player, elite and enemy bar holders, the turn button, the flying
	/// item icon, the tips and the reticle, an ak_HanzouReticle with its draw circle and its head
	/// marker red), the drag surface with ak_SimpleConctrol, the shoot button gaming_act with
	/// ak_SimpleButton, and the special-arrow buttons with ak_ArrowButton wired to their cool-down
	/// fills and count label (the playing state gives each its kind). The panel's buttons reach
	/// the playing state through NGUIClick.
	/// </summary>
	static void Hud()
	{
		GameObject panel = (GameObject)Resources.Load("Prefabs/UI/PlayingPanel");
		if (panel.GetComponentsInChildren<ak_PlayingUIManager>(true).Length > 0)
		{
			return;
		}
		ak_PlayingUIManager ui = panel.AddComponent<ak_PlayingUIManager>();
		ui.DamageEffect = child(panel, "DamageEffect", typeof(UISprite), typeof(TweenAlpha));
		ui.PlayerHpBar = wire(child(panel, "PlayerHpBar"));
		ui.HpBarPanel = child(panel, "HpBarPanel", typeof(UIPanel));
		ui.EliteEnemyHpBar = wire(child(panel, "EliteEnemyHpBar")).gameObject;
		ui.TurnButton = child(panel, "TurnButton", typeof(UISprite), typeof(NGUIClick));
		ui.ItemIcon = child(panel, "ItemIcon", typeof(UISprite), typeof(ak_UIBezierMove));
		ui.ItemIcon.SetActive(false);
		ui.GamingTips = child(panel, "GamingTips");
		child(ui.GamingTips, "GamingTipsLabel", typeof(UILabel));
		ak_HanzouReticle reticle = child(panel, "Reticle", typeof(ak_HanzouReticle)).GetComponent<ak_HanzouReticle>();
		reticle.Circle = child(reticle.gameObject, "Circle", typeof(UISprite));
		child(reticle.gameObject, "red", typeof(UISprite));
		ui.Reticle = reticle;
		child(panel, "gaming_drag", typeof(ak_SimpleConctrol));
		child(panel, "gaming_act", typeof(ak_SimpleButton));
		foreach (string path in new string[] { "gaming_specialArrow_icon/gaming_di2", "gaming_specialArrow_icon2/gaming_di2" })
		{
			GameObject button = panel.transform.Find(path).gameObject;
			ak_ArrowButton arrow = button.AddComponent<ak_ArrowButton>();
			arrow.fore = child(button, "fore");
			arrow.di = child(button, "di", typeof(UISprite)).GetComponent<UISprite>();
			arrow.lightState = child(button, "light", typeof(UISprite)).GetComponent<UISprite>();
			arrow.ArrowNumLabel = child(button, "num", typeof(UILabel));
		}
		foreach (MonoBehaviour script in panel.GetComponentsInChildren<MonoBehaviour>(true))
		{
			if (script is ak_PlayingUIManager || script is ak_UIHpBar || script is ak_SimpleConctrol || script is ak_SimpleButton || script is ak_ArrowButton)
			{
				unset(script, 0);
			}
		}
	}

	/// <summary>
	/// The child at the path of a (blank) prefab, carrying the components.
	/// </summary>
	static GameObject child(GameObject parent, string path, params Type[] components)
	{
		GameObject go = parent.transform.Find(path).gameObject;
		foreach (Type t in components)
		{
			go.AddComponent(t);
		}
		return go;
	}

	/// <summary>
	/// A health bar: ak_UIHpBar drawing on its fill sprite, with the trailing sprite and the label.
	/// </summary>
	static ak_UIHpBar wire(GameObject go)
	{
		go.AddComponent<UISprite>();
		ak_UIHpBar hpBar = go.AddComponent<ak_UIHpBar>();
		serialized(hpBar, "sp", make("sp", go, typeof(UISprite)).GetComponent<UISprite>());
		serialized(hpBar, "spFollow", make("spFollow", go, typeof(UISprite)).GetComponent<UISprite>());
		serialized(hpBar, "hpPerc", make("hpPerc", go, typeof(UILabel)).GetComponent<UILabel>());
		return hpBar;
	}

	/// <summary>
	/// The enemy prefabs the levels name (SpawnItemConfig.prefab_url under Prefabs/): what the
	/// code reads from a prefab on a model without art: ak_Enemy with its health,
	/// the NavMeshAgent, the AI and its event agent, a body collider and a head collider named as
	/// the rig's head bone, the skinned mesh and the weapon with its fire positions.
	/// </summary>
	static void EnemyPrefabs()
	{
		EngineHost.AddPrefab("Prefabs/Enemys/Soldier", soldier("Soldier"));
		EngineHost.AddPrefab("Prefabs/Enemys/EnemyLow", soldier("EnemyLow"));
		EngineHost.AddPrefab("Prefabs/UI/enemyHpBar_small", hpBarPrefab("enemyHpBar_small"));
		EngineHost.AddPrefab("Prefabs/UI/friendHpBar_small", hpBarPrefab("friendHpBar_small"));
		EngineHost.AddPrefab("Prefabs/criticalIndicator", criticalPrefab());
		EngineHost.AddPrefab("Prefabs/ArrowFactory", script("ArrowFactory", typeof(ak_ArrowFactory)));
		EngineHost.AddPrefab("Prefabs/ObjectPool", script("ObjectPool", typeof(ak_ObjectPool)));
		FoePrefabs();
		ArrowPrefabs();
	}

	/// <summary>
	/// A prefab that is one script on an empty object.
	/// </summary>
	static GameObject script(string name, Type type)
	{
		GameObject root = make(name, null, type);
		deserialized(root);
		return root;
	}

	/// <summary>
	/// The CRITICAL / HEADSHOT label over an enemy: ak_CriticalEffect wired to its two textures,
	/// which sit under the tweened holder it scales.
	/// </summary>
	static GameObject criticalPrefab()
	{
		GameObject root = make("criticalIndicator", null, typeof(ak_CriticalEffect));
		GameObject holder = make("tex", root, typeof(TweenPosition), typeof(TweenScale));
		ak_CriticalEffect effect = root.GetComponent<ak_CriticalEffect>();
		serialized(effect, "criticalTex", make("critical", holder, typeof(UISprite)));
		serialized(effect, "headshotTex", make("headshot", holder, typeof(UISprite)));
		deserialized(root);
		return root;
	}

	/// <summary>
	/// The small bar over an enemy's head: its own sprite, the wired ak_UIHpBar and the follow.
	/// </summary>
	static GameObject hpBarPrefab(string name)
	{
		GameObject root = make(name, null, typeof(UIFollowTarget));
		wire(root);
		deserialized(root);
		return root;
	}

	/// <summary>
	/// The soldier: a body with a head and its gun.
	/// </summary>
	static GameObject soldier(string name)
	{
		GameObject root = body(name, typeof(ak_Enemy), new Vector3(0, 0.8f, 0), new Vector3(0.6f, 1.6f, 0.6f), typeof(ak_SimpleSoldierAINew), typeof(ak_AIEventsAgent));
		head(root, "Bip001 Head");
		gun(root, typeof(ak_EnemyWeapon), "E_weapon_001");
		deserialized(root);
		return root;
	}

	static GameObject make(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		else
		{
			go.SetActive(false);
		}
		foreach (Type t in components)
		{
			go.AddComponent(t);
		}
		return go;
	}

	/// <summary>
	/// What the engine's serializer leaves in a scene's or prefab's scripts where nothing was set:
	/// empty texts and arrays, and a new object for a field of a serializable class; object
	/// references stay empty.
	/// </summary>
	static void deserialized(GameObject root)
	{
		foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>(true))
		{
			unset(script, 0);
		}
	}

	static void unset(object target, int depth)
	{
		for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.GetValue(target) != null)
				{
					continue;
				}
				Type type = f.FieldType;
				if (type == typeof(string))
				{
					f.SetValue(target, string.Empty);
				}
				else if (type.IsArray)
				{
					f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
				}
				else if (type.IsClass && type.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
					&& type.GetConstructor(Type.EmptyTypes) != null && depth < 3)
				{
					object value = Activator.CreateInstance(type);
					unset(value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}
	}

	/// <summary>
	/// Sets a script's private serialized field, as a scene file does.
	/// </summary>
	static void serialized(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}

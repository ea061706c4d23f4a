// Part of the start (stand-in for the engine's player): creates what each scene holds and the
// scripts look for, with the project's own components only; no art and no scene files.
using System.Collections.Generic;
using jalriNor.Cs;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// The first scene: the native message target and the UI manager, kept across scenes.
	/// </summary>
	public static void Boot()
	{
		// The launch readies the session's context (its ads flag from the saved rate flag), as the
		// boot scene does; no script calls GameContext.Prepare.
		Singleton<GameContext>.Instance.Prepare();
		GameObject handler = new GameObject("UnityHandler");
		handler.SetActive(false);
		handler.AddComponent<UnityHandler>().IsDontDestroy = true;
		handler.AddComponent<ArcheryUnityHandler>();
		handler.SetActive(true);

		GameObject ui = new GameObject("ak_NGUIManager");
		ui.SetActive(false);
		ui.AddComponent<ak_NGUIManager>().UIPrefabs = new List<GameObject>();
		ui.SetActive(true);

		PrefabSlots();
	}

	/// <summary>
	/// Parts a screen counts among a prefab's children, or shows and hides with their band, instead
	/// of finding them by name: the blank prefab is given them as the prefab holds them (the shop's
	/// six item slots, one per Bucks and Golds row; the stage map's start, warning and upgrade
	/// buttons inside their bands; the weapon screen's buy and upgrade buttons inside their parts).
	/// </summary>
	static void PrefabSlots()
	{
		string[] items = new string[6];
		for (int i = 1; i <= 6; i++)
		{
			items[i - 1] = "shop_items/shop_items/shop_item" + i + "/shop_di";
		}
		hold("ShopPanel", items);
		hold("StageMapPanel", "level_missionmessage_panel/level_bunnon/level_start/level_yellow",
			"level_missionmessage_panel/level_bunnon/level_dangers/level_red", "level_missionmessage_panel/level_bunnon/level_upgrade/level_green");
		hold("WeaponPanel", "upgrade_right/upgrade_start/upgrade_start_yellow", "upgrade_right/upgrade_upgrade/upgrade_start_green");
	}

	/// <summary>
	/// The blank UI prefab comes to hold each path (the engine stand-in's Find makes what it lacks).
	/// </summary>
	static void hold(string prefab, params string[] paths)
	{
		Transform root = ((GameObject)Resources.Load(ak_NGUIPrefabHolder.UIPREFAB_ROOT + prefab)).transform;
		foreach (string path in paths)
		{
			root.Find(path);
		}
	}

	public static void Build(string scene)
	{
		switch (scene)
		{
		case "Main":
			MainScene();
			break;
		case "PlayingScene": PlayingScene.Build(); break;
		}
	}

	/// <summary>
	/// The menu scene: the backdrop's camera rig with its blur, the weapon screen's models and the
	/// camera that renders them, and the cameras of the Bow and UIEffect layers.
	/// </summary>
	static void MainScene()
	{
		GameObject rig = make("DisplayScene", null, typeof(ak_DisplaySceneCamreRot));
		make("BlurCamera", rig, typeof(Camera), typeof(SimpleBlurEffect));

		GameObject models = make("DisplayModels", null, typeof(ak_DisplayModels));
		ak_DisplayModels display = models.GetComponent<ak_DisplayModels>();
		display.BowModel = make("BowModel", models).transform;
		make("gongjian-zhuti", display.BowModel.gameObject);
		display.ArrowModelsRoot = make("ArrowModelsRoot", models).transform;
		display.ArrowModels = new Transform[4];
		for (int i = 0; i < display.ArrowModels.Length; i++)
		{
			display.ArrowModels[i] = make("ArrowModel" + i, display.ArrowModelsRoot.gameObject).transform;
		}

		GameObject bowCamera = make("BowArrowCamera", null, typeof(Camera), typeof(ak_BowArrowCamera));
		ak_BowArrowCamera bowArrow = bowCamera.GetComponent<ak_BowArrowCamera>();
		bowArrow.target = make("target", make("BowPivot", null)).transform;
		bowArrow.trans = bowCamera.transform;
		bowArrow.rotate = true;
		bowCamera.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("Bow");

		make("UIEffectCamera", null, typeof(Camera)).GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("UIEffect");
	}

	static GameObject make(string name, GameObject parent, params System.Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go;
	}
}

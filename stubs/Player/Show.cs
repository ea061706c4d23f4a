// Part of the start (stand-in for the engine's player): prints the screen, the current UI state
// over the others shown and the texts of the active labels.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using jalriNor.UI;
using jalriNor.Unity;
using UnityEngine;

public static class Show
{
	public static void Print()
	{
		ak_NGUIManager ui = SingletonScript<ak_NGUIManager>.Instance;
		var chain = new List<string>();
		if (shown(ui.Current))
		{
			chain.Add(ui.Current.Key());
		}
		// The other shown states, from the objects under the UI camera (a state's LastState may
		// make the state it names).
		Transform states = ui.UIRoot.GetRootTransform();
		for (int i = states.childCount - 1; i >= 0; i--)
		{
			string key = states.GetChild(i).name;
			if (!chain.Contains(key) && typeof(ak_NGUIState).IsAssignableFrom(typeof(ak_NGUIState).Assembly.GetType(key)) && shown(ui.GetState(key)))
			{
				chain.Add(key);
			}
		}
		Console.WriteLine("scene: " + Application.loadedLevelName);
		Console.WriteLine("screen: " + string.Join(" < ", chain));
		foreach (UILabel label in ui.GetComponentsInChildren<UILabel>())
		{
			Console.WriteLine("  " + path(label.transform, ui.transform) + ": " + label.text);
		}
		if (Application.loadedLevelName == "PlayingScene")
		{
			stage();
		}
	}

	/// <summary>
	/// During a stage, once its HUD is made, what a tester needs to aim: the play state, the
	/// player's health and the arrow, then every enemy with its health, whether it is out, and the
	/// drag on the drag surface that puts the reticle on its body and on its head; the one under
	/// the reticle is marked.
	/// </summary>
	static void stage()
	{
		ak_InGameManager game = UnityEngine.Object.FindObjectOfType(typeof(ak_InGameManager)) as ak_InGameManager;
		ak_PlayingUIManager hud = SingletonScript<ak_NGUIManager>.Instance.GetComponentsInChildren<ak_PlayingUIManager>(true).FirstOrDefault();
		if (game == null || hud == null)
		{
			return;
		}
		ak_Player player = game.player.GetComponent<ak_Player>();
		ak_WaveManager waves = game.WaveManager;
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "play: {0}, wave {1}, hp {2}/{3}, arrow {4}, shots {5}, hits {6}%{7}{8}", game.playingState,
			waves != null ? waves.CurrentWaveIndex() : -1, player.playerHealth.currentHealth, player.playerHealth.StartingHealth, game.CurrentArrowType,
			game.GetTotalShootCount(), game.GetHitRate(), player.IsDefending() ? ", defending" : "",
			turn(hud.TurnButton)));
		// The per-stage kill counters of each enemy group (GameContext group_N_killed).
		var groups = new List<string>();
		for (int i = 1; i <= 10; i++)
		{
			groups.Add(i + ":" + GameContext.Instance.GetKv<int>("group_" + i + "_killed"));
		}
		Console.WriteLine("group kills: " + string.Join(" ", groups));
		if (game.enemies == null)
		{
			return;
		}
		// The state each enemy's AI machine is in.
		var states = new List<string>();
		foreach (ak_Enemy enemy in game.enemies)
		{
			foreach (MonoBehaviour ai in enemy.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (ai is ak_AIControllerBase<CharacterStateEnum> && ai.gameObject == enemy.gameObject)
				{
					states.Add(enemy.SpawnItemConfig.id + " " + ((ak_AIControllerBase<CharacterStateEnum>)ai).currentEnum);
				}
			}
		}
		Console.WriteLine("ai: " + string.Join(", ", states));
		Transform cam = game.GetMainCamera().transform;
		ak_SimpleConctrol control = UnityEngine.Object.FindObjectOfType(typeof(ak_SimpleConctrol)) as ak_SimpleConctrol;
		foreach (ak_Enemy enemy in game.enemies)
		{
			string state = enemy.IsDead() ? "dead" : enemy.gameObject.activeInHierarchy ? "up" : "out";
			string line = string.Format(CultureInfo.InvariantCulture, "  enemy {0} {1}: hp {2}/{3}, {4}", enemy.SpawnItemConfig.id, enemy.name,
				enemy.health.currentHealth, enemy.health.StartingHealth, state);
			Collider body = enemy.GetComponent<Collider>();
			Transform head = enemy.transform.Find("Bip001 Head") ?? enemy.transform.Find("Bip002 Head");
			if (control != null)
			{
				line += ", body: " + drag(cam, body.bounds.center, control);
			}
			if (head != null && control != null)
			{
				line += ", head: " + drag(cam, head.GetComponent<Collider>().bounds.center, control);
			}
			line += PlayingScene.FoeState(enemy);
			if (game.CurrentEnemy == enemy)
			{
				line += "  <- reticle";
			}
			Console.WriteLine(line);
		}
		// The current wave's items: picked up or not, and the drag that puts the reticle on each.
		ak_ItemManager items = waves.CurrentWaveIndex() >= 0 && waves.CurrentWaveIndex() < waves.Waves.Length ? waves.Waves[waves.CurrentWaveIndex()].ItemManager : null;
		if (items != null && control != null)
		{
			foreach (ak_Item item in items.Items)
			{
				Console.WriteLine("  item {0} {1}: {2}, {3}", item.Config != null ? item.Config.id : "", item.name,
					item.gameObject.activeSelf ? "up" : "taken", drag(cam, item.GetComponent<Collider>().bounds.center, control));
			}
		}
	}

	static string turn(GameObject button)
	{
		if (!button.activeSelf)
		{
			return "";
		}
		Color color = button.GetComponent<UISprite>().color;
		return color.r == 1f && color.g == 0f && color.b == 0f ? ", turn button (red)" : ", turn button";
	}

	/// <summary>
	/// The drag (at the control's undrawn speeds) that turns the camera's aim onto the point.
	/// </summary>
	static string drag(Transform cam, Vector3 point, ak_SimpleConctrol control)
	{
		Vector3 dir = point - cam.position;
		float yaw = (float)Math.Atan2(dir.x, dir.z) * Mathf.Rad2Deg - cam.eulerAngles.y;
		float pitch = -(float)Math.Atan2(dir.y, new Vector2(dir.x, dir.z).magnitude) * Mathf.Rad2Deg - signed(cam.eulerAngles.x);
		yaw = signed(yaw);
		return string.Format(CultureInfo.InvariantCulture, "drag {0:0.###} {1:0.###}", yaw / (control.xSpeed * 0.02f), -pitch / (control.ySpeed * 0.02f));
	}

	static float signed(float angle)
	{
		angle %= 360f;
		return angle > 180f ? angle - 360f : angle < -180f ? angle + 360f : angle;
	}

	/// <summary>
	/// Every object whose name and parents' names end with the path, shown or not: whether it is
	/// active, its sprites and labels, and outside the UI its rotation.
	/// </summary>
	public static void Print(string path)
	{
		ak_NGUIManager ui = SingletonScript<ak_NGUIManager>.Instance;
		string[] names = path.Split('/');
		foreach (GameObject root in EngineHost.Roots())
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
		{
			if (!matches(t, names))
			{
				continue;
			}
			string line = "  " + Show.path(t, ui.transform) + ": " + (t.gameObject.activeInHierarchy ? "active" : "inactive");
			if (root != ui.gameObject)
			{
				line += string.Format(CultureInfo.InvariantCulture, ", turned {0:0.#} {1:0.#} {2:0.#}", t.eulerAngles.x, t.eulerAngles.y, t.eulerAngles.z);
			}
			foreach (UISprite sprite in t.GetComponentsInChildren<UISprite>(true))
			{
				if (sprite.gameObject == t.gameObject)
				{
					line += string.Format(CultureInfo.InvariantCulture, ", sprite {0} {1} fill {2}", sprite.spriteName, sprite.enabled ? "on" : "off", sprite.fillAmount);
				}
			}
			foreach (UILabel label in t.GetComponentsInChildren<UILabel>(true))
			{
				if (label.gameObject == t.gameObject)
				{
					line += ", label " + label.text;
				}
			}
			ak_UISwitch toggle = t.GetComponentsInChildren<ak_UISwitch>(true).FirstOrDefault(c => c.gameObject == t.gameObject);
			if (toggle != null)
			{
				line += ", switch " + (toggle.On ? "on" : "off");
			}
			UISlider slider = t.GetComponentsInChildren<UISlider>(true).FirstOrDefault(c => c.gameObject == t.gameObject);
			if (slider != null)
			{
				line += string.Format(CultureInfo.InvariantCulture, ", slider {0}", slider.value);
			}
			Console.WriteLine(line);
		}
	}

	static bool matches(Transform t, string[] names)
	{
		for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
		{
			if (t == null || t.name != names[i])
			{
				return false;
			}
		}
		return true;
	}

	static bool shown(IUIState state)
	{
		ak_NGUIState ngui = state as ak_NGUIState;
		return ngui != null && ngui.PrefabHolders.Exists(h => h.go != null && h.go.activeSelf);
	}

	static string path(Transform t, Transform root)
	{
		string p = t.name;
		for (t = t.parent; t != null && t != root; t = t.parent)
		{
			p = t.name + "/" + p;
		}
		return p;
	}
}

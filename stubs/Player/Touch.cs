// Part of the start (stand-in for the engine's player): finds the object a typed path names under
// the shown screen and delivers a touch to it the way the UI toolkit would; a tutorial's mask lets
// touches reach only the tutorial panel, as it does on a device.
using System;
using System.Linq;
using jalriNor.Cs;
using jalriNor.Unity;
using UnityEngine;

public static class Touch
{
	public static ak_NGUIState Shown()
	{
		return Singleton<DoodleLegion>.Instance.UICurrent() as ak_NGUIState;
	}

	/// <summary>
	/// The active object whose name and parents' names end with the path: on the tutorial panel
	/// while a tutorial shows it (the copies of its buttons), then under the shown screen, then
	/// anywhere. A path a blank prefab does not hold is made under the screen's first holder, as
	/// the prefab would have held it, unless the screen holds it, or a part it names, hidden and
	/// nowhere shown (a hidden object and what is inside it take no touch); one that starts with
	/// the name of the button a tutorial copied (main_mission/main_yellow) is made under that copy.
	/// While the tutorial's mask is active (shown or not), only the panel is reached (see masked).
	/// While the UI camera ignores touches (the UI lock), nothing is found or made: null.
	/// </summary>
	public static GameObject Find(string path)
	{
		if (UICamera.ignoreAllEvents)
		{
			return null;
		}
		Transform panel = tutorialPanel();
		GameObject go = panel != null ? under(panel.gameObject, path) : null;
		Transform copied = panel != null ? tutorialCopy(panel) : null;
		int slash = path.IndexOf('/');
		if (go == null && copied != null && slash > 0 && path.Substring(0, slash) == copied.name)
		{
			go = copied.Find(path.Substring(slash + 1)).gameObject;
		}
		if (go == null && panel != null && panel.Find(AkTutorialManager.MASK_PATH).gameObject.activeInHierarchy)
		{
			go = masked(copied, path);
		}
		ak_NGUIState state = Shown();
		go = go ?? (state != null ? under(state.go, path) : null);
		foreach (GameObject root in EngineHost.Roots())
		{
			go = go ?? under(root, path);
		}
		if (go == null && state != null && state.PrefabHolders.Count > 0)
		{
			string[] names = path.Split('/');
			for (int n = names.Length; n > 0; n--)
			{
				string part = string.Join("/", names.Take(n));
				if (under(state.go, part) == null && under(state.go, part, true) != null)
				{
					throw new Exception(part + " is hidden");
				}
			}
			Transform made = state.PrefabHolders[0].go.transform.Find(path);
			go = made != null ? made.gameObject : null;
		}
		if (go == null)
		{
			throw new Exception("nothing at " + path);
		}
		return go;
	}

	/// <summary>
	/// A button wired by the screen (a listener or a click relay) gets the toolkit's tap; one the
	/// blank prefab did not hold gets what it would have reached: on the tutorial panel the
	/// tutorial's OnClick (the relay a copy is given), elsewhere the shown screen's OnClick and its
	/// holders' OnClick. While the UI camera ignores touches, nothing is found, made or reached.
	/// </summary>
	public static void Tap(string path)
	{
		GameObject go = Find(path);
		if (go == null)
		{
			return;
		}
		bool wired = own<UIEventListener>(go) || own<NGUIClick>(go);
		UICamera.Tap(go);
		Transform panel = tutorialPanel();
		if (!wired && panel != null && inside(go.transform, panel))
		{
			SingletonScript<AkTutorialManager>.Instance.OnClick(go, null);
			return;
		}
		ak_NGUIState state = Shown();
		if (!wired && state != null && inside(go.transform, state.go.transform))
		{
			state.OnClick(go, null);
			foreach (ak_NGUIPrefabHolder holder in state.PrefabHolders.ToArray())
			{
				holder.OnClick(go);
			}
		}
	}

	/// <summary>
	/// A drag goes to the object's listeners; on one the blank prefab did not hold, to the shown
	/// screen's holders' OnDrag, as a tap goes to their OnClick. Like a tap, it finds, makes and
	/// reaches nothing while the UI camera ignores touches.
	/// </summary>
	public static void Drag(string path, Vector2 delta)
	{
		GameObject go = Find(path);
		if (go == null)
		{
			return;
		}
		UICamera.Drag(go, delta);
		ak_NGUIState state = Shown();
		if (!own<UIEventListener>(go) && state != null && inside(go.transform, state.go.transform))
		{
			foreach (ak_NGUIPrefabHolder holder in state.PrefabHolders.ToArray())
			{
				holder.OnDrag(go, delta);
			}
		}
	}

	/// <summary>
	/// The tutorial panel (a clone of the prefab) while a tutorial shows it, otherwise null.
	/// </summary>
	static Transform tutorialPanel()
	{
		return EngineHost.Roots()
			.SelectMany(root => root.GetComponentsInChildren<Transform>())
			.FirstOrDefault(t => t.name.Replace("(Clone)", string.Empty) == AkTutorialManager.PANEL_NAME);
	}

	/// <summary>
	/// The button the running tutorial copied onto the panel last (the panel's own parts are the
	/// mask, the guide arrow and the dialog).
	/// </summary>
	static Transform tutorialCopy(Transform panel)
	{
		for (int i = panel.childCount - 1; i >= 0; i--)
		{
			Transform child = panel.GetChild(i);
			if (child.gameObject.activeSelf && child.name != AkTutorialManager.MASK_PATH && child.name != AkTutorialManager.ARROW_PATH && child.name != AkTutorialManager.DIALOG_PATH)
			{
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// Under the mask a path reaches the copy of the button when it names something inside the
	/// original (main_yellow, inside the real main_mission, is the copy's main_yellow, made there
	/// if the blank copy does not hold it) or something no prefab holds, shown or hidden, nor any
	/// of its parents (main_achievements/main_blue names another button); anything else under the
	/// mask is reached by nothing.
	/// </summary>
	static GameObject masked(Transform copied, string path)
	{
		string[] names = path.Split('/');
		Transform[] all = EngineHost.Roots().SelectMany(root => root.GetComponentsInChildren<Transform>(true)).ToArray();
		string relative = copied == null ? null : path;
		for (int n = names.Length; n > 0 && relative != null; n--)
		{
			Transform[] held = all.Where(t => matches(t, names.Take(n).ToArray())).ToArray();
			if (held.Length > 0)
			{
				string inside = held.Select(t => inOriginal(t, copied.name)).FirstOrDefault(r => r != null);
				relative = inside == null ? null : string.Join("/", new[] { inside }.Concat(names.Skip(n)));
				break;
			}
		}
		if (relative == null)
		{
			throw new Exception("the tutorial's mask is in the way of " + path);
		}
		return copied.Find(relative).gameObject;
	}

	/// <summary>
	/// The path from the original of the copied button (the copy has its name) down to t, or null
	/// when t is not inside it.
	/// </summary>
	static string inOriginal(Transform t, string original)
	{
		string relative = t.name;
		for (t = t.parent; t != null; t = t.parent)
		{
			if (t.name == original)
			{
				return relative;
			}
			relative = t.name + "/" + relative;
		}
		return null;
	}

	static bool own<T>(GameObject go) where T : Component
	{
		return go.GetComponentsInChildren<T>(true).Any(c => c.gameObject == go);
	}

	static bool inside(Transform t, Transform root)
	{
		for (; t != null; t = t.parent)
		{
			if (t == root)
			{
				return true;
			}
		}
		return false;
	}

	static GameObject under(GameObject root, string path, bool includeInactive = false)
	{
		string[] names = path.Split('/');
		return root.GetComponentsInChildren<Transform>(includeInactive)
			.Where(t => matches(t, names))
			.Select(t => t.gameObject)
			.FirstOrDefault();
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
}

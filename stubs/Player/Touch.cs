// Part of the start (stand-in for the engine's player): finds the object a typed path names under
// the shown screen and delivers a touch to it the way the UI toolkit would.
using System;
using System.Linq;
using jalriNor.Cs;
using UnityEngine;

public static class Touch
{
	public static ak_NGUIState Shown()
	{
		return Singleton<DoodleLegion>.Instance.UICurrent() as ak_NGUIState;
	}

	/// <summary>
	/// The active object whose name and parents' names end with the path: under the shown screen
	/// first, then anywhere. A path a blank prefab does not hold is made under the screen's first
	/// holder, as the prefab would have held it.
	/// </summary>
	public static GameObject Find(string path)
	{
		ak_NGUIState state = Shown();
		GameObject go = state != null ? under(state.go, path) : null;
		foreach (GameObject root in EngineHost.Roots())
		{
			go = go ?? under(root, path);
		}
		if (go == null && state != null && state.PrefabHolders.Count > 0)
		{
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
	/// blank prefab did not hold gets what it would have reached: the shown screen's OnClick and
	/// its holders' OnClick.
	/// </summary>
	public static void Tap(string path)
	{
		GameObject go = Find(path);
		bool wired = own<UIEventListener>(go) || own<NGUIClick>(go);
		UICamera.Tap(go);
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

	static GameObject under(GameObject root, string path)
	{
		string[] names = path.Split('/');
		return root.GetComponentsInChildren<Transform>()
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

// Part of the start (stand-in for the engine's player): prints the screen, the current UI state
// over the ones below it and the texts of the active labels.
using System;
using System.Collections.Generic;
using jalriNor.UI;
using jalriNor.Unity;
using UnityEngine;

public static class Show
{
	public static void Print()
	{
		ak_NGUIManager ui = SingletonScript<ak_NGUIManager>.Instance;
		var chain = new List<string>();
		var seen = new HashSet<IUIState>();
		for (IUIState state = ui.Current; shown(state) && seen.Add(state); state = state.LastState)
		{
			chain.Add(state.Key());
		}
		Console.WriteLine("screen: " + string.Join(" < ", chain));
		foreach (UILabel label in ui.GetComponentsInChildren<UILabel>())
		{
			Console.WriteLine("  " + path(label.transform, ui.transform) + ": " + label.text);
		}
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

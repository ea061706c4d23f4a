using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// Base of the new-player tutorial steps. A step shows the overlay of AkTutorialManager, copies
/// the button it wants tapped above the mask and reacts in OnClick to taps on that copy; the
/// copies go away when the step ends.
/// </summary>
public abstract class AkTutorial : TutorialBase
{
	private List<GameObject> copies = new List<GameObject>();

	protected override void onStart()
	{
	}

	protected override void onEnd()
	{
		for (int i = 0; i < copies.Count; i++)
		{
			Destroy(copies[i]);
		}
		copies.Clear();
	}

	/// <summary>
	/// Taps on the copied buttons of this step, by object name.
	/// </summary>
	public virtual void OnClick(GameObject go, object obj)
	{
	}

	/// <summary>
	/// The UI state of type T, made by the UI manager if it does not exist yet.
	/// </summary>
	protected T GetState<T>() where T : ak_NGUIState
	{
		return SingletonScript<ak_NGUIManager>.Instance.GetState<T>();
	}

	/// <summary>
	/// Clones a button onto the tutorial panel, at the original's place and under its name, so it
	/// shows and takes taps above the mask. Taps on the copy go to the running step, not to the
	/// screen that owns the original.
	/// </summary>
	protected GameObject copy(GameObject original)
	{
		GameObject go = Instantiate(original) as GameObject;
		go.name = original.name;
		go.transform.parent = SingletonScript<AkTutorialManager>.Instance.panel;
		go.transform.position = original.transform.position;
		go.transform.rotation = original.transform.rotation;
		go.SetActiveRecursively(true);

		foreach (NGUIClick click in go.GetComponentsInChildren<NGUIClick>())
		{
			click.onClick += SingletonScript<AkTutorialManager>.Instance.OnClick;
		}
		copies.Add(go);
		return go;
	}

	protected static Object Instantiate(Object original)
	{
		return Object.Instantiate(original);
	}

	protected static void Destroy(Object obj)
	{
		Object.Destroy(obj);
	}
}

using UnityEngine;

/// <summary>
/// Loads an asset from Resources and hands back a fresh copy, so callers may change or destroy it
/// without touching the loaded original. The copy keeps the engine's "(Clone)" suffix.
/// </summary>
public static class ak_ResourcesProvider
{
	public static T Instantiate<T>(string path) where T : Object
	{
		return Object.Instantiate(Resources.Load(path)) as T;
	}

	public static T InstantiateComponent<T>(string path) where T : Component
	{
		return Instantiate<GameObject>(path).GetComponent<T>();
	}
}

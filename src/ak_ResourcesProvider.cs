using UnityEngine;

/// <summary>
/// Loads an asset from Resources and hands back a fresh copy, so callers may change or destroy it
/// without touching the loaded original. The copy keeps the engine's "(Clone)" suffix.
/// </summary>
public static class ak_ResourcesProvider
{
	public static T Instantiate<T>(string path) where T : Object
	{
		Object original = Resources.Load(path);
		if (original == null)
		{
			Debug.LogError("Resource not found: " + path);
			return null;
		}
		return Object.Instantiate(original) as T;
	}

	public static T InstantiateComponent<T>(string path) where T : Component
	{
		GameObject go = Instantiate<GameObject>(path);
		if (go == null)
		{
			return null;
		}
		return go.GetComponent<T>();
	}
}

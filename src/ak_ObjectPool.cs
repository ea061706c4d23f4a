using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of reusable effects and projectiles, kept per object name. New takes a stored instance of
/// that name or instantiates the prefab, then places and activates it; Store deactivates one and
/// keeps it under the pool for the next New. The effect prefabs are loaded from Resources.
/// </summary>
public class ak_ObjectPool : MonoBehaviour
{
	/// <summary>
	/// 0 = enemy hit effect, 1 = scenery impact (scaled by ScaleParticles), 2 = enemy bullet.
	/// </summary>
	public GameObject[] EffectPrefabs;
	public GameObject MisslePrefab;

	private static readonly string[] effectPaths =
	{
		"Prefabs/Effects/EnemyHitEffect",
		"Prefabs/Effects/EnvironmentHitEffect",
		"Prefabs/Effects/EnemyBullet",
	};
	private const string MISSILE_PATH = "Prefabs/Missile";

	private static ak_ObjectPool instance;

	private Dictionary<string, Queue<GameObject>> stored = new Dictionary<string, Queue<GameObject>>();

	public static ak_ObjectPool GetInstance()
	{
		if (instance == null)
		{
			instance = Object.FindObjectOfType(typeof(ak_ObjectPool)) as ak_ObjectPool;
		}
		return instance;
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		loadPrefabs();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	private void loadPrefabs()
	{
		EffectPrefabs = new GameObject[effectPaths.Length];
		for (int i = 0; i < effectPaths.Length; i++)
		{
			EffectPrefabs[i] = Resources.Load(effectPaths[i]) as GameObject;
		}
		MisslePrefab = Resources.Load(MISSILE_PATH) as GameObject;
	}

	public GameObject GetEffectPrefab(int index)
	{
		return EffectPrefabs[index];
	}

	/// <summary>
	/// A stored instance called name, or a new copy of prefab named name, placed at position and
	/// rotation and active.
	/// </summary>
	public GameObject New(string name, GameObject prefab, Vector3 position, Quaternion rotation)
	{
		GameObject go = null;
		Queue<GameObject> queue;
		if (stored.TryGetValue(name, out queue))
		{
			// Stored objects destroyed meanwhile (e.g. with their parent) are skipped.
			while (go == null && queue.Count > 0)
			{
				go = queue.Dequeue();
			}
		}

		if (go == null)
		{
			go = Object.Instantiate(prefab, position, rotation) as GameObject;
			go.name = name;
		}
		else
		{
			go.transform.parent = null;
			go.transform.position = position;
			go.transform.rotation = rotation;
		}
		go.SetActiveRecursively(true);
		return go;
	}

	/// <summary>
	/// Takes go out of play until New asks for its name again.
	/// </summary>
	public void Store(GameObject go)
	{
		go.SetActiveRecursively(false);
		go.transform.parent = transform;

		Queue<GameObject> queue;
		if (!stored.TryGetValue(go.name, out queue))
		{
			queue = new Queue<GameObject>();
			stored.Add(go.name, queue);
		}
		if (!queue.Contains(go))
		{
			queue.Enqueue(go);
		}
	}
}

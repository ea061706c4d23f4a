using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// Makes the player's arrows and the arrow hit effects (both pooled), and plays the last-shot
/// effect: when a shot is going to kill the stage's last target, time slows down while the arrow
/// flies, the play state is LastShootEffecting and the reticle stays hidden.
/// </summary>
public class ak_ArrowFactory : SingletonScript<ak_ArrowFactory>
{
	/// <summary>
	/// Arrow and hit-effect prefabs by Resources path, loaded on first use.
	/// </summary>
	private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// Seconds a hit effect stays before it goes back to the pool (when it has no
	/// TimedObjectDestructor of its own).
	/// </summary>
	public float HitEffectTime = 2f;

	public float LastShootTimeScale = 0.2f;
	/// <summary>
	/// Longest the last-shot effect runs, in real seconds.
	/// </summary>
	public float LastShootMaxTime = 2f;

	private bool lastShootEffectPlaying;

	public bool LastShootEffectPlaying
	{
		get { return lastShootEffectPlaying; }
	}

	private GameObject arrowPrefab(ArrowType type)
	{
		return prefab("Prefabs/Arrows/PlayerArrow" + (int)type);
	}

	private GameObject hitEffectPrefab(ArrowType type)
	{
		return prefab("Prefabs/Effects/ArrowHit" + (int)type);
	}

	private GameObject prefab(string path)
	{
		GameObject go;
		if (!prefabs.TryGetValue(path, out go))
		{
			go = Resources.Load(path) as GameObject;
			prefabs.Add(path, go);
		}
		return go;
	}

	/// <summary>
	/// A player arrow of type at position, from the pool, ready to be launched.
	/// </summary>
	public ak_PlayerArrow NewArrow(ArrowType type, Vector3 position, Quaternion rotation)
	{
		GameObject prefab = arrowPrefab(type);
		GameObject go = ak_ObjectPool.GetInstance().New(prefab.name, prefab, position, rotation);
		ak_PlayerArrow arrow = go.GetComponent<ak_PlayerArrow>();
		arrow.type = type;
		return arrow;
	}

	public void NewHitEffect(ArrowType type, Vector3 position, Quaternion rotation)
	{
		GameObject prefab = hitEffectPrefab(type);
		GameObject effect = ak_ObjectPool.GetInstance().New(prefab.name, prefab, position, rotation);
		if (effect.GetComponent<TimedObjectDestructor>() == null)
		{
			StartCoroutine(storeLater(effect));
		}
	}

	IEnumerator storeLater(GameObject effect)
	{
		yield return new WaitForSeconds(HitEffectTime);
		if (effect != null && effect.active)
		{
			ak_ObjectPool.GetInstance().Store(effect);
		}
	}

	/// <summary>
	/// Slows time and hides the reticle until arrow has hit (or LastShootMaxTime real seconds
	/// pass). Play goes on afterwards unless the shot ended the stage meanwhile.
	/// </summary>
	public void PlayLastShootEffect(ak_Arrow arrow)
	{
		if (lastShootEffectPlaying)
		{
			return;
		}
		StartCoroutine(lastShootC(arrow));
	}

	IEnumerator lastShootC(ak_Arrow arrow)
	{
		ak_InGameManager manager = SingletonScript<ak_InGameManager>.Instance;
		lastShootEffectPlaying = true;
		manager.playingState = ak_PlayingStateEnum.LastShootEffecting;
		ak_ShootStrategy bow = manager.GetCurrentShootStrategy();
		bow.SetRecticleActive(false);
		Time.timeScale = LastShootTimeScale;

		float start = Time.realtimeSinceStartup;
		ak_PhysicalArrow flight = arrow.GetComponent<ak_PhysicalArrow>();
		while (Time.realtimeSinceStartup - start < LastShootMaxTime && flight.Flying)
		{
			yield return null;
		}

		// The stage-complete screen may have frozen time meanwhile; that is left as it is.
		if (Time.timeScale == LastShootTimeScale)
		{
			Time.timeScale = 1f;
		}
		lastShootEffectPlaying = false;
		if (manager.playingState == ak_PlayingStateEnum.LastShootEffecting)
		{
			manager.SetPlaying();
			bow.SetRecticleActive(true);
		}
	}
}

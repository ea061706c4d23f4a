using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// The player's arrow, taken from the pool by ak_ArrowFactory and stored back there. An explosive
/// arrow blows up where it stops: every other enemy within the arrow's ex_rng takes
/// SPLASH_RATE of its damage as explosive damage, which is also the only damage vehicles take.
/// </summary>
public class ak_PlayerArrow : ak_Arrow
{
	public const float SPLASH_RATE = 0.5f;

	/// <summary>
	/// Set by the enemy it hit: whether that hit was on the head.
	/// </summary>
	[HideInInspector]
	public bool isHeadshot;

	/// <summary>
	/// Readies a pooled arrow for a new shot.
	/// </summary>
	public void Launch(Vector3 force)
	{
		isHeadshot = false;
		transform.parent = null;
		AddForce(force);
	}

	public override void OnHit(ak_Enemy enemy)
	{
		if (hitDone)
		{
			return;
		}
		base.OnHit(enemy);

		if (type == ArrowType.ExplosiveShot)
		{
			explode(enemy);
		}
	}

	private void explode(ak_Enemy directHit)
	{
		Vector3 center = transform.position;
		SingletonScript<ak_ArrowFactory>.Instance.NewHitEffect(type, center, Quaternion.identity);
		SingletonScript<SoundManager>.Instance.PlayEffect("arrow_explode_a", false);

		ak_InGameManager manager = SingletonScript<ak_InGameManager>.Instance;
		manager.GetMainCamera().GetComponent<ak_CameraShakeEffect>().enabled = true;

		List<ak_Enemy> inRange = manager.GetEnemiesInRange(center, ArrowUpgrade.ex_rng);
		for (int i = 0; i < inRange.Count; i++)
		{
			if (inRange[i] != directHit)
			{
				inRange[i].TakeDamage(CalcDamage(inRange[i], false) * SPLASH_RATE, DamageType.Explosive);
			}
		}
	}

	protected override void recycle()
	{
		ak_ObjectPool.GetInstance().Store(gameObject);
	}
}

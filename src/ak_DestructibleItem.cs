using UnityEngine;

/// <summary>
/// A prop that arrows can break (for example an enemy's shield). It has its own health; a hit
/// takes the arrow's damage from it, and when the health runs out OnItemDestroy() is called once.
/// </summary>
public class ak_DestructibleItem : ak_BaseGameEntity
{
	private ak_EnemyHealth health;
	private bool destroyed;

	public ak_EnemyHealth Health
	{
		get
		{
			if (health == null)
				health = GetComponent<ak_EnemyHealth>();
			return health;
		}
	}

	/// <summary>
	/// The arrow's damage is worked out against the enemy carrying the item (the nearest ancestor
	/// with an ak_Enemy, or none).
	/// </summary>
	public virtual void OnHit(ak_Arrow arrow, bool criticalHit = false)
	{
		if (IsDead())
			return;
		TakeDamage(arrow.CalcDamage(findOwner(), criticalHit));
	}

	/// <summary>
	/// Called once, when the health is gone.
	/// </summary>
	public virtual void OnItemDestroy()
	{
		IsActive = false;
	}

	public override void TakeDamage(float amount, DamageType damageType = DamageType.Normal)
	{
		if (IsDead())
			return;
		Health.TakeDamage(amount);
		if (Health.IsDead())
		{
			destroyed = true;
			OnItemDestroy();
		}
	}

	public override bool IsDead()
	{
		return destroyed;
	}

	public override string MakeEventsJson()
	{
		return string.Empty;
	}

	public override string MakeReservedField()
	{
		return string.Empty;
	}

	private ak_Enemy findOwner()
	{
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			ak_Enemy enemy = t.GetComponent<ak_Enemy>();
			if (enemy != null)
				return enemy;
		}
		return null;
	}
}

using UnityEngine;
using jalriNor.Excel;

/// <summary>
/// Arrow projectile, the player's and the enemies'. AddForce launches it through its
/// ak_PhysicalArrow, whose ray hits arrive in OnTriggerEnter; OnHit ends the flight. An arrow is put
/// away LifeTime seconds after its launch or its hit.
/// </summary>
public class ak_Arrow : MonoBehaviour
{
	/// <summary>
	/// Damage factor of a critical (head) hit, before the arrow's normal_crt bonus.
	/// </summary>
	public const float CRITICAL_RATE = 2f;

	/// <summary>
	/// Damage factor on an armoured enemy for every arrow but Penetration.
	/// </summary>
	public const float ARMOUR_RATE = 0.5f;

	public ArrowType type;

	/// <summary>
	/// Damage of one enemy arrow hit.
	/// </summary>
	[SerializeField]
	protected float damagePerHit = 10f;

	public float LifeTime = 5f;

	/// <summary>
	/// Upgrades of the bow and the arrow that shot it; CalcDamage reads them.
	/// </summary>
	[HideInInspector]
	public UpgradeConfig BowUpgrade;
	[HideInInspector]
	public UpgradeConfig ArrowUpgrade;

	protected bool launched;
	protected bool hitDone;
	protected float lifeTimer;

	public void AddForce(Vector3 force)
	{
		launched = true;
		hitDone = false;
		lifeTimer = 0;
		GetComponent<ak_PhysicalArrow>().AddForce(force);
	}

	protected virtual void Update()
	{
		if (!launched)
		{
			return;
		}
		lifeTimer += Time.deltaTime;
		if (lifeTimer >= LifeTime)
		{
			launched = false;
			recycle();
		}
	}

	/// <summary>
	/// Called for what the arrow flew into. Enemies take the hit themselves (head colliders make it
	/// critical) and call OnHit back; shields and scenery handle the arrow their own way; anything
	/// else just stops it.
	/// </summary>
	protected virtual void OnTriggerEnter(Collider other)
	{
		if (hitDone)
		{
			return;
		}

		ak_BaseGameEntity entity = ak_BaseGameEntity.GetRealEntity(other.gameObject);
		ak_Enemy enemy = entity as ak_Enemy;
		ak_DestructibleItem item = entity as ak_DestructibleItem;
		ak_Environment environment = entity as ak_Environment;
		if (enemy != null)
		{
			enemy.OnHit(this, enemy.IsHeadShoot(other));
		}
		else if (item != null)
		{
			item.OnHit(this, false);
		}
		else if (environment != null)
		{
			environment.TriggerEnter(GetComponent<Collider>());
		}
		else if (entity != null)
		{
			entity.TakeDamage(CalcDamage(null, false));
		}

		// Vehicles ignore arrows and plain scenery has no entity: the flight ends all the same.
		if (!hitDone)
		{
			OnHit(null);
		}
	}

	/// <summary>
	/// Ends the flight. An arrow that hit an enemy sticks in it.
	/// </summary>
	public virtual void OnHit(ak_Enemy enemy)
	{
		if (hitDone)
		{
			return;
		}
		hitDone = true;
		lifeTimer = 0;
		GetComponent<ak_PhysicalArrow>().ActiveArrow(false);
		if (enemy != null)
		{
			transform.parent = enemy.transform;
		}
	}

	/// <summary>
	/// Damage this player arrow deals to enemy: the arrow's arrow_atk times the bow's base_atk. A
	/// critical hit multiplies it by CRITICAL_RATE × (1 + normal_crt); an armoured enemy takes
	/// ARMOUR_RATE of it unless the arrow is a Penetration arrow.
	/// </summary>
	public float CalcDamage(ak_Enemy enemy, bool critical)
	{
		float damage = ArrowUpgrade.arrow_atk * BowUpgrade.base_atk;

		if (critical)
		{
			damage *= CRITICAL_RATE * (1f + ArrowUpgrade.normal_crt);
		}

		if (enemy != null && enemy.IsArmoured() && type != ArrowType.Penetration)
		{
			damage *= ARMOUR_RATE;
		}
		return damage;
	}

	/// <summary>
	/// Takes the arrow out of play when its time is up.
	/// </summary>
	protected virtual void recycle()
	{
		Destroy(gameObject);
	}
}

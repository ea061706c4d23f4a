/*
 * Enemy type whose damage handling only forwards to ak_Enemy.TakeDamage.
 */
using UnityEngine;
using jalriNor;

public class ak_Driver : ak_Enemy
{
	public override void TakeDamage (float amount, DamageType damageType = DamageType.Normal)
	{
		base.TakeDamage (amount, damageType);
	}
}

/*
 * Enemy variant that takes only Explosive damage and ignores arrow hits. It reports itself
 * armoured when its spawn config's armoured level is "armoured".
 */
using UnityEngine;

public class ak_Vehicle : ak_Enemy {
	
	/// <summary>
	/// All VehicleEnemys take damage only via Cannons
	/// </summary>
	public override void TakeDamage( float amount, DamageType damageType = DamageType.Normal )
	{
		if ( damageType != DamageType.Explosive )
		{
			return;
		}
		base.TakeDamage( amount, damageType );	
	}

    public override void OnHit(ak_Arrow arrow, bool criticalHit, DamageType damageType = DamageType.Normal)
    {

    }

    public override bool IsArmoured()
    {
        return SpawnItemConfig.armoured_level == "armoured";
    }
}

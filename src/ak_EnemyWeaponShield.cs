/*
 * Shield carried by a shielder AI. It stops arrows and breaks at once under an explosive shot; on
 * destruction it tells the AI its shield is gone and hides 0.3 s later.
 */
using UnityEngine;
using jalriNor;
using jalriNor.Cs;

public class ak_EnemyWeaponShield : ak_DestructibleItem
{
	public ak_SimpleShielderAI triggeredAI;

	protected override void Awake ()
	{
		base.Awake ();
	}
	
	public override void OnHit (ak_Arrow arrow, bool criticalHit = false)
	{
		base.OnHit (arrow, criticalHit);
		// The arrow is ended with no enemy and deactivated, so it stops at the shield.
		arrow.OnHit(null);
		arrow.GetComponent<ak_PhysicalArrow>().ActiveArrow(false);

		if(arrow.type == ArrowType.ExplosiveShot)
		{
			TakeDamage(1000000, DamageType.Normal);	
		}
		
		triggeredAI.HittedEffect();

		ak_Player player = GameObject.FindGameObjectWithTag("Player").GetComponent<ak_Player>();
		player.EffectCamera.PlayHitEffect();
		SoundManager.Instance.PlayEffect("arrow_hitShield");
	}

	public override void OnItemDestroy()
	{
		base.OnItemDestroy();
		triggeredAI.ShieldAlived = false;
		Handler.Instance.HandleDelay((Handler.Message message)=>
		{
			gameObject.SetActiveRecursively(false);
		}, 0.3f);
	}
}

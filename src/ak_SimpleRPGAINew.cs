/*
 * Soldier AI variant that swaps in its own animation clip names after base setup. It hides its RPG
 * weapon's fire effect on each wake-up and shows a warning on the character while an attack is
 * pending.
 */
using jalriNor.Unity;
using UnityEngine;


public class ak_SimpleRPGAINew : ak_SimpleSoldierAINew
{
	
	public ak_SimpleRPGAINew()
	{
		
	}
	
	protected override void Awake () 
	{
		base.Awake ();
		
		rolePrefix = "Enemy_M_RPG";
		
		strWalk = "_stand_walk_01";
		strRun1 = "_stand_run_01";
		strStandIdle = "_stand_idle_01";
		strCrouchDead = "_crouch_dead_01";
		strStandAim = "_crouch_aim_01";
		strCrouchShot = "_crouch_shoot_01";
		
		strCrouchHit = "_crouch_hit_01";
		strStandDead = "_crouch_dead_01";
		strStandShot = "_crouch_shoot_01";
		strStandHit = "_crouch_hit_01";
			
	}
	
	public override void WakeUp () 
	{
		base.WakeUp ();
	
		// Reset all the weapon gun fire
		if(MainWeapon != null) {
			
			((ak_EnemyWeaponRPG)MainWeapon).GunFire.gameObject.SetActiveRecursively(false);			
		}
	}
	
	protected override void Attack() {
			
		// A target tagged Player is replaced by the main camera's transform, so the shot is aimed
		// at the camera.
		Transform target = (attackTarget != null)?attackTarget:player.transform;
		
		if(target.CompareTag("Player"))
		{
			target = SingletonScript<ak_InGameManager>.Instance.GetMainCamera().transform;
		}
		
		this.transform.LookAt(target);
		
		ak_Character mainChar = (ak_Character)entity;
		
		mainChar.ShorRpgWarn(true);
		
		// The delegate re-aims, plays the shot clip, clears the warning and starts attckingDelay
		// with -1.
		weapon.Attack(target,
			delegate() {
				
				this.transform.LookAt(target);
				
				playAni(rolePrefix + strStandShot, WrapMode.Once);
				
				mainChar.ShorRpgWarn(false);
			
				StartCoroutine("attckingDelay", -1);
			}
		);
		
		
		
	}	
}

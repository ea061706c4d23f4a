/*
 * Drives a shield-carrying soldier whose clips switch between two name prefixes depending on
 * ShieldAlived. Each state entry recomputes rolePrefix and then plays idle, walk, run, aim, hit or
 * death clips. Without the shield, walk and run also play a pistol upper-body clip. Attacks fire
 * through the weapon's countdown callback, which plays the shot, deals damage and returns to the
 * aim or pistol-idle pose after the shot clip's length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using jalriNor.Unity;

/// <summary>
/// 持盾小兵ai
/// </summary>
public class ak_SimpleShielderAI : ak_SimpleSoldierAINew {
    /// <summary>
    /// Clip names are a prefix plus a suffix, e.g. shieldPrefix + "_aim_stand_01" gives
    /// "Enemy2_M_shield_aim_stand_01".
    /// </summary>
    private const string shieldPrefix = "Enemy2_M_shield";
    private const string pistolPrefix = "Enemy2_M_pistol";

    public ak_EnemyWeaponShield shield;
    private bool shieldDroped;
    public bool ShieldAlived = true;
    private string strDropStand = string.Empty;

	protected override void Awake ()
	{
		base.Awake ();
		rolePrefix = shieldPrefix;
        strDropStand = "_drop_stand_01";

        strStandIdle = "_idle_stand_01";
        strStandAim = "_aim_stand_01";
        strStandDead = "_dead_stand_01";
        strStandShot = "_shoot_stand_01";
        strStandHit = "_hit_stand_01";
        strWalk = "_walk_stand_01";
        strRun1 = "_run_stand_01";

        // The pistol idle is registered under a second name with a spine mix transform; Walk and
        // Move play that name once the shield is gone.
        animationController.AddClip("Enemy2_M_pistol_idle_stand_01", "Enemy2_M_pistol_idleUpperBody");
        animationController.AddMixTransformWithPath("Enemy2_M_pistol_idleUpperBody", "Bip002/Bip002 Pelvis/Bip002 Spine/Bip002 Spine1");

        animationController.SetAniLayer("Enemy2_M_shield_run_stand_01", -1);
        animationController.SetAniLayer("Enemy2_M_shield_walk_stand_01", -1);
        shieldDroped = false;
	}
	
	public override IEnumerator StateEnter (ControllerFSMState state)
	{		
		// Refreshed on every entry, so Hit and Dead clips follow the shield state at that moment.
		rolePrefix = ShieldAlived ? shieldPrefix : pistolPrefix; 
		string targetAni = string.Empty;
		
		// A new fallback is stored only on a real change: Attack→Hit stores Attack, and a
		// following Hit→Hit keeps Attack.
		if(fsmMachine.LastEnum != state.enumValue)
        {
			lastNonDuplicateEnum = fsmMachine.LastEnum;
		}
		// Once the last state was Dead, entries play nothing and only yield.
		if(fsmMachine.LastEnum != CharacterStateEnum.Dead)
        {
			currentEnum = state.enumValue;
			switch (state.enumValue)
			{
            case CharacterStateEnum.Idle:
                playAni(pistolPrefix + strStandIdle, WrapMode.Loop);
                break;
			case CharacterStateEnum.Walk:
                playAni(shieldPrefix + strWalk, WrapMode.Loop);
                if (!ShieldAlived)
                {
                    animationController.Play("Enemy2_M_pistol_idleUpperBody", WrapMode.Loop);
                }
				break;
			case CharacterStateEnum.Move:
                playAni(shieldPrefix + strRun1, WrapMode.Loop);
                if (!ShieldAlived)
                {
                    animationController.Play("Enemy2_M_pistol_idleUpperBody", WrapMode.Loop);
                }
				break;
			case CharacterStateEnum.Attack:
                ChooseWeapon();
                if (ShieldAlived)
                {
                    playAni(shieldPrefix + strStandAim, WrapMode.Loop);
                }
                else {
                    playAni(pistolPrefix + strStandIdle, WrapMode.Loop);
                }
                //set attack target
    			if(attackTarget == null){
					attackTarget = SingletonScript<ak_InGameManager>.Instance.GetEnemyById(((ak_Enemy)entity).AttackTargetId);
				}
				break;
			case CharacterStateEnum.Hit:
                targetAni = rolePrefix + strStandHit;
                playAni(targetAni, WrapMode.Once);
				nav.updatePosition = false;
				
				// Knock-back defaults to 1.2 s; a first message parameter replaces it and must be
				// a boxed float for the cast.
				float knockBackTime = 1.2f;
				if(state.messageParams.Length > 0)
					knockBackTime = (float)state.messageParams[0];
				
				// Cleared before the wait so that any state change made meanwhile sets it and
				// suppresses the automatic return below.
				eventAgent.ChangeStateDirty = false;
				yield return new WaitForSeconds(knockBackTime);
				if(!eventAgent.Finished() && !eventAgent.ChangeStateDirty){
					if(lastNonDuplicateEnum != CharacterStateEnum.Null){
						ChangeState(lastNonDuplicateEnum);
					}
				}
					
				yield return null;				
				nav.updatePosition = true;
				break;
			case CharacterStateEnum.Dead:
                playAni(rolePrefix + strStandDead, WrapMode.Once);
				
				yield return new WaitForSeconds(3);
				
				gameObject.SetActiveRecursively(false);
				break;
			default:
				break;
			}
		}	
		yield return null;
	}
	
	/// <summary>
	/// Replays the same looping clips as StateEnter, but keeps rolePrefix unchanged and adds no
	/// pistol upper-body clip for Walk or Move.
	/// </summary>
	public override IEnumerator StateContinue (ControllerFSMState state)
	{
        if (fsmMachine.LastEnum != CharacterStateEnum.Dead)
        {
            currentEnum = state.enumValue;
            switch (state.enumValue)
            {
                case CharacterStateEnum.Idle:
                    playAni(pistolPrefix + strStandIdle, WrapMode.Loop);
                    break;
                case CharacterStateEnum.Walk:
                    playAni(shieldPrefix + strWalk, WrapMode.Loop);
                    break;
                case CharacterStateEnum.Move:
                    playAni(shieldPrefix + strRun1, WrapMode.Loop);
                    break;
                case CharacterStateEnum.Attack:
                    if (ShieldAlived)
                    {
                        playAni(shieldPrefix + strStandAim, WrapMode.Loop);
                    }
                    else {
                        playAni(pistolPrefix + strStandIdle, WrapMode.Loop);
                    }
                    break;
                default:
                    break;
            }
		}

		yield return null;
	}

	public override IEnumerator StateExit (ControllerFSMState state)
	{
		switch (state.enumValue){
		case CharacterStateEnum.Attack:
			break;
		default:
			break;
		}
		yield return null;
		
	}
	
	protected override void Attack()
	{
		Transform target = attackTarget != null ? attackTarget : player.transform;
		
		transform.LookAt(target);
		
		// Runs when the weapon's countdown ends, just before Shoot; GenDamage yields MaxDamage or
		// 0 by a HitRate roll.
		weapon.Attack(target, () => {
            playAni(rolePrefix + strStandShot, WrapMode.ClampForever);
			ak_BaseGameEntity targetEntity = target.GetComponent<ak_BaseGameEntity>();
			if(targetEntity != null && targetEntity.IsActive)
				targetEntity.TakeDamage(weapon.GenDamage(), DamageType.Normal);
            // Waiting the shot clip's own length returns to the aim pose as that clip finishes.
            float delay = AnimLength(rolePrefix + strStandShot);
            StartCoroutine("attckingDelay", delay);
		});
	}
    protected override IEnumerator attckingDelay(float delay = -1)
    {
        // -1 means no delay was given; the default here is 0.4 s, against 0.3 s in the base class.
        if (delay == -1f)
        {
            delay = 0.4f;
        }
        yield return new WaitForSeconds(delay);
        // The pose is restored only if the entity is alive and still attacking, so a hit or death
        // meanwhile keeps its own clip.
        if (!entity.IsDead() && fsmMachine.CurrentEnum == CharacterStateEnum.Attack)
        {
            if (ShieldAlived)
            {
                playAni(shieldPrefix + strStandAim, WrapMode.Loop);
            }
            else {
                playAni(pistolPrefix + strStandIdle, WrapMode.Loop);
            }
        }
    }
}

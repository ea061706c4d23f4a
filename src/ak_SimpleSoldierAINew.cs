/*
 * Generic soldier AI that maps state-machine states to clips built from rolePrefix plus per-state
 * suffixes. StateEnter plays entry clips and runs timed sequences for Hit (knock-back, then back
 * to the previous distinct state), PlayAnimation and Dead (deactivate after 3 s); StateContinue
 * replays looping clips, and StateUpdate keeps attacking while in Attack. Attacks go through the
 * weapon's countdown callback, which plays the shot, applies damage and schedules a return to the
 * aim pose. An ak_EnemyDeath event for its own entity disables its event agents, stops navigation
 * and cancels weapon activity.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using jalriNor.Unity;

public class ak_SimpleSoldierAINew : ak_TriggeredAI
{
    public const int FRONT = 1;
    public const int BACK = 2;
    public const int LEFT = 3;
    public const int RIGHT = 4;

    public static string[] deadAnims = new string[] {
		"dead_stand_01",
		"dead_stand_front_01",
		"dead_stand_back_01",
		"dead_stand_left_01",
		"dead_stand_right_01"
	};

    public static string[] idleAnims = new string[] {
		"Enemy_M_idle_clean_01",
		"Enemy_M_idle_cough_01"
	};
    float cachedNavSpeed;
    float cachedNavAccel;
    Vector3 cachedNavVelocity;
    /// <summary>
    /// Clip names are rolePrefix plus a suffix, e.g. rolePrefix + strRun1 gives
    /// "Enemy_M_assault_run_01"; subclasses replace both in Awake.
    /// </summary>
    protected string rolePrefix = "Enemy_M_assault";

    protected Transform attackTarget;
    /// <summary>
    /// The last state that differed from the current one; Hit returns to it after knock-back.
    /// </summary>
    protected CharacterStateEnum lastNonDuplicateEnum;

    protected string strCrouchIdle = "aim_crouch_01";
    protected string strCrouchDead = "dead_crouch_01";
    protected string strCrouchShot = "shoot_crouch_01";
    protected string strCrouchHit = "hit_crouch_01";

    protected string strStandIdle = "idle_stand_01";
    protected string strStandAim = "aim_stand_01";
    protected string strStandDead = "dead_stand_01";
    protected string strStandShot = "shoot_stand_01";
    protected string strStandHit = "hit_stand_01";
    protected string strRun1 = "_run_01";
    protected string strRun2 = "_run_02";
    protected string strWalk = "_walk_01";

    protected override void Awake()
    {
        base.Awake();

        strCrouchIdle = "idle_crouch_01";
        strStandIdle = "idle_stand_01";

        // Every instance receives every enemy death and OnEnemyDeath filters to its own entity;
        // OnDestroy and this AI's own death unregister it.
        ak_EventManager.Instance.Register<ak_EnemyDeath>(OnEnemyDeath);
    }

    private void OnDestroy()
    {
        ak_EventManager.Instance.Unregister<ak_EnemyDeath>(OnEnemyDeath);
    }

    public void PlayIdle()
    {
        // eventAgent comes from ak_TriggeredAI.Awake and is null when no ak_AIEventsAgent is
        // attached.
        if (eventAgent == null)
        {
            return;
        }
        playAni(rolePrefix + strStandIdle, WrapMode.Loop);
    }

    public override void WakeUp()
    {
        base.WakeUp();

        // The base call already starts the loop when an agent exists; this call after ResetState
        // requires eventAgent to be non-null.
        ResetState(CharacterStateEnum.Idle);
        eventAgent.StartEventsLoop();
    }

    #region FSM States
    public override IEnumerator StateEnter(ControllerFSMState state)
    {
        // The fallback is recorded only on a real change: Walk→Hit stores Walk, and a repeated
        // Hit→Hit keeps Walk.
        if (fsmMachine.LastEnum != state.enumValue)
        {
            lastNonDuplicateEnum = fsmMachine.LastEnum;
        }

        if (fsmMachine.LastEnum != CharacterStateEnum.Dead)
        {
            currentEnum = state.enumValue;
            switch (state.enumValue)
            {
                case CharacterStateEnum.Idle:
                    playAni(rolePrefix + strStandIdle, WrapMode.Loop);
                    break;
                case CharacterStateEnum.Crouch:
                    playAni(rolePrefix + strCrouchIdle, WrapMode.Loop);
                    break;
                case CharacterStateEnum.Walk:
                    playAni(rolePrefix + strWalk, WrapMode.Loop);
                    break;
                case CharacterStateEnum.Move:
                    playAni(rolePrefix + strRun1, WrapMode.Loop);
                    break;
                case CharacterStateEnum.Attack:
                    ChooseWeapon();
                    playAni(rolePrefix + strStandAim, WrapMode.Loop);
                    if (attackTarget == null)
                    {
                        attackTarget = SingletonScript<ak_InGameManager>.Instance.GetEnemyById(((ak_Enemy)entity).AttackTargetId);
                    }
                    break;
                case CharacterStateEnum.Hit:
                    // Passes fsmMachine.LastEnum, which decides whether a hit clip plays at all.
                    playHitted(fsmMachine.LastEnum);
                    nav.updatePosition = false;

                    float knockBackTime = 1.2f;
                    if (state.messageParams.Length > 0)
                        knockBackTime = (float)state.messageParams[0];

                    // Cleared before waiting so that a state change during knock-back sets it
                    // again and stops the automatic return to lastNonDuplicateEnum.
                    eventAgent.ChangeStateDirty = false;
                    yield return new WaitForSeconds(knockBackTime);
                    if (!eventAgent.Finished() && !eventAgent.ChangeStateDirty)
                    {
                        if (lastNonDuplicateEnum != CharacterStateEnum.Null)
                        {
                            ChangeState(lastNonDuplicateEnum);
                        }
                    }

                    yield return null;
                    nav.updatePosition = true;
                    break;
                case CharacterStateEnum.PlayAnimation:
                    string aniName = rolePrefix + strStandIdle;
                    // With no parameter or an empty name, one of the two idleAnims is picked at
                    // random (Random.Range excludes its upper bound), and those names take no
                    // rolePrefix.
                    if (state.messageParams.Length == 0 || string.IsNullOrEmpty((string)state.messageParams[0]))
                    {
                        aniName = idleAnims[UnityEngine.Random.Range(0, idleAnims.Length)];
                    }
                    else {
                        aniName = (string)state.messageParams[0];
                    }
                    float aniTime = AnimLength(aniName);
                    playAni(aniName, WrapMode.Once);
                    // Waits the clip's length, then loops the standing idle again.
                    yield return new WaitForSeconds(aniTime);
                    playAni(rolePrefix + strStandIdle, WrapMode.Loop);
                    break;
                case CharacterStateEnum.Dead:
                    // A single message parameter names the death clip suffix; RPG soldiers and
                    // empty names use strStandDead, giving "Enemy_M_assaultdead_stand_01" with the
                    // default prefix.
                    string deadAnim = state.messageParams.Length == 1 ? (string)state.messageParams[0] : strStandDead;
                    if (this is ak_SimpleRPGAINew || string.IsNullOrEmpty(deadAnim))
                    {
                        deadAnim = strStandDead;
                    }
                    playAni(rolePrefix + deadAnim, WrapMode.Once);

                    yield return new WaitForSeconds(3);

                    gameObject.SetActiveRecursively(false);
                    break;
                default:
                    break;
            }
        }
        yield return null;
    }

    public override IEnumerator StateContinue(ControllerFSMState state)
    {
        if (fsmMachine.LastEnum != CharacterStateEnum.Dead)
        {
            currentEnum = state.enumValue;
            switch (state.enumValue)
            {
                case CharacterStateEnum.Idle:
                    playAni(rolePrefix + strStandIdle, WrapMode.Loop);
                    break;
                case CharacterStateEnum.Walk:
                    playAni(rolePrefix + strWalk, WrapMode.Loop);
                    break;
                case CharacterStateEnum.Move:
                    playAni(rolePrefix + strRun1, WrapMode.Loop);
                    break;
                case CharacterStateEnum.Attack:
                    playAni(rolePrefix + strStandAim, WrapMode.Loop);
                    break;
                default:
                    break;
            }
        }
        yield return null;
    }

    public override void StateUpdate(ControllerFSMState state)
    {

        currentEnum = state.enumValue;
        switch (state.enumValue)
        {
            case CharacterStateEnum.Attack:
                // Called on every update while attacking; ak_EnemyWeapon.Attack returns at once
                // while IsReady is false, so shots come only after the countdown and the
                // AttackCDTime cooldown.
                if (CanAttack(attackTarget))
                {
                    Attack();
                }
                break;
            default:
                break;
        }
    }

    #endregion
    #region Actions
    private void playHitted(CharacterStateEnum stateEnum)
    {
        // A hit clip starts only from Idle, Walk, Move, Hit or Attack; from Crouch, PlayAnimation
        // or other states no clip is started.
        switch (stateEnum)
        {
            case CharacterStateEnum.Idle:
            case CharacterStateEnum.Walk:
            case CharacterStateEnum.Move:
            case CharacterStateEnum.Hit:
            case CharacterStateEnum.Attack:
                playAni(rolePrefix + strStandHit, WrapMode.Once);
                break;
            default:
                break;
        }
    }

    protected virtual void Attack()
    {
        Transform target = attackTarget != null ? attackTarget : player.transform;

        transform.LookAt(target);

        // Runs when the weapon's countdown ends, before Shoot, and damages only an active
        // ak_BaseGameEntity on the target.
        weapon.Attack(target, () =>
        {
            playAni(rolePrefix + strStandShot, WrapMode.ClampForever);
            ak_BaseGameEntity targetEntity = target.GetComponent<ak_BaseGameEntity>();
            if (targetEntity != null && targetEntity.IsActive)
                targetEntity.TakeDamage(weapon.GenDamage(), DamageType.Normal);

            // Started by name so that StopWeaponAni can cancel it with StopCoroutine(string); -1
            // selects the 0.3 s default.
            StartCoroutine("attckingDelay", -1);
        });
    }
    public override void StopWeaponAni()
    {
        base.StopWeaponAni();
        StopCoroutine("attckingDelay");

        if (weapon != null)
        {
            // This cancels a running countdown and the cooldown that would set IsReady back to
            // true; the weapon's OnEnable also resets IsReady.
            weapon.StopAllCoroutines();
            weapon.StopAttack();
        }
    }

    protected virtual IEnumerator attckingDelay(float delay = -1)
    {
        if (delay == -1f)
        {
            delay = 0.3f;
        }
        yield return new WaitForSeconds(delay);
        // Returns to the aim loop only if still alive and attacking.
        if (!entity.IsDead() && fsmMachine.CurrentEnum == CharacterStateEnum.Attack)
        {
            playAni(rolePrefix + strStandAim, WrapMode.Loop);
        }
    }
    #endregion

    protected IEnumerator delayToDo(DelayParams param)
    {
        yield return new WaitForSeconds(param.Time);
        // A null Callback just ends the wait.
        if (param.Callback != null)
        {
            param.Callback();
        }
    }

    /// <summary>
    /// When enemy dead immediatly remove self ai
    /// </summary>
    /// <param name="death">Death.</param>
    public void OnEnemyDeath(ak_EnemyDeath death)
    {
        if (death.enemy != (ak_Enemy)entity)
            return;

        onAIDeath();

        // After its own death this AI stops listening; OnDestroy unregisters it too.
        ak_EventManager.Instance.Unregister<ak_EnemyDeath>(OnEnemyDeath);
    }

    /// <summary>
    /// Handling task when enemy dead
    /// </summary>
    protected virtual void onAIDeath()
    {
        var eventAgents = GetComponentsInChildren<ak_AIEventsAgent>();
        foreach (var agent in eventAgents)
		{
			agent.enabled = false;
		}		
		// nav.Stop is called only on an active object with an enabled agent.
		if(gameObject.active && nav != null && nav.enabled)
		{
			nav.Stop();
		}

		// Finally cancels pending aim-pose restores and the weapon's countdown.
		StopWeaponAni();
    }
}

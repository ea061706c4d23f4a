using UnityEngine;
using System.Collections;
using jalriNor.Excel;
using jalriNor.Unity;

public class ak_EnemyWeapon : MonoBehaviour
{
	/// <summary>
	/// Shared by all weapons: the enemy that last started the RPG countdown sound. Only that enemy
	/// stops the sound, so another enemy cannot cut it off.
	/// </summary>
	private static ak_Enemy lastCountingEnemy = null;
	public string WeaponId = "E_weapon_001";
	public float Range = 999;
	public float MaxDamage = 0;
    /// <summary>
    /// Hit chance in percent, 0 to 100.
    /// </summary>
    public float HitRate = 100;
    /// <summary>
    /// Seconds of countdown before a shot, and seconds of cooldown after it before IsReady is true
    /// again.
    /// </summary>
    public float CountDownTime = 0;
    public float AttackCDTime = 0;
	public Transform Owner = null;
    protected Transform firePositionFrom;
    protected Transform firePositionTo;

    protected bool showCountDown = true;
    private GameObject CountDownProgressBar = null;
    [HideInInspector]
    public bool IsReady = true;

    ParticleEmitter[] emitters;
    Renderer[] renderObjs;
	ak_Enemy enemy;

    float sqrRange;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    virtual protected void Awake()
    {
        emitters = GetComponentsInChildren<ParticleEmitter>();
        renderObjs = GetComponentsInChildren<Renderer>();
        if (Owner != null)
        {
            // Owner must be assigned before Awake; otherwise enemy stays null.
            enemy = Owner.GetComponent<ak_Enemy>();
        }
        // Squared once so the range test needs no square root. For example, Range 30 gives 900.
        sqrRange = Range * Range;
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        SetEmit(false);
        // CastRay needs both children, found by these exact names.
        firePositionTo = transform.FindChild("firePositionTo");
        firePositionFrom = transform.FindChild("firePositionFrom");
        
		if(CountDownTime > 0)
		{

		}
	}

    /// <summary>
    /// Init the specified config.
    /// </summary>
    /// <param name="config">Config.</param>
	public void Init(EnemyWeaponConfig config)
	{
		// A null config leaves the current values unchanged.
		if(config == null)
			return;
		
		WeaponId = config.id;
		Range = config.range;
		sqrRange = Range * Range;
		MaxDamage = config.max_damage;
        HitRate = config.hit_rate;
        CountDownTime = config.countdown_time;
        AttackCDTime = config.attackCD;
	}

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    virtual protected void OnEnable()
    {
        SetEmit(false);
        // Re-enabling the weapon clears a shot that was stopped halfway.
        IsReady = true;
    }

    /// <summary>
    /// Sets the emit.
    /// </summary>
    /// <param name="emit">If set to <c>true</c> emit.</param>
    protected void SetEmit(bool emit)
    {
        foreach (ParticleEmitter p in emitters)
        {
            // Emitter objects are forced active so that setting emit has a visible effect.
            p.gameObject.active = true;
            p.emit = emit;
        }
    }

    /// <summary>
    /// Targets the in range.
    /// </summary>
    /// <returns><c>true</c>, if in range was targeted, <c>false</c> otherwise.</returns>
    /// <param name="target">Target.</param>
	virtual public bool TargetInRange(Transform target)
	{
        // A null target is never in range.
        return target != null && (target.position - transform.position).sqrMagnitude <= sqrRange;
	}

    /// <summary>
    /// Attack the specified target and endAction.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="endAction">End action.</param>
	virtual public void Attack(Transform target, System.Action endAction)
	{
		// Only one attack runs at a time. For example, CountDownTime 1.5 and AttackCDTime 2 make
		// the next attack possible 3.5 s after this one starts.
		if(!IsReady)
		{
			return;
		}
		BeforeAttack ();
		IsReady = false;
        StartCoroutine(preCountDown(CountDownTime, delegate ()
        {
            if (endAction != null)
            {
                // Order: the owner's callback, which plays the clip and applies damage, runs
                // first, then the shot, then the cooldown starts.
                endAction();
            }
            Shoot(target);
            StartCoroutine(delayToDo(AttackCDTime, delegate ()
            {
                IsReady = true;
            }));
            AfterAttack ();
        }));
	}

    /// <summary>
    /// Stops the attack.
    /// </summary>
     public void StopAttack()
    {
        SetEmit(false);

        if (this is ak_EnemyWeaponRPG)
        {
            enemy.ShorRpgWarn(false);
            if (lastCountingEnemy != null && lastCountingEnemy == enemy)
            {
                SingletonScript<SoundManager>.Instance.StopEffect("rpg_countdown");
            }
        }
    }

    /// <summary>
    /// Befores the attack.
    /// </summary>
    virtual public void BeforeAttack()
	{

	}

    /// <summary>
    /// Afters the attack.
    /// </summary>
	virtual public void AfterAttack()
	{

	}

    /// <summary>
    /// Gens the damage.
    /// </summary>
    /// <returns>The damage.</returns>
	public float GenDamage()
	{
		// The int overload yields 0 to 99, so HitRate 100 always hits, 0 never hits, and 70 hits
		// on 70 of the 100 values.
		float rate = Random.Range(0, 100);
		if(rate < HitRate){
			return Random.Range(MaxDamage, MaxDamage);
		}
		return 0;
	}
    #region private
    private System.Collections.IEnumerator preCountDown(float time, System.Action action)
    {
        float elapsed = 0f;
        if (showCountDown)
        {
        }
        if (this is ak_EnemyWeaponRPG)
        {
            SingletonScript<SoundManager>.Instance.PlayEffect("rpg_countdown", false);
            lastCountingEnemy = enemy;
        }
        // With time 0 the loop is skipped and the action runs at once, with no division. The
        // reported fraction goes from 1 to about 0; for example, time 2 and elapsed 0.5 give 0.75.
        while (elapsed < time)
        {
            elapsed += Time.deltaTime;
            countDownAction((time - elapsed) / time);
            if (enemy != null && !enemy.IsDead() && enemy.IsInView() && showCountDown)
            {
            }
            yield return null;
        }
        // If the coroutine is stopped during the countdown, this never runs and no shot is fired.
        action();

        if (this is ak_EnemyWeaponRPG)
        {
            if (lastCountingEnemy != null && lastCountingEnemy == enemy)
            {
                SingletonScript<SoundManager>.Instance.StopEffect("rpg_countdown");
            }
        }
    }
    virtual protected void countDownAction(float value)
    {

    }
    #endregion
    /// <summary>
    /// Shoot the specified target.
    /// </summary>
    /// <param name="target">Target.</param>
    virtual public void Shoot(Transform target)
    {
        // Shoot only for high or mid level settings
        if (!SysInfoManager.IsSysLevelHighOrMid)
        {
            return;
        }

        // One or two rays per shot.
        int shootNum = GetShootNum();
		for (int i = 0; i < shootNum; i++)
		{
            Vector3 tempTarget = firePositionFrom.transform.position;
			tempTarget = target.position;
			// spread the aim point randomly around the target
            float targetLen = GetRandomTargetLen();
			// Each axis is offset within ±targetLen. A length of 1 spreads the aim point inside a
			// 2-unit cube around the target.
			tempTarget = tempTarget + new Vector3(Random.Range(-targetLen, targetLen), Random.Range(-targetLen, targetLen), Random.Range(-targetLen, targetLen));
			
			CastRay(tempTarget);
		}
        StartCoroutine(ShootC());

        string soundName = "fx_enemyAssault_1";
        // The int range yields 0 or 1, so the two sounds play equally often.
        int randomInt = Random.Range(0, 2);
        if (randomInt == 1)
        {
            soundName = "fx_enemyAssault_2";
        }
        SingletonScript<SoundManager>.Instance.PlayEffect(soundName, false);
    }

    /// <summary>
    /// Gets the random length of the target.
    /// </summary>
    /// <returns>The random target length.</returns>
    virtual protected float GetRandomTargetLen()
    {
        return 1;
    }

    /// <summary>
    /// Gets the number of the shoot.
    /// </summary>
    /// <returns>The shoot number.</returns>
    virtual protected int GetShootNum()
    {
        // The max is exclusive for ints, so this returns 1 or 2.
        return Random.Range(1, 3);
    }

    /// <summary>
    /// Casts the ray.
    /// </summary>
    /// <param name="to">To.</param>
    virtual public void CastRay(Vector3 to)
    {
        Vector3 dir = Vector3.Normalize(to - firePositionTo.transform.position);
        GameObject asset = ak_ObjectPool.GetInstance().GetEffectPrefab(2);
        // A pooled bullet spawns at firePositionFrom. A Rigidbody is added if missing, and gravity
        // is turned off so it flies straight at 70 units/s.
        GameObject bulletRoot = ak_ObjectPool.GetInstance().New(asset.name, asset, firePositionFrom.transform.position, Quaternion.identity);
        bulletRoot.transform.LookAt(to);
        Rigidbody bulletRigidBody = bulletRoot.GetComponent<Rigidbody>();
        if (bulletRigidBody == null)
        {
            bulletRigidBody = bulletRoot.AddComponent<Rigidbody>();
        }
        bulletRigidBody.useGravity = false;
        bulletRigidBody.velocity = 70f * dir;
    }

    /// <summary>
    /// Emits the muzzle particles briefly.
    /// </summary>
    /// <returns>The c.</returns>
    virtual protected IEnumerator ShootC()
    {
        // The muzzle emits for 0.3 s.
        SetEmit(true);
        yield return new WaitForSeconds(0.3f);
        SetEmit(false);
    }

    /// <summary>
    /// Delays to do.
    /// </summary>
    /// <returns>The to do.</returns>
    /// <param name="time">Time.</param>
    /// <param name="action">Action.</param>
    private IEnumerator delayToDo(float time, System.Action action)
    {
        yield return new WaitForSeconds(time);
        action();
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    void OnDisable()
    {
    }
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using jalriNor.Excel;

public class ak_EnemyWeaponBow : ak_EnemyWeapon
{
	public enum EnemyShootType : int
	{
		Normal = 0,
		Twice,
		Exlpoed,
	}

	public List<GameObject> ArrowObjs;
	public float Force = 100f;
    /// <summary>
    /// Comma list of three integer percentages, in the order normal, twice, explosive, for example
    /// "50,30,20". Awake throws if there are fewer than three parts or a part is not an integer.
    /// </summary>
    public string AttackChances = string.Empty;

    /// <summary>
    /// The indices match attackAction, EnemyShootType and the ArrowObjs order.
    /// </summary>
    private int[] chances = new int[3];

    /// <summary>
    /// The attack action.
    /// </summary>
    private System.Action<Transform>[] attackAction = new System.Action<Transform>[3];

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        string[] parts = AttackChances.Split(',');
        for (int i = 0; i < chances.Length; i++){
            chances[i] = int.Parse(parts[i]);
        }

        attackAction[0] = normalShoot;
        attackAction[1] = shootTwice;
        attackAction[2] = explordeShoot;

    }

    /// <summary>
    /// Targets the in range.
    /// </summary>
    /// <returns><c>true</c>, if in range was targeted, <c>false</c> otherwise.</returns>
    /// <param name="target">Target.</param>
	public override bool TargetInRange(Transform target)
	{
        // The bow treats every target as in range; Range only feeds the aim calculation.
        return true;
	}

    /// <summary>
    /// Befores the attack.
    /// </summary>
 	public override void BeforeAttack()
 	{
        base.BeforeAttack();

 		// The bow shows no countdown.
 		showCountDown = false;
 	}

    /// <summary>
    /// Shoot the specified target.
    /// </summary>
    /// <param name="target">Target.</param>
    public override void Shoot(Transform target)
    {
        // Cumulative pick. With "50,30,20", a roll of 65 is not below 50, becomes 15, is below 30,
        // and picks shootTwice. If the chances sum to less than 100, a high roll fires nothing.
        int chance = Random.Range(0, 100);
        for (int i = 0; i < chances.Length; i++){
            if (chance < chances[i])
            {
                attackAction[i](target);
                break;
            }
            else {
                chance -= chances[i];
            }
        }
    }

    /// <summary>
    /// Normals the shoot.
    /// </summary>
    private void normalShoot(Transform target)
    {
        LaunchArrow(EnemyShootType.Normal, target, 1f, transform.position, Force);
    }

    /// <summary>
    /// Shoots the twice.
    /// </summary>
    private void shootTwice(Transform target)
    {
        StartCoroutine("shootTwiceC", target);
    }

    /// <summary>
    /// Shoots the twice.
    /// </summary>
    private IEnumerator shootTwiceC(Transform target)
    {
        LaunchArrow(EnemyShootType.Twice, target, 1f, transform.position, Force);
        // The two arrows are fired 0.5 s apart.
        yield return new WaitForSeconds(0.5f);
        LaunchArrow(EnemyShootType.Twice, target, 1f, transform.position, Force);
    }

    /// <summary>
    /// Explordes the shoot.
    /// </summary>
    private void explordeShoot(Transform target)
    {
        LaunchArrow(EnemyShootType.Exlpoed,target, 1f, transform.position, Force);
    }
	#region private

    /// <summary>
    /// Launchs the arrow.
    /// </summary>
    /// <returns>The arrow.</returns>
	public void LaunchArrow(EnemyShootType type, Transform target, float lerpRate, Vector3 position, float force)
	{
		addArrow(type, target, lerpRate, position, force);
	}

    /// <summary>
    /// Adds the arrow.
    /// </summary>
    /// <returns>The arrow.</returns>
	private GameObject addArrow(EnemyShootType type, Transform target, float lerpRate, Vector3 position, float force)
	{
		// Indexed by shoot type, so ArrowObjs needs at least three entries, in enum order.
		GameObject arrow = Instantiate(ArrowObjs[(int)type], position, transform.rotation) as GameObject;
        Vector3 targetPoint = target.position;
		
		// The aim point comes from the arrow's gravity, force and Range. The force is applied
		// toward that point, not straight at the target.
		Vector3 aimPoint = TrajectoryHelper.CalcAimPoint(transform.position, targetPoint, force, ak_PhysicalArrow.Gravity, Range, lerpRate);
		arrow.GetComponent<ak_Arrow>().AddForce((aimPoint - arrow.transform.position).normalized * force);
		
		return arrow;
	}
	#endregion
}

/*
 * Enemy RPG weapon. Its countdown fills the owner's RPG warning indicator, and a shot flashes the
 * muzzle for 0.3 s while launching a pooled missile toward the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jalriNor;
using jalriNor.Cs;
using jalriNor.Excel;
using jalriNor.Unity;

public class ak_EnemyWeaponRPG : ak_EnemyWeapon
{
	public ParticleSystem GunFire;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		if(GunFire != null)
		{
			GunFire.gameObject.SetActiveRecursively(false);
		}
	}

	protected override void countDownAction(float value)
	{
		base.countDownAction(value);
		// The indicator shows the complement of the countdown value, e.g. 0.25 fills it to 0.75.
		Owner.GetComponent<ak_Character>().rpgWarnIndicator.GetComponent<ak_RpgWarnIndicator>().FillAmount = 1 - value;
	}

	public override void Shoot (Transform target)
	{
		StartCoroutine(playGunFire());
		StartCoroutine(fireRPG(target));
	}

	IEnumerator playGunFire()
	{
		GunFire.gameObject.SetActiveRecursively(true);
		GunFire.Play();
		yield return new WaitForSeconds(0.3f);
		GunFire.gameObject.SetActiveRecursively(false);
	}

	IEnumerator fireRPG(Transform target)
	{
		GameObject missilePrefab = ak_ObjectPool.GetInstance().MisslePrefab;
		Vector3 startPosition = transform.position + new Vector3(0, 0.8f, 0);
		Quaternion rot = transform.rotation;
		GameObject missileObj = ak_ObjectPool.GetInstance().New(missilePrefab.name, missilePrefab, startPosition, rot);
		ak_Missile missile = missileObj.GetComponent<ak_Missile>();
		SoundManager.Instance.PlayEffect("enemy_launchRPG");
		// Force is applied a frame after the missile is spawned, toward an aim point that
		// TrajectoryHelper derives from the start, the target, a speed of 25 and arrow gravity.
		yield return null;

		float force = 25;
		Vector3 hitPoint = target.position;
		Vector3 aimPoint = TrajectoryHelper.CalcAimPoint(startPosition, hitPoint, force, ak_PhysicalArrow.Gravity, 999, 1);
		missile.AddForce((aimPoint - missileObj.transform.position).normalized * force);
		SoundManager.Instance.PlayEffect("enemy_RPG");
	}
}

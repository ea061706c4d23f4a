/*
 * Grenade weapon whose Shoot ignores the target, spawning GrenadeObj at the weapon's position and
 * handing MaxDamage to its ak_Grenade.
 */
using UnityEngine;

public class ak_EnemyWeaponGrenade : ak_EnemyWeapon
{
    public GameObject GrenadeObj = null;

    /// <summary>
    /// Shoot the specified target.
    /// </summary>
    /// <param name="target">Target.</param>
	public override void Shoot(Transform target)
	{
		GameObject grenade = Instantiate(GrenadeObj, transform.position, Quaternion.identity) as GameObject;
		grenade.GetComponent<ak_Grenade>().SetDamage(MaxDamage);
	}
}

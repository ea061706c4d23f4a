using UnityEngine;
using System.Collections;

public class ak_EnemyWeaponPistol : ak_EnemyWeapon
{
    ak_SimpleShielderAI simpleShielderAI;
    
    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Owner must carry ak_SimpleShielderAI, or ShootC fails.
        simpleShielderAI = Owner.GetComponent<ak_SimpleShielderAI>();
    }

    /// <summary>
    /// Emits the muzzle particles briefly after a short delay.
    /// </summary>
    /// <returns>The c.</returns>
    protected override IEnumerator ShootC()
    {
        // The flash timing depends on the shield: with it, a 0.2 s wait and 0.2 s flash; without
        // it, 0.1 s and 0.3 s. Both total 0.4 s.
        float preDelay = simpleShielderAI.ShieldAlived ? 0.2f : 0.1f;
        float afterDelay = simpleShielderAI.ShieldAlived ? 0.2f : 0.3f;
        yield return new WaitForSeconds(preDelay);
        SetEmit(true);
        yield return new WaitForSeconds(afterDelay);
        SetEmit(false);
    }
}

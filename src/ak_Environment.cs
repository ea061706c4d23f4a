/*
 * Static scenery entity that never dies, ignores damage and exports empty event and reserved-field
 * strings. An arrow entering it is told it hit nothing and deactivated. A pooled impact effect is
 * then spawned at the arrow, turned 180 degrees and scaled by its distance from the main camera.
 */
using UnityEngine;
using jalriNor.Unity;

public class ak_Environment : ak_BaseGameEntity {
	
	public Transform RootTrans;
	
	public override bool IsDead ()
	{
		return false;
	}
	
	public override void TakeDamage (float amount, DamageType damageType = DamageType.Normal)
	{
	}
	
	public void TriggerEnter(Collider other){
		ak_Arrow arrow = other.GetComponent<ak_Arrow>();
		if(arrow != null){
			arrow.OnHit(null);
			arrow.GetComponent<ak_PhysicalArrow>().ActiveArrow(false);

            GameObject effectPrefab = ak_ObjectPool.GetInstance().GetEffectPrefab(1);
            Quaternion rotation = arrow.transform.rotation;
            GameObject effect = ak_ObjectPool.GetInstance().New(effectPrefab.name, effectPrefab, arrow.transform.position, rotation);
            effect.transform.Rotate(Vector3.up * 180);
            // Both limits are squared distances, 20 and 60 units. At 40 units the squared distance
            // is 1600, giving 1 + 1200/3200 = 1.375.
            float nearDist = 400;
            float farDist = 60 * 60;
            float distance = (Vector3.SqrMagnitude(effect.transform.position - SingletonScript<ak_InGameManager>.Instance.GetMainCamera().transform.position));
            float scale = 1 + (distance - nearDist) / (farDist - nearDist);
            scale = Mathf.Clamp(scale, 1, 3);
            effect.GetComponent<ScaleParticles>().ScaleSize = scale;
		}
	}
	
	public override string MakeEventsJson ()
	{
		return string.Empty;
	}
	
	public override string MakeReservedField ()
	{
		return string.Empty;
	}
}

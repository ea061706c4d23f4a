using UnityEngine;
using jalriNor.Unity;

/// <summary>
/// Scenery: never dies, ignores damage and exports no events.
/// </summary>
public class ak_Environment : ak_BaseGameEntity {
	
	public Transform RootTrans;
	
	public override bool IsDead ()
	{
		return false;
	}
	
	public override void TakeDamage (float amount, DamageType damageType = DamageType.Normal)
	{
	}
	
	/// <summary>
	/// An arrow hitting scenery is ended and deactivated. A pooled impact effect is spawned, turned
	/// 180° to face back along the arrow.
	/// </summary>
	public void TriggerEnter(Collider other){
		ak_Arrow arrow = other.GetComponent<ak_Arrow>();
		if(arrow != null){
			arrow.OnHit(null);
			arrow.GetComponent<ak_PhysicalArrow>().ActiveArrow(false);

            GameObject effectPrefab = ak_ObjectPool.GetInstance().GetEffectPrefab(1);
            Quaternion rotation = arrow.transform.rotation;
            GameObject go = ak_ObjectPool.GetInstance().New(effectPrefab.name, effectPrefab, arrow.transform.position, rotation);
            go.transform.Rotate(Vector3.up * 180);
            float _maxDistance = 400;
            float _minDistance = 60 * 60;
            float distance = (Vector3.SqrMagnitude(go.transform.position - SingletonScript<ak_InGameManager>.Instance.GetMainCamera().transform.position));
            // Scale uses squared camera distance: 1 + (d² − 400) / 3200. At 60 units this gives 2.
            // It is clamped to 1 at 20 units or nearer, and to 3 from about 82 units.
            float _scale = 1 + (distance - _maxDistance) / (_minDistance - _maxDistance);
            _scale = Mathf.Clamp(_scale, 1, 3);
            go.GetComponent<ScaleParticles>().ScaleSize = _scale;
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

/*
 * Missile built on ak_BallisticObject that resolves one hit per enable. A player collider takes
 * direct damage and turns on camera shake. Any other collider damages its active entity and
 * triggers a splash against enemies in range. Both paths then play the sound and hit effect, reset
 * the particles and store the object in ak_ObjectPool.
 */
using UnityEngine;
using jalriNor.Unity;


public class ak_Missile : ak_BallisticObject
{
		
		public float DamagePerHit = 25;
		public float ExplosionRadius = 3.0f;

		public float ExplosionDamage = 10;
		private ParticleSystem particle;
	
		private bool hitFlag = false;

	
		protected override void Awake ()
		{
				particle = GetComponentInChildren<ParticleSystem> ();
		}
		
		void OnEnable ()
		{
				// Cleared on enable so a pooled missile can hit again after reuse.
				hitFlag = false;
		}
	
		protected override void onRaycastHit (Collider other)
		{
				// Raycast hits share the trigger path, so hitFlag also blocks a second hit
				// arriving by the other route.
				OnTriggerEnter (other);
		}
	
		public void OnTriggerEnter (Collider other)
		{
				if (hitFlag) {
						return;
				}
				
				hitFlag = true;
				ak_PlayerCollider playerCollider = other.gameObject.GetComponent<ak_PlayerCollider> ();
				if (playerCollider != null) {
						ak_Player player = playerCollider.Player;
						if (player != null) {
								player.TakeDamage (DamagePerHit, DamageType.Normal);
								player.GetComponent<ak_Player> ().mainCamera.GetComponent<ak_CameraShakeEffect> ().enabled = true;
						}
				} else {
						ak_BaseGameEntity entity = ak_BaseGameEntity.GetRealEntity (other.gameObject);
		
						if (entity != null && entity.IsActive) {
								entity.TakeDamage (DamagePerHit, DamageType.Normal);												
						}
						Explosion (other.transform);
				}
				//sound fx
				SingletonScript<SoundManager>.Instance.PlayEffect ("arrow_explode_a", false);
				SingletonScript<ak_ArrowFactory>.Instance.NewHitEffect (ArrowType.ExplosiveShot, transform.position, Quaternion.identity);
				Reset ();
				ak_ObjectPool.GetInstance ().Store (this.gameObject);
		}
	
		private void Explosion (Transform center)
		{
				// Each enemy returned by GetFriendsInRange takes ExplosionDamage as Explosive
				// damage.
				foreach (ak_Enemy enemy in SingletonScript <ak_InGameManager>.Instance.GetFriendsInRange(transform.position, ExplosionRadius)) {
						enemy.TakeDamage (ExplosionDamage, DamageType.Explosive);
				}
		}
	

	
		public void Reset ()
		{
				particle.Clear ();
				particle.Stop ();
				particle.time = 0;
				reset ();
		}
}

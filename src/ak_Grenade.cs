/*
 * Flies a grenade in an arc toward the object tagged Player. Start derives an upward speed from
 * the travel time, and Update moves it forward at constant speed while gravity reduces its
 * vertical speed. A trigger hit spawns the explosion effect and damages the player, either
 * directly or by splash within ExplosionRadius.
 */
using UnityEngine;

public class ak_Grenade : MonoBehaviour
{
		public const float g = 9.8f;

		public GameObject ExplosionEffectObj;
		public float ExplosionRadius = 3.0f;

		private float damage;
		private float explosionDamage;

		private GameObject player;

		private GameObject target;
		public float speed = 10f;
		private float verticalSpeed;
		private float time;

		// Use this for initialization
		void Start ()
		{
				player = GameObject.FindGameObjectWithTag ("Player");

				target = player;


				float distance = Vector3.Distance (transform.position, target.transform.position);
				float fluctuation = distance / speed;
				float downtime, uptime;
				// The flight time is split half rising, half falling. For example, 20 m at speed
				// 10 gives 2 s, so uptime is 1 s and the vertical speed is 9.8.
				downtime = uptime = fluctuation / 2;
				verticalSpeed = g * uptime;

				transform.LookAt (target.transform.position);
		}

		// Update is called once per frame
		void Update ()
		{
				// Movement stops once the grenade drops below the target's height.
				if (target == null || transform.position.y < target.transform.position.y)
						return;

				time += Time.deltaTime;

				float offest = verticalSpeed - g * time;

				transform.Translate (transform.forward * speed * Time.deltaTime, Space.World);
				transform.Translate (transform.up * offest * Time.deltaTime, Space.World);
		}

		void OnTriggerEnter (Collider other)
		{

				Instantiate (ExplosionEffectObj, transform.position, Quaternion.identity);
				if(other.CompareTag("Player")) {

						player.GetComponent<ak_Player>().TakeDamage(damage, DamageType.Normal);

						Destroy (gameObject);
				} else {
						explosion(transform);
						Destroy (gameObject);
				}
		}

		public void SetDamage(float damage)
		{
				this.damage = damage;
				// Splash damage is 80% of direct damage. Both stay 0 unless SetDamage is called
				// before impact.
				explosionDamage = 0.8f * damage;
		}

	private void explosion(Transform center)
	{
			float explosionRadius2 = ExplosionRadius * ExplosionRadius;
			//friend
			if (Vector3.SqrMagnitude (player.transform.position - center.position) <= explosionRadius2) {
					player.GetComponent<ak_Player>().TakeDamage(explosionDamage, DamageType.Normal);
			}
	}
}

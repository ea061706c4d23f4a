/*
 * Handles an enemy arrow's trigger hits: a collider carrying ak_PlayerCollider makes its linked
 * player take damagePerHit normal damage and destroys the arrow, while explosive shots also shake
 * the camera and spawn a hit effect.
 */
using UnityEngine;
using jalriNor.Unity;

public class ak_EnemyArrow : ak_Arrow
{
    protected override void OnTriggerEnter(Collider other)
    {
        ak_PlayerCollider collider = other.gameObject.GetComponent<ak_PlayerCollider>();
        if (collider != null)
        {
            ak_Player player = collider.Player;
            if (player != null)
            {
                player.TakeDamage(damagePerHit, DamageType.Normal);
            }
            Destroy(gameObject);
        }
        // Runs on every trigger contact, not only player hits; Destroy is deferred to frame end,
        // so this still runs.
        switch (type)
        {
            case ArrowType.ExplosiveShot:
                GameObject player2 = GameObject.FindGameObjectWithTag("Player");
                player2.GetComponent<ak_Player>().mainCamera.GetComponent<ak_CameraShakeEffect>().enabled = true;
                SingletonScript<ak_ArrowFactory>.Instance.NewHitEffect(type, transform.position, Quaternion.identity);
                break;
        }
    }
}

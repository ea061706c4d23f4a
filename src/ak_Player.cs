/*
 * Player character. It is placed at a start transform, sends damage to ak_PlayerHealth, shows a
 * hurt effect and fails the stage on death. Defend runs a crouch cycle: it lowers the player's own
 * transform by 0.9 units, holds for about 2.5 s plus the travel time with the NavMeshAgent off,
 * and then stands back up. LiftUp and GoDown move the player vertically each frame, scaled by
 * frame time.
 */
using UnityEngine;
using System.Collections;

public class ak_Player : ak_Character {

    public Camera mainCamera;
    public ak_BowCamera BowCamera;
    public ak_EffectCamera EffectCamera;
    /// <summary>
    /// Rest height of the camera, which the sidestep camera animation scales and returns to.
    /// </summary>
    public static Vector3 OriginalCameraPos = new Vector3(0, 0.9f, 0);

    public ak_PlayerHealth playerHealth;

    public float CrouchSpeed = 8f;
    bool isCrouching = false;
    bool isStanding = false;
    bool defending = false;

    public void Init()
    {
    }

    public void InitPosition(Transform startPos)
    {
        if (startPos != null)
        {
            // The agent is turned off while the transform is set directly, then turned back on at
            // the new spot.
            GetComponent<NavMeshAgent>().enabled = false;
            transform.position = startPos.position;
            transform.rotation = startPos.rotation;
            GetComponent<NavMeshAgent>().enabled = true;
        }
    }

    public override void TakeDamage(float damage, DamageType damageType = DamageType.Normal)
    {
        // Damage is ignored once the player is dead, so stage failure fires only on the call that
        // first leaves health dead.
        if (playerHealth.IsDead())
        {
            return;
        }

        playerHealth.TakeDamage(damage);

        // The hurt effect appears only for positive damage. Zero damage still goes to health but
        // shows nothing.
        if (damage > 0f)
        {
            jalriNor.Unity.SingletonScript<ak_PlayingUIManager>.Instance.ShowHurtEffect();
        }

        if (playerHealth.IsDead())
        {
            jalriNor.Unity.SingletonScript<ak_InGameManager>.Instance.OnStageFailed("You Are Dead!");
        }
    }

    public void Defend()
    {
        if (isCrouching || isStanding) { return; }
        StartCoroutine(crouchC());
    }

    IEnumerator crouchC()
    {
        Vector3 initPosition = transform.position;
        Vector3 crouchPosition = transform.position - new Vector3(0, 0.9f, 0);
        // 0.9 / 8 gives about 0.11 s at the default speed, which lengthens the hold loop to about
        // 2.61 s.
        float crouchTime = Vector3.Magnitude(initPosition - crouchPosition) / CrouchSpeed;
        gameObject.GetComponent<NavMeshAgent>().enabled = false;
        isCrouching = true;
        yield return new WaitForSeconds(0.2f);

        defending = true;
        float crouchTimer = 0f;
        // defending is true only during this hold. It is false during the first 0.2 s and while
        // standing up.
        while (crouchTimer < 2.5f + crouchTime)
        {
            crouchTimer += Time.deltaTime;
            transform.position = Vector3.Lerp(transform.position, crouchPosition, CrouchSpeed * Time.deltaTime);
            yield return null;
        }
        transform.position = crouchPosition;
        isCrouching = false;
        defending = false;

        StartCoroutine(stand());
    }

    IEnumerator stand()
    {
        // Stands back up 0.9 units above wherever the crouch ended, easing in until within 0.001
        // units.
        Vector3 initPosition = transform.position + new Vector3(0, 0.9f, 0);
        isStanding = true;
        float precision = 0.001f;
        while (Vector3.Magnitude(transform.position - initPosition) > precision)
        {
            transform.position = Vector3.Lerp(transform.position, initPosition, CrouchSpeed * Time.deltaTime);
            yield return null;
        }
        transform.position = initPosition;
        isStanding = false;
        gameObject.GetComponent<NavMeshAgent>().enabled = true;
    }

    public bool IsDefending()
    {
        return defending;
    }

    public void LiftUp(float speed)
    {
        // Moves up in world space at speed units per second, so it must be called every frame.
        transform.Translate(Vector3.up * speed * Time.deltaTime, Space.World);
    }

    public void GoDown(float speed)
    {
        transform.Translate(- Vector3.up * speed * Time.deltaTime, Space.World);
    }
}

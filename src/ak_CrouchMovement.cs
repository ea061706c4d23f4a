/*
 * Defend lowers Target by 0.9 units, holds it there, and then raises it back up. It is ignored
 * unless the game is playing and no crouch or stand is already running. The NavMeshAgent is off
 * for the whole cycle. IsDefending is true from 0.2 s after the start until the hold ends.
 */
using UnityEngine;
using System.Collections;

public class ak_CrouchMovement : MonoBehaviour {

    public Transform Target;

    public float CrouchSpeed = 8f;
    bool isCrouching = false;
    bool isStanding = false;
    bool defending = false;

    public void Defend()
    {
        if (!ak_InGameManager.Instance.IsPlaying()) { return; }
        if (isCrouching || isStanding) { return; }
        StartCoroutine(crouchC());
    }

    IEnumerator crouchC()
    {
        if (Target == null) { yield break; }
        
        Vector3 initPosition = Target.position;
        Vector3 crouchPosition = Target.position - new Vector3(0, 0.9f, 0);
        // With the default speed of 8 this is 0.9 / 8 = 0.1125 s, so the hold loop runs about 2.61
        // s.
        float crouchTime = Vector3.Magnitude(initPosition - crouchPosition) / CrouchSpeed;
        gameObject.GetComponent<NavMeshAgent>().enabled = false;
        isCrouching = true;
        yield return new WaitForSeconds(0.2f);
        defending = true;
        float crouchTimer = 0f;
        while (crouchTimer < 2.5f + crouchTime)
        {
            crouchTimer += Time.deltaTime;
            // Lerping from the current position moves it a fixed fraction each frame, so it eases
            // in toward the crouch point, and the exact point is set after the loop.
            Target.position = Vector3.Lerp(Target.position, crouchPosition, CrouchSpeed * Time.deltaTime);
            yield return null;
        }
        Target.position = crouchPosition;
        isCrouching = false;
        defending = false;

        StartCoroutine(stand());
    }

    IEnumerator stand()
    {
        if (Target == null) { yield break; }

        // The stand goal is 0.9 units above wherever the crouch ended.
        Vector3 initPosition = Target.position + new Vector3(0, 0.9f, 0);
        isStanding = true;
        float precision = 0.001f;
        // The loop eases upward until it is within 0.001 units, then snaps to the goal.
        while (Vector3.Magnitude(Target.position - initPosition) > precision)
        {
            Target.position = Vector3.Lerp(Target.position, initPosition, CrouchSpeed * Time.deltaTime);
            yield return null;
        }
        Target.position = initPosition;
        isStanding = false;
        gameObject.GetComponent<NavMeshAgent>().enabled = true;
    }

    public bool IsDefending()
    {
        return defending;
    }
}

/*
 * Sidestep, or releasing V, runs a dodge. It moves the player to the controller's current
 * defending point while aiming at the nearest live enemy. It then waits until the player arrives,
 * stays StayTime seconds and goes back to where it started. While moving, the camera height
 * follows CameraCurve over an estimated travel time, and the curve runs backward on the way back.
 * The controller's Dodging flag is set for the whole dodge, and isSidestepping blocks overlapping
 * calls.
 */
using UnityEngine;
using System.Collections;

public class ak_SidestepMovement : MonoBehaviour {

    public float StayTime;
    public AnimationCurve CameraCurve;

    GameObject playerObj;
    ak_Player playerScript;
    ak_PlayerMoveController playerMoveController;
    Transform sidestepTarget;
	bool isSidestepping;


	void Awake () {
        playerObj = GameObject.FindGameObjectWithTag("Player");
        playerScript = playerObj.GetComponent<ak_Player>();
        playerMoveController = playerObj.GetComponent<ak_PlayerMoveController>();
	}

	void Update () {
        if(Input.GetKeyUp(KeyCode.V))
        {
            Sidestep();
        }
	}

    public void Sidestep()
    {
        if(isSidestepping) { return; }
        StartCoroutine(sidestepC());
    }

    IEnumerator sidestepC()
    {
        isSidestepping = true;
        playerMoveController.Dodging = true;
        // The defending point comes from the controller on this object, not the one on the tagged
        // player.
        sidestepTarget = GetComponent<ak_PlayerMoveController>().GetCurrentDefendingPoint();

        Transform aimPoint = getNearestEnemy();
        Transform cameraTrans = playerObj.GetComponent<ak_Player>().mainCamera.transform;
        
        // Saved before leaving so the second DodgeAction can return here.
        Vector3 original = playerObj.transform.position;
        
        playerMoveController.DodgeAction(sidestepTarget.position, aimPoint);
        
        // Waits one frame so the move started by DodgeAction has been applied before
        // remainingDistance is read.
        yield return null;
        
        NavMeshAgent nav = playerMoveController.nav;
        // For example, 4 units at speed 5 gives 0.8 + 0.2 = 1.0 s. The same duration is used again
        // for the return.
        float duration = nav.remainingDistance/nav.speed + 0.2f;
        StartCoroutine(cameraAni(duration, false));
        
        while (playerMoveController.IsMoving())
        {
            yield return null;
        } 
        
        yield return new WaitForSeconds(StayTime);
        
        playerMoveController.DodgeAction(original, aimPoint);
        StartCoroutine(cameraAni(duration, true));
        
        while (playerMoveController.IsMoving())
        {
            yield return null;
        }
        
        isSidestepping = false;
        playerMoveController.Dodging = false;
    }

    IEnumerator cameraAni(float duration, bool invert)
    {
        float elapsed = 0;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            Vector3 newCameraPos = playerScript.mainCamera.transform.localPosition;
            float value = elapsed / duration;
            if (invert)
            {
                value = 1 - value;
            }
            // Camera height is 0.9 times the curve value. The inverted pass reads the curve from 1
            // down to 0.
            newCameraPos.y = ak_Player.OriginalCameraPos.y * CameraCurve.Evaluate(value);
            playerScript.mainCamera.transform.localPosition = newCameraPos;

            yield return null;
        }
        // Only the return pass snaps the camera exactly to its rest position.
        if (invert)
        {
            playerScript.mainCamera.transform.localPosition = ak_Player.OriginalCameraPos;
        }
    }

    /// <summary>
    /// Compares squared distances to live, active enemies. Because min starts at 999, enemies
    /// farther than about 31.6 units are never picked, and null is returned if none qualify.
    /// </summary>
    public Transform getNearestEnemy()
    {
        Transform target = null;
        float min = 999f;
        foreach (ak_Enemy enemy in ak_InGameManager.Instance.enemies)
        {
            if (!enemy.IsDead() && enemy.gameObject.active)
            {
                if ((transform.position - enemy.transform.position).sqrMagnitude < min)
                {
                    min = (transform.position - enemy.transform.position).sqrMagnitude;
                    target = enemy.transform;
                }
            }
        }
        
        return target;
    }
}

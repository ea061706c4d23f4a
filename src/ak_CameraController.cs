/*
 * Each LateUpdate, turns the camera and its parent player from a drag offset plus an optional
 * timed sway. Pitch goes on the camera, and yaw is added to the move controller's base angles on
 * the player. StartSway starts a looping sway that reads two curves over Period seconds and grows
 * in strength up to maxSwayAmountScale. StopSway zeroes the sway and eases the camera back to
 * where it was when the component was enabled. While the controller is focusing, the update is
 * skipped and drags are dropped. Awake needs a parent that has an ak_PlayerMoveController.
 */
using UnityEngine;
using System.Collections;

public class ak_CameraController : MonoBehaviour {

    public Transform camTransform;
    public float SwayAmount = 0.05f;
    public float Period = 8f;
    float elapsed = 0f;
    Vector3 originalPos;
    public AnimationCurve CurveX;
    public AnimationCurve CurveY;
    float dragFactorX;
    float dragFactorY;
    float swayFactorX;
    float swayFactorY;
    bool isSwaying;
    bool isSwayPaused;

    float swayAmountScale = 1f;
    [SerializeField]
    float maxSwayAmountScale = 3f;

    [SerializeField] ak_CloseUpCamera closeUpCamera;

    Transform player;
    ak_PlayerMoveController moveController;

    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
        
        player = transform.parent;
        moveController = player.GetComponent<ak_PlayerMoveController>();
        
        // The equipped bow upgrade's stability scales the base sway once, at startup.
        jalriNor.Excel.UpgradeConfig config = ak_GameData.Instance.GetEquipedBowUpgrade();
        if(config != null)
        {
            SwayAmount *= config.stability;
        }
    }

    void OnEnable()
    {
        // The rest position is captured on every enable, and revert returns the camera to it.
        originalPos = camTransform.localPosition;
    }

    void LateUpdate()
    {
        if(moveController.Focusing)
        {
            return;
        }

        if(isSwaying && !isSwayPaused)
        {
            elapsed += Time.deltaTime;

            // step runs from 0 to about 1 over each period. The X factor reads CurveY and the Y
            // factor reads CurveX.
            float step = elapsed / Period;
            swayFactorX = swayAmountScale * SwayAmount * CurveY.Evaluate(step);
            swayFactorY = swayAmountScale * SwayAmount * CurveX.Evaluate(step);
            if(elapsed >= Period)
            {
                elapsed = 0;
            }

            swayAmountScale += 0.2f * Time.deltaTime;
            // With the lower bound equal to the current value, this only caps the scale. Starting
            // from 1 and adding 0.2 each second, it reaches the cap of 3 after 10 seconds.
            swayAmountScale = Mathf.Clamp(swayAmountScale, swayAmountScale, maxSwayAmountScale);
        }

        // Rotations are written only while the game manager allows camera dragging. Otherwise the
        // last rotations stay in place.
        if (ak_InGameManager.Instance.CanDragCamera())
        {
            Quaternion camRot = Quaternion.Euler(dragFactorX + swayFactorX, 0, 0);
            camTransform.localRotation = camRot;
            
            Quaternion playerRot = Quaternion.Euler(moveController.PlayerEulerAngles.x, moveController.PlayerEulerAngles.y + dragFactorY + swayFactorY , 0);
            player.localRotation = playerRot;
        }
    }

    public void StartSway()
    {
        if (isSwaying)
        {
            return;
        }
        isSwaying = true;
        isSwayPaused = false;
        elapsed = 0f;
        swayAmountScale = 1f;
    }

    public void StopSway()
    {
        isSwaying = false;
        swayFactorX = 0f;
        swayFactorY = 0f;
        swayAmountScale = 1f;
        StartCoroutine(revert());
    }

    public void SetSwayPaused(bool isPaused)
    {
        isSwayPaused = isPaused;
    }

    /// <summary>
    /// Moves the camera back toward originalPos over up to 0.5 s. It counts on the shared elapsed
    /// field, so once elapsed reaches 0.5 it sets originalPos directly.
    /// </summary>
    IEnumerator revert()
    {
        Vector3 startPos = camTransform.localPosition;
        float duration = 0.5f;
        while (elapsed < duration)
        {
            float rate = elapsed / duration;
            camTransform.localPosition = Vector3.Lerp(startPos, originalPos, rate);
            elapsed += Time.deltaTime;
            yield return null;
        }
        camTransform.localPosition = originalPos;
    }

    public void SetDragFactor(float x, float y)
    {
        // While focusing, drags are dropped.
        if(moveController.Focusing)
        {
            dragFactorX = dragFactorY = 0;
        }
        else
        {
            dragFactorX = x;
            dragFactorY = y;
        }
    }

    /// <summary>
    /// Turns on the close-up camera aimed at the boss, and sets the game back to playing when that
    /// camera's sequence ends.
    /// </summary>
    public void ShowBoss(Transform boss)
    {
        closeUpCamera.gameObject.SetActiveRecursively(true);
        closeUpCamera.SetTarget(boss);
        closeUpCamera.SetEndCallback(() => 
        {
            ak_InGameManager.Instance.SetPlaying();
        });
    }
}

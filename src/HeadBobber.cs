/*
 * Bobs this object up and down in a sine wave around midpoint while the player controller reports
 * movement, and puts it back at midpoint when the player is idle or jumping. It runs in
 * FixedUpdate and does nothing while the player is dodging, which leaves the current height as it
 * is.
 */
using UnityEngine;

public class HeadBobber : MonoBehaviour {

    public ak_PlayerMoveController MoveController;
    public float bobbingSpeed = 0.18f;
    public float bobbingAmount = 0.2f;
    public float midpoint = 0.9f;
    float timer = 0.0f;

    void FixedUpdate()
    {
        if (MoveController.Dodging)
        {
            return;
        }

        float waveslice = 0.0f;
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");
        Vector3 localPosition = transform.localPosition;

        if (!MoveController.IsMoving() || MoveController.Jumping() || MoveController.Dodging)
        {
            //reset to center
            timer = 0;
        }
        else
        {
            waveslice = Mathf.Sin(timer);
            timer = timer + bobbingSpeed;
            // Keeps the sine argument within one period so it stays small however long the player
            // walks.
            if (timer > Mathf.PI * 2)
            {
                timer = timer - (Mathf.PI * 2);
            }
        }

        if (waveslice != 0)
        {
            float translateChange = waveslice * bobbingAmount;
            // The amplitude is fixed at half of bobbingAmount, so with the defaults the height
            // swings between 0.8 and 1.0.
            float totalAxes = 0.5f;
            totalAxes = Mathf.Clamp(totalAxes, 0.0f, 1.0f);
            translateChange = totalAxes * translateChange;
            localPosition.y = midpoint + translateChange;
        }
        else
        {
            localPosition.y = midpoint;
        }
        transform.localPosition = localPosition;
    }
}

/*
 * Moves a Rigidbody toward the point given to SetTarget. It pushes the velocity toward the
 * direction times WalkingSpeed and turns about the up axis. The motor counts as arrived within 0.1
 * units (squared distance 0.01). On arrival it sets isTouched and clears the direction, and that
 * same frame brakes toward zero velocity. After that, FixedUpdate returns early.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ak_FreeMovementMotor : ak_MovementMotor {

    public float WalkingSpeed = 5;

    public float WalkingSnappyness = 50;

    public float TurningSmoothing = 0.3f;

    void FixedUpdate()
    {
        if (MovementDirection == Vector3.zero)
        {
            return;
        }
        if ((transform.position - MovementTarget).sqrMagnitude <= 0.01f)
        {
            isTouched = true;
            MovementDirection = Vector3.zero;
        }

        Vector3 velocity = MovementDirection * WalkingSpeed;

        Vector3 velocityChange = (velocity - rigidbody.velocity);
        if (rigidbody.useGravity)
        {
            // The vertical part is left to gravity when gravity is on.
            velocityChange.y = 0;
        }
        rigidbody.AddForce(velocityChange * WalkingSnappyness, ForceMode.Acceleration);

        Vector3 faceDir = this.FacingDirection;
        // Faces the way it moves unless a facing direction is set.
        if (faceDir == Vector3.zero) faceDir = MovementDirection;

        if (faceDir == Vector3.zero)
        {
            rigidbody.angularVelocity = Vector3.zero;
        }
        else
        {
            float angle = AngleAroundAxis(transform.forward, faceDir, Vector3.up);
            // Turn speed is proportional to the signed angle still left. For example, 90 degrees
            // off with a smoothing of 0.3 gives an angular velocity of 27 about the up axis.
            rigidbody.angularVelocity = (Vector3.up * angle) * TurningSmoothing;
        }

    }

    /// <summary>
    /// Flattens both directions onto the plane at right angles to the axis. The sign comes from the
    /// cross product compared with the axis, so turning from forward to right about up gives +90.
    /// </summary>
    public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
    {
        dirA = dirA - Vector3.Project(dirA, axis);
        dirB = dirB - Vector3.Project(dirB, axis);

        float angle = Vector3.Angle(dirA, dirB);

        return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
    }

    public override void SetTarget(Vector3 target)
    {
        base.SetTarget(target);

        Vector3 direction = (target - transform.position).normalized;
        MovementDirection = direction;
        MovementTarget = target;
        isTouched = false;
    }
}

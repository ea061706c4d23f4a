/*
 * Base motor holding direction, target and facing fields. SetTarget does nothing here, and
 * TouchTarget reports isTouched, which subclasses set.
 */
using UnityEngine;

public class ak_MovementMotor : MonoBehaviour {

    [HideInInspector]
    public Vector3 MovementDirection;

    [HideInInspector]
    public Vector3 MovementTarget;

    [HideInInspector]
    public Vector3 FacingDirection;

    protected bool isTouched = false;

    public virtual void SetTarget(Vector3 target)
    {
    }

    public virtual bool TouchTarget()
    {
        return isTouched;
    }


}

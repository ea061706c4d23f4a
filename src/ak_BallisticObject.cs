/*
 * Moves a projectile along a parabola. AddForce sets the launch velocity and activates the
 * projectile, and while active each Update calls flying. flying works out the vertical speed from
 * elapsed time and Gravity, turns the object along its velocity and moves it forward. Each step
 * casts a ray toward the new position; the first hit stops the object at the hit point and goes to
 * onRaycastHit for subclasses, and the projectile and its trail are then deactivated.
 */
using UnityEngine;

/// <summary>
/// general projectile base on roughly equalivalent physics model
/// </summary>
public class ak_BallisticObject : MonoBehaviour {
    protected bool isActive;

    protected Vector3 velocity;

    protected float force = 100;
	protected float angle = 70.0f;

    protected float verticalStartSpeed;

    protected float elapsedTime;
    /// <summary>
    /// gravity acceleration can be adjust compared to real enviroment
    /// </summary>
    public static float Gravity = -9.8f;
    protected Vector3 currentPos;
    protected Vector3 nextPos;
    protected bool isHit;

    protected float distance;
    protected RaycastHit hit;

    public TrailRenderer trail;

    protected virtual void Awake () {
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        Ray ray = new Ray(transform.position, 30 * velocity);
        Gizmos.DrawRay(ray);

        Gizmos.color = Color.green;
        Ray ray1 = new Ray(transform.position, 30 * transform.forward);
        Gizmos.DrawRay(ray1);
    }
	

	void Update () {
        if (isActive)
        {
            flying();
        }
	}

    protected virtual void reset()
    {
        velocity = Vector3.zero;
        verticalStartSpeed = velocity.y;

        ActiveArrow(false);

        isHit = false;

        elapsedTime = 0;
    }

    /// <summary>
    /// The argument becomes the velocity as given, and its y is the launch vertical speed that
    /// flying reduces over time.
    /// </summary>
    public virtual void AddForce(Vector3 force) {
        velocity = force;
        verticalStartSpeed = velocity.y;

		ActiveArrow(true);

        isHit = false;

        elapsedTime = 0;

        currentPos = nextPos = transform.position;
    }

    protected virtual void flying()
    {
        float t = Time.deltaTime;
        elapsedTime += t;

        // Computed from the launch value, not added up frame by frame. With verticalStartSpeed 10
        // and Gravity -9.8, after 0.5 s the vertical speed is 10 - 4.9 = 5.1.
        velocity.y = verticalStartSpeed + Gravity * elapsedTime;

        transform.LookAt(transform.position + velocity);

        nextPos += velocity * t;
        distance = (nextPos - currentPos).magnitude;
        if (distance > 0)
        {
            // Every layer except Arrow, so the ray passes through objects on that layer.
            LayerMask layerMask = ~(1 << LayerMask.NameToLayer("Arrow"));
            if (Physics.Raycast(currentPos, velocity, out hit, distance, layerMask))
            {
                isHit = true;
                nextPos = hit.point;
                onRaycastHit(hit.collider);
            }
        }

        currentPos = transform.position;
        transform.position = nextPos;

        if (isHit)
        {
            ActiveArrow(false);
        }
    }

    protected virtual void onRaycastHit(Collider other) { }

    public void ActiveArrow(bool isActive) {
        this.isActive = isActive;
        if(trail != null) {
            trail.gameObject.SetActiveRecursively(isActive);
        }
    }
}

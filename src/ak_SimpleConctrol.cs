/*
 * Turns NGUI drag input into two camera angles, x and y. Each LateUpdate clamps them, passes them
 * to the camera controller through SetDragFactor, and casts a ray along the camera's forward axis
 * to tell ak_InGameManager which enemy, if any, is under aim. While aiming with inertia on, drags
 * charge a vector acc that decays over time instead of moving the angles directly. Camera sway is
 * paused while the finger moves and resumed once it lifts or holds still for half a second.
 */
using UnityEngine;
using jalriNor.Unity;

public class ak_SimpleConctrol : SingletonScript< ak_SimpleConctrol >
{
	public Transform target;
	public float xSpeed = 80.0f;
	public float ySpeed = 50.0f;
	public float DrawingXSpeed = 20.0f;
	public float DrawingYSpeed = 20.0f;
    
    
    /// <summary>
    /// The accumulated angles; LateUpdate clamps them to the limits below before they are used.
    /// </summary>
    private float x = 0.0f;
    private float y = 0.0f;
    private bool dragged = false;
    /// <summary>
    /// Set true on any drag, even one that is not allowed to move the camera; only Start and
    /// outside code set it back to false.
    /// </summary>
    public bool Dragged { get { return dragged; } set { dragged = value; } }
    private ak_CameraController cameraController;
    
    private bool isDragging;
    private float holdingTime;
    /// <summary>
    /// The touch position from the previous LateUpdate; isDraggingHold compares against it to
    /// detect a finger held still.
    /// </summary>
    private Vector2 lastPosition;
    
    private ak_SimpleButton shootButton;
    
    private float distance = 10.0f;
    
    public float xMinLimit = -80f;
    public float xMaxLimit = 80f;
    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;
    
    public bool UseInertia = true;
    
    private Vector2 acc = Vector2.zero;
    
    void Start() {
        Dragged = false;
        if(target == null) {
            target = Camera.main.transform;
        }

        cameraController = target.GetComponent< ak_CameraController >();
        lastPosition = UICamera.lastTouchPosition;
        shootButton = FindObjectOfType( typeof( ak_SimpleButton ) ) as ak_SimpleButton;
    }
    
    void Update() {
        
    }
    
    public void InitCameraConstraints(float xMin, float xMax, float yMin, float yMax) {
        xMinLimit = xMin;
        xMaxLimit = xMax;
        yMinLimit = yMin;
        yMaxLimit = yMax;
    }
    
    void OnDragStart()
    {
        isDragging = true;
    }
    
    void OnDrag(Vector2 delta)
    {
        dragged = true;

        if( !jalriNor.Unity.SingletonScript<ak_InGameManager>.Instance.CanDragCamera() )
        {
            return;
        }

        if ( jalriNor.Unity.SingletonScript<ak_InGameManager>.Instance.GetCurrentShootStrategy().IsAiming )
        {
            if( UseInertia )
            {
                // In inertia mode the drag only charges acc; LateUpdate turns acc into motion
                // using DrawingXSpeed and DrawingYSpeed.
                acc += delta * 0.02f;
            }
            else {
                //calc the current fov... the lower the more delicately control the camera
                float fovScale = target.GetComponent< Camera>().fov / 30;
                // A narrower field of view slows the camera: fov 15 gives 0.5, and any fov of 30
                // or more is clamped to 1.
                fovScale = Mathf.Clamp01(fovScale);
                int sensitivity = jalriNor.Cs.Singleton<GameContext>.Instance.setting_sensitivity;
                float minMultiplier = 0.6f;
                // Sensitivity 0 to 100 maps linearly onto 0.6 to 1.0; for example 50 gives 0.6 +
                // 0.4 × 0.5 = 0.8.
                float multiplier = minMultiplier + (1-minMultiplier)*(1.0f * sensitivity/100);
                    
                x += delta.x * DrawingXSpeed  * 0.02f * fovScale * multiplier;
                // The vertical delta is subtracted, so dragging upward lowers y.
                y -= delta.y * DrawingYSpeed * 0.02f * fovScale * multiplier;   
            }
        }
        else
        {
            x += delta.x * xSpeed * 0.02f;
            y -= delta.y * ySpeed * 0.02f;
        }
        
        // Any drag movement restarts the hold timer that resumes sway.
        holdingTime = 0;
    }
    
    void OnDragEnd()
    {
        isDragging = false;
    }
    
    /// <summary>
    /// Decay runs only while the finger is off or held still, so acc keeps building during an
    /// active swipe. With ratio 3 at 60 fps the lerp factor is 0.05, which removes about 5% of acc
    /// per frame.
    /// </summary>
    void DecreaseAcc(float ratio)
    {   
        if(!isDragging || isDraggingHold(UICamera.lastTouchPosition))
        {
            acc = Vector2.Lerp( acc, Vector2.zero, ratio * Time.deltaTime );    
        }
    }
    
    bool isDraggingHold(Vector2 currentTouchPos)
    {
        // True only while dragging with the touch moved less than 0.01 since the previous frame.
        return isDragging && (currentTouchPos - lastPosition).magnitude < 0.01f;
    }
    
    void LateUpdate() {
        if(target) {
            
            if(UseInertia)
            {
                DecreaseAcc(3);

                // acc moves the camera only while aiming; outside aiming it still decays.
                if ( jalriNor.Unity.SingletonScript<ak_InGameManager>.Instance.GetCurrentShootStrategy().IsAiming )
                {
                    x += acc.x * DrawingXSpeed  * 0.02f;
                    y -= acc.y * DrawingYSpeed * 0.02f;
                }
            }
            
            bool isHolding = isDraggingHold(UICamera.lastTouchPosition);
            if(isHolding)
            {
                holdingTime += Time.deltaTime;
            }
            
            if(isDragging && !isHolding)
            {
                cameraController.SetSwayPaused(true);
            }
            
            // When both checks hold in the same frame this later call wins, so a half-second hold
            // resumes sway.
            if(holdingTime >= 0.5f || !isDragging)
            {
                cameraController.SetSwayPaused(false);
            }
            
            // Clamping happens before SetDragFactor, so the controller never receives angles
            // outside the limits.
            x = ClampAngle(x, xMinLimit, xMaxLimit);
            y = ClampAngle(y, yMinLimit, yMaxLimit);
            cameraController.SetDragFactor(y, x);

            var ray = new Ray( target.transform.position, target.transform.forward );
            RaycastHit hit;
            // A hit is resolved to an enemy in handleRaycastHit; a miss clears the found enemy.
            if( Physics.Raycast( ray, out hit, Mathf.Infinity ) ) {
                handleRaycastHit( hit );
            }
            else {
                jalriNor.Unity.SingletonScript<ak_InGameManager>.Instance.FindEnemy( false, null );
            }   
        }

        lastPosition = UICamera.lastTouchPosition;
    }
    
    /// <summary>
    /// Wraps by 360 at most once and then clamps: 370 becomes 10 and stays inside the default
    /// -80..80, while -400 becomes -40.
    /// </summary>
    float ClampAngle(float angle, float min, float max) {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp (angle, min, max);
    }

    /// <summary>
    /// A collider without ak_Enemy may carry ak_ColliderObject, whose parent is then checked for
    /// the enemy.
    /// </summary>
    private void handleRaycastHit( RaycastHit hit ) {
        var enemy = hit.collider.GetComponent< ak_Enemy >();
        if( enemy == null ) {
            var colliderObject = hit.collider.GetComponent< ak_ColliderObject >();
            if( colliderObject != null ) {
                enemy = colliderObject.parent.GetComponent< ak_Enemy >();
            }
        }
        if( enemy != null ) {
            jalriNor.Unity.SingletonScript<ak_InGameManager>.Instance.FindEnemy( true, enemy );
        }
        else {
            jalriNor.Unity.SingletonScript<ak_InGameManager>.Instance.FindEnemy( false, null );
        }
    }

    /// <summary>
    /// Pushes the new angle to the controller at once instead of waiting for LateUpdate.
    /// </summary>
    public void SetX(float _x)
    {
        x = ClampAngle(_x, xMinLimit, xMaxLimit);
        
        cameraController.SetDragFactor(y, x);
    }
    
    public void SetY(float _y)
    {
        y = ClampAngle(_y, yMinLimit, yMaxLimit);
        
        cameraController.SetDragFactor(y, x);
    }
    
    /// <summary>
    /// The reset methods do not call SetDragFactor; the camera receives the zeroed angles on the
    /// next LateUpdate.
    /// </summary>
    public void resetXY() {
        x = 0;
        y = 0;
    }

    public void ResetX () {
        x =  0;
    }

    public void ResetY () {
        y =  0;
    }

    /// <summary>
    /// No clamping here; the next LateUpdate clamps the result.
    /// </summary>
    public void DragFactorLerp(float toX, float toY, float t)
    {
        x = Mathf.Lerp(x, toX, t);
        y = Mathf.Lerp(y, toY, t);
    }
    
    /// <summary>
    /// vec.x is compared with x and vec.y with y, each within 0.001.
    /// </summary>
    public bool EqualToDragFactor(Vector2 vec)
    {
        return Mathf.Abs(vec.x - x) < 0.001f && Mathf.Abs(vec.y - y) < 0.001f;
    }
    
}

/*
 * Drives the camera that renders the bow and arrow model. Rotate turns the target's parent by the
 * drag distance and keeps its pitch within ±30 degrees through EulerRange. Each frame, Update
 * spins the parent's yaw by velocity.y while rotate is set, and then eases the camera transform
 * toward the target.
 */
using UnityEngine;
using jalriNor.Unity;

public class ak_BowArrowCamera : SingletonScript<ak_BowArrowCamera>
{
    public bool        rotate;
    public Transform  target;
    public Vector3    velocity;

    public Camera     renderCamera;
    public RenderTexture renderTexture;
    public Transform  trans;

    public void Rotate(Vector2 delta)
    {
        if (rotate)
        {
            // Turns the pixel drag into degrees that do not depend on screen density: a 160-pixel
            // drag on a 160 dpi screen gives 30 degrees.
            Vector2 degrees = delta * 30 / ScreenHelper.GetDpi();
            Vector3 euler = target.parent.eulerAngles;
            // A vertical drag changes pitch (x) and a horizontal drag changes yaw (y).
            euler.x -= degrees.y;
            euler.y += degrees.x;

            euler.x = EulerRange(euler.x, -30, 30);
            target.parent.eulerAngles = euler;
        }
    }

    private void SetResolution(float percentage)
    {
        int width = Mathf.RoundToInt(Screen.width * percentage);
        int height = Mathf.RoundToInt(Screen.height * percentage);
    }

    public void Init()
    {
        if (renderCamera == null)
        {
            renderCamera = GetComponent<Camera>();
        }
        if (Screen.width >= 1920 || Screen.height >= 1920) {
            SetResolution(0.8f);
        } else if (Screen.width >= 800 || Screen.height >= 800) {
            SetResolution(0.9f);
        } else {
            SetResolution(1.0f);
        }

        renderCamera.enabled = true;
    }

    /// <summary>
    /// Clamps an Euler angle to [min, max] and handles the 0–360 wrap; the bounds may be given in
    /// either order.
    /// </summary>
    public static float EulerRange(float value, float minI, float maxI) 
    {
        float min = Mathf.Min(minI, maxI);
        float max = Mathf.Max(minI, maxI);

        // When the range crosses zero, angles stay in 0–360 and only the gap (max, min+360) is
        // clamped to the nearer bound. With ±30: 350 stays 350 (that is, −10), 100 becomes 30, and
        // 200 becomes −30.
        if (min < 0 && max > 0) {
            if (value > 360) {
                value -= 360;
            } else if (value < 0) {
                value += 360;
            }
            if (value > max && value < min + 360) {
                value = (value - max) <= (min + 360 - value) ? max : min;
            }
            return value;
        }
   
        // For an all-negative range, the value is moved into the negative turn (for example 300
        // becomes −60) before it is clamped.
        if (min < 0 && (max < 0)) {
            if (value > 360) {
                value -= 720;
            } else if (value > 0) {
                value -= 360;
            }
            value = Mathf.Max(min, Mathf.Min(max, value));
            return value;
        }
        
        // For a non-negative range, one step of wrapping brings the value into 0–360, and then it
        // is clamped.
        if (value > 360) {
            value -= 360;
        } else if (value < 0) {
            value += 360;
        }
        value = Mathf.Max(min, Mathf.Min(max, value));
        return value;
    }

    void Update()
    {
        if (target != null)
        {
            if (rotate)
            {
                Vector3 angles = target.parent.localEulerAngles;
                angles.y += velocity.y * Time.deltaTime;
                target.parent.localEulerAngles = angles;
            }

            // A lerp factor of deltaTime×12 closes about 20% of the gap per frame at 60 fps, which
            // gives a smooth follow.
            trans.position = Vector3.Lerp(trans.position, target.position, Time.deltaTime * 12);
            trans.rotation = Quaternion.Lerp(trans.rotation, target.rotation, Time.deltaTime * 12);
        }

    }
}

/*
 * Scales a target up to 1.08× over 0.12 s while it is pressed and back to 1× on release.
 */
using UnityEngine;

public class ak_ButtonHoverEffect : MonoBehaviour { 

    public GameObject tweenTarget;

    void Awake() {
        if (tweenTarget == null) {
            // When no target is set, the default is the grandparent, so the object needs at least
            // two ancestors.
            tweenTarget = transform.parent.parent.gameObject;
        }
    }

    private static Vector3 hover = 1.08f * Vector3.one;
    protected void OnPress(bool pressed) {
        if (tweenTarget != null) {
            TweenScale.Begin(tweenTarget, 0.12f, pressed ? hover : Vector3.one);
        }
    }
}

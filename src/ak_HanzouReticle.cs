/*
 * Reticle with a shrinking circle and a red headshot marker. While drawing, Circle's scale falls
 * from 1 to 0.01 over 0.7 seconds, and exiting resets it. The reticle listens for aim events from
 * Start until it is destroyed. It lights the red child sprite only when the aimed collider is an
 * enemy's head.
 */
using UnityEngine;
using jalriNor.Unity;

public class ak_HanzouReticle : ak_UIReticle
{
    public GameObject Circle;
    [HideInInspector]
    public bool IgnoreTimeScale = true;

    private UISprite redSp;

    private float currentLerpTime;
    private readonly float minCircleScale = .01f;
    private readonly float maxCircleScale = 1f;

    private readonly Vector3 startingScale = new Vector3(1f, 1f, 1f);

    private readonly float lerpTime = .7f;

    private void OnDestroy()
    {
        ak_EventManager.Instance.Unregister<ak_AimAtEntityEvent>(onAimAtEnemy);
    }

    protected override void init()
    {
        base.init();

        currentLerpTime = 0;
        Circle.SetActiveRecursively(false);

        // init expects a child named red that has a UISprite, and the sprite starts hidden.
        redSp = transform.FindChild("red").GetComponent<UISprite>();
        redSp.enabled = false;

        ak_EventManager.Instance.Register<ak_AimAtEntityEvent>(onAimAtEnemy);
    }

    public override void SetActive(bool active)
    {
        // Showing the reticle is blocked while the last shot effect plays, but hiding always goes
        // through.
        if (SingletonScript<ak_ArrowFactory>.Instance.LastShootEffectPlaying && active)
            return;

        base.SetActive(active);
        gameObject.SetActiveRecursively(active);
        Circle.SetActiveRecursively(false);
    }

    public override void EnterDraw()
    {
        Circle.SetActiveRecursively(true);
    }

    public override void Drawing(float percent)
    {
        var progress = 1f * currentLerpTime / lerpTime;
        // With IgnoreTimeScale on, which is the default, RealTime's unscaled delta keeps the
        // shrink at real speed whatever Time.timeScale is.
        currentLerpTime += IgnoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        // Mathf.Lerp clamps progress. For example, at 0.35 seconds the scale is 0.505, and after
        // 0.7 seconds it stays at 0.01.
        Circle.transform.localScale = Mathf.Lerp(maxCircleScale, minCircleScale, progress)*startingScale;
    }

    public override void ExitDraw()
    {
        Circle.SetActiveRecursively(false);
        currentLerpTime = 0;
        Circle.transform.localScale = startingScale;
    }

    private void onAimAtEnemy(ak_AimAtEntityEvent _event)
    {
        // A null event clears the marker, while an event for a non-enemy entity leaves the marker
        // as it was.
        if (_event == null)
        {
            redSp.enabled = false;
            return;
        }

        if (_event.entity is ak_Enemy)
        {
            var enemy = (ak_Enemy) _event.entity;
            var show = enemy.IsHeadShoot(_event.hitCollider);
            redSp.enabled = show;
        }
    }
}

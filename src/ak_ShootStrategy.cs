using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity;
using jalriNor.Excel;

/// <summary>
/// One bow under the bow camera, shooting one arrow type. The shoot button draws it (DrawBow),
/// powers it up every frame it is held (PowerUpBow) and lets go (ReleaseBow). A shot flies at the
/// point under the reticle, faster the longer the bow was drawn; a Split bow
/// shoots one arrow at each of up to div_num targets in view. After a shot the bow reloads
/// (Preparing); a special bow then cools down for CoolDown seconds and hands over to the normal
/// arrow.
/// </summary>
public class ak_ShootStrategy : MonoBehaviour
{
	public ak_UIReticle reticle;
	public ak_PlayerHand Hand;
	/// <summary>
	/// Where the nocked arrow sits on the string.
	/// </summary>
	public Transform StringAnchor;
	/// <summary>
	/// The arrow model shown on the bow or in the hand.
	/// </summary>
	public GameObject ArrowModel;

	/// <summary>
	/// Seconds to a full draw, times the bow's convergent.
	/// </summary>
	public float DrawTime = 0.7f;
	/// <summary>
	/// Seconds to nock the next arrow.
	/// </summary>
	public float PrepareTime = 0.4f;
	/// <summary>
	/// Seconds before a special arrow can be shot again.
	/// </summary>
	public float CoolDown = 10f;
	/// <summary>
	/// Arrow speed without and with a full draw, times the bow's speed.
	/// </summary>
	public float MinSpeed = 40f;
	public float MaxSpeed = 80f;
	public float AimRange = 300f;

	public string DrawClip = "draw";
	public string ShootClip = "shoot";
	public string ReloadClip = "reload";

	private bool preparing;
	private bool drawing;
	private float drawElapsed;
	private float power;
	private ArrowType arrowType;
	private float readyTime = -1f;

	public bool Preparing
	{
		get { return preparing; }
		set { preparing = value; }
	}

	/// <summary>
	/// True while the bow is drawn.
	/// </summary>
	public bool IsAiming
	{
		get { return drawing; }
	}

	/// <summary>
	/// False while the bow's arrow type is cooling down.
	/// </summary>
	public bool IsReady
	{
		get { return Time.time >= readyTime; }
	}

	/// <summary>
	/// Makes the bow the current one: it takes the current arrow type and starts undrawn.
	/// </summary>
	public void Init()
	{
		ak_InGameManager manager = SingletonScript<ak_InGameManager>.Instance;
		arrowType = manager.CurrentArrowType;
		drawing = false;
		drawElapsed = 0;
		power = 0;
	}

	/// <summary>
	/// The HUD's reticle, found once the HUD is open; the manager shows the first bow before that.
	/// </summary>
	private ak_UIReticle hudReticle
	{
		get
		{
			if (reticle == null)
			{
				ak_PlayingUIManager ui = Object.FindObjectOfType(typeof(ak_PlayingUIManager)) as ak_PlayingUIManager;
				reticle = ui != null ? ui.Reticle : null;
			}
			return reticle;
		}
	}

	public void SetRecticleActive(bool active)
	{
		if (hudReticle != null)
		{
			hudReticle.SetActive(active);
		}
	}

	#region arrow model
	public void BindArrowToHand()
	{
		bindArrowTo(Hand.ArrowAnchor);
	}

	public void BindArrowToString()
	{
		bindArrowTo(StringAnchor);
	}

	private void bindArrowTo(Transform anchor)
	{
		ArrowModel.transform.parent = anchor;
		ArrowModel.transform.localPosition = Vector3.zero;
		ArrowModel.transform.localRotation = Quaternion.identity;
		ArrowModel.SetActiveRecursively(true);
	}
	#endregion

	#region prepare
	/// <summary>
	/// Nocks the next arrow: the hand takes it, and PrepareTime later it is on the string and the
	/// bow can shoot again.
	/// </summary>
	public void Prepare()
	{
		preparing = true;
		StopCoroutine("prepareC");
		StartCoroutine("prepareC");
	}

	public void StopPrepare()
	{
		StopCoroutine("prepareC");
		preparing = false;
	}

	IEnumerator prepareC()
	{
		BindArrowToHand();
		playHand(ReloadClip);
		yield return new WaitForSeconds(PrepareTime);
		BindArrowToString();
		preparing = false;
	}
	#endregion

	#region draw and release
	public void DrawBow()
	{
		if (drawing)
		{
			return;
		}
		drawing = true;
		drawElapsed = 0;
		power = 0;
		hudReticle.EnterDraw();
		playHand(DrawClip);
		getCameraController().StartSway();
	}

	/// <summary>
	/// Called every frame the button is held: the draw grows to full over the draw time and the
	/// reticle closes in.
	/// </summary>
	public void PowerUpBow()
	{
		if (!drawing)
		{
			return;
		}
		drawElapsed += Time.unscaledDeltaTime;
		power = Mathf.Clamp01(drawElapsed / drawTime());
		hudReticle.Drawing(power);
	}

	public void ReleaseBow()
	{
		if (!drawing)
		{
			return;
		}
		ArrowType shotType = arrowType;
		shoot();
		endDraw();
		ak_EventManager.Instance.Post<ak_AfterShootEvent>(new ak_AfterShootEvent(shotType, true));

		ak_InGameManager manager = SingletonScript<ak_InGameManager>.Instance;
		if (shotType != ArrowType.NormalShot)
		{
			manager.UseSpecialArrow = true;
			startCoolDown(shotType);
			// The switch waits a frame, so the shoot button still counts this arrow against its
			// own type; meanwhile the spent bow cannot draw.
			preparing = true;
			manager.StartCoroutine(switchToNormalC());
		}
		else
		{
			Prepare();
		}
	}

	/// <summary>
	/// Ends a held draw: with launch the arrow is shot as on a release, otherwise the draw is
	/// cancelled and the arrow stays on the string.
	/// </summary>
	public void ForceRelease(bool launch = true)
	{
		if (!drawing)
		{
			return;
		}
		if (launch)
		{
			ReleaseBow();
			return;
		}
		endDraw();
		ak_EventManager.Instance.Post<ak_AfterShootEvent>(new ak_AfterShootEvent(arrowType, false));
	}

	private void endDraw()
	{
		drawing = false;
		drawElapsed = 0;
		hudReticle.ExitDraw();
		getCameraController().StopSway();
	}

	private float drawTime()
	{
		return DrawTime * SingletonScript<ak_InGameManager>.Instance.BowUpgrade.convergent;
	}

	/// <summary>
	/// What the current bow's reticle rests on is reported every frame, drawn or not, so a
	/// listener that starts later still hears of it.
	/// </summary>
	void LateUpdate()
	{
		if (SingletonScript<ak_InGameManager>.Instance.GetCurrentShootStrategy() == this)
		{
			reportAim();
		}
	}

	/// <summary>
	/// Posts ak_AimAtEntityEvent for the entity under the reticle (null for none).
	/// </summary>
	private void reportAim()
	{
		Camera cam = SingletonScript<ak_InGameManager>.Instance.GetMainCamera();
		RaycastHit hit;
		ak_BaseGameEntity entity = null;
		Collider collider = null;
		if (Physics.Raycast(new Ray(cam.transform.position, cam.transform.forward), out hit, AimRange, aimMask()))
		{
			collider = hit.collider;
			entity = ak_BaseGameEntity.GetRealEntity(collider.gameObject);
		}
		ak_EventManager.Instance.Post<ak_AimAtEntityEvent>(entity != null ? new ak_AimAtEntityEvent(entity, collider) : null);
	}
	#endregion

	#region shooting
	private void shoot()
	{
		ak_InGameManager manager = SingletonScript<ak_InGameManager>.Instance;
		Camera cam = manager.GetMainCamera();
		Vector3 eye = cam.transform.position;
		Vector3 forward = cam.transform.forward;

		RaycastHit hit;
		Vector3 aimPoint = eye + forward * AimRange;
		Collider aimCollider = null;
		if (Physics.Raycast(new Ray(eye, forward), out hit, AimRange, aimMask()))
		{
			aimPoint = hit.point;
			aimCollider = hit.collider;
		}

		UpgradeConfig bowUpgrade = manager.BowUpgrade;
		UpgradeConfig arrowUpgrade = manager.ArrowUpgrades[arrowType];
		float speed = Mathf.Lerp(MinSpeed, MaxSpeed, power) * bowUpgrade.speed;
		// The arrow leaves a little ahead of the eye, clear of the player's own colliders.
		Vector3 start = eye + forward * 1f;

		playHand(ShootClip);

		if (arrowType == ArrowType.SplitShot)
		{
			List<GameObject> targets = manager.GetTargets((int)arrowUpgrade.div_num);
			for (int i = 0; i < targets.Count; i++)
			{
				launch(start, targets[i].GetComponent<ak_Enemy>().AimPoint.position, speed, bowUpgrade, arrowUpgrade);
			}
			if (targets.Count > 0)
			{
				return;
			}
		}

		ak_PlayerArrow arrow = launch(start, aimPoint, speed, bowUpgrade, arrowUpgrade);

		// A shot that will kill the stage's last target plays the last-shot effect.
		if (aimCollider != null)
		{
			ak_Enemy target = ak_BaseGameEntity.GetRealEntity(aimCollider.gameObject) as ak_Enemy;
			if (target != null && target.gameObject.active && !target.IsDead()
				&& target.CanKill(arrow, aimCollider) && manager.WaveManager.IsLastShot(target))
			{
				SingletonScript<ak_ArrowFactory>.Instance.PlayLastShootEffect(arrow);
			}
		}
	}

	/// <summary>
	/// Launches one arrow from start so that it drops onto target; each arrow counts a shot.
	/// </summary>
	private ak_PlayerArrow launch(Vector3 start, Vector3 target, float speed, UpgradeConfig bowUpgrade, UpgradeConfig arrowUpgrade)
	{
		Vector3 aim = TrajectoryHelper.CalcAimPoint(start, target, speed, ak_PhysicalArrow.Gravity, AimRange, 1);
		Vector3 dir = aim - start;
		// Out of reach, or straight up or down: shoot straight at the target.
		if (float.IsNaN(dir.x) || float.IsNaN(dir.y) || float.IsNaN(dir.z) || dir.sqrMagnitude < 0.0001f)
		{
			dir = target - start;
		}
		dir = dir.normalized;

		SingletonScript<ak_InGameManager>.Instance.AddShootCount();
		ak_PlayerArrow arrow = SingletonScript<ak_ArrowFactory>.Instance.NewArrow(arrowType, start, Quaternion.LookRotation(dir));
		arrow.BowUpgrade = bowUpgrade;
		arrow.ArrowUpgrade = arrowUpgrade;
		arrow.Launch(dir * speed);
		return arrow;
	}
	#endregion

	IEnumerator switchToNormalC()
	{
		yield return null;
		preparing = false;
		SingletonScript<ak_InGameManager>.Instance.ForceSwitchArrow();
	}

	#region cool down
	/// <summary>
	/// The type cannot be shot again for CoolDown seconds; its button is told how far along the
	/// cool-down is every frame. It runs on ak_InGameManager, as this bow is put away meanwhile.
	/// </summary>
	private void startCoolDown(ArrowType type)
	{
		readyTime = Time.time + CoolDown;
		SingletonScript<ak_InGameManager>.Instance.StartCoroutine(coolDownC(type));
	}

	IEnumerator coolDownC(ArrowType type)
	{
		float elapsed = 0;
		while (elapsed < CoolDown)
		{
			ak_EventManager.Instance.Post<ak_SkillCDUpdate>(new ak_SkillCDUpdate(type, elapsed / CoolDown));
			yield return null;
			elapsed += Time.deltaTime;
		}
		ak_EventManager.Instance.Post<ak_SkillCDUpdate>(new ak_SkillCDUpdate(type, 1f));
	}
	#endregion

	/// <summary>
	/// Aim rays pass through arrows in flight.
	/// </summary>
	private static int aimMask()
	{
		return Physics.DefaultRaycastLayers & ~(1 << LayerMask.NameToLayer("Arrow"));
	}

	private ak_CameraController getCameraController()
	{
		return SingletonScript<ak_InGameManager>.Instance.GetMainCamera().GetComponent<ak_CameraController>();
	}

	private void playHand(string clip)
	{
		Hand.PlayAnimation(clip, true);
	}
}

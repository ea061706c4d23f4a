using System.Collections;
using System.Globalization;
using UnityEngine;
using jalriNor.Unity;
using jalriNor.Excel;

/// <summary>
/// Moves the player between the wave action points and turns it. PlayerEulerAngles is the base
/// pitch and yaw that ak_CameraController adds the drag to, so every turn here ends by writing it.
/// Also runs the snipe focus, the defend skill, the dodge to the defending points and the camera
/// limits of the stage.
/// </summary>
public class ak_PlayerMoveController : MonoBehaviour
{
	public Camera mainCamera;

	/// <summary>
	/// Used when the NavMeshAgent has no speed of its own.
	/// </summary>
	public float MoveSpeed = 5f;
	public float ArriveDistance = 0.05f;
	/// <summary>
	/// Degrees per second of TurningC.
	/// </summary>
	public float TurnSpeed = 180f;
	public float ResetCameraTime = 0.3f;
	public float FocusTime = 0.8f;

	private NavMeshAgent mNav;
	private bool focusing;
	private bool dodging;
	private Vector3 playerEulerAngles;
	private Transform facingDirection;

	private Transform actionPoint;
	private Transform aimPoint;
	private Transform[] defendingPoints;

	private bool moving;
	private bool jumping;
	private Vector3 moveTarget;

	private ak_SimpleConctrol control;

	public NavMeshAgent nav
	{
		get { return mNav; }
	}

	public bool Focusing
	{
		get { return focusing; }
	}

	public bool Dodging
	{
		get { return dodging; }
		set { dodging = value; }
	}

	public Vector3 PlayerEulerAngles
	{
		get { return playerEulerAngles; }
	}

	public Transform FacingDirection
	{
		get { return facingDirection; }
	}

	void Awake()
	{
		mNav = GetComponent<NavMeshAgent>();
		playerEulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
	}

	/// <summary>
	/// The drag control on the playing panel.
	/// </summary>
	private ak_SimpleConctrol getControl()
	{
		if (control == null)
		{
			control = Object.FindObjectOfType(typeof(ak_SimpleConctrol)) as ak_SimpleConctrol;
		}
		return control;
	}

	#region camera limits
	/// <summary>
	/// Reads StageConfig.camera_limits "xMin,xMax,yMin,yMax" into the drag control.
	/// </summary>
	public void InitCameraConstraints()
	{
		StageConfig stage = SingletonScript<ak_Global>.Instance.GetCurrStageConfig();
		string[] parts = stage.camera_limits.Split(',');
		float[] limits = new float[4];
		for (int i = 0; i < 4; i++)
		{
			limits[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		}
		getControl().InitCameraConstraints(limits[0], limits[1], limits[2], limits[3]);
	}
	#endregion

	#region wave points
	public void SetActionPoint(Transform actionPoint)
	{
		this.actionPoint = actionPoint;
	}

	public void SetFacingDirection(Transform facing)
	{
		facingDirection = facing;
	}

	public void SetDefendingPoints(Transform[] points)
	{
		defendingPoints = points;
	}

	/// <summary>
	/// While an aim point is set, the player keeps facing it as it moves.
	/// </summary>
	public void SetAimPoint(Transform aimPoint)
	{
		this.aimPoint = aimPoint;
	}

	/// <summary>
	/// The defending point nearest to the player.
	/// </summary>
	public Transform GetCurrentDefendingPoint()
	{
		Transform nearest = null;
		float min = float.MaxValue;
		for (int i = 0; i < defendingPoints.Length; i++)
		{
			float dist = (defendingPoints[i].position - transform.position).sqrMagnitude;
			if (dist < min)
			{
				min = dist;
				nearest = defendingPoints[i];
			}
		}
		return nearest;
	}
	#endregion

	#region moving
	/// <summary>
	/// Walks to target at the agent's speed, facing the aim point if one is set, else the way it
	/// walks unless the agent's rotation is off (a Withdraw wave). IsMoving is true until it arrives.
	/// </summary>
	public void NormalMove(Vector3 target)
	{
		moveTarget = target;
		moving = true;
		StopCoroutine("moveC");
		StartCoroutine("moveC");
	}

	public void DodgeAction(Vector3 target, Transform aimPoint)
	{
		SetAimPoint(aimPoint);
		NormalMove(target);
	}

	public bool IsMoving()
	{
		return moving;
	}

	/// <summary>
	/// True while the current step climbs or drops more than it advances, e.g. onto a ledge.
	/// </summary>
	public bool Jumping()
	{
		return jumping;
	}

	IEnumerator moveC()
	{
		while (true)
		{
			Vector3 diff = moveTarget - transform.position;
			if (diff.magnitude <= ArriveDistance)
			{
				break;
			}
			float speed = mNav.speed > 0 ? mNav.speed : MoveSpeed;
			Vector3 flat = new Vector3(diff.x, 0, diff.z);
			jumping = Mathf.Abs(diff.y) > flat.magnitude;

			float step = speed * Time.deltaTime;
			transform.position = step >= diff.magnitude ? moveTarget : transform.position + diff.normalized * step;

			if (aimPoint != null)
			{
				setYaw(yawTo(aimPoint.position));
			}
			else if (mNav.updateRotation && flat.magnitude > 0.01f)
			{
				setYaw(yawOf(flat));
			}
			yield return null;
		}
		transform.position = moveTarget;
		jumping = false;
		moving = false;
	}
	#endregion

	#region turning
	/// <summary>
	/// Turns the player to look at the wave's facing point at TurnSpeed. A wave without one faces
	/// the way its action point is turned.
	/// </summary>
	public IEnumerator TurningC(Transform facing)
	{
		float targetYaw;
		if (facing != null)
		{
			Vector3 dir = facing.position - transform.position;
			dir.y = 0;
			targetYaw = dir.sqrMagnitude > 0.0001f ? yawOf(dir) : yawOf(facing.forward);
		}
		else
		{
			targetYaw = yawOf(actionPoint.forward);
		}
		while (Mathf.Abs(deltaAngle(playerEulerAngles.y, targetYaw)) > 0.5f)
		{
			float step = TurnSpeed * Time.deltaTime;
			float delta = deltaAngle(playerEulerAngles.y, targetYaw);
			setYaw(playerEulerAngles.y + Mathf.Clamp(delta, -step, step));
			yield return null;
		}
		setYaw(targetYaw);
	}

	/// <summary>
	/// Turns the yaw only, easing towards the target by speed × deltaTime of the remaining angle
	/// each frame.
	/// </summary>
	public IEnumerator FixedYTurningC(Transform target, float speed)
	{
		float targetYaw = yawTo(target.position);
		while (Mathf.Abs(deltaAngle(playerEulerAngles.y, targetYaw)) > 0.5f)
		{
			float delta = deltaAngle(playerEulerAngles.y, targetYaw);
			setYaw(playerEulerAngles.y + delta * Mathf.Clamp01(speed * Time.deltaTime));
			yield return null;
		}
		setYaw(targetYaw);
	}

	/// <summary>
	/// Takes the yaw the player looks along now, drag included, as its base yaw and clears the
	/// horizontal drag, so a turn starts from where the player looks.
	/// </summary>
	public void ResetPlayerRotate()
	{
		playerEulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		getControl().ResetX();
	}

	/// <summary>
	/// Brings the camera back to level and the player back to its base yaw, clearing the drag.
	/// </summary>
	public IEnumerator ResetCamera()
	{
		Transform cam = mainCamera.transform;
		Quaternion camStart = cam.localRotation;
		Quaternion playerStart = transform.rotation;
		Quaternion playerEnd = Quaternion.Euler(playerEulerAngles.x, playerEulerAngles.y, playerEulerAngles.z);
		float elapsed = 0;
		while (elapsed < ResetCameraTime)
		{
			elapsed += Time.deltaTime;
			float t = Mathf.Clamp01(elapsed / ResetCameraTime);
			cam.localRotation = Quaternion.Lerp(camStart, Quaternion.identity, t);
			transform.rotation = Quaternion.Lerp(playerStart, playerEnd, t);
			yield return null;
		}
		cam.localRotation = Quaternion.identity;
		transform.rotation = playerEnd;
		getControl().resetXY();
	}

	/// <summary>
	/// Swings the view onto point over FocusTime: the player's yaw and the camera's pitch. The
	/// camera sway and drag hold still meanwhile (Focusing); afterwards the pitch is handed to the
	/// drag control so the view stays on the point.
	/// </summary>
	public IEnumerator SnipeFocusC(Vector3 point)
	{
		focusing = true;
		Transform cam = mainCamera.transform;
		Vector3 eye = cam.position;
		Vector3 dir = point - eye;
		Vector3 flat = new Vector3(dir.x, 0, dir.z);
		float targetYaw = flat.sqrMagnitude > 0.0001f ? yawOf(flat) : playerEulerAngles.y;
		// A positive pitch looks down.
		float targetPitch = -(float)System.Math.Atan2(dir.y, flat.magnitude) * Mathf.Rad2Deg;

		float startYaw = transform.eulerAngles.y;
		float startPitch = cam.localEulerAngles.x;
		float elapsed = 0;
		while (elapsed < FocusTime)
		{
			elapsed += Time.deltaTime;
			float t = Mathf.Clamp01(elapsed / FocusTime);
			setYaw(startYaw + deltaAngle(startYaw, targetYaw) * t);
			cam.localRotation = Quaternion.Euler(startPitch + deltaAngle(startPitch, targetPitch) * t, 0, 0);
			yield return null;
		}
		setYaw(targetYaw);
		ak_SimpleConctrol ctrl = getControl();
		ctrl.ResetX();
		ctrl.SetY(targetPitch);
		focusing = false;
	}
	#endregion

	/// <summary>
	/// The defend skill: the player's timed crouch.
	/// </summary>
	public void Defend()
	{
		GetComponent<ak_Player>().Defend();
	}

	private void setYaw(float yaw)
	{
		playerEulerAngles = new Vector3(0, yaw, 0);
		transform.rotation = Quaternion.Euler(playerEulerAngles.x, playerEulerAngles.y, playerEulerAngles.z);
	}

	private float yawTo(Vector3 position)
	{
		Vector3 dir = position - transform.position;
		dir.y = 0;
		return dir.sqrMagnitude > 0.0001f ? yawOf(dir) : playerEulerAngles.y;
	}

	private static float yawOf(Vector3 dir)
	{
		return (float)System.Math.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Shortest signed angle from a to b, in -180..180.
	/// </summary>
	private static float deltaAngle(float a, float b)
	{
		float d = (b - a) % 360f;
		if (d > 180f)
		{
			d -= 360f;
		}
		else if (d < -180f)
		{
			d += 360f;
		}
		return d;
	}
}

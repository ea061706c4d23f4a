/*
 * Drives an enemy archer through a loop of states. It idles until the in-game manager reports
 * play, then runs to random waypoints a set number of times, fires its main weapon at the player's
 * camera, vanishes, reappears at a waypoint and runs again. A hit stops the navigation agent and
 * sends it to hide, and death deactivates the object after three seconds. WakeUp refills the
 * waypoint pool from WayPoints, so InitAI, which builds WayPoints from JSON, must run before
 * WakeUp for loaded archers. ExportAsJson and MakeReservedField write the same per-index position
 * strings that InitAI reads back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jalriNor;
using jalriNor.Cs;
using LitJson;
using jalriNor.Unity;

public class ak_ArcherController : ak_AutoCharacterAIBase
{
	public Transform[] WayPoints;
	public float MoveSpeed = 3f;
	public int moveCount = 3;
	public float AfterAttackDelay = 0.5f;
	
	protected string rolePrefix = "Enemy_M_assault";
	/// <summary>
	/// Clip names are rolePrefix plus one of these, e.g. "Enemy_M_assault" + "_run_01" gives
	/// "Enemy_M_assault_run_01".
	/// </summary>
	string strCrouchIdle = "aim_crouch_01", strCrouchDead = "dead_crouch_01", strCrouchShot = "shoot_crouch_01", strCrouchHit = "hit_crouch_01"
		, strStandIdle = "idle_stand_01", strStandAim = "aim_stand_01", strStandDead = "dead_stand_01", strStandShot = "shoot_stand_01", strStandHit = "hit_stand_01"
		, strRun1 = "_run_01", strRun2 = "_run_02", strWalk = "_walk_01";

	ak_Enemy enemy;
	/// <summary>
	/// Waypoints still free to move to; the occupied one is held in currentPoint and goes back to
	/// the pool when the archer leaves it.
	/// </summary>
	List<Transform> validPoints;
	Transform currentPoint;

	protected override void Awake()
	{
		base.Awake();
		enemy = GetComponent<ak_Enemy>();
		nav = GetComponent<UnityEngine.NavMeshAgent>();
	}

	void Start()
	{
		ResetState(CharacterStateEnum.Idle);
	}

	public override void WakeUp ()
	{
		base.WakeUp ();
		if(validPoints == null)
			validPoints = new List<Transform>();
		// Cleared before refilling so that repeated wake-ups don't duplicate waypoints;
		// currentPoint is reset so the first pick returns nothing to the pool.
		validPoints.Clear();
		for(int i = 0; i < WayPoints.Length; i++)
		{
			validPoints.Add(WayPoints[i]);
		}
		currentPoint = null;
		ResetState(CharacterStateEnum.Idle);
	}

	public override IEnumerator StateEnter(ControllerFSMState state)
	{
		// Entries are skipped when the machine's last state was Dead, so no state entered after
		// death plays its actions.
		if(fsmMachine.LastEnum != CharacterStateEnum.Dead)	
		{
			Debug.Log(state.enumValue + "   " + Time.time);
			switch(state.enumValue)
			{
			case CharacterStateEnum.Idle:
				transform.LookAt(player);
				playAni(rolePrefix + strStandIdle, WrapMode.Loop);
				// Polls once per frame until the game is playing, then lets one full idle clip
				// play before moving.
				while(!SingletonScript<ak_InGameManager>.Instance.IsPlaying())
				{
					yield return null;
				}
				yield return new WaitForSeconds(AnimLength(rolePrefix + strStandIdle));
				ChangeState(CharacterStateEnum.FlashMove);
				break;
			case CharacterStateEnum.FlashMove:
				// Each entry makes moveCount moves; the public field keeps its value.
				int movesLeft = moveCount;
				while(movesLeft > 0)
				{
					Vector3 point = getTargetPoint();
					transform.LookAt(new Vector3(point.x, transform.position.y, point.z));
					playAni(rolePrefix + strRun1, WrapMode.Loop);
					nav.speed = MoveSpeed;
					// A hit stops the agent; it moves again only once resumed.
					nav.Resume();
					nav.SetDestination(point);
					// Gives the agent a frame to take the new destination before reachTarget reads
					// remainingDistance.
					yield return null;
					// Each move ends on arrival within stoppingDistance or on death; with
					// moveCount 3 the archer visits three waypoints before attacking.
					while(!enemy.IsDead() && !reachTarget())
					{
						yield return null;
					}
					movesLeft -- ;
				}
				ChangeState(CharacterStateEnum.Attack);
				break;
			case CharacterStateEnum.Attack:
				transform.LookAt(player);
				playAni(rolePrefix + strStandAim, WrapMode.Loop);
				attack();
				// Keeps aiming through the weapon's countdown plus AfterAttackDelay, e.g. 2 s +
				// 0.5 s = 2.5 s, before hiding.
				yield return new WaitForSeconds(weapon.CountDownTime + AfterAttackDelay);
				ChangeState(CharacterStateEnum.Hide);
				break;
			case CharacterStateEnum.Hide:
				float hideTime = 1.5f;
				setModelsVisible(false);
				yield return new WaitForSeconds(hideTime);
				// The position is set directly rather than through the agent, so the archer
				// reappears at the picked waypoint after 1.5 s hidden.
				transform.position = getTargetPoint();
				setModelsVisible(true);
				ChangeState(CharacterStateEnum.FlashMove);
				break;
			case CharacterStateEnum.Hit:
				float knockBackTime = AnimLength(rolePrefix + strStandHit);
				playAni(rolePrefix + strStandHit, WrapMode.Once);
				nav.Stop();
				yield return new WaitForSeconds(knockBackTime);
				ChangeState(CharacterStateEnum.Hide);
				break;
			case CharacterStateEnum.Dead:
				playAni(rolePrefix + strStandDead, WrapMode.Once);
				ak_AIEventsAgent[] eventAgents = GetComponentsInChildren<ak_AIEventsAgent>();
				foreach(ak_AIEventsAgent eventAgent in eventAgents)
				{
					eventAgent.enabled = false;
				}
				if(nav.enabled)
				{
					nav.Stop();
				}
				yield return new WaitForSeconds(3f);
				gameObject.SetActiveRecursively(false);
				break;
			}
		}
	}

	/// <summary>
	/// Picks a random free waypoint and returns the previous one to the pool, so the archer never
	/// picks the point it stands on twice in a row. With a single waypoint the pool is empty once
	/// the archer stands on it, and it stays there.
	/// </summary>
	private Vector3 getTargetPoint()
	{
		if(validPoints.Count == 0)
			return currentPoint.position;
		int index = UnityEngine.Random.Range(0, validPoints.Count);
		Vector3 ret = validPoints[index].transform.position;
		Transform target = validPoints[index];
		validPoints.RemoveAt(index);
		if(currentPoint != null)
			validPoints.Add(currentPoint);
		currentPoint = target;
		return ret;
	}

	/// <summary>
	/// With no agent the archer counts as arrived, so the FlashMove wait loop can't hang.
	/// </summary>
	private bool reachTarget()
	{
		if(nav == null)
			return true;
		return nav.remainingDistance <= nav.stoppingDistance;
	}

	void attack()
	{
		chooseWeapon();
		transform.LookAt(player);
		// The weapon aims at the player's main camera transform, and the shot clip plays in the
		// callback handed to Attack.
		Transform target = player.GetComponent<ak_Player>().mainCamera.transform;
		weapon.Attack(target, delegate()
		{
			playAni(rolePrefix + strStandShot, WrapMode.Once);
		});

	}

	void chooseWeapon()
	{
		weapon = MainWeapon;
	}

	private void setModelsVisible(bool visible)
	{
		for(int i =0; i < animations.Length; i++)
		{
			animations[i].gameObject.SetActiveRecursively(visible);
		}
	}

	public override JsonData ExportAsJson ()
	{
		// Waypoints go under "way_points", keyed "0", "1", ..., with each position as an
		// ak_Vector3 string; when there are no waypoints the key is left out.
		JsonData data = base.ExportAsJson ();
		if(WayPoints.Length>0)
		{
			string waypointString = string.Empty;
			data["way_points"] = new JsonData();
			for(int i= 0;i< WayPoints.Length;i++)
			{
				waypointString = new ak_Vector3(WayPoints[i].transform.position).ToString();
				data["way_points"][i.ToString()] = waypointString;
			}
		}
		return data;
	}

	public override string MakeReservedField ()
	{
		// Uses the same encoding as ExportAsJson but produces a standalone JSON string, and an
		// empty waypoint list writes "way_points" as null.
		JsonData reservedData = new JsonData();
		if(WayPoints.Length>0)
		{
			string waypointString = string.Empty;
			reservedData["way_points"] = new JsonData();
			for(int i= 0;i< WayPoints.Length;i++)
			{
				waypointString = new ak_Vector3(WayPoints[i].transform.position).ToString();
				reservedData["way_points"][i.ToString()] = waypointString;
			}
		}else{
			reservedData["way_points"] = null;
		}
		return reservedData.ToJson();
	}

	public override void InitAI (JsonData data, Transform parent)
	{
		base.InitAI (data, parent);
		// Each point is read by the key i.ToString(), matching the keys both writers emit, so the
		// keys must run from 0 to Count-1 without gaps.
		if(data.Keys.Contains("way_points")&&data["way_points"]!=null)
		{
			GetComponent<ak_ArcherController>().WayPoints = new Transform[data["way_points"].Count];
			GameObject waypoint = null;
			GameObject waypoints = new GameObject("archerWayPoints");
			waypoints.transform.parent = parent;
			for(int i= 0;i< data["way_points"].Count ;i++)
			{
				waypoint = new GameObject("archerWayPoint" + i );
				waypoint.transform.parent = waypoints.transform;
				waypoint.transform.position = new ak_Vector3(data["way_points"][i.ToString()].ToString()).ToVector3();
				GetComponent<ak_ArcherController>().WayPoints[i] = waypoint.transform;
			}
		}
	}
}

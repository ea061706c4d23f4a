using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using jalriNor.Excel;

/// <summary>
/// Base of the enemy AIs: a finite-state machine over the states T, plus the agent's references
/// (entity, player, NavMeshAgent, animations, weapons).
///
/// ChangeState asks for a state. It is taken at once unless the current state's StateEnter
/// coroutine is still running (a knock-back, a clip, a death); then the request waits and is
/// taken when that coroutine ends, the latest request winning. Asking for the state the machine
/// is already in runs StateContinue instead of StateEnter. ResetState always enters the state at
/// once: it drops any waiting request and stops the running coroutine of the state it leaves.
/// Each change runs StateExit for the state left; StateUpdate runs every frame for the current
/// state.
/// </summary>
public class ak_AIControllerBase<T> : MonoBehaviour
{
	/// <summary>
	/// One entered state: its value and the extra arguments given to ChangeState/ResetState.
	/// </summary>
	public class ControllerFSMState
	{
		public T enumValue { get; private set; }
		public object[] messageParams { get; internal set; }

		public ControllerFSMState(T enumValue, object[] messageParams)
		{
			this.enumValue = enumValue;
			this.messageParams = messageParams;
		}
	}

	/// <summary>
	/// The machine: the current and previous states, the running enter coroutine and the request
	/// waiting for it.
	/// </summary>
	public class ControllerFSM
	{
		private readonly ak_AIControllerBase<T> owner;
		private ControllerFSMState pending;
		private int generation;
		private bool entering;

		public T LastEnum { get; private set; }
		public T CurrentEnum { get; private set; }
		public ControllerFSMState CurrentState { get; private set; }

		public ControllerFSM(ak_AIControllerBase<T> owner)
		{
			this.owner = owner;
		}

		public void Change(T state, object[] messages)
		{
			if (entering)
			{
				pending = new ControllerFSMState(state, messages);
				return;
			}
			if (CurrentState != null && EqualityComparer<T>.Default.Equals(state, CurrentEnum))
			{
				CurrentState.messageParams = messages;
				run(owner.StateContinue(CurrentState), generation, false);
				return;
			}
			enter(state, messages);
		}

		/// <summary>
		/// Forgets every state: the machine starts again from the default state and the
		/// coroutines of the old states stop.
		/// </summary>
		public void Clear()
		{
			generation++;
			pending = null;
			entering = false;
			CurrentState = null;
			LastEnum = default(T);
			CurrentEnum = default(T);
		}

		public void Reset(T state, object[] messages)
		{
			pending = null;
			enter(state, messages);
		}

		private void enter(T state, object[] messages)
		{
			// A new generation ends every coroutine still running for the state being left.
			generation++;
			if (CurrentState != null)
			{
				run(owner.StateExit(CurrentState), -1, false);
			}
			LastEnum = CurrentEnum;
			CurrentEnum = state;
			CurrentState = new ControllerFSMState(state, messages);
			entering = true;
			run(owner.StateEnter(CurrentState), generation, true);
		}

		/// <summary>
		/// The first step runs now, like a started coroutine; the rest runs on the frame loop and
		/// stops when the state changes (generation -1 never stops).
		/// </summary>
		private void run(IEnumerator routine, int gen, bool isEnter)
		{
			if (!routine.MoveNext())
			{
				finished(gen, isEnter);
				return;
			}
			owner.StartCoroutine(follow(routine, gen, isEnter));
		}

		private IEnumerator follow(IEnumerator routine, int gen, bool isEnter)
		{
			yield return routine.Current;
			while (alive(gen) && routine.MoveNext())
			{
				yield return routine.Current;
			}
			finished(gen, isEnter);
		}

		private bool alive(int gen)
		{
			return gen == -1 || gen == generation;
		}

		private void finished(int gen, bool isEnter)
		{
			if (!isEnter || gen != generation)
				return;
			entering = false;
			if (pending != null)
			{
				ControllerFSMState next = pending;
				pending = null;
				Change(next.enumValue, next.messageParams);
			}
		}
	}

	/// <summary>
	/// Mirror of the state, written by the subclasses as they enter states and read by the event
	/// agent.
	/// </summary>
	[HideInInspector]
	public T currentEnum;

	protected ControllerFSM fsmMachine { get; private set; }
	protected ak_BaseGameEntity entity { get; private set; }
	protected NavMeshAgent nav { get; set; }
	protected Animation[] animations { get; private set; }
	protected AnimationWrapper animationController { get; private set; }
	protected ak_EnemyWeapon weapon { get; set; }
	public ak_EnemyWeapon MainWeapon { get; private set; }

	private ak_EnemyWeapon[] weapons = new ak_EnemyWeapon[0];
	private bool weaponsConfigured = false;
	private Transform playerTrans;

	/// <summary>
	/// The player's transform (the object tagged Player), found when first needed.
	/// </summary>
	protected Transform player
	{
		get
		{
			if (playerTrans == null)
			{
				playerTrans = GameObject.FindGameObjectWithTag("Player").transform;
			}
			return playerTrans;
		}
	}

	protected virtual void Awake()
	{
		entity = GetComponent<ak_BaseGameEntity>();
		nav = GetComponent<NavMeshAgent>();
		animations = GetComponentsInChildren<Animation>();
		animationController = new AnimationWrapper(animations);
		weapons = GetComponentsInChildren<ak_EnemyWeapon>();
		MainWeapon = weapons.Length > 0 ? weapons[0] : null;
		fsmMachine = new ControllerFSM(this);
	}

	/// <summary>
	/// Starts the AI when its spawn point brings it in: the machine starts afresh, the agent is
	/// switched on and the weapons take their values from EnemyWeaponConfig.
	/// </summary>
	public virtual void WakeUp()
	{
		enabled = true;
		fsmMachine.Clear();
		nav.enabled = true;
		configureWeapons();
	}

	protected virtual void Update()
	{
		if (fsmMachine.CurrentState != null)
		{
			StateUpdate(fsmMachine.CurrentState);
		}
	}

	#region FSM
	public void ChangeState(T state, params object[] messages)
	{
		fsmMachine.Change(state, messages);
	}

	public void ResetState(T state, params object[] messages)
	{
		fsmMachine.Reset(state, messages);
	}

	public virtual IEnumerator StateEnter(ControllerFSMState state)
	{
		yield break;
	}

	public virtual IEnumerator StateContinue(ControllerFSMState state)
	{
		yield break;
	}

	public virtual IEnumerator StateExit(ControllerFSMState state)
	{
		yield break;
	}

	public virtual void StateUpdate(ControllerFSMState state)
	{
	}
	#endregion

	#region Animations
	protected void playAni(string name, WrapMode mode)
	{
		animationController.Play(name, mode);
	}

	/// <summary>
	/// Length in seconds of the named clip, 0 when no animation has it.
	/// </summary>
	protected float AnimLength(string name)
	{
		for (int i = 0; i < animations.Length; i++)
		{
			if (animations[i].GetClip(name) != null)
				return animations[i][name].length;
		}
		return 0;
	}
	#endregion

	#region Weapons
	/// <summary>
	/// Takes the first weapon that reaches the target (the attack target or the player), or the
	/// main weapon.
	/// </summary>
	protected void ChooseWeapon()
	{
		weapon = MainWeapon;
		Transform target = attackTargetTransform();
		for (int i = 0; i < weapons.Length; i++)
		{
			if (weapons[i].TargetInRange(target))
			{
				weapon = weapons[i];
				break;
			}
		}
	}

	/// <summary>
	/// True when the living entity holds a ready weapon that reaches the target (the player when
	/// target is null).
	/// </summary>
	protected bool CanAttack(Transform target)
	{
		if (entity.IsDead() || !weapon.IsReady)
			return false;
		return weapon.TargetInRange(target != null ? target : player);
	}

	/// <summary>
	/// Stops the clips the current weapon is playing.
	/// </summary>
	public virtual void StopWeaponAni()
	{
		if (weapon == null)
			return;
		Animation[] weaponAnis = weapon.GetComponentsInChildren<Animation>();
		for (int i = 0; i < weaponAnis.Length; i++)
		{
			weaponAnis[i].Stop();
		}
	}

	private Transform attackTargetTransform()
	{
		ak_Character character = entity as ak_Character;
		if (character != null && !string.IsNullOrEmpty(character.AttackTargetId))
		{
			Transform target = jalriNor.Unity.SingletonScript<ak_InGameManager>.Instance.GetEnemyById(character.AttackTargetId);
			if (target != null)
				return target;
		}
		return player;
	}

	private void configureWeapons()
	{
		if (weaponsConfigured)
			return;
		weaponsConfigured = true;
		for (int i = 0; i < weapons.Length; i++)
		{
			weapons[i].Init(ak_GameData.Instance.GetEnemyWeaponInfo(weapons[i].WeaponId));
		}
	}
	#endregion

	/// <summary>
	/// Turns to face the player, keeping upright.
	/// </summary>
	public void LookAtPlayer()
	{
		Vector3 target = player.position;
		target.y = transform.position.y;
		transform.LookAt(target);
	}
}

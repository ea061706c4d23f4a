/*
 * Base for event-driven enemy AI: Awake fetches an optional ak_AIEventsAgent, and WakeUp starts
 * its loop and re-parents the object. The helpers drive the navigation agent and route hits into
 * the Hit state.
 */
using UnityEngine;
using jalriNor.Unity;

public class ak_TriggeredAI : ak_AIControllerBase<CharacterStateEnum>
{
    public bool ShouldFightBackWhileHit = false;
    protected ak_AIEventsAgent eventAgent;
    #region FSM Config
    public float WalkSpeed = 0.5f;
    public float MoveSpeed = 2.0f;
    #endregion
	
	protected override void Awake()
	{
		base.Awake();
        eventAgent = GetComponent<ak_AIEventsAgent>();
	}
	
	public override void WakeUp ()
	{
		base.WakeUp ();

        if (eventAgent != null)
        {
            eventAgent.StartEventsLoop();
        }

        // Re-parents only when the entity's ParentEntityId resolves to a transform; otherwise the
        // current parent stays.
        Transform entityTransform = SingletonScript<ak_InGameManager>.Instance.GetEntityById(entity.ParentEntityId);
        if (entityTransform != null)
        {
            transform.parent = entityTransform;
        }
    }
    public void SetMoveTarget(Vector3 target, bool isWalk = false)
    {
        // isWalk selects WalkSpeed (default 0.5) or MoveSpeed (default 2.0).
        nav.speed = isWalk ? WalkSpeed : MoveSpeed;
        // StopNavigation stopped the agent after the last move; it moves again only once resumed.
        nav.Resume();
        nav.SetDestination(target);
    }
    #region Act actions
    public bool ReachedGoal()
    {
        return nav.remainingDistance <= nav.stoppingDistance;
    }

    public void StopNavigation()
    {
        if (nav != null && nav.enabled)
        {
            nav.Stop();
        }
    }
    #endregion
    #region Effects
    public virtual void HittedEffect()
    {
        if(entity.IsDead())
            return;
		
		// With fight-back on, the event loop stops and Hit is reset, then switched at once to
		// Attack; otherwise only Hit is set.
		if(ShouldFightBackWhileHit == true)
		{
			if(eventAgent != null)
				eventAgent.StopEventsLoop();			
			ResetState(CharacterStateEnum.Hit);
			ChangeState(CharacterStateEnum.Attack);
		}
		else
		{
			ResetState(CharacterStateEnum.Hit);
		}
    }
    #endregion
}

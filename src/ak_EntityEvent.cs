using UnityEngine;

/// <summary>
/// One step of an ak_AIEventsAgent event queue: what to do (Type), for how long in seconds
/// (Duration), an optional clip name (Param), an optional waypoint (MoveTarget) and, for
/// SubEvents, the nested agent that runs the sub queue (SubAgent).
/// </summary>
[System.Serializable]
public class ak_EntityEvent
{
	public EntityEventType Type;
	public float Duration;
	public string Param = string.Empty;
	public Transform MoveTarget;
	public ak_AIEventsAgent SubAgent;
}

/// <summary>
/// Kinds of ak_EntityEvent run by ak_AIEventsAgent. Level files and SpawnItemConfig.ai_events store
/// the integer value ("type"), so the order is part of the file format: Delay 0, Move 1, Walk 2,
/// MoveToRamdomTarget 3, Attack 4, LeftSideAttackLoop 5, RightSideAttackLoop 6, Defend 7,
/// PlayAnimation 8, PlayRandomIdle 9, SubEvents 10.
/// </summary>
public enum EntityEventType
{
	Delay,
	Move,
	Walk,
	MoveToRamdomTarget,
	Attack,
	LeftSideAttackLoop,
	RightSideAttackLoop,
	Defend,
	PlayAnimation,
	PlayRandomIdle,
	SubEvents,
}

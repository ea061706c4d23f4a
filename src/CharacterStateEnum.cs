/// <summary>
/// FSM states of the enemy AIs. Null is the default and means "no previous state".
/// </summary>
public enum CharacterStateEnum
{
	Null,
	Idle,
	Crouch,
	Walk,
	Move,
	Attack,
	Hit,
	Dead,
	PlayAnimation,
	FlashMove,
	Hide,
}

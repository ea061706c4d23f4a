/// <summary>
/// Mission role of a character, parsed from SpawnItemConfig.mission_type as an integer, so the
/// order is part of the data: 0 is None (the default), 1 is KillSilently (must be killed unseen).
/// </summary>
public enum CharacterMissionEnum
{
	None,
	KillSilently,
}

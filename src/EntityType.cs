/// <summary>
/// Side of an entity, parsed by name from SpawnItemConfig.entity_type. An empty value counts as
/// Unkown (the spelling the callers use).
/// </summary>
public enum EntityType
{
	Unkown,
	Friend,
}

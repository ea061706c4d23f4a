/// <summary>
/// How a spawn point is met. Level files do not store it, so every generated point keeps the
/// default, SpawnOnContact: a place the player can turn to in a Twoway wave.
/// </summary>
public enum SpawnType
{
	SpawnOnContact,
}

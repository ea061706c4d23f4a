/// <summary>
/// Kinds of damage. Normal is the default everywhere; vehicles only take Explosive damage.
/// </summary>
public enum DamageType
{
	Normal,
	Explosive,
}

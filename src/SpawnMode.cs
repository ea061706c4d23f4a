/// <summary>
/// Spawn point mode, stored as an integer in level files ("mode"): 0 is Default (the preset
/// enemies are activated once each, in order, so they can be counted), 1 is Inifity (Enemys[0] is
/// cloned until LimitedTime).
/// </summary>
public enum SpawnMode
{
	Default,
	Inifity,
}

/// <summary>
/// Rank of an enemy. Normal is the default; Elite uses the elite health value and Boss posts
/// ak_BossHurt when damaged.
/// </summary>
public enum EnemyType
{
	Normal,
	Elite,
	Boss,
}

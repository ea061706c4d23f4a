/// <summary>
/// Stage skill; StageConfig.skill stores the value as a number ("0" or "0_3").
/// </summary>
public enum SkillType
{
	Defend = 0,
	SlowMotion = 1,
}

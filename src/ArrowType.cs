/// <summary>
/// Arrow kinds. The values are stored as integers in StageConfig.arrow_types, index BowList and
/// ArrowList, and form the HUD sprite names "specialArrow{n}_icon"; P_weapon_01..04 are the
/// upgrade rows of these four in this order.
/// </summary>
public enum ArrowType
{
	NormalShot = 0,
	ExplosiveShot = 1,
	SplitShot = 2,
	Penetration = 3,
}

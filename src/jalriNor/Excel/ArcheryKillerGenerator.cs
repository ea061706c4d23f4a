/*
 * Declares the sixteen row classes of the game database, each paired with the Resources path of
 * the JSON asset that holds its seed rows.
 */
using jalriNor.Datas.Sqlites.Orm;

namespace jalriNor.Excel
{
	/// <summary>
	/// The tables of game.db; the seed rows of each are the JSON TextAsset Resources/Tables/&lt;table&gt;.
	/// </summary>
	public partial class ArcheryKillerGenerator
	{
		protected override void DeclareTables()
		{
			// Each path ends in the class name, which TableInfo also uses as the table name, so a
			// seed asset and its table share one name.
			Table<StageConfig>("Tables/StageConfig");
			Table<StarCondConfig>("Tables/StarCondConfig");
			Table<RewardConfig>("Tables/RewardConfig");
			Table<ItemConfig>("Tables/ItemConfig");
			Table<LevelupConfig>("Tables/LevelupConfig");
			Table<WeaponInfo>("Tables/WeaponInfo");
			Table<UpgradeConfig>("Tables/UpgradeConfig");
			Table<SpawnItemConfig>("Tables/SpawnItemConfig");
			Table<EnemyParament>("Tables/EnemyParament");
			Table<EnemyWeaponConfig>("Tables/EnemyWeaponConfig");
			Table<DamageRateConfig>("Tables/DamageRateConfig");
			Table<DailyRewardInfo>("Tables/DailyRewardInfo");
			Table<LtoInfo>("Tables/LtoInfo");
			Table<Achievements>("Tables/Achievements");
			Table<Bucks>("Tables/Bucks");
			Table<Golds>("Tables/Golds");
		}
	}
}

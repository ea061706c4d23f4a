/*
 * Gives the game one entry point to its SQLite tables, holding both static configuration (stages,
 * levels, upgrades) and saved player state (item counts, weapons, achievements). The first read of
 * Instance runs init, which groups stages by chapter and seeds GameContext counters. Most lookups
 * reload the whole table through SelectAll, scan it linearly and return null when no id matches.
 * Item changes go through UpdateItemConfig, which saves the row, posts an event and logs currency.
 * UseEnergy and the timer handler registered in init together run the energy refill loop.
 */
using UnityEngine;
using System.Collections.Generic;
using jalriNor.Cs;
using jalriNor.Excel;
using jalriNor.Unity;
using jalriNor.Datas.Sqlites;
using jalriNor.Datas.Sqlites.Orm;

public class ak_GameData : SqliteOrmModel {

	public const string DATABASE_NAME = "game.db";
	
	public const string BUCKS_ID = "item01";
	
	public const string GOLDS_ID = "item02";
	
	public const string EXP_ID = "item03";
	
	public const string ENERGY_ID = "item04";
	
	/// <summary>
	/// Used when a refill timer starts; each time that timer expires, one energy point is added.
	/// </summary>
	public const int ENERGY_REFILL_TIME = 6;
	
	public const string TIMER_ENERGY = "TIMER_ENERGY";
	
	protected override string GetDbName() {
		return DATABASE_NAME;
	}
	
	private static Generator sGenerator;
	
	/// <summary>
	/// The generator is kept in a static field, so every call after the first returns the same
	/// ArcheryKillerGenerator object.
	/// </summary>
	protected override Generator NewGenerator() {
	
		if(sGenerator == null) {
			sGenerator = new ArcheryKillerGenerator();	
		}
		return sGenerator;	
	}
	
	/// <summary>
	/// Highest chapter number seen while init groups stages. It starts at 1, so it stays at 1 or
	/// more even if no chapter parses higher.
	/// </summary>
	public int MAX_CHAPTER_ID = 1;
	
	private static ak_GameData sInstance;
	
	/// <summary>
	/// Created lazily on first read. That first construction runs init and so queries the database.
	/// </summary>
	public static ak_GameData Instance {
		get {
			if(sInstance == null) {
				sInstance = new ak_GameData();	
			}
			return sInstance;	
		}	
	}
	
	private bool inited = false;
	
	/// <summary>
	/// Stages keyed by chapter_id, each list in SelectAll order. It is filled only by init.
	/// </summary>
	private Dictionary<string, List<StageConfig>> chapterStageList;
	private ak_GameData() {
		if(inited) {
			return;	
		}
		init();
		inited = true;
		
	}
	
	/// <summary>
	/// Must run before any chapter lookup. It also publishes the cleared-stage count, equipped bow
	/// id and owned-bow count to GameContext, initialises every achievement row, and hooks the
	/// energy timer.
	/// </summary>
	private void init () {
		chapterStageList = new Dictionary<string, List<StageConfig>>();
		
		List<StageConfig> stages = SelectAll<StageConfig>();
		
		int achv_cleared_stage = 0;
		for(int i = 0, len = stages.Count; i < len; ++ i){
			List<StageConfig> chapterStages;
			if(!chapterStageList.TryGetValue(stages[i].chapter_id,out chapterStages)){
				chapterStages = new List<StageConfig>();
				string chapterId = stages[i].chapter_id;
				chapterStageList.Add(stages[i].chapter_id,chapterStages);
				// The text after the first seven characters of chapter_id is parsed as the chapter
				// number, and int.Parse throws if it is not an integer. Example: a tail of 3 with
				// MAX_CHAPTER_ID at 1 raises it to 3.
				int chapterNum = int.Parse(chapterId.Substring(7));
				MAX_CHAPTER_ID = Mathf.Max(chapterNum,MAX_CHAPTER_ID);
			}
			chapterStages.Add(stages[i]);
			if(stages[i].StageCleared()){
				achv_cleared_stage++;	
			}
				
		}
		Singleton<GameContext>.Instance.achv_cleared_stage = achv_cleared_stage;
		List<Achievements> achvs = GetAchievements();
		for(int i=0, len= achvs.Count; i < len; ++ i) {
			achvs[i].Init();	
		}
		List<WeaponInfo> bows = GetWeaponInfos();
		// Weapon rows from index 4 onward are treated as bows, since the first four are the arrow
		// rows, as in IsArrowUpgradeAvailable. The first equipped bow found wins.
		for(int i=4, len = bows.Count; i < len; ++ i) {
			if(bows[i].equipped){
				Singleton<GameContext>.Instance.player_equiped_bow = bows[i].id;
				break;
			} 
		}
		Singleton<GameContext>.Instance.achv_bow_owned = CalcBowOwnedCount();
		// Each run-out of the refill timer gives one point back; UseEnergy(0) starts the next one.
		ak_EventManager.Instance.Register<BgTimer>(timer => { if(timer.key.Equals(TIMER_ENERGY)) { UpdateItemConfig(ENERGY_ID, 1, true); UseEnergy(0); } });
	}
	
	/// <summary>
	/// Searches all stages regardless of chapter.
	/// </summary>
	public StageConfig GetStageConfig(string stageId) {
		List<StageConfig> stages = GetStages();
		for(int i = 0, len = stages.Count; i < len; ++ i) {
			StageConfig stage = stages[i];
			if(stage.id.Equals(stageId)) {
				return stage;
			}
		}
		return null;	
	}
	
	/// <summary>
	/// Searches only the cached list of the given chapter, so a stage from another chapter gives
	/// null. An unknown chapterId throws from the dictionary indexer.
	/// </summary>
	public StageConfig GetStageConfig(string chapterId, string stageId) {
		List<StageConfig> stages = GetChapterStages(chapterId);
		for(int i = 0, len = stages.Count; i < len; ++ i) {
			StageConfig stage = stages[i];
			if(stage.id.Equals(stageId)) {
				return stage;
			}
		}
		return null;	
	}
	
	public List<StageConfig> GetStages() {
		return SelectAll<StageConfig>();
	}
	
	public List<StageConfig> GetChapterStages(string chapterId) {
		return chapterStageList[chapterId];
	}
	
	/// <summary>
	/// Returns the first uncleared stage in table order, or the last stage when all are cleared.
	/// Example: with three stages and the first two cleared, max stops at 2 and gives stages[2].
	/// With all three cleared, max reaches 3 and stages[2] is returned too.
	/// </summary>
	public StageConfig GetMaxStage() {
		List<StageConfig> stages = GetStages();
		int max = 0;
		while(max < stages.Count) {
			if(!stages[max].StageCleared()) {
				break;	
			}
			max ++;
		}
		return max==stages.Count?stages[max-1]:stages[max];
	}
	
	/// <summary>
	/// Opening follows table order. The id "stage1" is always open, any other stage is open only
	/// when the row just before it is cleared, and an id not in the table gives false.
	/// </summary>
	public bool StageOpened(StageConfig stage) {		
		if(stage.id.Equals("stage1"))	{
			return true;
		}
		List<StageConfig> stages = GetStages();
		for(int i=0, len = stages.Count; i < len; ++ i) {
			if(stage.id.Equals(stages[i].id)) {
				return stages[i-1].StageCleared();	
			}
		}
		
		return false;
	}
	
	public SpawnItemConfig GetSpawnItemInfo(string spawnId) {
		List<SpawnItemConfig> items = SelectAll<SpawnItemConfig>();
		for(int i = 0, len = items.Count; i < len; ++i) {
			SpawnItemConfig item = items[i];
			if(item.id.Equals(spawnId)) {
				return item;	
			}
		}
		return null;	
	}
	
	public EnemyWeaponConfig GetEnemyWeaponInfo(string weaponId) {
		List<EnemyWeaponConfig> weapons = SelectAll<EnemyWeaponConfig>();
		for(int i = 0, len = weapons.Count; i < len; ++i) {
			EnemyWeaponConfig weapon = weapons[i];
			if(weapon.id.Equals(weaponId)) {
				return weapon;	
			}
		}
		return null;	
	}
	
	public StarCondConfig GetStarCond(string condId) {
		List<StarCondConfig> conds = SelectAll<StarCondConfig>();
		for(int i = 0, len = conds.Count; i < len; ++i) {
			StarCondConfig cond = conds[i];
			if(cond.id.Equals(condId)) {
				return cond;	
			}
		}
		return null;	
	}
	
	// Levelup related methods .....................
	
	public int CurrentExp() {
		return GetItemConfig(EXP_ID).count;
	}
	
	public LevelupConfig GetCurrentLevelup() {
		ItemConfig expConfig = GetItemConfig(EXP_ID);
		return GetLeveupByExp(expConfig.count);	
	}
	
	/// <summary>
	/// Relies on rows being ordered by ascending exp threshold. Scanning from the end, it returns
	/// the highest level whose threshold is at or below exp. Example with thresholds 0, 100 and
	/// 250: exp 120 gives the 100 row, and exp below every threshold gives the first row.
	/// </summary>
	public LevelupConfig GetLeveupByExp(int exp) {
		List<LevelupConfig> levelups = GetLevelups();
		for(int i = levelups.Count - 1; i >= 0; --i) {
			LevelupConfig level = levelups[i];
			if(exp >= level.exp) {
				return level;	
			}
		}	
		return levelups[0];
	}
	
	public LevelupConfig GetNextLevelup() {
		ItemConfig expConfig = GetItemConfig(EXP_ID);
		return GetNextLevelupByExp(expConfig.count);	
	}
	
	/// <summary>
	/// Returns the first row whose threshold exceeds exp, i.e. the level still to reach. With
	/// thresholds 0, 100 and 250, exp 120 gives 250. At or past the last threshold it returns the
	/// first row.
	/// </summary>
	public LevelupConfig GetNextLevelupByExp(int exp) {
		List<LevelupConfig> levelups = GetLevelups();
		for(int i = 0, len = levelups.Count; i < len; ++i) {
			LevelupConfig level = levelups[i];
			if(exp < level.exp) {
				return level;	
			}
		}	
		return levelups[0];
	}	
	
	//.............................................
	
	public void UpdateItemConfig(string id, int amount, bool limited = true) {
		ItemConfig item = GetItemConfig(id);
		if(item == null) {
			return;
		}	
		item.count += amount;
		if(limited) {
			item.count = Mathf.Max(0, Mathf.Min(item.count, item.count_limit));	
		}
		Update<ItemConfig>(item);		
		ak_EventManager.Instance.Post<ItemConfig>(item);
		if(id.Equals(BUCKS_ID)) {
			if(amount > 0) {
				Singleton<FlurryLogger>.Instance.Money_Get(amount);	
			} else {
				Singleton<FlurryLogger>.Instance.Money_Cost(Mathf.Abs(amount));
			}
		} else if(id.Equals(GOLDS_ID)){
			if(amount > 0) {
				Singleton<FlurryLogger>.Instance.Crystal_Get(amount);	
			} else {
				Singleton<FlurryLogger>.Instance.Crystal_Cost(Mathf.Abs(amount));
			}
		}
	}
	
	public ItemConfig GetItemConfig(string itemId) {
		List<ItemConfig> items = SelectAll<ItemConfig>();
		for(int i = 0, len = items.Count; i < len; ++ i) {
			ItemConfig item = items[i];
			if(item.id.Equals(itemId)) {
				return item;	
			}
		}
		return null;
	}
	
	public RewardConfig GetRewardConfig(string rewardId) {
		List<RewardConfig> rewards = SelectAll<RewardConfig>();
		for(int i = 0, len = rewards.Count; i < len; ++ i) {
			RewardConfig reward = rewards[i];
			if(reward.id.Equals(rewardId)) {
				return reward;	
			}
		}
		return null;
	}	
	
	public List<LevelupConfig> GetLevelups() {
		return SelectAll<LevelupConfig>();
	}
	
	public LevelupConfig GetLevelupInfo(string levelupId) {
		List<LevelupConfig> levelups = SelectAll<LevelupConfig>();
		for(int i = 0, len = levelups.Count; i < len; ++ i) {
			LevelupConfig level = levelups[i];
			if(level.id.Equals(levelupId)) {
				return level;	
			}
		}
		return null;
	}
	
	public List<WeaponInfo> GetWeaponInfos() {
		return SelectAll<WeaponInfo>();
	}
	
	public WeaponInfo GetWeaponInfo(string weaponId) {
		List<WeaponInfo> weapons = SelectAll<WeaponInfo>();
		for(int i = 0, len = weapons.Count; i < len; ++ i) {
			WeaponInfo weapon = weapons[i];
			if(weapon.id.Equals(weaponId)) {
				return weapon;	
			}
		}
		return null;	
	}
	
	/// <summary>
	/// Matches against the id stored in the player_equiped_bow key-value preference. If no weapon
	/// row has that id, the preference is rewritten to P_weapon_05 and that row is returned.
	/// </summary>
	public WeaponInfo GetEquipedBowInfo() {
		List<WeaponInfo> weapons = GetWeaponInfos();
		string bowId = Singleton<GameContext>.Instance.GetKvPref<string>("player_equiped_bow");		
		for(int i = 0,len = weapons.Count; i < len; ++ i) {
			if(weapons[i].id.Equals(bowId)){
				return weapons[i];	
			}
		}
		Singleton<GameContext>.Instance.SetKvPref<string>("player_equiped_bow", "P_weapon_05");
		return GetWeaponInfo("P_weapon_05");
	}
	
	/// <summary>
	/// Unlocks and saves each locked weapon with a nonzero unlock_level at or below level. An
	/// unlock_level of 0 means this path never unlocks the weapon.
	/// </summary>
	public void UnlockWeaponOnLevelup(int level) {
		List<WeaponInfo> weapons = GetWeaponInfos();
		for(int i=0, len = weapons.Count; i < len; ++ i) {
			if(weapons[i].locked && weapons[i].unlock_level != 0 && weapons[i].unlock_level <= level) {
				weapons[i].locked = false;
				Update<WeaponInfo>(weapons[i]);
			}			
		}
	}
	
	/// <summary>
	/// The item row and the weapon row share the same id, and both must exist. Nothing changes if
	/// the item is already held or the weapon is already unlocked. Otherwise the count is set to 1,
	/// the weapon is unlocked, and the bow achievement gets the new owned count.
	/// </summary>
	public void UnlockWeapon(string weaponId) {
		ItemConfig item = GetItemConfig(weaponId);
		WeaponInfo weapon = GetWeaponInfo(weaponId);
		if(item.count >= 1 || !weapon.locked) {
			return;	
		}
		item.count = 1;
		Update<ItemConfig>(item);
		weapon.locked = false;
		Update<WeaponInfo>(weapon);
		
		Achievements.UpdateAchievementData(AchievementType.Bow, CalcBowOwnedCount());
	}
	
	public int CalcBowOwnedCount() {
		int count = 0;
		List<WeaponInfo> infos = GetWeaponInfos();
		for(int i = 4, len = infos.Count; i < len; ++ i) {
			if(!infos[i].locked) {
				count ++;	
			}	
		}
		return count;
	}
	
	// upgrade related methods .....................
	
	public static string GetUpgradeId(WeaponInfo weaponInfo) {
		return GetUpgradeId(weaponInfo.type, weaponInfo.level);
	}
	
	/// <summary>
	/// Builds the upgrade id as type, underscore, level: type "X" at level 3 gives "X_3".
	/// </summary>
	public static string GetUpgradeId(string type, int level) {
		return string.Format (string.Format ("{0}_{1}", type, level));
	}
	
	public List<UpgradeConfig> GetUpgradeInfos() {
		return SelectAll<UpgradeConfig>();	
	}
	
	public UpgradeConfig GetUpgradeInfo(string type, int level) {
		string id = GetUpgradeId(type, level);
		return GetUpgradeInfo(id);
	}
	
	public UpgradeConfig GetUpgradeInfo(WeaponInfo weaponInfo) {
		string id = GetUpgradeId(weaponInfo);
		return GetUpgradeInfo(id);
	}
	
	public UpgradeConfig GetUpgradeInfo(string id) {
		List<UpgradeConfig> infos = SelectAll<UpgradeConfig>();	
		for(int i = 0, len = infos.Count; i < len; ++ i) {
			UpgradeConfig info = infos[i];
			if(info.id.Equals(id)) {
				return info;	
			}
		}
		return null;
	}
	
	public UpgradeConfig GetEquipedBowUpgrade() {
		WeaponInfo weaponInfo = GetEquipedBowInfo();
		string id = string.Format(string.Format("{0}_{1}", weaponInfo.type, weaponInfo.level));
		return GetUpgradeInfo(id);		
	}
	
	/// <summary>
	/// Maps each arrow type to its arrow weapon row and looks up that weapon's current upgrade.
	/// Returns null if the weapon row is missing.
	/// </summary>
	public UpgradeConfig GetArrowUpgrade(ArrowType type) {
		string weaponId = string.Empty;
		switch(type) {
		case ArrowType.NormalShot:
			weaponId = "P_weapon_01";
			break;
		case ArrowType.ExplosiveShot:
			weaponId = "P_weapon_02";
			break;
		case ArrowType.SplitShot:
			weaponId = "P_weapon_03";
			break;
		case ArrowType.Penetration:
			weaponId = "P_weapon_04";
			break;		
		}
		UpgradeConfig upgrade = null;
		WeaponInfo weaponInfo = GetWeaponInfo(weaponId);
		if(weaponInfo != null) {
			string id = string.Format("{0}_{1}", weaponInfo.type, weaponInfo.level);
			upgrade = GetUpgradeInfo(id);
		}
		return upgrade;
	}	
	
	
	/// <summary>
	/// Power is 10 × the bow's base_atk × the four arrows' arrow_atk weighted 0.5, 0.2, 0.2 and
	/// 0.05. Example: base_atk 2 and every arrow_atk 10 give 10 × 2 × 9.5 = 190.
	/// </summary>
	public float CalcPower(WeaponInfo bow) {
		UpgradeConfig upBow = GetUpgradeInfo(bow);
		UpgradeConfig upArrow1 = GetUpgradeInfo(GetWeaponInfo("P_weapon_01"));
		UpgradeConfig upArrow2 = GetUpgradeInfo(GetWeaponInfo("P_weapon_02"));
		UpgradeConfig upArrow3 = GetUpgradeInfo(GetWeaponInfo("P_weapon_03"));
		UpgradeConfig upArrow4 = GetUpgradeInfo(GetWeaponInfo("P_weapon_04"));
		return 10 * (upBow.base_atk * (upArrow1.arrow_atk * 0.5f + upArrow2.arrow_atk * 0.2f + upArrow3.arrow_atk * 0.2f + upArrow4.arrow_atk * 0.05f));
	}
	
	/// <summary>
	/// Preview of the same formula. weapons[0] must be the bow and weapons[1..4] the arrows in the
	/// order above. next[i] true raises that weapon one level, capped at max_level. next needs at
	/// least as many entries as weapons.
	/// </summary>
	public float CalcPower(List<WeaponInfo> weapons, List<bool> next) {
		List<UpgradeConfig> ups = new List<UpgradeConfig>();
		for(int i=0, len = weapons.Count; i < len; ++i) {
			int level = next[i]?weapons[i].level+1:weapons[i].level;
			level = Mathf.Min(level, weapons[i].max_level);
			ups.Add(GetUpgradeInfo(weapons[i].type, level));
		}
		return 10 * (ups[0].base_atk * (ups[1].arrow_atk * 0.5f + ups[2].arrow_atk * 0.2f + ups[3].arrow_atk * 0.2f + ups[4].arrow_atk * 0.05f));
	}
	
	public bool IsUpgradeAvailable () {
		return IsArrowUpgradeAvailable() | IsBowUpgradeAvailable();	
	}
	
	public bool IsArrowUpgradeAvailable() {
		List<WeaponInfo> weapons = GetWeaponInfos();
		for(int i = 0; i <= 3; ++i) {
			if(weapons[i].IsUpgradeAvailable()) {
				return true;	
			}	
		}
		return false;
	}
	
	public bool IsBowUpgradeAvailable() {
		List<WeaponInfo> weapons = GetWeaponInfos();
		for(int i = 4, len = weapons.Count; i < len; ++i) {
			if(weapons[i].IsUpgradeAvailable()) {
				return true;	
			}	
		}
		return false;
	}
	
	// Daily reward related method .................
	
	public DailyRewardInfo GetDailyRewardInfo(string id) {
		List<DailyRewardInfo> infos = SelectAll<DailyRewardInfo>();
		for(int i = 0, len = infos.Count; i < len; ++i) {
			DailyRewardInfo info = infos[i];
			if(info.id.Equals(id)) {
				return info;	
			}
		}
		return null;
	}
	
	public List<DailyRewardInfo> GetDailyRewards() {
		return SelectAll<DailyRewardInfo>();
	}
	
	public void ClearDailyRewardStates() {
		List<DailyRewardInfo> rewards = SelectAll<DailyRewardInfo>();
		for(int i = 0, len = rewards.Count; i < len; ++i) {
			rewards[i].claimed = false;
			InsertOrUpdate<DailyRewardInfo>(rewards[i]);	
		}	
	}
	
	/// <summary>
	/// Only the first dailycount rows, as set in GameContext, are checked. Any unclaimed row among
	/// them means a reward is available.
	/// </summary>
	public bool DailyRewardAvailable() {
		List<DailyRewardInfo> rewards = SelectAll<DailyRewardInfo>();
		for(int i=0; i < Singleton<GameContext>.Instance.dailycount; ++i) {
			if(!rewards[i].claimed) {
				return true;	
			}
		}
		return false;
	}
	
	// LTO related method ....................
	
	public LtoInfo GetLtoInfo(string key) {
		List<LtoInfo> infos = SelectAll<LtoInfo>();
		for(int i = 0, len = infos.Count; i < len; ++i) {
			LtoInfo info = infos[i];
			if(info.key.Equals(key)) {
				return info;	
			}
		}
		return null;
	}
	
	public LtoInfo GetLtoInfoByTrigger(string trigger) {
		List<LtoInfo> infos = SelectAll<LtoInfo>();
		for(int i = 0, len = infos.Count; i < len; ++i) {
			LtoInfo info = infos[i];
			if(info.trigger.Equals(trigger)) {
				return info;	
			}
		}
		return null;
	}
	
	public List<LtoInfo> GetLtoInfos() {
		return SelectAll<LtoInfo>();
	}
	
	/// <summary>
	/// Attaches each offer's background timer, keyed "TIMER_LTO_" plus its key. An offer is
	/// returned only if it is triggered and its timer exists. Otherwise its triggered flag is
	/// cleared on the object, and nothing is written back here.
	/// </summary>
	public List<LtoInfo> GetOfferingLtoInfos() {
		List<LtoInfo> infos = GetLtoInfos();
		List<LtoInfo> offerings = new List<LtoInfo>();
		for(int i = 0, len = infos.Count; i < len; ++i) {
			LtoInfo info = infos[i];
			info.bgTimer = SingletonScript<TimerManager>.Instance.GetBgTimer("TIMER_LTO_" + info.key);
			if(info.triggered && info.bgTimer != null) {
				offerings.Add(info);	
			} else {
				info.triggered = false;	
			}
		}
		
		return offerings;
	}
	
	// Achievements related method ............
	
	public List<Achievements> GetAchievements() {
		return SelectAll<Achievements>();
	}
	
	public List<Achievements> GetAchievements(string type) {
		List<Achievements> achvs = new List<Achievements>();
		List<Achievements> infos = GetAchievements();
		for(int i = 0, len = infos.Count; i < len; ++i) {
			Achievements info = infos[i];
			if(info.type.Equals(type)) {
				achvs.Add(info);	
			}
		}
		return achvs;
	}
	
	public Achievements GetAchievementById(string id) {
		List<Achievements> achvs = GetAchievements();
		for(int i = 0, len = achvs.Count; i < len; ++ i) {
			Achievements achv = achvs[i];
			if(achv.id.Equals(id)) {
				return achv;	
			}
		}
		return null;
	}
	
	public bool IsAchievemenAvailable() {
		List<Achievements> achvs = GetAchievements();
		for(int i = 0, len = achvs.Count; i < len; ++ i) {
			Achievements achv = achvs[i];
			if(achv.Done() && !achv.claimed) {
				return true;	
			}
		}
		return false;
	}
	
	// Enemy ai parameters related method .............
	
	public List<EnemyParament> GetEnemyParaments() {
		return SelectAll<EnemyParament>();	
	}
	
	public EnemyParament GetEnemyParament(string id) {
		List<EnemyParament> paras = GetEnemyParaments();
		for(int i = 0, len = paras.Count; i < len; ++i) {
			EnemyParament para = paras[i];
			if(para.id.Equals(id)) {
				return para;	
			}
		}
		return null;
	}
	
	// Energy related method ...................
	
	public bool IsEnergyFull() {
		ItemConfig energyItem = GetItemConfig(ENERGY_ID);
		return energyItem.count >=  energyItem.count_limit;
	}
	
	/// <summary>
	/// Fails without change when energy is short. The subtraction is not clamped. The refill timer
	/// starts only if none is running and energy is below the limit. UseEnergy(0) is how the init
	/// handler restarts the timer after each one-point refill.
	/// </summary>
	public bool UseEnergy(int amount) {
		if(GetItemConfig(ENERGY_ID).count < amount) {
			
			return false;	
		}
		UpdateItemConfig(ENERGY_ID, -amount, false);
		ItemConfig energyItem = GetItemConfig(ENERGY_ID);
		if(SingletonScript<TimerManager>.Instance.GetBgTimer(ak_GameData.TIMER_ENERGY) == null 
				&& energyItem.count < energyItem.count_limit) {
			SingletonScript<TimerManager>.Instance.AddOrUpdateBgTimer(TIMER_ENERGY, 0, ENERGY_REFILL_TIME, 0);		
		}
		return true;
	}
	
	public bool RefillEnergy() {
		ItemConfig energyItem = GetItemConfig(ENERGY_ID);
		ItemConfig coinItem = GetItemConfig(energyItem.price1);
		// Cost scales with the missing points: price1_count 2, limit 5 and count 3 need 4 of the
		// price1 item. Energy is then raised by the full limit, and the clamp stores exactly
		// count_limit.
		int needed = energyItem.price1_count * (energyItem.count_limit - energyItem.count);
		if(coinItem.count >= needed) {
			UpdateItemConfig(energyItem.price1, -needed, true);
			UpdateItemConfig(ENERGY_ID, energyItem.count_limit, true);
			
			return true;
		}
		return false;
	}
}

/*
 * Table row for one stage, where star_completed is a bitmask: the low three bits are stars and bit
 * 3 (value 8) marks a clear. After a run, CalcStarNumber builds such a mask from the live game
 * state, HanleRewards grants base and extra rewards, and UpdateStageStarNum merges the mask into
 * star_completed and saves the row. The static helpers read the same bit layout from any mask.
 */
using System;
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;
using jalriNor.Unity;

namespace jalriNor.Excel
{
	[Serializable]
	public class StageConfig : IDataItem<string>
	{
		[Column(IsPrimaryKey = true)]
		public string id;
		[Column(Upgrade = true)]
		public string chapter_id;
		[Column(Upgrade = true)]
		public string name;
		[Column(Upgrade = true)]
		public string description;
		[Column(Upgrade = true)]
		public string win_description;
		[Column(Upgrade = true)]
		public string fail_description;
		[Column(Upgrade = true)]
		public int energy_count;
		[Column(Upgrade = true)]
		public string star_conds;
		[Column(Upgrade = true)]
		public string reward_base;
		[Column(Upgrade = true)]
		public string reward_ex;
		[Column(Upgrade = true)]
		public int power;
		[Column(Upgrade = true)]
		public string arrow_types;
		[Column(Upgrade = true)]
		public string skill;
		[Column(Upgrade = true)]
		public string level_file;
		[Column(Upgrade = true)]
		public string camera_limits;
		[Column(Upgrade = true)]
		public string stage_blocks;
		public int star_completed;
		public StageConfig()
		{}

		[Column(Ignore = true)]
		public virtual string DataId
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		/// <summary>
		/// Builds a bitmask for the stage that was just played. Bit 3 (8) is always set, and bit i
		/// is set when condition i in star_conds holds. For example, if the first and third goals
		/// hold, the mask is 8|1|4 = 13.
		/// </summary>
		public int CalcStarNumber()
		{
			// The order of ids in star_conds fixes which bit each condition sets.
			string[] condIds = star_conds.Split(',');
			int starMask = 0;
			starMask |= 8;
			for (int i = 0; i < condIds.Length; i++)
			{
				// An unknown id is skipped and its bit stays clear.
				StarCondConfig starCond = ak_GameData.Instance.GetStarCond(condIds[i]);
				if (starCond == null)
					continue;
				string decision = starCond.decision;
				float starTargetValue = starCond.GetStarTargetValue();
				// The threshold text is parsed with the invariant culture, so a decimal point
				// reads the same on every locale; non-numeric text throws FormatException.
				float targetNumber = float.Parse(starCond.number, System.Globalization.CultureInfo.InvariantCulture);
				if (!ak_OperatorHelper.PaserOperator(decision, starTargetValue, targetNumber))
					continue;
				starMask |= 1 << i;
			}
			return starMask;
		}

		/// <summary>
		/// Grants every base reward on each call, but the reward_ex set only on the run that first
		/// completes all three stars. Call it before UpdateStageStarNum, because the check reads
		/// the old star_completed.
		/// </summary>
		public void HanleRewards(int starNum)
		{
			string[] rewardIds = reward_base.Split(',');
			for (int i = 0; i < rewardIds.Length; i++)
			{
				RewardConfig rewardConfig = ak_GameData.Instance.GetRewardConfig(rewardIds[i]);
				if (rewardConfig == null)
					continue;
				// onGetExp runs before the item is added, so CurrentExp() still holds the old
				// total and the gain is counted once.
				if (rewardConfig.reward_type.Equals("item03"))
				{
					onGetExp(rewardConfig.count);
				}
				ak_GameData.Instance.UpdateItemConfig(rewardConfig.reward_type, rewardConfig.count, true);
			}
			// Example: star_completed 9 and starNum 14 give (9|14)&7 = 7 while 9&7 = 1, so the
			// extras are granted; once 15 is stored, 15&7 = 7 blocks them.
			if (((star_completed | starNum) & 7) == 7 && (star_completed & 7) != 7)
			{
				string[] exRewardIds = reward_ex.Split(',');
				for (int i = 0; i < exRewardIds.Length; i++)
				{
					RewardConfig exRewardConfig = ak_GameData.Instance.GetRewardConfig(exRewardIds[i]);
					if (exRewardConfig != null)
					{
						ak_GameData.Instance.UpdateItemConfig(exRewardConfig.reward_type, exRewardConfig.count, true);
					}
				}
			}
		}

		/// <summary>
		/// Finds the level for the old experience plus expAmount; only when that reaches the next
		/// level and differs from the current one are that level's weapons unlocked and a dialog
		/// queued.
		/// </summary>
		private void onGetExp(int expAmount)
		{
			LevelupConfig currentLevelup = ak_GameData.Instance.GetCurrentLevelup();
			LevelupConfig nextLevelup = ak_GameData.Instance.GetNextLevelup();
			LevelupConfig leveupByExp = ak_GameData.Instance.GetLeveupByExp(ak_GameData.Instance.CurrentExp() + expAmount);
			if (leveupByExp.level >= nextLevelup.level && currentLevelup != leveupByExp)
			{
				ak_GameData.Instance.UnlockWeaponOnLevelup(leveupByExp.level);
				ItemConfig itemConfig = ak_GameData.Instance.GetItemConfig(leveupByExp.type);
				if (itemConfig != null)
				{
					string icon = string.Empty;
					// item01 and item02 rewards are added to the stock with a matching icon, a
					// P_weapon reward only supplies its icon, and other types keep an empty icon.
					if (itemConfig.id == "item01")
					{
						ak_GameData.Instance.UpdateItemConfig(itemConfig.id, leveupByExp.count, true);
						icon = "UI/all_01.bucks_2_pic";
					}
					else if (itemConfig.id == "item02")
					{
						ak_GameData.Instance.UpdateItemConfig(itemConfig.id, leveupByExp.count, true);
						icon = "UI/all_01.gems_2_pic";
					}
					else if (itemConfig.id.Contains("P_weapon"))
					{
						icon = ak_GameData.Instance.GetWeaponInfo(itemConfig.id).icon;
					}
					ak_RewardAdpter dialogState = new ak_RewardAdpter(leveupByExp.type, icon, leveupByExp.count);
					// After one second, the dialog opens only while ak_CompleteState is current
					// and, for a weapon reward, only if that weapon is still locked; any other
					// screen is logged.
					SingletonScript<Handler>.Instance.HandleDelay(delegate
					{
						if (Singleton<DoodleLegion>.Instance.UICurrent() is ak_CompleteState)
						{
							if (!leveupByExp.type.Contains("P_weapon") || ak_GameData.Instance.GetWeaponInfo(leveupByExp.type).locked)
							{
								Singleton<DoodleLegion>.Instance.UINext<ak_LevelUpDialog>(dialogState, currentLevelup.level, leveupByExp.level, null);
							}
						}
						else
						{
							Debug.Log(Singleton<DoodleLegion>.Instance.UICurrent());
						}
					}, 1f, true);
				}
			}
		}

		public void UpdateStageStarNum(int newStarNum)
		{
			// Bits are only ever added, and the row is saved only when a new bit appears: 9 merged
			// with 5 gives 13 and saves, merging 1 again does nothing.
			if (star_completed != (star_completed | newStarNum))
			{
				star_completed |= newStarNum;
				ak_GameData.Instance.Update(this);
			}
		}

		public bool StageCleared()
		{
			return (star_completed & 8) != 0;
		}

		public bool StarClearAt(int index)
		{
			// Index 0 to 2 reads a star; index 3 reads the clear bit.
			return (star_completed & 1 << index) != 0;
		}

		public bool IsFullStar()
		{
			return IsFullStar(star_completed);
		}

		public static bool IsCleared(int completed)
		{
			return (completed & 8) != 0;
		}

		/// <summary>
		/// The clear bit is ignored, so both 7 and 15 count as full.
		/// </summary>
		public static bool IsFullStar(int completed)
		{
			return (completed & 7) == 7;
		}

		public static int CalcStarCount(int starNum)
		{
			int count = 0;
			// Each pass clears the lowest set bit, so the loop runs once per star: 13&7 = 5
			// (binary 101) gives 2.
			for (starNum &= 7; starNum != 0; starNum &= starNum - 1, count++)
			{
			}
			return count;
		}

		public override bool Equals(object obj)
		{
			return id.Equals(((StageConfig) obj).id);
		}
	}
}

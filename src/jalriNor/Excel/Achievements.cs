using System;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	/// <summary>
	/// What an achievement counts; each kind keeps its running total in a GameContext pref.
	/// </summary>
	public enum AchievementType
	{
		Kill,
		KillElite,
		Assasin,
		Headshot,
		Mission,
		Bow,
	}

	/// <summary>
	/// Achievement row. type ("type1".."type6") is the column it shows in; condition is the goal
	/// as "&lt;GameContext pref key&gt;&lt;operator&gt;&lt;target&gt;", e.g. "achv_killed_total&gt;=10",
	/// parsed into expression by Init. claimed is the player's own state.
	/// </summary>
	[Serializable]
	public class Achievements
	{
		/// <summary>
		/// A parsed condition: values[0] is the pref key, values[1] the target, op the operator.
		/// </summary>
		public class Expression
		{
			public string op;
			public string[] values;

			public Expression(string text)
			{
				int start = text.IndexOfAny(new char[] { '<', '>', '=' });
				int end = start;
				while (end < text.Length && "<>=".IndexOf(text[end]) >= 0)
				{
					end++;
				}
				op = text.Substring(start, end - start);
				values = new string[] { text.Substring(0, start).Trim(), text.Substring(end).Trim() };
			}
		}

		[Column(IsPrimaryKey = true)]
		public string id;
		[Column(Upgrade = true)]
		public string type;
		[Column(Upgrade = true)]
		public string name;
		[Column(Upgrade = true)]
		public string description;
		[Column(Upgrade = true)]
		public string icon;
		[Column(Upgrade = true)]
		public string number;
		[Column(Upgrade = true)]
		public string condition;
		[Column(Upgrade = true)]
		public string reward_id;
		[Column(Upgrade = true)]
		public int reward_count;
		[Column(Upgrade = true)]
		public string reward_icon;
		public bool claimed;
		[Column(Ignore = true)]
		public Expression expression;
		/// <summary>
		/// The achievement's item on the achievement screen, set by that screen.
		/// </summary>
		[Column(Ignore = true)]
		public GameObject button;
		/// <summary>
		/// Whether the goal was already reached, so the banner shows once, when it is reached.
		/// </summary>
		[Column(Ignore = true)]
		public bool done;

		public void Init()
		{
			expression = new Expression(condition);
			done = Done();
		}

		/// <summary>
		/// Whether the pref named by the condition meets its target.
		/// </summary>
		public bool Done()
		{
			int current = Singleton<GameContext>.Instance.GetKvPref<int>(expression.values[0]);
			return ak_OperatorHelper.PaserOperator(expression.op, current, int.Parse(expression.values[1]));
		}

		/// <summary>
		/// Adds amount to the total of type (Bow is given the number of bows owned instead), then
		/// shows the banner of each achievement on that total that has just been reached.
		/// </summary>
		public static void UpdateAchievementData(AchievementType type, int amount = 1)
		{
			string key = GetKey(type);
			GameContext context = Singleton<GameContext>.Instance;
			context.SetKvPref<int>(key, type == AchievementType.Bow ? amount : context.GetKvPref<int>(key) + amount);
			List<Achievements> achvs = ak_GameData.Instance.GetAchievements();
			for (int i = 0; i < achvs.Count; i++)
			{
				Achievements achv = achvs[i];
				if (!achv.done && achv.expression.values[0].Equals(key) && achv.Done())
				{
					achv.done = true;
					ak_AchievementState.ShowBanner(achv);
				}
			}
		}

		private static string GetKey(AchievementType type)
		{
			switch (type)
			{
				case AchievementType.Kill:
					return GameContext.ACHV_KILLED_TOTAL;
				case AchievementType.KillElite:
					return GameContext.ACHV_ELITE_KILL_TOTAL;
				case AchievementType.Assasin:
					return GameContext.ACHV_ASSASSIN_KILL_TOTAL;
				case AchievementType.Headshot:
					return GameContext.ACHV_HEADSHOT_TOTAL;
				case AchievementType.Mission:
					return GameContext.ACHV_CLEARED_STAGE;
				default:
					return GameContext.ACHV_BOW_OWNED;
			}
		}
	}
}

/*
 * Star condition row: reward_info names a game measurement, decision holds the comparison and
 * number the threshold as text, which StageConfig.CalcStarNumber parses. GetStarTargetValue reads
 * the chosen measurement from the ak_InGameManager singleton at call time, so the result reflects
 * the running stage's current state.
 */
using System;
using System.Collections.Generic;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;
using jalriNor.Unity;

namespace jalriNor.Excel
{
	[Serializable]
	public class StarCondConfig : IDataItem<string>
	{
		public const string StarCondNullDesc = "XXX : star cond is NULL";
		[Column(IsPrimaryKey = true)]
		public string id;
		[Column(Upgrade = true)]
		public string reward_info;
		[Column(Upgrade = true)]
		public string decision;
		[Column(Upgrade = true)]
		public string number;
		[Column(Upgrade = true)]
		public string ui_description;
		private static Dictionary<string, int> ie;
		public StarCondConfig()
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

		public float GetStarTargetValue()
		{
			ak_InGameManager instance = SingletonScript<ak_InGameManager>.Instance;
			float result = 0f;
			// An unrecognised reward_info matches no case and yields 0.
			switch (reward_info)
			{
				case "remain_hp":
					result = instance.player.GetComponent<ak_PlayerHealth>().currentHealth;
					break;
				case "used_time":
					result = instance.timer.currentTime;
					break;
				case "headshot":
					result = instance.GetHeadShootCount();
					break;
				case "nospecialarrow":
					// Flags become numbers so they can be compared: a used special arrow gives 1,
					// none gives 0.
					result = (instance.UseSpecialArrow ? 1 : 0);
					break;
				case "accuracy":
					result = instance.GetHitRate();
					break;
				case "enemycount":
					result = instance.WaveManager.getEnemyAliveCount();
					break;
				case "allalive":
					bool allAlive = instance.WaveManager.IsFriendAllAlive();
					// All friends alive gives -1 and any loss 999, so one threshold comparison
					// separates the two cases.
					result = (allAlive ? -1 : 999);
					break;
				case "clear":
					result = 1f;
					break;
			}
			return result;
		}

		public override bool Equals(object obj)
		{
			return id.Equals(((StarCondConfig) obj).id);
		}
	}
}

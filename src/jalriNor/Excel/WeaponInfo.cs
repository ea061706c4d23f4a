/*
 * Weapon row keyed by id, with level progress, lock and equip state, display fields and an unlock
 * level. IsUpgradeAvailable checks in order that the weapon is unlocked, below max_level, and that
 * the stock of the cost item covers the next level's cost, reading upgrade and item rows through
 * ak_GameData.
 */
using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;

namespace jalriNor.Excel
{
	[Serializable]
	public class WeaponInfo : IDataItem<string>
	{
		[Column(IsPrimaryKey = true)]
		public string id;
		[Column(Upgrade = true)]
		public string type;
		[Column(Upgrade = true)]
		public string name;
		[Column(Upgrade = true)]
		public string description;
		[Column(Upgrade = true)]
		public int level;
		[Column(Upgrade = true)]
		public int max_level;
		[Column(Upgrade = true)]
		public bool locked;
		[Column(Upgrade = true)]
		public bool equipped;
		[Column(Upgrade = true)]
		public string icon;
		[Column(Upgrade = true)]
		public string material;
		[Column(Upgrade = true)]
		public string reserved;
		[Column(Upgrade = true)]
		public int unlock_level;
		public WeaponInfo()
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

		public bool IsUpgradeAvailable()
		{
			if (locked)
			{
				return false;
			}
			if (level == max_level)
			{
				return false;
			}
			// The cost is found by weapon type and next level, so a level-2 weapon reads the
			// level-3 entry of its type.
			UpgradeConfig upgradeInfo = ak_GameData.Instance.GetUpgradeInfo(type, level + 1);
			ItemConfig itemConfig = ak_GameData.Instance.GetItemConfig(upgradeInfo.cost_type);
			// Stock equal to the cost is enough to allow the upgrade.
			if (itemConfig.count < upgradeInfo.cost_amount)
			{
				return false;
			}
			return true;
		}

		public override bool Equals(object obj)
		{
			// Equality uses only id; obj must be a non-null WeaponInfo, or the cast or field
			// access throws.
			return id.Equals(((WeaponInfo) obj).id);
		}
	}
}

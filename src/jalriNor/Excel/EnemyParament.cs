using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;


namespace jalriNor.Excel
{
	/// <summary>
	/// 敌人通用数据
	/// </summary>
	[Serializable]
	public class EnemyParament : IDataItem<string> 
	{

		///<summary>
		///ID
		///</summary>
					[Column( IsPrimaryKey = true )]
		public string id;
		///<summary>
		///持枪攻击玩家成功时钱减少
		///</summary>
				    	[Column( Upgrade = true )]
		public int enemyLV;
		///<summary>
		///持枪怪物基础血量
		///</summary>
				    	[Column( Upgrade = true )]
		public int enemyHP;
		///<summary>
		///默认怪物基础血量
		///</summary>
				    	[Column( Upgrade = true )]
		public int normal;
		///<summary>
		///精英怪物基础血量
		///</summary>
				    	[Column( Upgrade = true )]
		public int elite;
		///<summary>
		///盾牌兵基础血量
		///</summary>
				    	[Column( Upgrade = true )]
		public int shield;
		///<summary>
		///盾牌兵盾牌血量
		///</summary>
				    	[Column( Upgrade = true )]
		public int shieldHP;
		///<summary>
		///友方怪物基础血量,无需改变怪物模型
		///</summary>
				    	[Column( Upgrade = true )]
		public int friendHP;
		///<summary>
		///油桶爆炸时怪物受到的伤害
		///</summary>
				    	[Column( Upgrade = true )]
		public int OilDamage;
		

		/// <summary>
		/// Equal by id alone. obj must be an EnemyParament, otherwise the cast throws.
		/// </summary>
		public override bool Equals(object obj)
		{
			return this.id.Equals(((EnemyParament)obj).id);
		}

	    
		/// <summary>
		/// DataId reads and writes id directly. Marked Ignore so it is not mapped as a separate
		/// column.
		/// </summary>
		[Column( Ignore = true )]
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
	}
}

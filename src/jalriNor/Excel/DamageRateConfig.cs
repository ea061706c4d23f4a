/*
 * Data row for damage rate settings, keyed by a string id, with normal, explosive and penetration
 * rates held as strings. Equals compares only the id of another DamageRateConfig. DataId exposes
 * the id to the data layer and is excluded from column mapping.
 */
using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;


namespace jalriNor.Excel
{
	/// <summary>
	/// 伤害系数设置
	/// </summary>
	[Serializable]
	public class DamageRateConfig : IDataItem<string>
	{
		///<summary>
		///ID
		///</summary>
					[Column( IsPrimaryKey = true )]
		public string id;
		///<summary>
		///默认伤害系数
		///</summary>
				    	[Column( Upgrade = true )]
		public string normal;
		///<summary>
		///爆炸伤害系数
		///</summary>
				    	[Column( Upgrade = true )]
		public string explosive;
		///<summary>
		///穿透伤害系数
		///</summary>
				    	[Column( Upgrade = true )]
		public string penetration;

		public override bool Equals(object obj)
		{
			return this.id.Equals(((DamageRateConfig)obj).id);
		}
  
	    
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

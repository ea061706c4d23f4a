using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;


namespace jalriNor.Excel
{
	/// <summary>
	/// 充值金额与额度
	/// </summary>
	[Serializable]
	public class Bucks : IDataItem<System.String> 
	{
		///<summary>
		///ID
		///</summary>
					[Column( IsPrimaryKey = true )]
		public string id;
		///<summary>
		///美元支付金额
		///</summary>
				    	[Column( Upgrade = true )]
		public string price_dollars;
		///<summary>
		///获得属性提示
		///</summary>
				    	[Column( Upgrade = true )]
		public int count;
		///<summary>
		///获得属性图标
		///</summary>
				    	[Column( Upgrade = true )]
		public string icon;
		///<summary>
		///是否免广告
		///</summary>
				    	[Column( Upgrade = true )]
		public bool adfree;
		///<summary>
		///免广告->获取vip经验点数
		///</summary>
				    	[Column( Upgrade = true )]
		public int vip_point;
		

		/// <summary>
		/// Equal by id alone. obj must be a Bucks, otherwise the cast throws.
		/// </summary>
		public override bool Equals(object obj)
		{
			return this.id.Equals(((Bucks)obj).id);
		}

	    
		/// <summary>
		/// DataId is id under IDataItem. Marked Ignore so it is not mapped as its own column.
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

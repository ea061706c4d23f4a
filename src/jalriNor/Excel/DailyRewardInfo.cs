using System;
using jalriNor.Datas.Sqlites.Orm;
using jalriNor.Datas.Sqlites.Orm.Attributes;


namespace jalriNor.Excel
{
	/// <summary>
	/// 每日奖励
	/// </summary>
	[Serializable]
	public class DailyRewardInfo : IDataItem<System.String> 
	{
		///<summary>
		///ID
		///</summary>
					[Column( IsPrimaryKey = true )]
		public string id;
		///<summary>
		///名称
		///</summary>
				    	[Column( Upgrade = true )]
		public string name;
		///<summary>
		///描述
		///</summary>
				    	[Column( Upgrade = true )]
		public string description;
		///<summary>
		///图标
		///</summary>
				    	[Column( Upgrade = true )]
		public string icon;
		///<summary>
		///图标2
		///</summary>
				    	[Column( Upgrade = true )]
		public string icon2;
		///<summary>
		///奖励类型
		///</summary>
				    	[Column( Upgrade = true )]
		public string reward_id;
		///<summary>
		///数量
		///</summary>
				    	[Column( Upgrade = true )]
		public int reward_count;
		///<summary>
		///奖励类型
		///</summary>
				    	[Column( Upgrade = true )]
		public string reward_id2;
		///<summary>
		///数量
		///</summary>
				    	[Column( Upgrade = true )]
		public int reward_count2;
		///<summary>
		///是否已领取
		///</summary>
		public bool claimed;

		/// <summary>
		/// Equal by id alone. obj must be a DailyRewardInfo, otherwise the cast throws.
		/// </summary>
		public override bool Equals(object obj)
		{
			return this.id.Equals(((DailyRewardInfo)obj).id);
		}

	    
		/// <summary>
		/// DataId reads and writes id directly. Marked Ignore so it is not mapped as a column.
		/// Unlike the other fields, claimed carries no Column attribute.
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

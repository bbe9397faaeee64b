/*
 * Links one activity scheme, by its Guid, to one group identified by ID and name, with no checks
 * on any of the three values.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
	/// 活动组管理信息
	/// </summary>
	public class ActGroupManagerInfo
	{
		/// <summary>
		/// Starts as Guid.Empty, so an instance not yet tied to a scheme reports the empty Guid.
		/// </summary>
		private Guid activitySchemeGuid=Guid.Empty;		//活动方案ID
		private string groupId=string.Empty;			//组ID
		private string groupName=string.Empty;			//组名称
		public ActGroupManagerInfo()
		{
		}


		public Guid ActivitySchemeGuid
		{
			get{ return activitySchemeGuid;}
			set{ activitySchemeGuid=value;}
		}
		/// <summary>
		/// 组ID
		/// </summary>
		public string GroupId
		{
			get{ return groupId;}
			set{ groupId= value;}
		}
		/// <summary>
		/// 组名称
		/// </summary>
		public string GroupName
		{
			get{ return groupName;}
			set{ groupName= value;}
		}
	}
}

/*
 * Holds one group-member record for an activity scheme: the scheme GUID, a group id, and a model
 * step's id and name, each behind a plain get/set property. Strings start as string.Empty and the
 * GUID as Guid.Empty, so unset values are not null.
 */
namespace Raltafen.Quarofen.WF.Engine.Entity
{

	using System;
	
	/// <summary>
	/// ActGroup包含角色的详细信息。
	/// </summary>
	public class ActGroupMemberInfo
	{
		private Guid activitySchemeGuid = Guid.Empty;
		private string groupId = string.Empty;
		private string activityModelStepId = string.Empty;
		private string activityModelStepName = string.Empty;

		public ActGroupMemberInfo()
		{
		}

		public System.Guid ActivitySchemeGuid
		{
			get
			{
				return this.activitySchemeGuid;
			}
			set
			{
				this.activitySchemeGuid = value;
			}
		}
		public string GroupId
		{
			get
			{
				return this.groupId;
			}
			set
			{
				this.groupId = value;
			}
		}
		/// <summary>
		/// Stored as a string here, unlike the int step ids used by the other entities.
		/// </summary>
		public string ActivityModelStepId
		{
			get
			{
				return this.activityModelStepId;
			}
			set
			{
				this.activityModelStepId = value;
			}
		}
		public string ActivityModelStepName
		{
			get
			{
				return this.activityModelStepName;
			}
			set
			{
				this.activityModelStepName = value;
			}
		}
	}
}

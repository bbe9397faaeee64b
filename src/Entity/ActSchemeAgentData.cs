/*
 * Holds one agent entry for a scheme step: the scheme Guid, the model step id, a handle id, and an
 * object's type, id and name. Values come from the six-argument constructor or from the setters,
 * and nothing is checked. The parameterless constructor leaves the field initializer defaults in
 * place.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
	/// 方案步骤实体类。
	/// </summary>
	public class ActSchemeAgentData
	{
		
		#region 构造方法

		public ActSchemeAgentData()
		{
		}

		/// <summary>
		/// Each argument is stored as given, so a null string argument replaces the string.Empty
		/// default.
		/// </summary>
		public ActSchemeAgentData
			(
			Guid				activitySchemeGuid,
			int					activityModelStepId, 
			int					lHandleID,
            string                objectType,
            string                objectID,
            string                objectName			)
		{
			priActivitySchemeGuid				= activitySchemeGuid;
			priActivityModelStepId				= activityModelStepId;
			priLHandleID						= lHandleID;
            priObjectType = objectType;
            priObjectID = objectID;
            priObjectName = objectName;
		}

		#endregion 


		#region normal property

		/// <summary>
		/// 工作方案Guid
		/// </summary>
		public Guid ActivitySchemeGuid
		{
			get{ return priActivitySchemeGuid;}
			set{ priActivitySchemeGuid = value;}
		} 
		/// <summary>
		/// 方案步骤Id
		/// </summary>
		public int ActivityModelStepId
		{
			get{ return priActivityModelStepId;}
			set{ priActivityModelStepId = value;}
		} 
		/// <summary>
		///标识Id
		/// </summary>
		public int LHandleID
		{
			get{ return priLHandleID;}
			set{ priLHandleID = value;}
		} 
		/// <summary>
		///对象类型(org orgrole person role scopeitem step)
		/// </summary>
		public string ObjectType
		{
			get{ return priObjectType;}
			set{ priObjectType = value;}
		} 
		/// <summary>
		///对象Id
		/// </summary>
		public string ObjectID
		{
			get{ return priObjectID;}
			set{ priObjectID = value;}
		} 
		/// <summary>
		///对象名称
		/// </summary>
		public string ObjectName
		{
			get{ return priObjectName;}
			set{ priObjectName = value;}
		}
		#endregion  

		#region 私有字段

		/// <summary>
		/// The initializers give the parameterless constructor an empty Guid, zero ids and empty
		/// strings instead of nulls.
		/// </summary>
		private Guid				priActivitySchemeGuid				= Guid.Empty;
		private int					priActivityModelStepId				= 0;
		private int					priLHandleID						= 0;
		private string				priObjectType                       = string.Empty;
		private string				priObjectID							= string.Empty;
		private string				priObjectName						= string.Empty;
		#endregion   
	}
}

/*
 * Holds one runtime handler record for an activity instance and step: the instance, step and
 * record ids, the scheme Guid, and an object's type, id and name, each behind a plain get/set
 * property with no checks. The "runt" case of Transactor.InitUserInfo reads these records for an
 * instance and step and uses ObjectId as a user id. A new instance has null strings, zero ids and
 * Guid.Empty.
 */
using System;



namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
	/// ActInstanceRuntimeTransactorInfo ?
	/// </summary>
	public class ActInstanceRuntimeTransactorInfo
	{
		#region private variables
		
		private int activityInstanceId;
		private int activityModelStepId;
		private int id;
		private string objectType;
		private string objectId;
		private string objectName;
		private Guid activitySchemeGuid;
		
		#endregion
		#region public property
		
		/// <summary>
		/// ActivityInstanceID ?
		/// </summary>
		public int ActivityInstanceID
		{
			get {return activityInstanceId;}
			set { activityInstanceId = value;}
		}
		
		/// <summary>
		/// ActivityModelStepId ?
		/// </summary>
		public int ActivityModelStepId
		{
			get {return activityModelStepId;}
			set { activityModelStepId = value;}
		}
		
		/// <summary>
		/// ID ?
		/// </summary>
		public int ID
		{
			get {return id;}
			set { id = value;}
		}
		
		/// <summary>
		/// ObjectType ?
		/// </summary>
		public string ObjectType
		{
			get {return objectType;}
			set { objectType = value;}
		}
		
		/// <summary>
		/// ObjectId ?
		/// </summary>
		public string ObjectId
		{
			get {return objectId;}
			set { objectId = value;}
		}
		
		/// <summary>
		/// ObjectName ?
		/// </summary>
		public string ObjectName
		{
			get {return objectName;}
			set { objectName = value;}
		}
		
		/// <summary>
		/// ActivitySchemeGuid ?
		/// </summary>
		public Guid ActivitySchemeGuid
		{
			get {return activitySchemeGuid;}
			set { activitySchemeGuid = value;}
		}
		#endregion
	}
}

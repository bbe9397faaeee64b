/*
 * Event data for a finished subflow. It carries the parent scheme, instance and task batch, the
 * local and synchronous flags, and the child scheme and instance. It also carries a list from the
 * child plus srid and entity id strings. Values are set only by the constructor and exposed
 * through getters, with no checks.
 */
using System;
using System.Security.Permissions;

namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	public class SubflowFinishEventArgs
	{
		public SubflowFinishEventArgs(Guid parentSchemeGuid, 
			int parentInstanceID, 
			int parentTaskBatchID, 
			bool isLocalInvoke, 
			bool isSynchInvoke, 
			Guid childSchemeGuid, 
			int childInstanceID, 
			System.Collections.IList childSrcList,
			string srid,
			string entityID
			)
		{
			priParentSchemeGuid   = parentSchemeGuid;
			priParentInstanceID   = parentInstanceID;
			priParentTaskBatchID  = parentTaskBatchID;
			priIsLocalInvoke      = isLocalInvoke;
			priIsSynchInvoke      = isSynchInvoke;
			priChildSchemeGuid    = childSchemeGuid;
			priChildInstanceID    = childInstanceID; 
			// Only the list reference is stored, so changes made through the caller's list also
			// show through ChildSrcList.
			priChildSrcList       = childSrcList;
			priSrid              = srid;
			priEntityID           = entityID;
		}

		public Guid ParentSchemeGuid
		{
			get { return priParentSchemeGuid; }
		}

  

		public int ParentInstanceID
		{
			get { return priParentInstanceID; }
		}

		public int ParentTaskBatchID
		{
			get { return priParentTaskBatchID; }
		}

		public bool IsLocalInvoke
		{
			get { return priIsLocalInvoke; }
		}

		public bool IsSynchInvoke
		{
			get { return priIsSynchInvoke; }
		}

		public Guid ChildSchemeGuid
		{
			get { return priChildSchemeGuid; }
		}

 
		public int ChildInstanceID
		{
			get { return priChildInstanceID; }
		}

		/// <summary>
		/// Returns the same list reference the constructor received; callers can change its
		/// contents.
		/// </summary>
		public System.Collections.IList ChildSrcList
		{
			get { return priChildSrcList; }
		}

		public string Srid
		{
			get { return priSrid; }
		}

		public string EntityID
		{
			get { return priEntityID; }
		}

		private Guid priParentSchemeGuid;
 
		private int priParentInstanceID;
		private int priParentTaskBatchID;
		private bool priIsLocalInvoke;
		private bool priIsSynchInvoke;
		private Guid priChildSchemeGuid;
 
		private int priChildInstanceID;
		private System.Collections.IList priChildSrcList;
		private string priSrid;
		private string priEntityID;
	}
}

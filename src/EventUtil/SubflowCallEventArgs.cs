/*
 * Event data for calling a subflow from a parent flow. It carries the parent instance and task
 * batch ids, whether the call is local and synchronous, and the child scheme Guid. The constructor
 * sets everything once, and each property is read-only.
 */
using System;
using System.Security.Permissions;

namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	public class SubflowCallEventArgs
	{
		/// <summary>
		/// No argument is checked; an empty Guid or zero ids pass through unchanged.
		/// </summary>
		public SubflowCallEventArgs(
			int parentInstanceID, 
			int parentTaskBatchID, 
			bool isLocalInvoke, 
			bool isSynchInvoke, 
			Guid childSchemeGuid 
			)
		{ 
			priParentInstanceID   = parentInstanceID;
			priParentTaskBatchID  = parentTaskBatchID;
			priIsLocalInvoke      = isLocalInvoke;
			priIsSynchInvoke      = isSynchInvoke;
			priChildSchemeGuid    = childSchemeGuid;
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

		private int priParentInstanceID;
		private int priParentTaskBatchID;
		private bool priIsLocalInvoke;
		private bool priIsSynchInvoke;
		private Guid priChildSchemeGuid;
		 
	}
}

/*
 * Carries, fixed at construction and read-only, the parent side (scheme, instance, task batch and
 * list of started steps), the child side (scheme, instance and its source list), two invocation
 * flags, and an srid and entity ID. It derives from neither EventArgs nor InstanceEventArgs, so it
 * keeps its own parent and child identifiers instead of the shared model/scheme/instance trio.
 */
using System;
using System.Collections;

namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	public class SubflowCallbackEventArgs
	{
		private Guid priParentSchemeGuid = Guid.Empty;
		private int priParentInstanceID = 0;
		private int priParentTaskBatchID = 0;
		/// <summary>
		/// The two IList fields hold whatever references the caller passes, including null, and the
		/// getters return those same list objects, so later changes to the lists by anyone holding
		/// them show through this object.
		/// </summary>
		private IList priParentStepStarted = null;
		private bool priIsLocalInvoke = false;
		private bool priIsSynchInvoke = false;
		private Guid priChildSchemeGuid = Guid.Empty;
		private int priChildInstanceID = 0;
		private IList priChildSrcList = null;
		private string priSrid = string.Empty;
		private string priEntityID = string.Empty;

		public SubflowCallbackEventArgs(
			System.Guid parentSchemeGuid,
			int parentInstanceID,
			int parentTaskBatchID,
			IList parentStepStarted,
			bool isLocalInvoke,
			bool isSynchInvoke,
			Guid childSchemeGuid,
			int childInstanceID,
			IList childSrcList,
			string srid,
			string entityID

			)
		{
            // Every field is assigned from its parameter, so the initializers above are always
            // overwritten; a null string argument replaces string.Empty.
            priParentSchemeGuid = parentSchemeGuid;
            priParentInstanceID = parentInstanceID;
            priParentTaskBatchID = parentTaskBatchID;
            priParentStepStarted = parentStepStarted;
            priIsLocalInvoke = isLocalInvoke;
            priIsSynchInvoke = isSynchInvoke;
            priChildSchemeGuid = childSchemeGuid;
            priChildInstanceID = childInstanceID;
            priChildSrcList = childSrcList;
            priSrid = srid;
            priEntityID = entityID;
		}

		public System.Guid ParentSchemeGuid
		{
			get
			{
				return priParentSchemeGuid;
			}
		}

		public int ParentInstanceID
		{
			get
			{
				return priParentInstanceID;
			}
		}

		public int ParentTaskBatchID
		{
			get
			{
				return priParentTaskBatchID;
			}
		}

		public IList ParentStepStarted
		{
			get
			{
				return priParentStepStarted;
			}
		}

		public bool IsLocalInvoke
		{
			get
			{
				return priIsLocalInvoke;
			}
		}

		public bool IsSynchInvoke
		{
			get
			{
				return priIsSynchInvoke;
			}
		}

		public System.Guid ChildSchemeGuid
		{
			get
			{
				return priChildSchemeGuid;
			}
		}

		public int ChildInstanceID
		{
			get
			{
				return priChildInstanceID;
			}
		}

		public IList ChildSrcList
		{
			get
			{
				return priChildSrcList;
			}
		}

		public string Srid
		{
			get
			{
				return priSrid;
			}
		}

		public string EntityID
		{
			get
			{
				return priEntityID;
			}
        }
    }
}

/*
 * Event data for a finished flow. The constructor fills the model GUID, scheme GUID and instance
 * ID held in InstanceEventArgs, plus a step ID and a task batch ID, and all of them are read-only.
 */
using System;
using Raltafen.Quarofen.WF.Engine.Entity;

namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	public class FlowFinishEventArgs : InstanceEventArgs
	{
		
		private int priModelStepId;
		private int priTaskBatchID;

		public FlowFinishEventArgs(Guid modelGuid,Guid schemeGuid,int instanceID,int modelStepId,int taskBatchID)
		{
			proModelGuid=modelGuid;
			proSchemeGuid=schemeGuid;
			proInstanceID=instanceID;
			priModelStepId=modelStepId;
			priTaskBatchID=taskBatchID;
		}


		public int ModelStepId
		{
			get
			{
				return priModelStepId;
			}
		}

		public int TaskBatchID
		{
			get
			{
				return priTaskBatchID;
			}
		}

	}
}

/*
 * Event data for a first task assignment: the inherited instance identifiers plus step, task batch
 * and task numbers, all fixed at construction and read-only.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	public class FirstTaskAssignedEventArgs : InstanceEventArgs 
	{
		private int priModelStepId;
		private int priTaskBatchID;
		private int priTaskID;

		public FirstTaskAssignedEventArgs(
			System.Guid modelGuid,
			System.Guid schemeGuid,
			int instanceID,
			int modelStepId,
			int taskBatchID,
			int taskID)
		{
            // The implicit base call runs InstanceEventArgs' parameterless constructor, so the
            // inherited protected fields must be assigned here directly.
            proModelGuid = modelGuid;
            proSchemeGuid = schemeGuid;
            proInstanceID = instanceID;
            priModelStepId = modelStepId;
            priTaskBatchID = taskBatchID;
            priTaskID = taskID;
		}

		#region 属性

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



		public int TaskID
		{
			get
			{
				return priTaskID;
			}
        }
        #endregion
    }
}

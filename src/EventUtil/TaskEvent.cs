/*
 * Carries the identity of a task for workflow events. TaskEventArgs holds an instance ID, a batch
 * ID and a task ID, all fixed at construction. TaskCreatedEventArgs adds the model GUID, scheme
 * GUID and model step ID. StepController.FinishStep builds one TaskEventArgs for each pending task
 * of a batch when it raises TaskRemoved.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	

	public class TaskEventArgs  : EventArgs
	{
		private int instanceId;
		private int batchId;
		private int taskId;


		public TaskEventArgs (int instanceId,int batchId,int taskId)
		{
			this.instanceId = instanceId;
			this.batchId = batchId;
			this.taskId = taskId;
		}
		public int InstanceID
		{
			get{return this.instanceId;}
		}
		public int BatchID
		{
			get{return this.batchId;}
		}
		public int TaskID
		{
			get{return this.taskId;}
		}
	}
	#region 任务创建事件
	
	public class TaskCreatedEventArgs : TaskEventArgs
	{
		private Guid modelGuid=Guid.Empty;
		private Guid schemeGuid=Guid.Empty;
		private int modelStepId;

		public TaskCreatedEventArgs(Guid modelGuid,Guid schemeGuid,int modelStepId,int instanceId,int batchId,int taskId):base(instanceId,batchId,taskId)
		{
			this.modelGuid = modelGuid;
			this.schemeGuid = schemeGuid;
			this.modelStepId = modelStepId;

		}
		/// <summary>
		/// Unlike the inherited IDs, these three have setters, so a handler can change them on the
		/// args object that later handlers also receive.
		/// </summary>
		public Guid ModelGuid
		{
			get{return modelGuid;}
			set{modelGuid = value;}
		}
		public Guid SchemeGuid
		{
			get{return schemeGuid;}
			set{schemeGuid = value;}
		}
		public int ModelStepID
		{
			get{return modelStepId;}
			set{modelStepId = value;}
		}
	}
	#endregion
}

/*
 * Drives the steps of one workflow instance, fixed at construction by model GUID, scheme GUID and
 * instance ID. Each step operation forwards these IDs to the static StepDriver methods and then
 * raises an event: StepStartup after StartupTasks, StepFinish after FinishStep, and TaskRemoved
 * for each task that RevokeStep aborts. The timer passed to StepDriver for rollback and task
 * startup is the one last set through Timer.
 */
using System;
using System.Runtime;
using System.Collections;
using System.Collections.Generic;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.EventUtil;

namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{

	sealed class MultiStepDriver : IStepDriver
	{
		#region private field
		private System.Guid priModelGuid = System.Guid.Empty;
		private System.Guid priSchemeGuid = System.Guid.Empty;
		private int priInstanceID;
		/// <summary>
		/// Defaults to a new WFTimer. Setting Timer replaces it, and only RollBackToStep and
		/// StartupTasks calls made after that pass the new one on.
		/// </summary>
		private WFTimer timer = new WFTimer();
		#endregion

		#region constructor
		public MultiStepDriver(Guid modelGuid,Guid schemeGuid,int instanceID)
		{
			priModelGuid=modelGuid;
			priSchemeGuid=schemeGuid;
			priInstanceID=instanceID;
		}
		#endregion

		#region IStepDriver 成员

		public System.Guid ModelGuid
		{
			get
			{
				return priModelGuid;
			}
		}

		public System.Guid SchemeGuid
		{
			get
			{
				return priSchemeGuid;
			}
		}

		public int InstanceID
		{
			get
			{
				return priInstanceID;
			}
		}

		public WFTimer Timer
		{
			set
			{
				this.timer = value;
			}
			
		}


		public int RollBackToStep(int modelStepID, string sourceRefenceID, string curUserID,string formXml)
		{
			return StepDriver.RollBackToStep(priSchemeGuid,modelStepID,priInstanceID,sourceRefenceID,curUserID, formXml, timer);
		}

		public int[] StartupStep(int modelStepID, System.Collections.IList bornList)
		{
			// Returns the batch IDs that StepDriver.StartupStep creates for the step; no event is
			// raised here.
			int[] rtnBatchIDs = StepDriver.StartupStep(priModelGuid,modelStepID,priSchemeGuid,priInstanceID);
			return rtnBatchIDs;
		}

		public ArrayList StartupTasks(int modelStepId,int taskBatchID,string curUserID,ArrayList appointUserID,bool isFirstStep,
			bool isSubmitCall,string formXml)
		{
			// Tasks are started first. The lookups and the StepStartup event below run only if
			// this call returns without throwing.
			ArrayList result=StepDriver.StartupTasks(priSchemeGuid,modelStepId,priInstanceID,taskBatchID,curUserID,appointUserID,isFirstStep,isSubmitCall,formXml,timer);
			ActivityModelStepsInfo amsei=new ActivityModelStepsInfo();
			ActSchemeStepInfo schStepInfo=new ActSchemeStepInfo();
		
			#region 干预　生成事件
			IList amseiList=ActivityModelStepsBLL.SelectByStepId(priModelGuid, modelStepId);
			if(amseiList.Count>0)
			{
				// When a lookup finds no row, the event carries the freshly constructed default
				// info object made above instead.
				amsei=amseiList[0] as ActivityModelStepsInfo;
			}
			IList schStepInfoList=ActSchemeStepBLL.SelectByStepId(priSchemeGuid, modelStepId);
			if(schStepInfoList.Count>0)
			{
				schStepInfo=schStepInfoList[0] as ActSchemeStepInfo;
			}
			StepStartupEventArgs ssea=new StepStartupEventArgs(priModelGuid, priSchemeGuid, priInstanceID, modelStepId, taskBatchID, amsei, schStepInfo);
			OnStepStartup(ssea);
			#endregion

			return result;
		}

		public void RevokeStep(int modelStepId,int taskBatchId)
		{
			IList instanceList=ActInstanceTaskTodoListBLL.SelectByBatchIdAndTaskState(priInstanceID,taskBatchId,new int[]{(int)WFTaskState.Todo, 0});
			foreach(ActInstanceTaskTodoListInfo todo in instanceList)
			{
				ActInstanceTaskTodoListBLL.UpdateTaskStateByTaskID(priInstanceID,taskBatchId,todo.ActivityTaskID,(int)WFTaskState.RevokedAbort);

				#region 干预　生成事件
				TaskEventArgs tea=new TaskEventArgs(InstanceID, taskBatchId, todo.ActivityTaskID);
				OnTaskRemoved(tea);

				#endregion
			}

		}
		
		public void FinishStep(int modelStepID, int taskBatchID)
		{
			// StepFinish is raised only after StepDriver.FinishStep returns, with the stored model
			// GUID alongside the step and batch IDs.
			StepDriver.FinishStep(priSchemeGuid,modelStepID,priInstanceID,taskBatchID);

		

			#region 干预　生成事件

			StepFinishEventArgs sfea=new StepFinishEventArgs(priModelGuid, priSchemeGuid, priInstanceID, modelStepID, taskBatchID);
			OnStepFinish(sfea);

			#endregion
		}

		public bool RollEnable(int modelStepId)
		{
			// Passes this instance's ID to StepDriver.RollEnable and adds no rule of its own.
			return StepDriver.RollEnable(priInstanceID,modelStepId);
		}

		#endregion

		#region 流程实例事件

		public event FlowStartupEventHandler FlowStartup;

		/// <summary>
		/// Each On method checks for subscribers before invoking, so raising an event nobody
		/// listens to does nothing. Handlers receive this driver as the sender.
		/// </summary>
		private void OnFlowStartup(FlowStartupEventArgs e)
		{
			if(FlowStartup!=null)
			{
				FlowStartup(this,e);
			}
		}

		public event FlowFinishEventHandler FlowFinish;

		private void OnFlowFinish(FlowFinishEventArgs e)
		{
			if(FlowFinish!=null)
			{
				FlowFinish(this,e);
			}
		}
		#endregion

		#region 流程步活动实例事件

		public event StepStartupEventHandler StepStartup;

		private void OnStepStartup(StepStartupEventArgs e)
		{
			if(StepStartup!=null)
			{
				StepStartup(this,e);
			}
		}

		public event StepFinishEventHandler StepFinish;

		private void OnStepFinish(StepFinishEventArgs e)
		{
			if(StepFinish!=null)
			{
				StepFinish(this,e);
			}
		}


		#region  子流程活动实例事件

		public event SubflowStartupEventHandler SubflowStartup;

		private void OnSubflowStartup(SubflowStartupEventArgs e)
		{
			if(SubflowStartup!=null)
			{
				SubflowStartup(this,e);
			}
		}


		public event SubflowFinishEventHandler SubflowFinish;

		private void OnSubflowFinish(SubflowFinishEventArgs e)
		{
			if(SubflowFinish!=null)
			{
				SubflowFinish(this,e);
			}
		}


		public event SubflowCallEventHandler SubflowCall;

		private void OnSubflowCall(SubflowCallEventArgs e)
		{
			if(SubflowCall!=null)
			{
				SubflowCall(this,e);
			}
		}


		public event SubflowCallbackEventHandler SubflowCallback;

		private void OnSubflowCallback(SubflowCallbackEventArgs e)
		{
			if(SubflowCallback!=null)
			{
				SubflowCallback(this,e);
			}
		}
		#endregion

		#endregion

		#region 任务事件

		public event TaskRemovedEventHandler TaskRemoved;

		private void OnTaskRemoved(TaskEventArgs e)
		{
			if(TaskRemoved!=null)
			{
				TaskRemoved(this,e);
			}
		}

		public event TaskCreatedEventHandler TaskCreated;

		private void OnTaskCreated(TaskCreatedEventArgs e)
		{
			if(TaskCreated!=null)
			{
				TaskCreated(this,e);
			}
		}
		#endregion
		
	}
}

/*
 * Drives one activity of a running workflow instance. Each public method asks WFFactory for a step
 * driver, keyed by the trimmed, lowercased action name and the model GUID, scheme GUID and
 * instance ID fixed at construction. It then attaches some of this controller's event handlers to
 * that driver and hands the call on. StartupStep and StartupStepTasks take the action name from
 * the model step passed in; the other methods load a SchemeStep for the step ID and use its action
 * type. A new driver is created on every call, so between calls only the identifiers, handlers and
 * timer are kept.
 */
using System;
using System.Runtime.CompilerServices;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.WF.Engine.EventUtil;
using System.Collections;

namespace Raltafen.Quarofen.WF.Engine
{
	public class StepController
	{
		#region 构造函数
		/// <summary>
		/// These three values stay fixed for the controller's life and are passed to every driver
		/// it creates.
		/// </summary>
		public StepController(Guid modelGuid,Guid schemeGuid,int instanceID)
		{
			priModelGuid = modelGuid;
			priSchemeGuid = schemeGuid;
			priInstanceID = instanceID;
		}
		#endregion

		#region 公有属性

		/// <summary>
		/// 模型ID
		/// </summary>
		public Guid ModelGuid
		{
			get
			{
				return priModelGuid;
			}
		}

		/// <summary>
		/// 方案ID
		/// </summary>
		public Guid SchemeGuid
		{
			get
			{
				return priSchemeGuid;
			}
		}

		/// <summary>
		/// 流程实例ID
		/// </summary>
		public int InstanceID
		{
			get
			{
				return priInstanceID;
			}
		}
		#endregion

		#region 激活活动
		/// <summary>
		/// 激活活动
		/// </summary>
		/// <param name="modelStep"></param>
        /// <param name="bornList"></param>
        /// <returns></returns>
		public int[] StartupStep(ActivityModelStepsInfo modelStep, ArrayList bornList)
		{
			try
			{
				Raltafen.Quarofen.WF.Engine.StepsDriver.IStepDriver step = new WFFactory().CreateStep(modelStep.ActionName.Trim().ToLower(),
					priModelGuid,priSchemeGuid,priInstanceID);
				// Each += passes the delegate the controller holds at this moment, so handlers
				// attached to the controller after this line do not reach this driver.
				step.FlowStartup += this.FlowStartupEvent;
				step.FlowFinish += this.FlowFinishEvent;
				step.StepStartup += this.StepStartupEvent;
				step.StepFinish += this.StepFinishEvent;
				step.SubflowFinish += this.SubflowFinishEvent;
				step.SubflowStartup += this.SubflowStartupEvent;
				step.SubflowCall += this.SubflowCallEvent;
				step.SubflowCallback += this.SubflowCallbackEvent;
				step.TaskCreated += this.TaskCreatedEvent;
				step.TaskRemoved += this.TaskRemovedEvent;
				
				return step.StartupStep(modelStep.ActivityModelStepId, bornList);
			}
			catch(Exception exr)
			{
				// Failures are handed to the exception handler and thrown on, so callers do not
				// take a failed startup for a step that produced nothing.
				WFExceptionHandler.Catch(exr);
				// StartupStep, RevokeStep, StartupStepTasks and FinishStep all report the failure
				// and throw it on. RollEnable and RollBackToStep instead return false and 0.
				throw;
			}
}
		#endregion
		#region 撤回活动
		/// <summary>
		/// 撤回活动
		/// </summary>
        /// <param name="modelStepId"></param>
		/// <param name="taskBatchId"></param>
		public void RevokeStep(int modelStepId,int taskBatchId)
		{
			try
			{
				// The action type comes from the stored scheme step, not from a model step object,
				// so the caller only has to supply the step ID.
				Raltafen.Quarofen.WF.Engine.Definition.SchemeStep schemeStep = new Raltafen.Quarofen.WF.Engine.Definition.SchemeStep(priModelGuid,priSchemeGuid,modelStepId);
				StepsDriver.IStepDriver step = new WFFactory().CreateStep(schemeStep.ScmStepInfo.ActionType.Trim().ToLower(),
					priModelGuid,priSchemeGuid,priInstanceID);
				// Only the driver's TaskRemoved is connected, so during a revoke no other
				// controller event is raised through this driver.
				step.TaskRemoved += this.TaskRemovedEvent;
				step.RevokeStep(modelStepId,taskBatchId);
			}
			catch(Exception exr)
			{
				WFExceptionHandler.Catch(exr);
				throw;
			}
		}
		#endregion
		#region 复核启动
		/// <summary>
		/// 启动活动的任务
		/// </summary>
		/// <param name="modelStep"></param>
		/// <param name="taskBatchID"></param>
		/// <param name="curUserID"></param>
		/// <param name="appointUserID"></param>
		/// <param name="isFirstStep"></param>
		/// <param name="formXml">表单文档</param>
		/// <returns></returns>
		public ArrayList StartupStepTasks(ActivityModelStepsInfo modelStep,int taskBatchID,string curUserID,ArrayList appointUserID,
			bool isFirstStep,string formXml)
		{
			try
			{
				StepsDriver.IStepDriver step = new WFFactory().CreateStep(modelStep.ActionName.Trim().ToLower(),
					priModelGuid,priSchemeGuid,priInstanceID);
				step.StepStartup += this.StepStartupEvent;
				step.TaskCreated += this.TaskCreatedEvent;
				step.TaskRemoved += this.TaskRemovedEvent;
				// Gives the driver the controller's timer: the default WFTimer, or the one the
				// host assigned through Timer before this call.
				step.Timer = timer;
				return step.StartupTasks(modelStep.ActivityModelStepId,taskBatchID,curUserID,appointUserID,isFirstStep,true,formXml);
			}
			catch(Exception exr)
			{
				WFExceptionHandler.Catch(exr);
				// A failure is thrown on, so it is not taken for starting no tasks.
				throw;
			}
		}
		#endregion
		
		#region 回退
		/// <summary>
		/// 活动是否可回退
		/// </summary>
		/// <param name="modelStepId"></param>
		/// <returns></returns>
		public bool RollEnable(int modelStepId)
		{
			try
			{
				Raltafen.Quarofen.WF.Engine.Definition.SchemeStep schemeStep = new Raltafen.Quarofen.WF.Engine.Definition.SchemeStep(priModelGuid,priSchemeGuid,modelStepId);
				StepsDriver.IStepDriver step = new WFFactory().CreateStep(schemeStep.ScmStepInfo.ActionType.Trim().ToLower(),
					priModelGuid,priSchemeGuid,priInstanceID);
				return step.RollEnable(modelStepId);
			}
			catch (Exception exr)
			{
				WFExceptionHandler.Catch(exr);
				// A missing scheme step, an unknown action type or any other failure is reported
				// and answered with false, so the caller sees it as "cannot roll back".
				return false;
			}
		}
		/// <summary>
		/// 回退到活动
		/// 返回值：>0 成功返回批任务ID；0 回退失败；  -1 允许回退当次序号为1 的活动
		/// </summary>
		/// <param name="modelStepId"></param>
		/// <param name="sourceRefenceID"> 回退起始的批任务ID</param>
		/// <param name="curUserID">当前用户ID</param>
		public int RollBackToStep(int modelStepId, string sourceRefenceID, string curUserID)
		{
			try
			{
				Raltafen.Quarofen.WF.Engine.Definition.SchemeStep schemeStep = new Raltafen.Quarofen.WF.Engine.Definition.SchemeStep(priModelGuid,priSchemeGuid,modelStepId);
				StepsDriver.IStepDriver step = new WFFactory().CreateStep(schemeStep.ScmStepInfo.ActionType.Trim().ToLower(),
					priModelGuid,priSchemeGuid,priInstanceID);
				step.StepStartup += this.StepStartupEvent;
				step.TaskCreated += this.TaskCreatedEvent;
				step.TaskRemoved += this.TaskRemovedEvent;
				// The host's timer decides the due times of the tasks sent back, as on start.
				step.Timer = timer;
				return step.RollBackToStep(modelStepId,sourceRefenceID,curUserID,"");
			}
			catch (Exception exr)
			{
				WFExceptionHandler.Catch(exr);
				// This is the same code documented for a failed rollback, so a thrown error and a
				// refused rollback look alike to the caller.
				return 0;
			}
		}
		#endregion
		#region 结束活动
		/// <summary>
		/// 结束活动
		/// </summary>
		/// <param name="modelStepID"></param>
		/// <param name="taskBatchID"></param>
		public void FinishStep(int modelStepID,int taskBatchID)
		{
			try
			{
				int instanceId = priInstanceID;
				int batchId = taskBatchID;
				// The pending tasks are read before the driver finishes the step, so the list
				// holds the batch's tasks whose state is 0 at this point; these are reported as
				// removed afterwards.
				IList tasks = ActInstanceTaskTodoListBLL.SelectByBatchIdAndTaskState(instanceId,batchId,new int[]{0});
				Raltafen.Quarofen.WF.Engine.Definition.SchemeStep schemeStep = new Raltafen.Quarofen.WF.Engine.Definition.SchemeStep(priModelGuid,priSchemeGuid,modelStepID);
				StepsDriver.IStepDriver step = new WFFactory().CreateStep(schemeStep.ScmStepInfo.ActionType.Trim().ToLower(),
					priModelGuid,priSchemeGuid,priInstanceID);
				step.StepFinish += this.StepFinishEvent;
				step.FinishStep(modelStepID,taskBatchID);
				// TaskRemoved is raised only after FinishStep returns; if FinishStep throws, no
				// removal events are raised for the batch.
				foreach( ActInstanceTaskTodoListInfo info in tasks)
				{
					TaskEventArgs eve = new TaskEventArgs(info.ActivityInstanceID,
						info.ActivityTaskBatchID,info.ActivityTaskID);
					this.OnTaskRemoved(eve);
				}
			}
			catch(Exception exr)
			{
				WFExceptionHandler.Catch(exr);
				throw;
			}
		}
		#endregion

		#region 事件定义
		internal virtual event FlowStartupEventHandler FlowStartup
		{
			// MethodImplOptions.Synchronized locks on this instance, so adding and removing
			// handlers from several threads at once cannot lose one.
			[MethodImpl(MethodImplOptions.Synchronized)]			
			add		{FlowStartupEvent += value;}			
			[MethodImpl(MethodImplOptions.Synchronized)]			
			remove	{FlowStartupEvent -= value;}
		}
		/// <summary>
		/// Backing delegate for FlowStartup; its current value is what StartupStep attaches to each
		/// driver.
		/// </summary>
		private FlowStartupEventHandler FlowStartupEvent;
		/// <summary>
		/// Unlike the other raisers, this one is private, so a subclass can neither call nor
		/// override it.
		/// </summary>
		private void OnFlowStartup(FlowStartupEventArgs e)
		{
			// With no handler attached the field is null, and nothing is raised; each raiser below
			// follows the same check.
			if(FlowStartupEvent!=null)
			{
				this.FlowStartupEvent(this,e);
			}
		}
		internal virtual event FlowFinishEventHandler FlowFinish
		{
			[MethodImpl(MethodImplOptions.Synchronized)]			
			add		{FlowFinishEvent += value;}			
			[MethodImpl(MethodImplOptions.Synchronized)]			
			remove	{FlowFinishEvent -= value;}
		}
		private FlowFinishEventHandler FlowFinishEvent;

		internal virtual event StepStartupEventHandler StepStartup
		{
			[MethodImpl(MethodImplOptions.Synchronized)]			
			add		{StepStartupEvent += value;}			
			[MethodImpl(MethodImplOptions.Synchronized)]			
			remove	{StepStartupEvent -= value;}
		}
		private StepStartupEventHandler StepStartupEvent;
		protected virtual void OnStepStartup(StepStartupEventArgs e)
		{
			if(StepStartupEvent!=null)
			{
				this.StepStartupEvent(this,e);
			}
		}
		internal virtual event StepFinishEventHandler StepFinish
		{
			[MethodImpl(MethodImplOptions.Synchronized)]			
			add		{StepFinishEvent += value;}			
			[MethodImpl(MethodImplOptions.Synchronized)]			
			remove	{StepFinishEvent -= value;}
		}
		private StepFinishEventHandler StepFinishEvent;
		protected virtual void OnStepFinish(StepFinishEventArgs e)
		{
			if(StepFinishEvent!=null)
			{
				this.StepFinishEvent(this,e);
			}
		}
		internal virtual event SubflowFinishEventHandler SubflowFinish
		{
			[MethodImpl(MethodImplOptions.Synchronized)]			
			add		{SubflowFinishEvent += value;}			
			[MethodImpl(MethodImplOptions.Synchronized)]			
			remove	{SubflowFinishEvent -= value;}
		}
		private SubflowFinishEventHandler SubflowFinishEvent;
		protected virtual void OnSubflowFinish(SubflowFinishEventArgs e)
		{
			if(SubflowFinishEvent!=null)
			{
				this.SubflowFinishEvent(this,e);
			}
		}
		internal virtual event SubflowStartupEventHandler SubflowStartup
		{
			[MethodImpl(MethodImplOptions.Synchronized)]			
			add		{SubflowStartupEvent += value;}			
			[MethodImpl(MethodImplOptions.Synchronized)]			
			remove	{SubflowStartupEvent -= value;}
		}
		private SubflowStartupEventHandler SubflowStartupEvent;
		protected virtual void OnSubflowStartup(SubflowStartupEventArgs e)
		{
			if(SubflowStartupEvent!=null)
			{
				this.SubflowStartupEvent(this,e);
			}
		}
		internal virtual event SubflowCallEventHandler SubflowCall
		{
			[MethodImpl(MethodImplOptions.Synchronized)]			
			add		{SubflowCallEvent += value;}			
			[MethodImpl(MethodImplOptions.Synchronized)]			
			remove	{SubflowCallEvent -= value;}
		}
		private SubflowCallEventHandler SubflowCallEvent;
		protected virtual void OnSubflowCall(SubflowCallEventArgs e)
		{
			if(SubflowCallEvent!=null)
			{
				this.SubflowCallEvent(this,e);
			}
		}
		internal virtual event SubflowCallbackEventHandler SubflowCallback
		{
			[MethodImpl(MethodImplOptions.Synchronized)]			
			add		{SubflowCallbackEvent += value;}			
			[MethodImpl(MethodImplOptions.Synchronized)]			
			remove	{SubflowCallbackEvent -= value;}
		}
		private SubflowCallbackEventHandler SubflowCallbackEvent;
		protected virtual void OnSubflowCallback(SubflowCallbackEventArgs e)
		{
			if(SubflowCallbackEvent!=null)
			{
				this.SubflowCallbackEvent(this,e);
			}
		}
		internal virtual event TaskRemovedEventHandler TaskRemoved
		{
			[MethodImpl(MethodImplOptions.Synchronized)]			
			add		{TaskRemovedEvent += value;}			
			[MethodImpl(MethodImplOptions.Synchronized)]			
			remove	{TaskRemovedEvent -= value;}
		}
		/// <summary>
		/// Attached to drivers by StartupStep, RevokeStep, StartupStepTasks and RollBackToStep, and
		/// also raised directly by FinishStep through OnTaskRemoved.
		/// </summary>
		private TaskRemovedEventHandler TaskRemovedEvent;
		protected virtual void OnTaskRemoved(TaskEventArgs e)
		{
			if(TaskRemovedEvent!=null)
			{
				this.TaskRemovedEvent(this,e);
			}
		}
		internal virtual event TaskCreatedEventHandler TaskCreated
		{
			[MethodImpl(MethodImplOptions.Synchronized)]			
			add		{TaskCreatedEvent += value;}			
			[MethodImpl(MethodImplOptions.Synchronized)]			
			remove	{TaskCreatedEvent -= value;}
		}
		private TaskCreatedEventHandler TaskCreatedEvent;
		protected virtual void OnTaskCreated(TaskCreatedEventArgs e)
		{
			if(TaskCreatedEvent!=null)
			{
				this.TaskCreatedEvent(this,e);
			}
		}
		#endregion

		#region 私有成员变量
		private Guid priModelGuid = Guid.Empty;
		private Guid priSchemeGuid = Guid.Empty;
		private int priInstanceID;
		/// <summary>
		/// Starts as a new WFTimer, so StartupStepTasks and RollBackToStep always have a timer to
		/// hand on, even if the host never sets one.
		/// </summary>
		private WFTimer timer = new WFTimer();
		#endregion

		/// <summary>
		/// Write-only: a new timer affects only drivers created after it is assigned, because the
		/// field is read each time a driver is set up.
		/// </summary>
		internal WFTimer Timer
		{
			set
			{
				this.timer = value;
			}
		}
	}
}

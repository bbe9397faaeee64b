using System;
using System.Collections;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.EventUtil;

namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{
	/// <summary>
	/// 停止步骤驱动器
	/// </summary>
	internal sealed class StopStepDriver: IStepDriver 
	{
		private int priInstanceID;
		private WFTimer timer = new WFTimer();
		private Guid priModelGuid = Guid.Empty, priSchemeGuid = Guid.Empty;


		public StopStepDriver(Guid modelGuid, Guid schemeGuid, int instanceID)
		{
			priModelGuid	= modelGuid;
			priSchemeGuid	= schemeGuid;
			priInstanceID	= instanceID;
		}


		#region Public Member
		public Guid ModelGuid
		{
			get {return priModelGuid;}
		}


		public Guid SchemeGuid
		{
			get {return priSchemeGuid;}
		}


		public int InstanceID
		{
			get {return priInstanceID;}
		}


		public WFTimer Timer
		{
			set {timer = value;}
		}


		/// <summary>
		/// 回退操作
		/// </summary>
		/// <param name="modelStepID"></param>
		/// <returns></returns>
		public int RollBackToStep(int modelStepID, string sourceRefenceID, string curUserID, string formXml)
		{
			return 0;
		}

		/// <summary>
		/// 停止步骤的启动方法
		/// </summary>
		/// <param name="modelStepID"></param>
		/// <returns></returns>
		public int[] StartupStep(int modelStepID,  IList bornList)
		{
			try
			{
				// 将实例表的实例完成
				ActInstanceBasicBLL.FinishInstance(priInstanceID, modelStepID);

				// Looks up invoke-queue entries that have this instance as the child. The first
				// entry supplies the parent instance and batch used below.
				IList subflows = ActInstanceInvokeQueueBLL.SelectByChildID(priInstanceID);

				//发出流程完成事件
				FlowFinishEventArgs e = new FlowFinishEventArgs(priModelGuid, priSchemeGuid, priInstanceID, modelStepID, 0); 
				// FlowFinish is raised for the child before any parent work, so subscribers see
				// the child end even if resuming the parent fails later.
				OnFlowFinish(e);

				if(subflows.Count > 0)
				{
					ActInstanceInvokeQueueInfo invokeQueueInfo = subflows[0] as ActInstanceInvokeQueueInfo;

					IList entities = ActInstanceTaskTodoListBLL.SelectEntitySrc(priInstanceID);

					// Both values stay empty when a lookup below finds nothing. The entity ID goes
					// only into the events, while the reference also goes into CallBack.
					string backStepRefenceID = string.Empty;
					string backEntityID = string.Empty;

					// Only a local, synchronous call resumes the parent here; any other entry
					// leaves the parent untouched after FlowFinish.
					if(invokeQueueInfo.IsLocalInvoke && invokeQueueInfo.IsSynchInvoke)
					{
						// This is the parent batch that made the call; its model step is the point
						// the parent resumes from.
						IList batchs = ActInstanceTaskBatchBLL.SelectByBatchID(invokeQueueInfo.ParentInstanceID, invokeQueueInfo.ParentTaskBatchID);
						ActInstanceTaskBatchInfo taskBatch = batchs[0] as ActInstanceTaskBatchInfo;

						IList parentInstances = ActInstanceBasicBLL.SelectByInstanceID(invokeQueueInfo.ParentInstanceID);
						ActInstanceBasicInfo parentInstance = parentInstances[0] as ActInstanceBasicInfo;

						IList schemeBasics = ActSchemeBasicBLL.SelectBySchemeGuid(parentInstance.ActivitySchemeGuid);
						ActSchemeBasicInfo schemeBasic = schemeBasics[0] as ActSchemeBasicInfo;
						// The router is built for the parent's model and scheme, not the child's,
						// because the next step is looked up in the parent flow.
						RouteController router = new RouteController(schemeBasic.ActivityModelGuid, schemeBasic.ActivitySchemeGuid);  

						//取得当前步骤的后续步骤
						IList targetSteps = router.GetStartupSteps(taskBatch.ActivityModelStepId, new ArrayList(), "", false);
						if(targetSteps.Count > 0)
						{
							ActivityModelStepsInfo targetStepInfo = targetSteps[0] as ActivityModelStepsInfo;
							IList targetSchemeSteps = ActSchemeStepBLL.SelectByStepId(schemeBasic.ActivitySchemeGuid, targetStepInfo.ActivityModelStepId);

							if(targetSchemeSteps.Count > 0)
							{
								ActSchemeStepInfo targetSchemeStep = targetSchemeSteps[0] as ActSchemeStepInfo;
								backEntityID = targetSchemeStep.TaskFormID;
								IList taskTodos = ActInstanceTaskTodoListBLL.SelectByEntityID(invokeQueueInfo.ParentInstanceID, targetSchemeStep.TaskFormID);

								if(taskTodos.Count > 0)
								{
									ActInstanceTaskTodoListInfo taskTodoInfo = taskTodos[0] as ActInstanceTaskTodoListInfo;
									backStepRefenceID = taskTodoInfo.SourceRefenceID;
								}
							}
						}

						//发出子流程返回事件
						SubflowFinishEventArgs subflowFinish = new SubflowFinishEventArgs(parentInstance.ActivitySchemeGuid, invokeQueueInfo.ParentInstanceID, invokeQueueInfo.ParentTaskBatchID, invokeQueueInfo.IsLocalInvoke, invokeQueueInfo.IsSynchInvoke, priSchemeGuid, invokeQueueInfo.ChildInstanceID, entities, backStepRefenceID, backEntityID);
						OnSubflowFinish(subflowFinish);

						//驱动父流程实例
						WFInstanceDriver instanceDriver = new WFInstanceDriver(schemeBasic.ActivityModelGuid, schemeBasic.ActivitySchemeGuid, parentInstance.ActivityInstanceID);
						// This driver's own subscribers are attached to the parent driver before
						// MoveTo and CallBack, so events raised while the parent is moved on reach
						// the same listeners.
						instanceDriver.FlowFinish += this.FlowFinish;
						instanceDriver.FlowStartup += this.FlowStartup;
						instanceDriver.StepFinish += this.StepFinish;
						instanceDriver.StepStartup += this.StepStartup;
						instanceDriver.SubflowCall += this.SubflowCall;
						instanceDriver.SubflowCallback += this.SubflowCallback;
						instanceDriver.SubflowFinish += this.SubflowFinish;
						instanceDriver.SubflowStartup += this.SubflowStartup;
						instanceDriver.TaskCreated += this.TaskCreated;
						instanceDriver.TaskRemoved += this.TaskRemoved;
						
						// This object listens to StepStartup of the parent element during
						// CallBack, and its StepStarted is then carried in the callback event.
						ContextStep contextStep = new ContextStep();

						// If the parent driver cannot move to the calling batch, CallBack is
						// skipped, but SubflowCallback is still raised below.
						if(instanceDriver.MoveTo(invokeQueueInfo.ParentTaskBatchID))
						{
							WFInstanceElem instanceElem=instanceDriver.GetElement();
							instanceElem.StepStartup+=new Raltafen.Quarofen.WF.Engine.EventUtil.StepStartupEventHandler(contextStep.OnStepStartup);
							instanceElem.CallBack(backStepRefenceID);
						}

						//发出返回一子流程事件
						SubflowCallbackEventArgs e2 = new SubflowCallbackEventArgs(parentInstance.ActivitySchemeGuid, invokeQueueInfo.ParentInstanceID, invokeQueueInfo.ParentTaskBatchID, contextStep.StepStarted, invokeQueueInfo.IsLocalInvoke, invokeQueueInfo.IsSynchInvoke, priSchemeGuid, invokeQueueInfo.ChildInstanceID, entities, backStepRefenceID, backEntityID); 
						OnSubflowCallback(e2);
					}
				}
				// The stop step starts no further steps in this instance, so it returns an empty
				// array.
				return new int[0];
			}
			catch(Exception ex)
			{
				// WFExceptionHandler.Catch does not rethrow, so a failure returns the same empty
				// array as success, and any events already raised stay raised.
				WFExceptionHandler.Catch(ex);
				return new int[0];
			}
		}


		/// <summary>
		/// 停止步骤不产生任务，返回空集合
		/// </summary>
		/// <param name="taskBatchID"></param>
		/// <param name="curUserID"></param>
		/// <param name="appointUserID"></param>
		/// <returns></returns>
		public ArrayList StartupTasks(
									int modelStepId, 
									int taskBatchID, 
									string curUserID,  
									ArrayList appointUserID, 
									bool isFirstStep, 
									bool isSubmitCall,
									string formXml)
		{
			return new ArrayList();
		}	
		#endregion

		/// <summary>
		/// 废弃这个批次
		/// </summary>
		/// <param name="modelStepId"></param>
		/// <param name="taskBatchId"></param>
		public void RevokeStep(int modelStepId, int taskBatchId)
		{
		}


		/// <summary>
		/// 完成批次
		/// </summary>
		/// <param name="modelStepID"></param>
		/// <param name="taskBatchID"></param>
		public void FinishStep(int modelStepID, int taskBatchID)
		{
		}


		/// <summary>
		/// 是否可回退到这个步骤
		/// </summary>
		public bool RollEnable(int modelStepId)
		{
			return false;
		}


		#region IStepDriver 成员

		/// <summary>
		/// Each event has a private On method that raises it only when a handler is attached, since
		/// an event with no subscribers is null.
		/// </summary>
		public event Raltafen.Quarofen.WF.Engine.EventUtil.FlowStartupEventHandler FlowStartup;

		private void OnFlowStartup(FlowStartupEventArgs e)
		{
			if (FlowStartup != null)
				FlowStartup(this, e);
		}

		public event Raltafen.Quarofen.WF.Engine.EventUtil.FlowFinishEventHandler FlowFinish;

		private void OnFlowFinish(FlowFinishEventArgs e)
		{
			if (FlowFinish != null)
				FlowFinish(this, e);
		}

		public event Raltafen.Quarofen.WF.Engine.EventUtil.StepStartupEventHandler StepStartup;

		private void OnStepStartup(StepStartupEventArgs e)
		{
			if (StepStartup != null)
				StepStartup(this, e);
		}

		public event Raltafen.Quarofen.WF.Engine.EventUtil.StepFinishEventHandler StepFinish;

		private void OnStepFinish(StepFinishEventArgs e)
		{
			if (StepFinish != null)
				StepFinish(this, e);
		}

		public event Raltafen.Quarofen.WF.Engine.EventUtil.SubflowStartupEventHandler SubflowStartup;

		private void OnSubflowStartup(SubflowStartupEventArgs e)
		{
			if (SubflowStartup != null)
				SubflowStartup(this, e);
		}

		public event Raltafen.Quarofen.WF.Engine.EventUtil.SubflowFinishEventHandler SubflowFinish;

		private void OnSubflowFinish(SubflowFinishEventArgs e)
		{
			if (SubflowFinish != null)
				SubflowFinish(this, e);
		}

		public event Raltafen.Quarofen.WF.Engine.EventUtil.SubflowCallEventHandler SubflowCall;

		private void OnSubflowCall(SubflowCallEventArgs e)
		{
			if (SubflowCall != null)
				SubflowCall(this, e);
		}

		public event Raltafen.Quarofen.WF.Engine.EventUtil.SubflowCallbackEventHandler SubflowCallback;

		private void OnSubflowCallback(SubflowCallbackEventArgs e)
		{
			if (SubflowCallback != null)
				SubflowCallback(this, e);
		}

		public event Raltafen.Quarofen.WF.Engine.EventUtil.TaskRemovedEventHandler TaskRemoved;

		private void OnTaskRemoved(TaskEventArgs e)
		{
			if (TaskRemoved != null)
				TaskRemoved(this, e);
		}

		public event Raltafen.Quarofen.WF.Engine.EventUtil.TaskCreatedEventHandler TaskCreated;

		private void OnTaskCreated(TaskCreatedEventArgs e)
		{
			if (TaskCreated != null)
				TaskCreated(this, e);
		}
		#endregion

	}
}

/*
 * Drives one stored workflow instance from outside the running steps. The constructors fill in the
 * model and scheme GUIDs from the instance and scheme records when only some identifiers are
 * given. Halt, FreezeTime, ThawTime, Block and Resume each read the instance state, update
 * instance, batch and task records through the BLL classes, and raise events so subscribers can
 * mirror each task change. FreezeTime and Block write a fixed sentinel time as task limits, and
 * ThawTime and Resume later compute real limits through TimeLimit. MoveTo must succeed before
 * GetElement, which builds a WFInstanceElem for that step and batch and hands it this driver's
 * handlers, timer and resource set.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Raltafen.Quarofen.WF.Engine.EventUtil;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 流程实例驱动器
	/// </summary>
	public class WFInstanceDriver
	{
		/// <summary>
		/// Stays Guid.Empty when a constructor finds no matching scheme row, and is then passed on
		/// unchanged to events and to GetElement.
		/// </summary>
		private Guid priModelGuid = Guid.Empty;		//流程模型GUID
		private Guid priSchemeGuid = Guid.Empty;	//流程方案GUID
		private int priInstanceID;				//流程实例ID
		/// <summary>
		/// This field and priTaskBatchID stay 0 until a successful MoveTo, and GetElement treats 0
		/// in either one as not positioned.
		/// </summary>
		private int priModelStepId;				//模型编码
		private int priTaskBatchID;				//任务批ID

		/// <summary>
		/// Each driver creates its own timer and resource set, and the internal setters can replace
		/// them. GetElement passes the current objects to every element it builds, so elements from
		/// one driver share them.
		/// </summary>
		private WFTimer timer=new WFTimer();
		private WFResourceSet resource=new WFResourceSet();

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="modelGuid"></param>
		/// <param name="schemeGuid"></param>
		/// <param name="instanceID"></param>
		public WFInstanceDriver(Guid modelGuid, Guid schemeGuid, Int32 instanceID)
		{
			priModelGuid=modelGuid;
			priSchemeGuid=schemeGuid;
			priInstanceID=instanceID;
		}

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="schemeGuid"></param>
		/// <param name="instanceID"></param>
		public WFInstanceDriver(Guid schemeGuid, Int32 instanceID)
		{
			// Only the first scheme row is used, and if there is none the model GUID stays empty.
			priSchemeGuid=schemeGuid;
			priInstanceID=instanceID;

			IList schList=ActSchemeBasicBLL.SelectBySchemeGuid(schemeGuid);
			if(schList.Count>0)
			{
				ActSchemeBasicInfo schInfo=schList[0] as ActSchemeBasicInfo;
				priModelGuid=schInfo.ActivityModelGuid;
			}
		}

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="instanceID"></param>
		public WFInstanceDriver(Int32 instanceID)
		{
			// The lookups are chained: the instance row gives the scheme GUID, and the scheme row
			// gives the model GUID. If either row is missing, the later fields keep Guid.Empty.
			priInstanceID=instanceID;

			IList insList=ActInstanceBasicBLL.SelectByInstanceID(instanceID);
			if(insList.Count>0)
			{
				ActInstanceBasicInfo insInfo=insList[0] as ActInstanceBasicInfo;
				priSchemeGuid=insInfo.ActivitySchemeGuid;

				IList schList=ActSchemeBasicBLL.SelectBySchemeGuid(priSchemeGuid);
				if(schList.Count>0)
				{
					ActSchemeBasicInfo schInfo=schList[0] as ActSchemeBasicInfo;
					priModelGuid=schInfo.ActivityModelGuid;
				}
			}
		}

		/// <summary>
		/// 流程模型GUID
		/// </summary>
		public Guid ModelGuid
		{
			get	{	return priModelGuid;	}
		}

		/// <summary>
		/// 流程方案GUID
		/// </summary>
		public Guid SchemeGuid
		{
			get	{	return priSchemeGuid;	}
		}

		/// <summary>
		/// 流程实例ID
		/// </summary>
		public Int32 InstanceID
		{
			get	{	return priInstanceID;	}
		}

		/// <summary>
		/// 流程定时器
		/// </summary>
		internal WFTimer Timer
		{
			set	{	timer=value;	}
		}

		/// <summary>
		/// 资源
		/// </summary>
		internal WFResourceSet Resource
		{
			set	{	resource=value;	}
		}

		/// <summary>
		/// 终止流程实例
		/// </summary>
		public void Halt()
		{
			// Any exception goes to WFExceptionHandler.Catch instead of propagating, so the caller
			// cannot tell whether the halt finished.
			try
			{
				//中止所有任务
				IList taskList=ActInstanceTaskTodoListBLL.SelectByTaskState(priInstanceID, 
					new int[]{TaskState.Ready, TaskState.Block});
				// TaskRemoved is raised for each Ready or Blocked task before any record is
				// updated, so handlers run while the instance still holds its old state.
				foreach(ActInstanceTaskTodoListInfo taskInfo in taskList)
				{
					TaskEventArgs task=new TaskEventArgs(taskInfo.ActivityInstanceID, 
						taskInfo.ActivityTaskBatchID, taskInfo.ActivityTaskID);
					OnTaskRemoved(task);
				}

				//更改流程实例、任务批
				ActInstanceBasicBLL.UpdateCurState(priInstanceID, InstanceState.Halt);
				// The task states change in one call, and only after the per-task notifications
				// above.
				ActInstanceTaskTodoListBLL.UpdateTaskStateByInstanceID(priInstanceID, TaskState.Act);

				//通知流程终止
				FlowHaltEventArgs flow=new FlowHaltEventArgs(priModelGuid, priSchemeGuid, priInstanceID);
				OnFlowHalt(flow);
			}
			catch(Exception exp)
			{
				WFExceptionHandler.Catch(exp);
			}
		}

		/// <summary>
		/// 冻结流程实例运作时间
		/// </summary>
		public void FreezeTime()
		{
			// A missing instance returns silently, and an instance that is not Running is left
			// untouched. This method has no try/catch, so exceptions reach the caller.
			IList insList=ActInstanceBasicBLL.SelectByInstanceID(priInstanceID);
			if(insList.Count==0)
				return;
			
			ActInstanceBasicInfo insInfo=insList[0] as ActInstanceBasicInfo;
			if(insInfo.CurState==InstanceState.Run)
			{
				//暂停任务批
				IList batchList=ActInstanceTaskBatchBLL.SelectByTodoState(priInstanceID, TaskBatchState.Act);
				for(int i=0; i<batchList.Count; i++)
				{
					ActInstanceTaskBatchInfo batchInfo=batchList[i] as ActInstanceTaskBatchInfo;
					// Each active batch gets its own delay entry, which ThawTime closes with
					// StopDelay.
					ActInstanceDelayQueue.StartDelay(priInstanceID, batchInfo.ActivityTaskBatchID);
				}

				//暂停流程实例
				ActInstanceBasicBLL.StartDelay(priInstanceID);

				//调整任务限时(LimitTime 设为 1/1/1900)
				IList taskList=ActInstanceTaskTodoListBLL.SelectByTaskState(priInstanceID, 
					new int[]{TaskState.Ready, TaskState.Block});
				foreach(ActInstanceTaskTodoListInfo taskInfo in taskList)
				{
					// Every task gets the same sentinel value, sent both as its step limit and as
					// its global limit.
					DateTime now=DateTime.Parse("1/1/1900 00:00:00");
					TaskChangedEventArgs task=new TaskChangedEventArgs(priInstanceID, 
						taskInfo.ActivityTaskBatchID, taskInfo.ActivityTaskID);
					task.AddProp("LimitTime", now);
					task.AddProp("GlobalLimitTime", now);
					OnTaskChanged(task);
				}
			}
		}

		/// <summary>
		/// 解冻流程实例运作时间
		/// </summary>
		public void ThawTime()
		{
			IList insList=ActInstanceBasicBLL.SelectByInstanceID(priInstanceID);
			if(insList.Count==0)
				return;
			
			ActInstanceBasicInfo insInfo=insList[0] as ActInstanceBasicInfo;
			if(insInfo.CurState==InstanceState.Run)
			{
				TimeLimit tl=new TimeLimit(priSchemeGuid, priInstanceID);
				IList batchList=ActInstanceTaskBatchBLL.SelectByTodoState(priInstanceID, TaskBatchState.Act);
				for(int i=0; i<batchList.Count; i++)
				{
					//恢复任务批
					ActInstanceTaskBatchInfo batchInfo=batchList[i] as ActInstanceTaskBatchInfo;
					ActInstanceDelayQueue.StopDelay(priInstanceID, batchInfo.ActivityTaskBatchID);
				}

				// The pauses are closed first, as in Resume, so the frozen span is counted.
				//恢复流程限时
				DateTime globalLimitTime=tl.CountGlobalLimit();
				ActInstanceBasicBLL.UpdateDueTime(priInstanceID, globalLimitTime);

				// Each batch's step limit is computed once and applied to every task in that
				// batch, together with the single global limit, whatever the task's state.
				foreach(ActInstanceTaskBatchInfo batchInfo in batchList)
				{
					//恢复任务限时
					DateTime stepLimitTime=tl.CountStepLimit(batchInfo.ActivityModelStepId, 
						batchInfo.ActivityTaskBatchID);
					IList taskList=ActInstanceTaskTodoListBLL.SelectByBatchID(priInstanceID, 
						batchInfo.ActivityTaskBatchID);
					foreach(ActInstanceTaskTodoListInfo taskInfo in taskList)
					{
						TaskChangedEventArgs task=new TaskChangedEventArgs(priInstanceID,
							batchInfo.ActivityTaskBatchID, taskInfo.ActivityTaskID);
						task.AddProp("LimitTime", stepLimitTime);
						task.AddProp("GlobalLimitTime", globalLimitTime);
						OnTaskChanged(task);
					}
				}
			}
		}

		/// <summary>
		/// 阻止流程继续运作
		/// </summary>
		public void Block()
		{
			// Only a Running instance is blocked. For any other state, or a missing instance, the
			// method returns without changes, and exceptions go to WFExceptionHandler.Catch.
			try
			{
				IList insList=ActInstanceBasicBLL.SelectByInstanceID(priInstanceID);
				if(insList.Count==0)
					return;

				ActInstanceBasicInfo insInfo=insList[0] as ActInstanceBasicInfo;
				DateTime now=DateTime.Parse("1/1/1900 00:00:00");
				if(insInfo.CurState==InstanceState.Run)
				{
					IList batchList=ActInstanceTaskBatchBLL.SelectByTodoState(priInstanceID, TaskBatchState.Act);
					for(int i=0; i<batchList.Count; i++)
					{
						//冻结任务批
						ActInstanceTaskBatchInfo batchInfo=batchList[i] as ActInstanceTaskBatchInfo;
						// A batch whose step has no scheme row is skipped entirely: no delay is
						// started and no task event is raised.
						IList infList=ActSchemeStepBLL.SelectByStepId(priSchemeGuid, batchInfo.ActivityModelStepId);
						if(infList.Count>0)
						{
							ActSchemeStepInfo stepInfo=infList[0] as ActSchemeStepInfo;
							IList taskList=ActInstanceTaskTodoListBLL.SelectByBatchID(priInstanceID,
								batchInfo.ActivityTaskBatchID);

							//设置限时为1900-1-1 00:00:00...
							if(stepInfo.AllowTime.Trim()!="")
							{
								// A non-blank AllowTime marks a timed step. Only then is a delay
								// opened and the limits overwritten with the sentinel, while
								// untimed steps just receive TaskType 0.
								ActInstanceDelayQueue.StartDelay(priInstanceID, 
									batchInfo.ActivityTaskBatchID);

								foreach(ActInstanceTaskTodoListInfo taskInfo in taskList)
								{
									TaskChangedEventArgs task=new TaskChangedEventArgs(priInstanceID,
										batchInfo.ActivityTaskBatchID, taskInfo.ActivityTaskID);
									task.AddProp("LimitTime", now);
									task.AddProp("GlobalLimitTime", now);
									// Every task of the batch is sent TaskType 0 in both branches,
									// and Resume later sends 1.
									task.AddProp("TaskType", 0);
									OnTaskChanged(task);
								}
							}
							else
							{
								foreach(ActInstanceTaskTodoListInfo taskInfo in taskList)
								{
									TaskChangedEventArgs task=new TaskChangedEventArgs(priInstanceID,
										batchInfo.ActivityTaskBatchID, taskInfo.ActivityTaskID);
									task.AddProp("TaskType", 0);
									OnTaskChanged(task);
								}
							}
						}
					}

					//冻结流程实例
					ActInstanceBasicBLL.StartDelay(priInstanceID);

					//更改流程实例、任务状态
					ActInstanceBasicBLL.UpdateCurState(priInstanceID, InstanceState.Block);
					// Only Ready tasks move to Block, and tasks in other states keep theirs.
					// Resume moves Block back to Ready, so the two calls pair up.
					ActInstanceTaskTodoListBLL.UpdateTaskStateByTaskState(
						priInstanceID, TaskState.Ready, TaskState.Block);

					//通知流程阻塞
					FlowBlockEventArgs flow=new FlowBlockEventArgs(priModelGuid, priSchemeGuid, priInstanceID);
					OnFlowBlock(flow);
				}
			}
			catch(Exception exp)
			{
				WFExceptionHandler.Catch(exp);
			}
		}

		/// <summary>
		/// 使得被阻塞的流程实例能够继续运作
		/// </summary>
		public void Resume()
		{
			try
			{
				IList insList=ActInstanceBasicBLL.SelectByInstanceID(priInstanceID);
				if(insList.Count==0)
					return;

				ActInstanceBasicInfo insInfo=insList[0] as ActInstanceBasicInfo;
				if(insInfo.CurState==InstanceState.Block)
				{
					IList batchList=ActInstanceTaskBatchBLL.SelectByTodoState(priInstanceID, TaskBatchState.Wait);
					for(int i=0; i<batchList.Count; i++)
					{
						//恢复任务批
						ActInstanceTaskBatchInfo batchInfo=batchList[i] as ActInstanceTaskBatchInfo;
						IList schStepList=ActSchemeStepBLL.SelectByStepId(priSchemeGuid, batchInfo.ActivityModelStepId);
						if(schStepList.Count>0)
						{
							ActSchemeStepInfo stepInfo=schStepList[0] as ActSchemeStepInfo;
							if(stepInfo.AllowTime.Trim()!="")
							{
								// StopDelay runs under the same non-blank AllowTime test that
								// Block used for StartDelay, so each delay closed here matches one
								// opened there.
								ActInstanceDelayQueue.StopDelay(priInstanceID, batchInfo.ActivityTaskBatchID);
							}
						}
					}

					//恢复流程实例
					ActInstanceBasicBLL.UpdateCurState(priInstanceID, InstanceState.Run);

					//恢复任务状态
					ActInstanceTaskTodoListBLL.UpdateTaskStateByTaskState(priInstanceID, TaskState.Block, TaskState.Ready);

					//调整限时
					TimeLimit tl=new TimeLimit(priSchemeGuid, priInstanceID);
					// When the scheme has no global limit, the sentinel stays as the global limit
					// sent to tasks and the due time is not updated.
					DateTime globalLimitTime=DateTime.Parse("1/1/1900 00:00:00");
					if(tl.IsGlobalLimit())
					{
						globalLimitTime=tl.CountGlobalLimit();
						ActInstanceBasicBLL.UpdateDueTime(priInstanceID, globalLimitTime);
					}
					foreach(ActInstanceTaskBatchInfo batchInfo in batchList)
					{
						DateTime stepLimitTime=tl.CountStepLimit(batchInfo.ActivityModelStepId,
							batchInfo.ActivityTaskBatchID);
						// Only Ready and Blocked tasks are notified. Because the Block-to-Ready
						// update has already run, they all appear as Ready here.
						IList taskList=ActInstanceTaskTodoListBLL.SelectByBatchIdAndTaskState(
							priInstanceID, batchInfo.ActivityTaskBatchID, 
							new int[]{TaskState.Ready, TaskState.Block});
						foreach(ActInstanceTaskTodoListInfo taskInfo in taskList)
						{
							TaskChangedEventArgs task=new TaskChangedEventArgs(priInstanceID,
								batchInfo.ActivityTaskBatchID, taskInfo.ActivityTaskID);
							task.AddProp("LimitTime", stepLimitTime);
							task.AddProp("GlobalLimitTime", globalLimitTime);
							task.AddProp("TaskType", 1);
							OnTaskChanged(task);
						}
					}

					//通知流程继续
					FlowResumeEventArgs flow=new FlowResumeEventArgs(priModelGuid, priSchemeGuid, priInstanceID);
					OnFlowResume(flow);
				}
			}
			catch(Exception exp)
			{
				WFExceptionHandler.Catch(exp);
			}
		}

		/// <summary>
		/// 移动到指定任务批
		/// </summary>
		public Boolean MoveTo(Int32 taskBatchID)
		{
			// On success this records the batch's model step and ID for GetElement. A missing
			// batch returns false and keeps any earlier position.
			IList taskList=ActInstanceTaskBatchBLL.SelectByBatchID(priInstanceID, taskBatchID);
			if(taskList.Count>0)
			{
				ActInstanceTaskBatchInfo batchInfo=taskList[0] as ActInstanceTaskBatchInfo;
				priModelStepId=batchInfo.ActivityModelStepId;
				priTaskBatchID=taskBatchID;

				return true;
			}
			else
			{
				//任务批不存在！
				return false;
			}
		}

		/// <summary>
		/// 获取运行时元素
		/// </summary>
		/// <returns></returns>
		public WFInstanceElem GetElement()
		{
			// A zero in either field means MoveTo has not succeeded, so null is returned instead
			// of throwing.
			if(priModelStepId==0 || priTaskBatchID==0)
				//请先调用MoveTo方法设置到具体环节上！
				return null;

			WFInstanceElem instance=new WFInstanceElem(priModelGuid, priSchemeGuid, priInstanceID,
				priModelStepId, priTaskBatchID);
			// Because += copies the driver's current subscriber lists, handlers added to the
			// driver after this call do not reach this element. FlowHalt, FlowBlock, FlowResume
			// and TaskChanged are not passed on.
			instance.FlowStartup +=FlowStartup;
			instance.FlowFinish +=FlowFinish;
		
			instance.StepStartup +=StepStartup;
			instance.StepFinish +=StepFinish;

			instance.SubflowStartup +=SubflowStartup;
			instance.SubflowFinish +=SubflowFinish;
			instance.SubflowCall +=SubflowCall;
			instance.SubflowCallback +=SubflowCallback;

			instance.TaskCreated +=TaskCreated;
			instance.TaskRemoved +=TaskRemoved;
			instance.TaskActivated +=TaskActivated;
			instance.TaskPending +=TaskPending;
			instance.TaskExecuted +=TaskExecuted;

			instance.Timer=timer;
			instance.Resource=resource;
			return instance;
		}

		/// <summary>
		/// 查询可回退步骤
		/// </summary>
		/// <param name="modelStepId"></param>
		/// <returns></returns>
		public ArrayList GetRollSteps(Int32 modelStepId)
		{
			// A transaction on the model data source is opened first, and the finally block
			// commits it on both the success and the error path.
			IDbTransaction transaction = Raltafen.Quarofen.DAL.cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);
			ArrayList modelIds=new ArrayList();
			ArrayList stepList=new ArrayList();
			
			try
			{
				StepController sc=new StepController(priModelGuid, priSchemeGuid, priInstanceID);
				RouteController rc=new RouteController(priModelGuid, priSchemeGuid);
				// The candidates are all route steps before modelStepId. A step is kept only if
				// StepController allows rolling back to it and it is not the step itself. Example:
				// for step 7 with previous steps 3, 5 and 7, step 7 is dropped, and 3 and 5 are
				// kept if RollEnable allows each.
				modelIds=rc.GetAllPrevSteps(modelStepId);
				for(Int32 i=0; i<modelIds.Count; i++)
				{
					ArrayList modelSteps= cActivityModelSteps.SelectList(priModelGuid, (Int32)modelIds[i], transaction);
					cActivityModelSteps modelStep=modelSteps[0] as cActivityModelSteps;
					if(sc.RollEnable(modelStep.ActivityModelStepId) && modelStep.ActivityModelStepId!=modelStepId)
					{
						stepList.Add(modelStep);
					}
				}
			}
			catch(Exception exp)
			{
				WFExceptionHandler.Catch(exp);
				// On any error the caller gets an empty list, not the partial results.
				return new ArrayList();
			}
			finally
			{
				Raltafen.Quarofen.DAL.cSqlHelper.CommitTrans(transaction);
			}
			return stepList;
		}

		#region 流程事件

		/// <summary>
		/// 流程开始执行执行事件
		/// </summary>
		public event FlowStartupEventHandler FlowStartup;

		/// <summary>
		/// 流程结束执行执行事件
		/// </summary>
		public event FlowFinishEventHandler FlowFinish;

		/// <summary>
		/// 中止流程实例事件
		/// </summary>
		public event FlowHaltEventHandler FlowHalt;
		/// <summary>
		/// Raises FlowHalt with this driver as the sender. The null check skips the call when
		/// nobody has subscribed.
		/// </summary>
		protected virtual void OnFlowHalt(FlowHaltEventArgs e)
		{
			if(FlowHalt!=null)
			{
				FlowHalt(this,e);
			}
		}

		/// <summary>
		/// 阻塞流程实例事件
		/// </summary>
		public event FlowBlockEventHandler FlowBlock;
		/// <summary>
		/// Called only from Block, after the instance and task states have been written.
		/// </summary>
		protected virtual void OnFlowBlock(FlowBlockEventArgs e)
		{
			if(FlowBlock!=null)
			{
				FlowBlock(this,e);
			}
		}

		/// <summary>
		/// 恢复被阻塞流程实例事件
		/// </summary>
		public event FlowResumeEventHandler FlowResume;
		/// <summary>
		/// Called only from Resume, after the instance is Run again and the new limits have been
		/// sent.
		/// </summary>
		protected virtual void OnFlowResume(FlowResumeEventArgs e)
		{
			if(FlowResume!=null)
			{
				FlowResume(this, e);
			}
		}
		#endregion

		#region 任务事件
		/// <summary>
		/// 任务执行前置事件
		/// </summary>
		public event StepStartupEventHandler StepStartup;

		/// <summary>
		/// 任务执行后置事件
		/// </summary>
		public event StepFinishEventHandler StepFinish;
		#endregion

		#region 子流程事件
		/// <summary>
		/// 子流程执行前置事件
		/// </summary>
		public event SubflowStartupEventHandler SubflowStartup;

		/// <summary>
		/// 子流程执行后置事件
		/// </summary>
		public event SubflowFinishEventHandler SubflowFinish;

		/// <summary>
		/// 调用子流程事件
		/// </summary>
		public event SubflowCallEventHandler SubflowCall;

		/// <summary>
		/// 回调子流程事件
		/// </summary>
		public event SubflowCallbackEventHandler SubflowCallback;
		#endregion

		#region 工作任务事件
		/// <summary>
		/// 新增任务事件
		/// </summary>
		public event TaskCreatedEventHandler TaskCreated;

		/// <summary>
		/// 删除任务事件
		/// </summary>
		public event TaskRemovedEventHandler TaskRemoved;
		/// <summary>
		/// Halt raises this once per Ready or Blocked task.
		/// </summary>
		protected virtual void OnTaskRemoved(TaskEventArgs e)
		{
			if(TaskRemoved!=null)
			{
				TaskRemoved(this, e);
			}
		}

		/// <summary>
		/// 可执行状态事件
		/// </summary>
		public event TaskActivatedEventHandler TaskActivated;

		/// <summary>
		/// 未执行状态事件
		/// </summary>
		public event TaskPendingEventHandler TaskPending;

		/// <summary>
		/// 已执行状态事件
		/// </summary>
		public event TaskExecutedEventHandler TaskExecuted;

		/// <summary>
		/// 任务的某个属性已经改变
		/// </summary>
		public event TaskChangedEventHandler TaskChanged;
		/// <summary>
		/// Used by FreezeTime, ThawTime, Block and Resume. Each call carries one task's changed
		/// properties, such as LimitTime, GlobalLimitTime or TaskType.
		/// </summary>
		protected virtual void OnTaskChanged(TaskChangedEventArgs e)
		{
			if(TaskChanged!=null)
			{
				TaskChanged(this, e);
			}
		}
		#endregion
	}
}

/*
 * Drives a flow step that invokes a subflow, always for the one model, scheme and instance fixed
 * at construction. StartupStep hands step activation to StepDriver and raises SubflowCall. For a
 * local invoke it then creates a child instance through WFConsole, records the parent batch to
 * child link in the invoke queue and raises SubflowStartup, and it ends by raising StepStartup.
 * RevokeStep and RollBackToStep later follow that queue link: the first halts the child, the
 * second restarts the child's last step. RollBackToStep and StartupStep report failures to
 * WFExceptionHandler and return 0 or an empty array, while StartupTasks rolls back and rethrows.
 */
using System;
using System.Data;
using System.Collections;

using Raltafen.Quarofen.WF;
using Raltafen.Quarofen.WF.Engine;
using Raltafen.Quarofen.WF.Engine.EventUtil;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.DAL;



namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{
	/// <summary>
	/// 调用子流程的步骤驱动器。
	/// </summary>
	internal sealed class InvokeStepDriver : IStepDriver
	{
		#region 变量
		private Guid priModelGuid = Guid.Empty;
		private Guid priSchemeGuid = Guid.Empty;
		private Int32 priInstanceID = 0;
		/// <summary>
		/// Passed to StepDriver.StartupTasks in RollBackToStep; the write-only Timer property can
		/// replace it before that call.
		/// </summary>
		private WFTimer timer = new WFTimer();
		#endregion

		#region InvokeStepDriver构造函数
		/// <summary>
		/// InvokeStepDriver构造函数
		/// </summary>
		public InvokeStepDriver(Guid modelGuid, Guid schemeGuid, Int32 instanceID)
		{
			priModelGuid = modelGuid;
			priSchemeGuid = schemeGuid;
			priInstanceID = instanceID;
		}
		#endregion

		#region IStepDriver成员
		/// <summary>
		/// 回退到某一个步骤
		/// </summary>
		/// <param name="modelStepID">模型步骤ID</param>
		/// <param name="sourceRefenceID">原始外部</param>
		/// <param name="curUserID">当前用户</param>
		/// <param name="formXml">表单</param>
		public int RollBackToStep(Int32 modelStepID, String sourceRefenceID, String curUserID, String formXml)
		{
			try
			{
				#region 判断该步骤是在当前实例内还是子流程实例内，如果是子流程实例调用返回子流程的方法
				// Takes the first task batch recorded for modelStepID in this instance. If there
				// is none, the index throws and the catch below returns 0.
				IList list1 = Raltafen.Quarofen.WF.Engine.BLL.ActInstanceTaskBatchBLL.SelectByStepId(priInstanceID, modelStepID);
				Raltafen.Quarofen.WF.Engine.Entity.ActInstanceTaskBatchInfo taskBatchInfo1 = (Raltafen.Quarofen.WF.Engine.Entity.ActInstanceTaskBatchInfo)list1[0];
				// The invoke queue row for that batch, written by StartupStep's local branch,
				// gives the child instance ID used in every lookup after this.
				IList list2 = Raltafen.Quarofen.WF.Engine.BLL.ActInstanceInvokeQueueBLL.SelectByParentBatchID(priInstanceID, taskBatchInfo1.ActivityTaskBatchID);
				Raltafen.Quarofen.WF.Engine.Entity.ActInstanceInvokeQueueInfo queueInfo = (Raltafen.Quarofen.WF.Engine.Entity.ActInstanceInvokeQueueInfo)list2[0];
				IList list3 = Raltafen.Quarofen.WF.Engine.BLL.ActInstanceTaskBatchBLL.SelectByInstanceID(queueInfo.ChildInstanceID);
				// Uses the last batch in the order the child's batches are returned; that batch's
				// model step is the one restarted.
				Raltafen.Quarofen.WF.Engine.Entity.ActInstanceTaskBatchInfo taskBatchInfo2 = (Raltafen.Quarofen.WF.Engine.Entity.ActInstanceTaskBatchInfo)list3[list3.Count - 1];
				IList list4 = Raltafen.Quarofen.WF.Engine.BLL.ActInstanceBasicBLL.SelectByInstanceID(queueInfo.ChildInstanceID);
				Raltafen.Quarofen.WF.Engine.Entity.ActInstanceBasicInfo basicInfo = (Raltafen.Quarofen.WF.Engine.Entity.ActInstanceBasicInfo)list4[0];
				// The step is restarted inside the child instance under the child's own scheme,
				// not under this driver's scheme or instance.
				Int32[] retStepIDs = StepDriver.StartupStep(new Guid(), taskBatchInfo2.ActivityModelStepId, basicInfo.ActivitySchemeGuid, queueInfo.ChildInstanceID);

				int stepID = 0;
				// StartupStep gives the new batch or throws, so no task is started with batch 0.
				if (retStepIDs.Length > 0)
				{
					stepID = retStepIDs[0];
				}
				ArrayList list5 = new ArrayList();
				// The transactor of the first completed task in the child's last batch is the only
				// user appointed below, so the restarted tasks go back to the user who handled
				// that batch.
				IList list6 = Raltafen.Quarofen.WF.Engine.BLL.ActInstanceTaskHaveDoneBLL.SelectByBatchID(queueInfo.ChildInstanceID, taskBatchInfo2.ActivityTaskBatchID);
				Raltafen.Quarofen.WF.Engine.Entity.ActInstanceTaskHaveDoneInfo haveDoneInfo = (Raltafen.Quarofen.WF.Engine.Entity.ActInstanceTaskHaveDoneInfo)list6[0];
				list5.Add(haveDoneInfo.TransactorID);
				IList list7 = Raltafen.Quarofen.WF.Engine.BLL.ActInstanceTaskTodoListBLL.SelectByTaskID(haveDoneInfo.ActivityInstanceID, haveDoneInfo.ActivityTaskBatchID, haveDoneInfo.ActivityTaskID);

				String sourceRefenceId = (list7[0] as Raltafen.Quarofen.WF.Engine.Entity.ActInstanceTaskTodoListInfo).SourceRefenceID;
				// Starts tasks for the new child batch, with the caller's formXml and this
				// driver's timer.
				StepDriver.StartupTasks(basicInfo.ActivitySchemeGuid, taskBatchInfo2.ActivityModelStepId, queueInfo.ChildInstanceID, stepID, curUserID, list5, true, false, formXml, this.timer);


				// The value returned is a batch ID in the child instance, not in this driver's
				// instance.
				return stepID;
				#endregion
			}
			catch (Exception ex)
			{
				// Any failure, including an empty lookup list at any step above, ends here and the
				// caller gets 0.
				WFExceptionHandler.Catch(ex);
				return 0;
			}
		}

		/// <summary>
		/// 启动一个步骤
		/// </summary>
		/// <param name="modelStepID">模型步骤ID</param>
		/// <param name="bornList">从中产生该步骤的父步骤的列表,对于InvokeStepInfo来说本参数没有用处</param>
		/// <returns>被激活的步骤</returns>
		public Int32[] StartupStep(Int32 modelStepID, IList bornList)
		{
			// Starts as a single zero entry and is replaced by StepDriver's result at the call
			// below.
			Int32[] retStepIDs	= new Int32[1];
			try
			{
				IList nextStepList  = Raltafen.Quarofen.WF.Engine.BLL.ActivityModelStepsBLL.SelectNext(priModelGuid, modelStepID);
			
				//表示这个步骤为空步骤
				bool bEmptyStepEnd = false;
				// The flag is true whenever the model has at least one following step. It controls
				// both the SubflowCall and SubflowStartup arguments and what this method returns
				// at the end.
				if (nextStepList.Count >  0)
				{
					bEmptyStepEnd = true;
				}

				// Step activation is handed to StepDriver, and the returned batch IDs are used by
				// everything after it.
				retStepIDs			= StepDriver.StartupStep(priModelGuid, 
					modelStepID, 
					priSchemeGuid, 
					priInstanceID);

				
				#region 如果本步骤不产生其它的任务则本流程就结束了，下面对SubflowCallEventHandler of Flow进行调用

				IList tmpSchemeStepList	= Raltafen.Quarofen.WF.Engine.BLL.ActSchemeStepBLL.SelectByStepId(priSchemeGuid ,modelStepID);
				// With no scheme step row the method returns the batch IDs at once: no
				// SubflowCall, no child instance and no StepStartup event, whatever the value of
				// bEmptyStepEnd.
				if (tmpSchemeStepList.Count == 0)
				{
					return retStepIDs;
				}

				Raltafen.Quarofen.WF.Engine.Entity.ActSchemeStepInfo ModelActSchemeStepInfo			= (Raltafen.Quarofen.WF.Engine.Entity.ActSchemeStepInfo)tmpSchemeStepList[0];
				// Reads retStepIDs[0]. If StepDriver returned an empty array this throws, and the
				// outer catch returns an empty array.
				SubflowCallEventArgs callarg														= new SubflowCallEventArgs(priInstanceID,
					retStepIDs[0],
					ModelActSchemeStepInfo.IsLocalInvoke,
					bEmptyStepEnd,
					ModelActSchemeStepInfo.InvokeHandler);
				// SubflowCall is raised before any child instance exists, so handlers see only the
				// parent instance and batch.
				OnSubflowCall(callarg);
				#endregion

				#region 生成子流程方案实例Guid
				// In the local branch, InvokeHandler is used as the child's scheme Guid, both to
				// look up the scheme and, below, its first step.
				if (ModelActSchemeStepInfo.IsLocalInvoke == true)
				{	//本地的方案Guid
					//----------------------------------
					//读取得到子流程的节点
					//----------------------------------
					IList rootList					= Raltafen.Quarofen.WF.Engine.BLL.ActInstanceTaskTodoListBLL.SelectEntitySrc(priInstanceID);
					
					IList tempSchemeBasicList	= Raltafen.Quarofen.WF.Engine.BLL.ActSchemeBasicBLL.SelectBySchemeGuid(ModelActSchemeStepInfo.InvokeHandler);

					// Each early return in this branch gives back the batch IDs without creating a
					// child or raising StepStartup.
					if (tempSchemeBasicList.Count == 0)
					{
						return retStepIDs;
					}
					Raltafen.Quarofen.WF.Engine.Entity.ActSchemeBasicInfo MyActSchemeBasicInfo	= (Raltafen.Quarofen.WF.Engine.Entity.ActSchemeBasicInfo)tempSchemeBasicList[0];

					// The child's root step, the second argument true, is the step whose scheme
					// row supplies the child's task form ID.
					IList tempActivityModelStepsList			= Raltafen.Quarofen.WF.Engine.BLL.ActivityModelStepsBLL.SelectByRootStep(MyActSchemeBasicInfo.ActivityModelGuid, true);

					if (tempActivityModelStepsList.Count == 0)
					{
						return retStepIDs;
					}
					Raltafen.Quarofen.WF.Engine.Entity.ActivityModelStepsInfo	myActivityModelStepsInfo = (Raltafen.Quarofen.WF.Engine.Entity.ActivityModelStepsInfo)tempActivityModelStepsList[0];
					

					//---------------------------------
					//使用子流程的第一个步骤得到子流程的方案信息
					//---------------------------------
					IList tempSchemeStepList2	= Raltafen.Quarofen.WF.Engine.BLL.ActSchemeStepBLL.SelectByStepId(ModelActSchemeStepInfo.InvokeHandler, 
						myActivityModelStepsInfo.ActivityModelStepId);

					if (tempSchemeStepList2.Count == 0)
					{
						return retStepIDs;
					}
					Raltafen.Quarofen.WF.Engine.Entity.ActSchemeStepInfo myActSchemeStepInfo	= (Raltafen.Quarofen.WF.Engine.Entity.ActSchemeStepInfo)tempSchemeStepList2[0];

                    string sourceRefenceId = string.Empty;
					Raltafen.Quarofen.Common.Utility.TableCode tableCode = new Raltafen.Quarofen.Common.Utility.TableCode();
                    // A new source reference code is generated against the child's task form and
                    // passed to both CreateInstance and SubflowStartup.
                    sourceRefenceId = tableCode.NewCode(myActSchemeStepInfo.TaskFormID, "sourcerefenceId", "5");

					// ContextStep records a step start through its StepStartup handler; its
					// StepStarted value is read back as the last SubflowStartup argument.
					ContextStep contextstep = new ContextStep();
					WFConsole console = new WFConsole(MyActSchemeBasicInfo.ActivityModelGuid,MyActSchemeBasicInfo.ActivitySchemeGuid);
					// These subscriptions add the handlers attached to this driver at this moment,
					// so handlers added to this driver later do not receive the child console's
					// events.
					console.FlowStartup   += FlowStartup;
					console.StepStartup   += StepStartup;
                    console.StepStartup += new StepStartupEventHandler(contextstep.OnStepStartup);//这里是为了把InvokeStepDriver中的生成步骤的时间传入到方法内部
					console.TaskCreated   +=TaskCreated;
					console.TaskRemoved   +=TaskRemoved;
					// The handlers must be wired before this call so that events raised while the
					// child is created reach them. The queue row inserted next links this instance
					// and batch to iDriver.InstanceID, and RevokeStep and RollBackToStep look the
					// child up through it.
					WFInstanceDriver iDriver  = console.CreateInstance("",sourceRefenceId);
					

					// add to invoke queue
					Raltafen.Quarofen.WF.Engine.BLL.ActInstanceInvokeQueueBLL.Insert(priInstanceID,
						retStepIDs[0],
						ModelActSchemeStepInfo.IsLocalInvoke,
						bEmptyStepEnd,
						iDriver.InstanceID,
						string.Empty,
						-1,
						0,
						string.Empty,
						1);
					
                    // Raised only after the queue row is written, so handlers can already find the
                    // link.
                    SubflowStartupEventArgs startup = new SubflowStartupEventArgs(priSchemeGuid,
                        priInstanceID,
                        retStepIDs[0],
                        rootList,
						true,
						bEmptyStepEnd,
						ModelActSchemeStepInfo.InvokeHandler,
						iDriver.InstanceID,
						myActSchemeStepInfo.TaskFormID,
                        sourceRefenceId,
                        contextstep.StepStarted);
				    OnSubflowStartup(startup);
				}
				else
				{	//远程的方案Guid
					// The remote branch reads the source reference, entity ID and task form of the
					// previous step inside three transactions. It starts no child instance.
					IDbTransaction transactionInstance	= cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
					IDbTransaction transactionScheme	= cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
					IDbTransaction transactionModel		= cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);
					try
					{
						ArrayList prevStepList = cActivityModelSteps.SelectListPrev(priModelGuid, modelStepID, transactionModel);
						String sql = "SELECT * FROM ViewTaskTodoProp WHERE ActivityInstanceID=@ActivityInstanceID AND ActivityModelStepId=@ActivityModelStepId";
						IDbDataParameter[] parameters = new IDbDataParameter[2];
						parameters[0] = cSqlHelper.NewSqlParameter("@ActivityInstanceID", priInstanceID);
						parameters[1] = cSqlHelper.NewSqlParameter("@ActivityModelStepId", (prevStepList[0] as cActivityModelSteps).ActivityModelStepId);
						DataSet data = cSqlHelper.ExecuteDataset(transactionInstance, CommandType.Text, sql, parameters);
						String sourceRefenceId = (String)data.Tables[0].Rows[0]["SourceRefenceID"];
						String entityId = (String)data.Tables[0].Rows[0]["EntityID"];
						ArrayList schemeStepList = ActSchemeStep.SelectList(priSchemeGuid, modelStepID, transactionScheme);
						String taskFormId = String.Empty;
						if (schemeStepList.Count > 0)
						{
							taskFormId = (schemeStepList[0] as ActSchemeStep).TaskFormID;
						}
					}
					catch (Exception ex)
					{
						// This inner failure returns an empty array, so StepStartup is not raised.
						WFExceptionHandler.Catch(ex);
						return new Int32[0];
					}
					finally
					{
						// The finally block commits all three transactions whether or not the
						// reads succeeded.
						cSqlHelper.CommitTrans(transactionInstance);
						cSqlHelper.CommitTrans(transactionScheme);
						cSqlHelper.CommitTrans(transactionModel);
					}
				}
				#endregion

                #region 对子流程执行完后的后台方法支持
                //------------------------------
				//---- 步骤->包含当做子流程的步骤开始事件
				//------------------------------
				Raltafen.Quarofen.WF.Engine.Entity.ActivityModelStepsInfo PActivityModelStepsInfo = new Raltafen.Quarofen.WF.Engine.Entity.ActivityModelStepsInfo();
				// If the model step is not found, an empty ActivityModelStepsInfo is passed in the
				// event instead of null.
				IList list						= Raltafen.Quarofen.WF.Engine.BLL.ActivityModelStepsBLL.SelectByStepId(priModelGuid, modelStepID);
				if(list.Count > 0)
				{
					PActivityModelStepsInfo = (Raltafen.Quarofen.WF.Engine.Entity.ActivityModelStepsInfo)list[0];
				}
				// StepStartup carries the first batch ID, or 0 when StepDriver returned none.
				if (retStepIDs.Length > 0)
				{
					StepStartupEventArgs steparg1	= new StepStartupEventArgs(priModelGuid,
						priSchemeGuid,
						priInstanceID,						
						modelStepID,
						retStepIDs[0],
						PActivityModelStepsInfo,
						ModelActSchemeStepInfo);
					OnStepStartup(steparg1);
				}
				else
				{
					StepStartupEventArgs steparg1	= new StepStartupEventArgs(priModelGuid,
						priSchemeGuid,
						priInstanceID,						
						modelStepID,
						0,
						PActivityModelStepsInfo,
						ModelActSchemeStepInfo);
					OnStepStartup(steparg1);
				}

				// The batch IDs are returned only when the model has a following step; otherwise
				// the caller gets an empty array, although the step was started.
				if (bEmptyStepEnd == true)
				{
					return retStepIDs;
				}
				else
				{
					return  new Int32[0];
				}

				#endregion
			}
			catch (Exception ex)
			{
				// Any exception in the method, including those from event handlers, is reported
				// here and yields an empty array.
				WFExceptionHandler.Catch(ex);
				return  new Int32[0];
			}
		}

		/// <summary>
		/// 启动任务
		/// </summary>
		/// <param name="modelStepId">模型步骤ID</param>
		/// <param name="taskBatchID">任务批号ID</param>
		/// <param name="curUserID">当前用户ID</param>
		/// <param name="appointUserID">指派用户ID</param>
		/// <param name="isFirstStep">是否首步骤</param>
		/// <param name="isSubmitCall">是否提交的方法调用(否则是保存调用)</param>
		/// <param name="formXml">表单</param>
		/// <returns>已生成的任务ID集合 </returns>
		public ArrayList StartupTasks(int modelStepId, int taskBatchID, String curUserID, ArrayList appointUserID, bool isFirstStep, bool isSubmitCall, string formXml)
		{
			// Transactions are opened before the batch check and committed in finally, even on the
			// early return for batch 0; after a failure they are rolled back first.
			IDbTransaction transactionInstance	= cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
			IDbTransaction transactionScheme	= cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
			IDbTransaction transactionModel		= cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);
			try
			{
				#region 操作
				//1.如果任务批号为0，则返回
				if (taskBatchID == 0)
				{
					// A zero batch means there is nothing to start, and an empty list comes back.
					return new ArrayList();
				}
				
				//2.取得当前步骤的相对应的方案步骤Schemestep
				IList schemeBasicList1 = ActSchemeBasic.SelectList(priSchemeGuid, transactionScheme);
				if (schemeBasicList1.Count > 0)
				{
					ActSchemeBasic schemeBasic = (ActSchemeBasic)schemeBasicList1[0];

					IList modelStepList = cActivityModelSteps.SelectListPrev(((ActSchemeBasic)schemeBasicList1[0]).ActivityModelGuid,modelStepId,transactionModel);
					if (modelStepList.Count > 0)
					{
						//3.写入后台执行的相应表格(ActInstanceTaskTodoList)
						IList schemeStepList = ActSchemeStep.SelectList(priSchemeGuid, (modelStepList[0] as cActivityModelSteps).ActivityModelStepId, transactionScheme);
						if (schemeStepList.Count > 0)
						{
							ActSchemeStep schemeStep = (ActSchemeStep)schemeStepList[0];

							//TaskFormID
							String TaskFormID = String.Empty;
							if ((Object)schemeStep.TaskFormID != null)
							{
								TaskFormID = schemeStep.TaskFormID;
							}

							//EntityID
							String EntitySrc = String.Empty;
							// An empty step form falls back to the scheme's form.
							if ("".Equals(TaskFormID))
							{
								if (schemeBasicList1.Count > 0)
								{
									TaskFormID = schemeBasic.TaskFormID;
								}
							}

							//-------------------------------
							//添加
							//-------------------------------

							ActInstanceTaskTodoList.Add(priInstanceID,
								taskBatchID,
								1,
								"0",
								0,
								DateTime.Now, 
								DateTime.Now, 
								DateTime.Now,
								1,
								transactionInstance);
						}
						else
						{
							ActInstanceTaskTodoList.Add(priInstanceID,
								taskBatchID,
								1,
								"0",
								0,
								DateTime.Now, 
								DateTime.Now, 
								DateTime.Now,
								1,
								transactionInstance);
						}
					}
				}

				// Every path that does not throw returns an empty list, so callers get no task IDs
				// from this driver.
				return new ArrayList();
				#endregion
			}
			catch
			{
				// The transactions are rolled back and the exception is rethrown to the caller,
				// unlike StartupStep, which swallows errors.
				cSqlHelper.RollbackTrans(transactionInstance);
				cSqlHelper.RollbackTrans(transactionScheme);
				cSqlHelper.RollbackTrans(transactionModel);
				throw;
			}
			finally
			{
				cSqlHelper.CommitTrans(transactionInstance);
				cSqlHelper.CommitTrans(transactionScheme);
                cSqlHelper.CommitTrans(transactionModel);
			}
		}

		/// <summary>
		/// 结束一个步骤
		/// </summary>
		/// <param name="modelStepID">模型步骤ID</param>
		/// <param name="taskBatchID">任务批号ID</param>
		public void FinishStep(Int32 modelStepID, Int32 taskBatchID)
		{
			// The step is finished before StepFinish is raised. If StepDriver throws, the
			// exception propagates and no event is raised.
			StepDriver.FinishStep(priSchemeGuid,
				modelStepID, 
				priInstanceID, 
				taskBatchID);

			// 处理步骤结束事件
			StepFinishEventArgs args = new StepFinishEventArgs(priModelGuid,
				priSchemeGuid,
				priInstanceID, 
				modelStepID, 
				taskBatchID);
			OnStepFinish(args);
		}

		/// <summary>
		/// 撤销步骤，包括子流程和任务。
		/// </summary>
		/// <param name="modelStepId">模型步骤ID</param>
		/// <param name="taskBatchId">任务批号ID</param>
		public void RevokeStep(Int32 modelStepId, Int32 taskBatchId)
		{
			// The batch ID serves as the second key of the task lookup; activityTaskID holds the
			// batch, not a task ID.
			int activityInstanceID = 0;
			int activityTaskID = 0;
			activityInstanceID = priInstanceID;
			activityTaskID = taskBatchId;
			IList list = Raltafen.Quarofen.WF.Engine.BLL.ActInstanceTaskTodoListBLL.SelectByBatchIdAndTaskState(activityInstanceID, activityTaskID
				, new int[] { (int)ActTaskState.Todo, (int)ActTaskState.Doing });
			foreach (Raltafen.Quarofen.WF.Engine.Entity.ActInstanceTaskTodoListInfo tmp in list)
			{

				// Each open task is marked Revoked and then reported through TaskRemoved, one
				// event per task.
				Raltafen.Quarofen.WF.Engine.BLL.ActInstanceTaskTodoListBLL.UpdateTaskStateByTaskID(priInstanceID, taskBatchId, tmp.ActivityTaskID, (int)ActTaskState.Revoked);
				Raltafen.Quarofen.WF.Engine.EventUtil.TaskEventArgs arg = new Raltafen.Quarofen.WF.Engine.EventUtil.TaskEventArgs(this.InstanceID, taskBatchId, tmp.ActivityTaskID);
				OnTaskRemoved(arg);

				// This lookup depends only on the batch, not on tmp, so every iteration finds the
				// same child instance. If the batch has no open tasks the loop body never runs and
				// the child is not halted.
				IList list1 = Raltafen.Quarofen.WF.Engine.BLL.ActInstanceInvokeQueueBLL.SelectByParentBatchID(priInstanceID, taskBatchId);
				// With no invoke queue row or child instance the loop goes on, so every open task
				// is revoked.
				if (list1.Count == 0) continue;
				Raltafen.Quarofen.WF.Engine.Entity.ActInstanceInvokeQueueInfo cInvokeQueueInfo = (Raltafen.Quarofen.WF.Engine.Entity.ActInstanceInvokeQueueInfo)list1[0];

				IList list2 = Raltafen.Quarofen.WF.Engine.BLL.ActInstanceBasicBLL.SelectByInstanceID(cInvokeQueueInfo.ChildInstanceID);
				if (list2.Count == 0) continue;
				Raltafen.Quarofen.WF.Engine.Entity.ActInstanceBasicInfo basicInfo = (Raltafen.Quarofen.WF.Engine.Entity.ActInstanceBasicInfo)list2[0];
				// Halt is called only while the stored child state is not Halted.
				if (basicInfo.CurState != (int)ActInstanceState.Halted)
				{
					WFInstanceDriver driver = new WFInstanceDriver(basicInfo.ActivityInstanceID);
					driver.Halt();
				}
			}
        }

		/// <summary>
		/// 步骤回退
		/// </summary>
		/// <param name="modelStepId">模型步骤ID</param>
		/// <returns>可以回退 </returns>
		public bool RollEnable(int modelStepId)
		{
			// Whether a rollback is possible is decided entirely by StepDriver for this instance.
			return StepDriver.RollEnable(priInstanceID, modelStepId);
		}
		#endregion


		#region 定义FlowStartup到StepFinish事件
		public event FlowStartupEventHandler FlowStartup;

		private void OnFlowStartup(FlowStartupEventArgs e)
		{
			if (FlowStartup != null)
			{
				FlowStartup(this, e);
			}
		}

		public event FlowFinishEventHandler FlowFinish;

		private void OnFlowFinish(FlowFinishEventArgs e)
		{
			if (FlowFinish != null)
			{
				FlowFinish(this, e);
			}
		}

		public event StepStartupEventHandler StepStartup;

		/// <summary>
		/// Raised by StartupStep in both of its StepStartup branches; without subscribers nothing
		/// happens.
		/// </summary>
		private void OnStepStartup(StepStartupEventArgs e)
		{
			if (StepStartup != null)
			{
				StepStartup(this, e);
			}
		}

		public event StepFinishEventHandler StepFinish;

		private void OnStepFinish(StepFinishEventArgs e)
		{
			if (StepFinish != null)
			{
				StepFinish(this, e);
			}
		}

		public event SubflowStartupEventHandler SubflowStartup;

		private void OnSubflowStartup(SubflowStartupEventArgs e)
		{
			if (SubflowStartup != null)
			{
				SubflowStartup(this, e);
			}
		}

		public event SubflowFinishEventHandler SubflowFinish;

		private void OnSubflowFinish(SubflowFinishEventArgs e)
		{
			if (SubflowFinish != null)
			{
				SubflowFinish(this, e);
			}
		}

		public event SubflowCallEventHandler SubflowCall;

		private void OnSubflowCall(SubflowCallEventArgs e)
		{
			if (SubflowCall != null)
			{
				SubflowCall(this, e);
			}
		}

		public event SubflowCallbackEventHandler SubflowCallback;

		private void OnSubflowCallback(SubflowCallbackEventArgs e)
		{
			if (SubflowCallback != null)
			{
				SubflowCallback(this, e);
			}
		}

		public event TaskRemovedEventHandler TaskRemoved;

		private void OnTaskRemoved(TaskEventArgs e)
		{
			if (TaskRemoved != null)
			{
				TaskRemoved(this, e);
			}
		}

		public event TaskCreatedEventHandler TaskCreated;

		private void OnTaskCreated(TaskCreatedEventArgs e)
		{
			if (TaskCreated != null)
			{
				TaskCreated(this, e);
			}
		}

		#endregion

        #region ISSTRAC ACMF变量
        /// <summary>
        /// ACMF中流程定义的ID
        /// </summary>
        public Guid ModelGuid
        {
            get
            {
                return priModelGuid;
            }
        }
        /// <summary>
        /// ACMF方法实例ID
        /// </summary>
        public Guid SchemeGuid
        {
            get
            {
                return priSchemeGuid;
            }
        }
        /// <summary>
        /// ACMF流程实例ID
        /// </summary>
        public Int32 InstanceID
        {
            get
            {
                return priInstanceID;
            }
        }

        /// <summary>
        /// 计时器
        /// </summary>
        public WFTimer Timer
        {
            // A timer set here is used by later RollBackToStep calls; there is no getter.
            set
            {
                timer = value;
            }
        }
        #endregion
	}
}

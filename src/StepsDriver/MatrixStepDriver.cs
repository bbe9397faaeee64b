using System;
using System.Collections;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.Runtime;
using Raltafen.Quarofen.WF.Engine.Definition;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.EventUtil;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.Common.Utility;

namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{
	/// <summary>
	/// 实例步驱动器
	/// </summary>
	internal sealed class MatrixStepDriver : IStepDriver 
	{
		//模型guid
		private Guid modelGuid = Guid.Empty;

		//方案guid
		private Guid schemeGuid = Guid.Empty;
				
		//流程实例id
		private int instanceId = 0;
		
		private ActivityInstance instance;
		
		/// <summary>
		/// Passed to StepDriver.StartupTasks in RollBackToStep; the Timer setter replaces this
		/// default.
		/// </summary>
		private WFTimer timer = new WFTimer();
		
		public MatrixStepDriver(Guid modelGuid, Guid schemeGuid, int instanceId)
		{
			this.modelGuid = modelGuid; 
			this.schemeGuid = schemeGuid;
			this.instanceId = instanceId;
			this.instance = new ActivityInstance(modelGuid, schemeGuid, instanceId);
		}

		#region IStepDriver 成员

		public int RollBackToStep(int modelStepID,string sourceRefenceID,string curUserID,string formXml)
		{
			try
			{
				//上级交办所在的步骤已完成
				IList ls = ActInstanceTaskBatchBLL.SelectByStepId(instanceId,modelStepID);
				ActInstanceTaskBatchInfo oldBatch = ls[0] as ActInstanceTaskBatchInfo;

				//此次的交办
				IList queues = ActInstanceInvokeQueueBLL.SelectByParentBatchID(instanceId,oldBatch.ActivityTaskBatchID);
				ActInstanceInvokeQueueInfo queue = queues[0] as ActInstanceInvokeQueueInfo;
				
				//此次交办的最后那次办理的任务批次
				IList batchs1 = ActInstanceTaskBatchBLL.SelectByInstanceID(queue.ChildInstanceID);
				ActInstanceTaskBatchInfo batch1 = batchs1[batchs1.Count-1] as ActInstanceTaskBatchInfo;
				
				//此次交办流程实例
				IList ls1 = ActInstanceBasicBLL.SelectByInstanceID(queue.ChildInstanceID);
				ActInstanceBasicInfo instance1 = ls1[0] as ActInstanceBasicInfo;
								
				//回退启动步骤
				int[] ba = StepDriver.StartupStep(Guid.Empty,batch1.ActivityModelStepId,instance1.ActivitySchemeGuid,queue.ChildInstanceID);
				int modelStepId = 0;
				// StartupStep gives the new batch or throws, and a throw ends in the failure result
				// 0.
				if(ba.Length > 0)
				{
					modelStepId = ba[0];
				}
				
				//应该由哪个人来办理回退步骤
				System.Collections.ArrayList appointUser = new ArrayList();
				IList ls12 = ActInstanceTaskHaveDoneBLL.SelectByBatchID(queue.ChildInstanceID,batch1.ActivityTaskBatchID);
				ActInstanceTaskHaveDoneInfo taskSelf = ls12[0] as ActInstanceTaskHaveDoneInfo;
				appointUser.Add(taskSelf.TransactorID);
				
				//未完成步骤的催办人,指明发送的源头方
				IList ls3 = ActInstanceTaskTodoListBLL.SelectByTaskID(taskSelf.ActivityInstanceID,taskSelf.ActivityTaskBatchID,taskSelf.ActivityTaskID);
				string sourceRefID = (ls3[0] as ActInstanceTaskTodoListInfo).SourceRefenceID;
				
				// Creates the tasks on the child instance for the step just restarted, passing the
				// one-entry appointUser list and the form XML.
				StepDriver.StartupTasks(instance1.ActivitySchemeGuid,batch1.ActivityModelStepId,queue.ChildInstanceID,modelStepId,
					curUserID,appointUser,true,false,formXml,timer);
				
				return modelStepId;
			}
			catch(Exception e)
			{
				WFExceptionHandler.Catch(e);
				return 0;
			}
		}		
		
		/// <summary>
		/// Returns one slot per bornList entry, in the same order. A slot holds the new step id
		/// when its guid matches a synchronous activity, and 0 when the match is asynchronous or
		/// there is no match. Example: two guids where only the second matches a synchronous
		/// activity give {0, newId}. If a guid matches several activities, the last match wins.
		/// </summary>
		public int[] StartupStep(int modelStepID, System.Collections.IList bornList)
		{
			int[] modelStepIds = new int[bornList.Count];

			//获得当前步骤调用的所有活动
			SchemeStep schemeStep = new SchemeStep(modelGuid, schemeGuid, modelStepID);

			//调用活动列表
			IList activityList = schemeStep.GetInvokeList();

			for(int i=0; i<bornList.Count; i++)
			{
				//活动繁殖条件
				Guid invokeGuid = new Guid(bornList[i].ToString());
				
				foreach(InvokeActivityInfo activityInfo in activityList)
				{
					
					//繁殖活动与调用活动匹配
					if(invokeGuid == activityInfo.InvokeGuid)
					{
						//启动步骤
						int[] newModelStepIds = StepDriver.StartupStep(modelGuid, modelStepID, schemeGuid, instanceId);

						if(activityInfo.IsSynch)
						{
							modelStepIds[i] = newModelStepIds[0];
						}
						else
						{
							modelStepIds[i] = 0;
						}
						{
							//引发活动繁殖
							SubflowCallEventArgs eve = new SubflowCallEventArgs(instanceId, 
								newModelStepIds[0], activityInfo.IsLocal, activityInfo.IsSynch, 
								activityInfo.InvokeGuid);
							OnSubflowCall(eve);
						}
						
						// Local activities also launch a new flow instance, but only when a scheme
						// with the invoke guid exists; otherwise only the started step and
						// SubflowCall remain.
						if(activityInfo.IsLocal)
						{
							//活动资源
							IList activityResource = this.GetResourceList();

							if(ActivityScheme.IsExist(invokeGuid))
							{
								ActivityScheme actScheme = ActivityScheme.GetBySchemeId(invokeGuid);
								SchemeStep actSchemeRootStep = actScheme.GetRootStep();
								string instanceData = string.Empty;
						        TableCode code1 = new TableCode();
						        instanceData = code1.NewCode(actSchemeRootStep.ScmStepInfo.EntityID,"sourcerefenceId","5");//上级OA单位生成唯一交办业务ID
							
								ContextStep contexStepTransitData = new ContextStep();
								
								WFConsole wFConsole = new WFConsole(
									actScheme.ModelGuid, 
									actScheme.SchemeGuid);   //新流程实例
							
								// Adds the delegates subscribed to this driver at this moment, so
								// its subscribers also hear the child's flow, step and task
								// events. contexStepTransitData records the started step, which is
								// read back as StepStarted for the SubflowStartup arguments.
								wFConsole.FlowStartup += FlowStartup;//因下面的语句就引发流程启动事件而添加
                                wFConsole.StepStartup  += StepStartup;//因下面的语句就引发流程启动事件而添加
                                wFConsole.StepStartup += new StepStartupEventHandler(contexStepTransitData.OnStepStartup);//注册步骤启动事件制造子流程时要创建数据
								wFConsole.TaskCreated += TaskCreated;
								wFConsole.TaskRemoved += TaskRemoved;
								WFInstanceDriver actInstance = wFConsole.CreateInstance("", instanceData);//创建新流程
								
								//当本活动调用的是子流程时,要向队列插入调用队列
								ActInstanceInvokeQueueBLL.Insert(instanceId, modelStepIds[i], activityInfo.IsLocal, activityInfo.IsSynch,
									actInstance.InstanceID, "", -1, 0, "", 1);
								
								//引发子流程活动启动事件
								SubflowStartupEventArgs eve = 
									new SubflowStartupEventArgs(
									schemeGuid, instanceId, modelStepIds[i], 
									activityResource, true, activityInfo.IsSynch, 
									activityInfo.InvokeGuid, actInstance.InstanceID, 
									actSchemeRootStep.ScmStepInfo.EntityID, 
									instanceData, contexStepTransitData.StepStarted);

								OnSubflowStartup(eve);
							}
						}
					}
				} //foreach end
			} //繁殖活动for循环结束
			
			return modelStepIds;
		}

		public System.Collections.ArrayList StartupTasks(int modelStepId, int taskBatchID, string curUserID,
			System.Collections.ArrayList appointUserID, bool isFirstStep,  bool isSubmitCall, string formXml)
		{
			//数据库事务
			IDbTransaction trScheme = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
			IDbTransaction trInstance = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
			IDbTransaction trModel = cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);
			
			try
			{
				// A batch id of 0 returns before any query, yet the finally block still commits
				// all three transactions.
				if(taskBatchID == 0)
				{
					return new ArrayList(); //如果是回退批次
				}

				ActSchemeBasic actSchemeBasic;
				ActSchemeStep actSchemeStep;
				
				System.Collections.ArrayList adminSchemeBasic=ActSchemeBasic.SelectList(schemeGuid, trScheme);
				if(adminSchemeBasic.Count > 0) 
				{
			
					actSchemeBasic = (ActSchemeBasic)adminSchemeBasic[0];
			
					Guid adminModelGuid = (adminSchemeBasic[0] as ActSchemeBasic).ActivityModelGuid;  

					System.Collections.ArrayList adminActModelSteps = cActivityModelSteps.SelectListPrev(adminModelGuid, modelStepId, trModel);
					if(adminActModelSteps.Count > 0)
					{
						System.Collections.ArrayList adminSchemeSteps = ActSchemeStep.SelectList(schemeGuid, 
							(adminActModelSteps[0] as cActivityModelSteps).ActivityModelStepId, trScheme);
				   
						if(adminSchemeSteps.Count > 0 )
						{
							actSchemeStep = (ActSchemeStep)adminSchemeSteps[0];

							//1-输出表单的取值优先级：优先步骤，其次流程，更次为空，
							string curTaskFormData = string.Empty;
					
							if(actSchemeStep.TaskFormID != null)   
							{
								curTaskFormData = actSchemeStep.TaskFormID;
							}
							//2-输出类的取值优先级: 优先步骤，其次流程，更次空，
							string curTaskClassData = string.Empty;
							if("".Equals(curTaskFormData))
							{
								if(adminSchemeBasic.Count > 0) 
								{
									curTaskFormData = actSchemeBasic.TaskFormID;
								} 
							} 

							//2-4-1.增加处理正常处理中的任务状态
							ActInstanceTaskTodoList.Add(instanceId,taskBatchID,1,"0",0,System.DateTime.Now,System.DateTime.Now,
								System.DateTime.Now,1,trInstance);
						}
						else
						{
							//2-4-2.增加处理正常处理中的任务状态，管理员报数未定制
							ActInstanceTaskTodoList.Add(instanceId,taskBatchID,1,"0",0,System.DateTime.Now,System.DateTime.Now,
								System.DateTime.Now,1,trInstance);
						} 
					}
				}
			} 
			finally
			{
				//都可以提交，因为trModel 以当前连接访问数据库，没创建事务
				cSqlHelper.CommitTrans(trScheme);
				cSqlHelper.CommitTrans(trInstance);
				cSqlHelper.CommitTrans(trModel);
			}
			return new ArrayList();
		}

		public void RevokeStep(int modelStepId, int taskBatchId)
		{
		}
		
		/// <summary>
		/// The step is finished through StepDriver first; StepFinish is raised only if that call
		/// returns without throwing.
		/// </summary>
		public void FinishStep(int modelStepID, int taskBatchID)
		{
			StepDriver.FinishStep(schemeGuid,modelStepID,instanceId,taskBatchID);

			StepFinishEventArgs eve = new StepFinishEventArgs(
				modelGuid, schemeGuid, instanceId, modelStepID, taskBatchID);
			OnStepFinish(eve);
		}
		
		public bool RollEnable(int modelStepId)
		{
			return StepDriver.RollEnable(instanceId,modelStepId);
		}

		/// <summary>
		/// 模型guid
		/// </summary>
		public Guid ModelGuid 
		{
			get
			{
				return modelGuid;
			}
		}
		
		/// <summary>
		/// 方案guid
		/// </summary>
		public Guid SchemeGuid
		{
			get
			{
				return schemeGuid;
			}
		}
		
		/// <summary>
		/// 流程实例id
		/// </summary>
		public int InstanceID
		{
			get
			{
				return instanceId;
			}
		}

		/// <summary>
		/// Write-only; later RollBackToStep calls use the timer set here.
		/// </summary>
		public WFTimer Timer
		{
			set
			{
				this.timer = value;
			}
		}

		#endregion
		
		private IList GetResourceList()
		{
			ArrayList list=new ArrayList();
			Raltafen.Quarofen.DAL.SQL.ISelectDataSourceFace query = new Raltafen.Quarofen.DAL.SQL.SelectSQL();
			query.DataBaseAlias =DataSource.DS_INSTANCE;
			query.SelectFromTable("ActInstanceTaskTodoList");
		    query.GroupBy("EntityID","SourceRefenceID");//EntityId已代表业务类型,加此轮是为得到相应的业务类型
		    query.SelectColumns("EntityID","SourceRefenceID");
		    query.AddWhere("ActivityInstanceID",instanceId);
		    DataSet ds=query.ExecuteDataSet();
		    foreach(DataRow row in ds.Tables[0].Rows)
		    {
		          Hashtable ht=new Hashtable();
		          ht.Add("EntityID",row["EntityID"]);
		          ht.Add("SourceRefenceID",row["SourceRefenceID"]);
		          list.Add(ht);
		    }
		    return list;
		}
		#region 定义事件

		/// <summary>
		/// Each On* raiser below checks for subscribers first, so raising an event with none
		/// attached does nothing.
		/// </summary>
		public event FlowStartupEventHandler FlowStartup;
		private void OnFlowStartup(FlowStartupEventArgs e)
		{
			if(FlowStartup != null)
			{
				FlowStartup(this, e);
			}
		}
		
		public event FlowFinishEventHandler FlowFinish;
		private void OnFlowFinish(FlowFinishEventArgs e)
		{
			if(FlowFinish != null)
			{
				FlowFinish(this, e);
			}
		}
		
		public event StepStartupEventHandler StepStartup;
		private void OnStepStartup(StepStartupEventArgs e)
		{
			if(StepStartup != null)
			{
				StepStartup(this, e);
			}
		}
		
		public event StepFinishEventHandler StepFinish;
		private void OnStepFinish(StepFinishEventArgs e)
		{
			if(StepFinish != null)
			{
				StepFinish(this, e);
			}
		}

		public event SubflowStartupEventHandler SubflowStartup;
		private void OnSubflowStartup(SubflowStartupEventArgs e)
		{
			if(SubflowStartup != null)
			{
				SubflowStartup(this, e);
			}
		}
		
		public event SubflowFinishEventHandler SubflowFinish;
		private void OnSubflowFinish(SubflowFinishEventArgs e)
		{
			if(SubflowFinish != null)
			{
				SubflowFinish(this, e);
			}
		}

		public event SubflowCallEventHandler SubflowCall;
		private void OnSubflowCall(SubflowCallEventArgs e)
		{
			if(SubflowCall != null)
			{
				SubflowCall(this, e);
			}
		}
		public event SubflowCallbackEventHandler SubflowCallback;
		private void OnSubflowCallback(SubflowCallbackEventArgs e)
		{
			if(SubflowCallback != null)
			{
				SubflowCallback(this, e);
			}
		}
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
			if(this.TaskCreated != null)
			{
				TaskCreated(this, e);
			}
		}
				
		#endregion

	} //类MatrixStepDriver结束
} //命名空间结束

/*
 * Drives workflow steps in the instance store. StartupStep opens a new task batch for a step, and
 * StartupTasks resolves the step's handlers and writes one to-do row per handler under that batch.
 * FinishStep closes a batch by setting its completion time and marking its to-dos with state 2.
 * RollBackToStep reopens an earlier step: it starts a fresh batch and reassigns it to those who
 * completed the step's earlier batch. RollEnable reports whether that is possible. Each writing
 * method takes a transaction by alias, rolls back and rethrows on failure, and commits in finally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Raltafen.Quarofen.DAL;

using Raltafen.Quarofen.WF.Engine;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.WF.Engine.Entity;

namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{
	/// <summary>
	/// The driving methods are static and keep no per-call state in fields, so callers use them
	/// without creating an instance.
	/// </summary>
	internal sealed class StepDriver
	{
		/// <summary>
		/// GlobalTaskTodo 使用的是WF实例的DbTransaction
		/// </summary>
		private static GlobalTaskTodo priGlobalTodo = new GlobalTaskTodo();

		/// <summary>
		/// 构造函数
		/// </summary>
		public StepDriver()
		{
		}

        /// <summary>
        /// 驱动步骤
        /// </summary>
        /// <param name="schemeGuid"></param>
        /// <param name="modelStepID"></param>
        /// <param name="instanceID"></param>
        /// <param name="sourceRefenceID"></param>
        /// <param name="curUserID"></param>
        /// <param name="formXml"></param>
        /// <param name="timer"></param>
        /// <returns></returns>
        public static int RollBackToStep(Guid schemeGuid, int modelStepID, int instanceID, string sourceRefenceID, string curUserID, string formXml, WFTimer timer)
        {
            // With no earlier batch for the step, nothing is written and 0 is returned.
            IList list = ActInstanceTaskBatchBLL.SelectByStepId(instanceID, modelStepID);
            if (list.Count <= 0)
            {
                return 0;
            }

            // The first batch returned for the step supplies the handlers to reassign; which batch
            // comes first depends on the order SelectByStepId returns.
            ActInstanceTaskBatchInfo taskBatch = list[0] as ActInstanceTaskBatchInfo;
            int batchID = 0;
            // Passes an empty model Guid to open a fresh batch for the step; a failure there is
            // thrown on, so no task is written under batch 0.
            int[] bids = StartupStep(System.Guid.Empty, modelStepID, schemeGuid, instanceID);
            if (bids.Length > 0)
            {
                batchID = bids[0];
            }
            ArrayList transactorList = new ArrayList();
            // Every transactor who completed a task in that earlier batch is collected, duplicates
            // included, and passed on as the appointed users.
            IList taskHaveDones = ActInstanceTaskHaveDoneBLL.SelectByBatchID(instanceID, taskBatch.ActivityTaskBatchID);
            for (int j = 0; j < taskHaveDones.Count; ++j)
            {
                ActInstanceTaskHaveDoneInfo taskHaveDone = taskHaveDones[j] as ActInstanceTaskHaveDoneInfo;
                transactorList.Add(taskHaveDone.TransactorID);
            }
            // With isFirstStep false, every handler gets a to-do row; with isSubmitCall false,
            // appointed users get TASK_STAT 1 and the others 2.
            StartupTasks(schemeGuid, modelStepID, instanceID, batchID, curUserID, transactorList, false, false, formXml, timer);

            return batchID;
        }

        /// <summary>
        /// 启动活动和步骤任务列表，每个角色一条。
        /// </summary>
        /// <param name="modelGuid">模型Guid。</param>
        /// <param name="modelStepID">相关步骤ID。</param>
        /// <param name="schemeGuid">步骤方案Guid。</param>
        /// <param name="instanceID">活动ID。</param>
        /// <returns>返回作业批次ID。</returns>
        public static int[] StartupStep(Guid modelGuid, int modelStepID, Guid schemeGuid, int instanceID)
        {
            IDbTransaction transaction = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
            try
            {

                // The new batch id starts at 1 for an instance without batches; otherwise it is
                // the value at column ordinal 1 of the first row in descending batch order, plus
                // one. Example: batches 1, 2 and 3 exist, the reader yields 3 first, and the new
                // id is 4.
                int[] batchIDs = new int[] { 1 };
                string strSql = "SELECT * FROM ActInstanceTaskBatch "
                    + "WHERE ActivityInstanceID=" + instanceID.ToString() + " ORDER BY ActivityTaskBatchID DESC";

                IDataReader dataReader = cSqlHelper.ExecuteReader(transaction, CommandType.Text, strSql);
                if (dataReader.Read())
                {
                    batchIDs[0] = dataReader.GetInt32(1) + 1;
                }
                // The reader is closed before the insert runs on the same transaction.
                dataReader.Close();

                ActInstanceTaskBatch.Add(instanceID, batchIDs[0]
                    , modelStepID, DateTime.Now, DateTime.Now, transaction);


                IList steps = ActSchemeStepBLL.SelectByStepId(schemeGuid,modelStepID);	 				
                if (steps.Count > 0)  
                {
                    ActSchemeStepInfo step=steps[0] as ActSchemeStepInfo ;
                    // Only steps flagged with an external activity start a delay entry for this
                    // batch and on the instance; FinishStep stops the same batch's delay.
                    if (step.HasExternalActivity)
                    {
                        //------------------------------------------------------------------
                        // 如果该步骤处于延时状态则设置实例延期。WF_ActInstance.DueDate增加
                        ActInstanceDelayQueue.StartDelay(instanceID, batchIDs[0]);
                        ActInstanceBasicBLL.StartDelay(instanceID);
                        //------------------------------------------------------------------
                    }
                }
                return batchIDs;
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
                // On failure the batch row is rolled back and the error thrown on, so no caller
                // goes on with a half-written batch.
                cSqlHelper.RollbackTrans(transaction);
                throw;
            }
            finally
            {
                // The commit sits in finally; after a rollback it only closes the transaction.
                cSqlHelper.CommitTrans(transaction);
            }
        }

		/// <summary>
		///启动活动的作业列表，每个角色一条。
		/// </summary>
		/// <param name="schemeGuid">模型步骤方案Guid。</param>
		/// <param name="modelStepId">相关步骤ID。</param>
		/// <param name="instanceID">活动ID。</param>
		/// <param name="taskBatchID">作业批次ID。</param>
		/// <param name="curUserID">驱动角色</param>
		/// <param name="isFirstStep">特别标记是否是Driver调用的</param>
		/// <param name="isSubmitCall">特别标记调用形式，是否是submit子驱动，避免递归</param>
		/// <param name="formXml">formXML 扩展表要使用</param>
		/// <returns>返回一个待办任务列表的人员对象列表,key=role,userId</returns>
		public static ArrayList StartupTasks(Guid schemeGuid, int modelStepId, int instanceID, int taskBatchID, string curUserID, ArrayList appointUserID, bool isFirstStep, bool isSubmitCall, string formXml
            , WFTimer timer)
		{
			// The instance store and the scheme store each get their own transaction; on error
			// both are rolled back, and in finally both are committed.
			IDbTransaction instanceTransaction = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
            IDbTransaction schemeTransaction = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
            
			 
            ArrayList transactorList = new ArrayList();

			try
			{
				ArrayList stepList = ActSchemeStep.SelectList(schemeGuid, modelStepId, schemeTransaction);
                if (stepList.Count == 0)
				{
					// An unknown step yields an empty list and writes nothing.
					return new ArrayList();
				}
                //请求处理时限，写在步骤方案中 DueTime
                ActSchemeStep step = stepList[0] as ActSchemeStep;
                // One due time from the step's scheme is shared by every to-do row of this batch.
                DateTime dueTime = timer.GetStepDuetime(step);


                AssignController assignController = new AssignController();
				// Each entry is a Hashtable read by the keys USER_ID, TASK_TYPE and TASK_STAT; its
				// first entry is dropped next, so an empty result throws
				// ArgumentOutOfRangeException and rolls both transactions back.
				transactorList = assignController.GetTransactorList(schemeGuid,modelStepId,instanceID, curUserID, appointUserID, formXml);
                //------------------------------------------------------------
                // 返回的列表首个为发起人，移除。
                // 剩余作业待办处理人/批准人（可能没有）
                transactorList.RemoveAt(0);
                // Outside a submit call, an empty handler list falls back to the step's earlier
                // handlers, and every entry's TASK_STAT is overwritten. Example: with appointed
                // users {A} and handlers A and B, A gets "1" and B gets "2". Under a submit call,
                // TASK_STAT stays as GetTransactorList set it.
                if (!isSubmitCall)
                {
                    if (transactorList.Count == 0)
                    {
                        transactorList = Transactor.GetHistoryUserInfo(modelStepId, instanceID);
                    }
                    for (int i = 0; i < transactorList.Count; i++)
                    {
                        // ArrayList.Contains compares with Equals, so the appointed ids match only
                        // if they are strings equal to USER_ID's text.
                        if (appointUserID.Contains(((Hashtable)transactorList[i])["USER_ID"].ToString()))
                        {
                            ((Hashtable)transactorList[i])["TASK_STAT"] = "1";
                        }
                        else
                        {
                            ((Hashtable)transactorList[i])["TASK_STAT"] = "2";
                        }
                    }
                }
                //------------------------------------------------------------

                if (transactorList.Count == 0)
				{
					return new ArrayList();
				}

				// With isFirstStep, task ids still run 1 to n over all handlers, but when
				// curUserID is non-empty only the matching user's row is written. Example: for
				// handlers X, Y and Z with curUserID Y, only task 2 is inserted.
				if (isFirstStep)
				{
                    for (int i = 0; i < transactorList.Count; i++)
					{					
						// Task ids are 1-based list positions; adding TASK_ID throws
						// ArgumentException if an entry already carries that key.
						int taskID = i+1;
                        string userID = ((Hashtable)transactorList[i])["USER_ID"].ToString();
                        int taskType = int.Parse(((Hashtable)transactorList[i])["TASK_TYPE"].ToString());
                        int taskStat = int.Parse(((Hashtable)transactorList[i])["TASK_STAT"].ToString());
                        ((Hashtable)transactorList[i]).Add("TASK_ID", taskID);
                        
                        if (curUserID.Length == 0)
                        {
                            ActInstanceTaskTodoList.Add(instanceID, taskBatchID, taskID, userID, taskType, DateTime.Now, dueTime, DateTime.Now, taskStat, instanceTransaction);
                        }
                        else
                        {
                            if (userID.Equals(curUserID))
                            {
                                ActInstanceTaskTodoList.Add(instanceID, taskBatchID, taskID, curUserID, taskType, DateTime.Now, dueTime, DateTime.Now, taskStat, instanceTransaction);
                            }
                        }
                    }
				}
				else
				{
                    // Every handler gets a row, with task id equal to its position plus one.
                    for (int i = 0; i < transactorList.Count; i++)
                    {
                        int taskID = i + 1;
                        string userID = ((Hashtable)transactorList[i])["USER_ID"].ToString();
                        int taskType = int.Parse(((Hashtable)transactorList[i])["TASK_TYPE"].ToString());
                        int taskStat = int.Parse(((Hashtable)transactorList[i])["TASK_STAT"].ToString());
                        ((Hashtable)transactorList[i]).Add("TASK_ID", taskID);
                        ActInstanceTaskTodoList.Add(instanceID, taskBatchID, taskID, userID, taskType, DateTime.Now, dueTime, DateTime.Now, taskStat, instanceTransaction);
					}
				}

                //------------------------------------------------------------------
                //广义协议待办（集成待办）
                GeneralAgent(schemeGuid, modelStepId, instanceID, taskBatchID,curUserID,instanceTransaction);
                //------------------------------------------------------------------

                return transactorList;
            }
			catch(Exception ex)
			{
				WFExceptionHandler.Catch(ex);
				// On failure the to-do rows written so far are rolled back and the error thrown
				// on, so no partial handler list is taken for the whole.
				cSqlHelper.RollbackTrans(instanceTransaction);
				cSqlHelper.RollbackTrans(schemeTransaction);
				throw;
			}
			finally
			{
                // The scheme transaction carried only the step read, so committing it after the
                // instance transaction writes no rows.
                cSqlHelper.CommitTrans(instanceTransaction);
                cSqlHelper.CommitTrans(schemeTransaction);
			}
		}

		/// <summary>
		/// 提交广义协议任务
		/// </summary>
		/// <param name="schemeGuid"></param>
		/// <param name="modelStepId"></param>
		/// <param name="instanceID"></param>
		/// <param name="taskBatchID"></param>
		/// <param name="curUserID"></param>
        /// <param name="transaction"></param>
		private static void  GeneralAgent(Guid schemeGuid, int modelStepId, int instanceID, int taskBatchID, string curUserID,IDbTransaction transaction)
		{
             
		}

        /// <summary>
        /// 结束步骤
        /// </summary>
        /// <param name="schemeGuid"></param>
        /// <param name="modelStepID"></param>
        /// <param name="instanceID"></param>
        /// <param name="taskBatchID"></param>
		public static void FinishStep(Guid schemeGuid,int modelStepID,int instanceID,int taskBatchID)
		{
            IDbTransaction transaction = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
			try
			{	
				ActInstanceTaskBatchBLL.UpdateCompleteTime(instanceID,taskBatchID,DateTime.Now);

				// Every to-do row of the batch gets state 2, the code TaskTodo reads as Remove;
				// the rows are kept, not deleted.
				string sql = "UPDATE ActInstanceTaskTodoList SET TaskState=2 WHERE ActivityInstanceID=@ActivityInstanceID AND ActivityTaskBatchID=@ActivityTaskBatchID";
					
				cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, sql ,
					cSqlHelper.NewSqlParameter("@ActivityInstanceID",instanceID),
					cSqlHelper.NewSqlParameter("@ActivityTaskBatchID",taskBatchID)					
					);

				IList steps = ActSchemeStepBLL.SelectByStepId(schemeGuid,modelStepID);	 				
				if (steps.Count > 0)  
				{
					ActSchemeStepInfo step=steps[0] as ActSchemeStepInfo ;
                    // Stops the delay that StartupStep began for this batch. Then, if the scheme
                    // sets a global time limit, the instance's due time is recomputed from it.
                    if (step.HasExternalActivity)
                    {
                        //------------------------------------------------------------------
                        // 如果该步骤处于延时状态则取消实例延期。
                        ActInstanceDelayQueue.StopDelay(instanceID, taskBatchID);
                        TimeLimit timeLimit = new TimeLimit(schemeGuid, instanceID);
                        if (timeLimit.IsGlobalLimit())
                        {
                            ActInstanceBasicBLL.UpdateDueTime(instanceID, timeLimit.CountGlobalLimit());
                        }
                        //------------------------------------------------------------------
                    }
				}				
			}
			catch(Exception ex)
			{
				WFExceptionHandler.Catch(ex);
				cSqlHelper.RollbackTrans(transaction);
				throw;
			}	
			finally
			{
				cSqlHelper.CommitTrans(transaction);
			}	

		}

        /// <summary>
        /// 判断回滚是否可用
        /// </summary>
        /// <param name="instanceID"></param>
        /// <param name="modelStepID"></param>
        /// <returns></returns>
        public static bool RollEnable(int instanceID, int modelStepID)
        {
            // True when the step has had at least one batch in this instance, which is the
            // condition RollBackToStep needs before it writes anything.
            IList list = ActInstanceTaskBatchBLL.SelectByStepId(instanceID, modelStepID);
            if (list.Count > 0)
            {
                
                return true;
            }
            else
            {
                return false;
            }
           
        }
		
	}
}

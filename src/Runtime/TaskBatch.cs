using System;
using System.Collections;
using System.Data;

using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.Definition;

namespace Raltafen.Quarofen.WF.Engine.Runtime
{ 
	/// <summary>
	/// 任务批次接口。
	/// </summary>
	public class TaskBatch:SchemeStep,IInstanceContext
	{
		/// <summary>
		/// 构造函数。
		/// </summary>
		/// <param name="modelGuid">模型Guid。</param>
		/// <param name="schemeGuid">方案Guid。</param>
		/// <param name="stepId">步骤Id。</param>
		/// <param name="instanceId">活动实例Id。</param>
		/// <param name="taskBatchId">任务批次Id。</param>
		public TaskBatch(Guid modelGuid, Guid schemeGuid, int stepId, int instanceId, int taskBatchId):base(modelGuid, schemeGuid, stepId)
		{
			// Both ids must be set before Initialize, which queries with them. The base
			// constructor has already run, so the scheme step info is ready.
			this.instanceId = instanceId;
			this.taskBatchId = taskBatchId;
			Initialize();
		} 
 
		/// <summary>
		/// 任务批次ID
		/// </summary>
		public int TaskBatchID
		{
			get
			{
				return taskBatchId;
			}
		}
  
		/// <summary>
		/// 任务批次信息
		/// </summary>
		public TaskBatchInfo InfoBatch
		{
			get
			{
				return infoBatch;
			}
		}
 
		/// <summary>
		/// 初始化任务批次相关信息。
		/// </summary>
		protected void Initialize()
		{
            ISelectDataSourceFace sqlSelect = new SelectSQL();
            sqlSelect.DataBaseAlias = DataSource.DS_INSTANCE;
            // This resolves to TaskBatch's own static tblName, ActInstanceTaskBatch, not the base
            // class's table.
            sqlSelect.SelectFromTable(tblName);
            sqlSelect.AddWhere("ActivityInstanceId", instanceId);
            sqlSelect.AddWhere("ActivityTaskBatchID", taskBatchId);
			DataSet ds=sqlSelect.ExecuteDataSet();
			if(ds.Tables[0].Rows.Count>0)
			{
				DataRow dr = ds.Tables[0].Rows[0];
                // Null date columns leave the matching infoBatch values at their defaults.
                if (!(dr["CreatedDateTime"] == DBNull.Value))
                {
                    infoBatch.CreateTime = (DateTime)dr["CreatedDateTime"];
                }
				
                if (!(dr["CompleteDateTime"] == DBNull.Value))
                {
                    infoBatch.FinishTime = (DateTime)dr["CompleteDateTime"];
                }
				
                if (!(dr["DueDateTime"] == DBNull.Value))
                {
                    infoBatch.LimitTime = (DateTime)dr["DueDateTime"];
                }			
			}
			else
			{
				// A missing row stops construction, so a TaskBatch exists only for a stored batch.
				Exception ex = new Exception("指定的任务批次不存在: InstanceID=" + instanceId.ToString() + " ,TaskBatchID=" + taskBatchId.ToString());
				throw ex;
			}
		}
    

		/// <summary>
		/// 获取当前任务批次的后续任务批次。
		/// </summary>
		/// <param name="scope">范围。</param>
		/// <returns>任务批次的集合。</returns>
		public TaskBatchCollection GetNext(DefinitionScope scope)
		{
			// Declared with new rather than override, so a call through a SchemeStep reference
			// runs the scheme-step version instead.
			TaskBatchCollection nexts = new TaskBatchCollection();
			GetNext(stepId, nexts, scope);

			return nexts;
		}
		
		/// <summary>
		/// Each successor step costs an extra query for its batches, and each TaskBatch built here
		/// runs Initialize and the base constructor queries.
		/// </summary>
		private void GetNext(int stepId, TaskBatchCollection nexts, DefinitionScope scope)
		{
            ISelectDataSourceFace ssql = new SelectSQL();
            ssql.DataBaseAlias = DataSource.DS_MODEL;
            ssql.SelectFromTable("ActivityModelStepRel");
            ssql.SelectColumn("ChildStepId");
            ssql.AddWhere("ActivityModelGuid", modelGuid);
            ssql.AddWhere("ParentStepId", stepId.ToString());
            DataSet ds1 = ssql.ExecuteDataSet();
			if(ds1.Tables[0].Rows.Count>0)
			{
                ISelectDataSourceFace sqlSelect = new SelectSQL();
                sqlSelect.DataBaseAlias = DataSource.DS_MODEL;
                sqlSelect.SelectFromTable("ActivityModelSteps");
                sqlSelect.SelectColumn("ActivityModelStepId");
                sqlSelect.AddWhere("ActivityModelGuid", modelGuid);
                sqlSelect.AddWhere("ActivityModelStepId", Comparison.IN, StepIds.Join(ds1.Tables[0]));
                DataSet ds = sqlSelect.ExecuteDataSet();
                foreach (DataRow dr in ds.Tables[0].Rows)
				{
					int nStepId=Converter.ToInt32(dr["ActivityModelStepId"]);
                    ISelectDataSourceFace sqlSelect1 = new SelectSQL();
                    sqlSelect1.DataBaseAlias = DataSource.DS_INSTANCE;
                    sqlSelect1.SelectFromTable("ActInstanceTaskBatch");
                    sqlSelect1.AddWhere("ActivityInstanceID", instanceId);
                    sqlSelect1.AddWhere("ActivityModelStepId", nStepId);
                    DataSet dsBatch = sqlSelect1.ExecuteDataSet();
					// Every batch of this instance at the successor step is returned; a step with
					// no batch adds nothing. Example: if step 2 follows step 1 and holds batches
					// 10 and 11, both are added.
					foreach(DataRow drBatch in dsBatch.Tables[0].Rows)
					{
						TaskBatch nextItem = new TaskBatch(modelGuid, schemeGuid, nStepId, instanceId, Converter.ToInt32(drBatch["ActivityTaskBatchID"])); 
	                    // Duplicates are detected by batch id. Unlike SchemeStep, voidsteps get no
	                    // special pass-through here.
	                    if (nexts[modelGuid, nextItem.taskBatchId] == null)
	                    {
	                        nexts.Add(nextItem);
							if(scope==DefinitionScope.SubTree)
							{
								// When a step has several batches, the recursion from that step
								// runs once per batch, and the duplicate check discards the
								// repeats.
								GetNext(nextItem.StepID, nexts, scope);
							}
	                    }
					}
				}
			}
		}
 
		/// <summary>
		/// 获取当前任务批次的待办任务集合。
		/// </summary>
		/// <param name="taskState">任务状态数组。</param>
		/// <returns>待办任务的集合。</returns>
		public IList GetTaskTodo(params TaskState[] taskState)
		{
			IList tasks = new ArrayList();
            SelectSQL sqlSelect = new SelectSQL();
            sqlSelect.SelectFromTable("ActInstanceTaskTodoList");
            sqlSelect.DataBaseAlias = DataSource.DS_INSTANCE;
			sqlSelect.AddWhere("ActivityInstanceID", Comparison.EQUALS, instanceId);
			sqlSelect.AddWhere("ActivityTaskBatchID", Comparison.EQUALS, taskBatchId);

			// The first state creates the clause, and later states are ORed into it. For example,
			// (Active, Remove) gives TaskState = Active OR TaskState = Remove beside the instance
			// and batch filters.
			WhereClause wc = null;
			for(int i = 0; i < taskState.Length; i++)
			{
				// Only Active, Hangup and Remove are matched; later states rely on wc having been
				// set by the first one.
				if (i==0)
				{
					switch (taskState[i])
					{
						case TaskState.Active:
							wc = sqlSelect.AddWhere("TaskState", Comparison.EQUALS, (int)TaskState.Active);
							break;
						case TaskState.Hangup:
							wc = sqlSelect.AddWhere("TaskState", Comparison.EQUALS, (int)TaskState.Hangup);
							break;
						case TaskState.Remove:
							wc = sqlSelect.AddWhere("TaskState", Comparison.EQUALS, (int)TaskState.Remove);
							break;
					}
				}
				else
				{
					switch (taskState[i])
					{
						case TaskState.Active:
							wc.AddClause(LgOperator.OR, "TaskState", Comparison.EQUALS, (int)TaskState.Active);
							break;
						case TaskState.Hangup:
							wc.AddClause(LgOperator.OR, "TaskState", Comparison.EQUALS, (int)TaskState.Hangup);
							break;
						case TaskState.Remove:
							wc.AddClause(LgOperator.OR, "TaskState", Comparison.EQUALS, (int)TaskState.Remove);
							break;
					}
				}
			}

			DataSet ds = sqlSelect.ExecuteDataSet();
			foreach(DataRow dr in ds.Tables[0].Rows)
			{
				// Each task gets this batch's ids plus the row's own ActivityTaskID.
				TaskTodo task = new TaskTodo(modelGuid, schemeGuid, stepId, instanceId, taskBatchId, Converter.ToInt32(dr["ActivityTaskID"])); 
				tasks.Add(task);
			}

			return tasks;
		}
		
		/// <summary>
		/// ActivityInstanceID 活动实例ID
		/// </summary>
		public int InstanceID
		{
			get
			{
				return instanceId;
			}
		}
	
		// 任务批次ID
		protected int taskBatchId;
		// 活动实例ID
		protected int instanceId;
		// 任务批次信息
		protected TaskBatchInfo infoBatch =	new TaskBatchInfo();
		/// <summary>
		/// Private to TaskBatch, so Initialize reads the batch table while SchemeStep keeps its own
		/// table.
		/// </summary>
		private static string tblName = "ActInstanceTaskBatch";
	}
}

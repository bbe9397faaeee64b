/*
 * Loads one workflow to-do row from ActInstanceTaskTodoList and exposes its fields. The row is
 * keyed by instance id, batch id and task id. The constructor reads the row at once and throws if
 * it is missing. GetByTaskID finds the model Guid, scheme Guid and step id that the constructor
 * needs by reading the instance, scheme and batch tables before it builds the object. SetState and
 * Remove change the stored row through the same three-id key. GetBatch and GetInstance build
 * related objects from the ids held here.
 */
using System;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;

namespace Raltafen.Quarofen.WF.Engine.Runtime 
{
	/// <summary>
	/// TaskTodo 对象表示一个认定关系下任务。
	/// 在一个实例中TaskId是唯一的，通过TaskId可以管理某个决策人的任务。
	/// 任务通常都由步骤驱动创建，分配步骤工作项进入。每类角色创建一次，即在一个批次中，同类角色人员只创建一次。
	/// 例如决策任务，策签任务等等。
	/// </summary>
	public class TaskTodo : IInstanceContext, ISchedule
	{
        /// <summary>
        /// 任务表
        /// </summary>
		private static string tblName = "ActInstanceTaskTodoList";

        /// <summary>
        /// 活动ID
        /// </summary>
		protected int taskId;

        /// <summary>
        /// 批次ID
        /// </summary>
		protected int taskBatchId;

        /// <summary>
        /// 步骤ID
        /// </summary>
		protected int stepId;

        /// <summary>
        /// 认定关系对象ID
        /// </summary>
		protected string transactorId;

        /// <summary>
        /// 实体对象ID
        /// </summary>
		protected string entityId;

        /// <summary>
        /// 状态
        /// </summary>
        protected TaskState state = TaskState.Remove;

        /// <summary>
        /// 类型
        /// </summary>
		protected int type;

        /// <summary>
        /// 数据源参考ID
        /// </summary>
		protected string srid;

        /// <summary>
        /// 数据源
        /// </summary>
		protected string dataSource;

        /// <summary>
        /// Together with taskBatchId and taskId, this is the key that every select, update and
        /// delete on the to-do table filters by.
        /// </summary>
        protected int instanceId;

        /// <summary>
        /// Taken from the constructor argument, not from the to-do row; GetBatch and GetInstance
        /// pass it on.
        /// </summary>
        protected System.Guid modelGuid = System.Guid.Empty;

        protected System.Guid schemeGuid = System.Guid.Empty;

        /// <summary>
        /// Kept when the matching column is DBNull, so a missing time reads as 1 January 1900
        /// rather than DateTime.MinValue; the same holds for finishTime and limitTime.
        /// </summary>
        protected DateTime createTime = DateTime.Parse("1/1/1900 00:00:00");

        protected DateTime finishTime = DateTime.Parse("1/1/1900 00:00:00");

        protected DateTime limitTime = DateTime.Parse("1/1/1900 00:00:00");
		
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <remarks>
        /// 属性状态(Remove)，状态(Remove)
        /// </remarks>
        /// <param name="modelGuid">模型ID</param>
        /// <param name="schemeGuid">方案ID</param>
        /// <param name="stepId">步骤ID</param>
        /// <param name="instanceId"></param>
        /// <param name="taskBatchId"></param>
        /// <param name="taskId"></param>
		public TaskTodo(System.Guid modelGuid, System.Guid schemeGuid, int stepId, int instanceId, int taskBatchId, int taskId)
		{
            // Guids and step id are stored as given; only the three integer ids are used to find
            // the row, so a mismatched model or step is not detected here.
            this.modelGuid = modelGuid;
            this.schemeGuid = schemeGuid;
            this.stepId = stepId;
            this.instanceId = instanceId;

            this.taskId = taskId;
            this.taskBatchId = taskBatchId;

            ISelectDataSourceFace select = new SelectSQL();
            select.DataBaseAlias = Raltafen.Quarofen.WF.Engine.DataSource.DS_INSTANCE;
            select.SelectFromTable(tblName);
            select.AddWhere("ActivityInstanceID", instanceId);
            select.AddWhere("ActivityTaskBatchID", taskBatchId);
            select.AddWhere("ActivityTaskID", taskId);

            DataSet ds = select.ExecuteDataSet();
            // Only the first matching row is read; the three ids are expected to select at most
            // one.
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[0].Rows[0];
                // TransactorID and TaskType are read without a DBNull check, so a null in either
                // column throws InvalidCastException, while EntityID, SourceRefenceID and
                // DataSource leave their fields null.
                this.transactorId = (string)dr["TransactorID"];
                if (dr["EntityID"] != DBNull.Value)
                {
                    this.entityId = (string)dr["EntityID"];
                }
                this.type = Convert.ToInt32(dr["TaskType"]);
                if (dr["SourceRefenceID"] != DBNull.Value)
                {
                    this.srid = (string)dr["SourceRefenceID"];
                }
                if (dr["DataSource"] != DBNull.Value)
                {
                    this.dataSource = (string)dr["DataSource"];
                }

                // Stored codes 0, 1 and 2 become Hangup, Active and Remove; any other code leaves
                // the initial Remove. SetState writes the same mapping in reverse.
                switch (Convert.ToInt16(dr["TaskState"]))
                {
                    case 0:
                        this.state = TaskState.Hangup;
                        break;
                    case 1:
                        this.state = TaskState.Active;
                        break;
                    case 2:
                        this.state = TaskState.Remove;
                        break;
                }
                // ReceivedDateTime feeds createTime, TargetDateTime feeds finishTime and
                // DueDateTime feeds limitTime.
                if (dr["ReceivedDateTime"] != DBNull.Value)
                {
                    this.createTime = (DateTime)dr["ReceivedDateTime"];
                }
                if (dr["TargetDateTime"] != DBNull.Value)
                {
                    this.finishTime = (DateTime)dr["TargetDateTime"];
                }
                if (dr["DueDateTime"] != DBNull.Value)
                {
                    this.limitTime = (DateTime)dr["DueDateTime"];
                }
		    }
		    else
		    {
                // The message reports the model Guid and step id passed in, although the query
                // filtered by instance, batch and task id.
                Exception e = new Exception("指定的流程步骤不存在: ModelGuid=" + modelGuid.ToString() + " ;StepID=" + stepId.ToString());
			    throw e;
		    }
		}

        /// <summary>
        /// 得到任务ID
        /// </summary>
        public int TaskID
        {
            get
            {
                return taskId;
            }
        }

        /// <summary>
        /// 得到批次ID
        /// </summary>
        public int TaskBatchID
        {
            get
            {
                return taskBatchId;
            }
        }

        /// <summary>
        /// 得到步骤ID
        /// </summary>
        public int StepID
        {
            get
            {
                return stepId;
            }
        }

        /// <summary>
        /// 得到认定关系对象ID
        /// </summary>
        public string TransactorID
        {
            get
            {
            	return transactorId;
            }
        }

        /// <summary>
        /// 得到实体对象ID
        /// </summary>
        public string EntityID
        {
            get
            {
            	return entityId;
            }
        }

        /// <summary>
        /// 得到任务状态
        /// </summary>
        public TaskState State
        {
            get
            {
            	return state;
            }
        }

        /// <summary>
        /// 得到任务类型
        /// </summary>
        public int Type
        {
            get
            {
            	return type;
            }
        }

        /// <summary>
        /// 得到任务数据源参考ID
        /// </summary>
        public string Srid
        {
            get
            {
            	return srid;
            }
        }

        /// <summary>
        /// 得到任务数据源
        /// </summary>
        public string DataSource
        {
            get
            {
            	return dataSource;
            }
        }

        public int InstanceID
        {
            get
            {
                return instanceId;
            }
        }

        public Guid ModelGuid
        {
            get
            {
                return modelGuid;
            }
        }

        public Guid SchemeGuid
        {
            get
            {
                return schemeGuid;
            }
        }

        /// <summary>
        /// The setters of CreateTime, FinishTime and LimitTime change only this object; nothing
        /// here writes them back to the table.
        /// </summary>
        public DateTime CreateTime
        {
            get
            {
                return createTime;
            }
            set
            {
                createTime = value;
            }
        }

        public DateTime FinishTime
        {
            get
            {
                return finishTime;
            }
            set
            {
                finishTime = value;
            }
        }
        
        public DateTime LimitTime
        {
            get
            {
                return limitTime;
            }
            set
            {
                limitTime = value;
            }
        }
        
        /// <summary>
        /// Each call builds a new TaskBatch from the stored ids, with no caching.
        /// </summary>
        public TaskBatch GetBatch()
        {
            return new TaskBatch(modelGuid, schemeGuid, stepId, instanceId, taskBatchId);
        }

        public ActivityInstance GetInstance()
        {
            return new ActivityInstance(modelGuid, schemeGuid, instanceId);
        }
		
        /// <summary>
        /// 设置任务状态，在状态发生变化时调用
        /// </summary>
        /// <param name="state">任务状态</param>
		internal void SetState(TaskState state)
		{
            // The row is updated first, and the field is set only after ExecuteNonQuery returns,
            // so a failing update leaves State unchanged.
            IUpdateDataSourceFace update = new UpdateSQL();
            update.DataBaseAlias = Raltafen.Quarofen.WF.Engine.DataSource.DS_INSTANCE;
            update.UpdateTable = tblName;
            update.AddWhere("ActivityInstanceID", instanceId);
            update.AddWhere("ActivityTaskBatchID", taskBatchId);
            update.AddWhere("ActivityTaskID", taskId);

			// Hangup is written as 0, Active as 1 and Remove as 2; any other TaskState value is
			// also written as 2.
			switch(state)
			{
				case TaskState.Active :
                    update.AddFieldValue("TaskState", 1);
				    break;
				case TaskState.Hangup :
                    update.AddFieldValue("TaskState", 0);
				    break;
				case TaskState.Remove :
                    update.AddFieldValue("TaskState", 2);
				    break;
                default:
                    update.AddFieldValue("TaskState", 2);
				    break;
			}
            update.ExecuteNonQuery();
            this.state = state;
		}

        /// <summary>
        /// 删除任务，在步骤处理结束时被调用
        /// </summary>
		internal void Remove()
		{
            // Deletes only the table row; the object's state and other fields stay as they were.
            IDeleteDataSourceFace delete = new DeleteSQL();
            delete.DataBaseAlias = Raltafen.Quarofen.WF.Engine.DataSource.DS_INSTANCE;
            delete.DeleteFromTable(tblName);
            delete.AddWhere("ActivityInstanceID", instanceId);
			delete.AddWhere("ActivityTaskBatchID",this.taskBatchId);
            delete.AddWhere("ActivityTaskID", taskId);
            delete.ExecuteNonQuery();
		}

        /// <summary>
        /// Three lookups supply the constructor's inputs. The instance row gives the scheme Guid,
        /// the scheme row gives the model and scheme Guids, and the batch row gives the step id. If
        /// any lookup finds no row, the method returns null. If all succeed but the to-do row is
        /// missing, the constructor throws.
        /// </summary>
        public static TaskTodo GetByTaskID(int instanceId, int taskBatchId, int taskId)
        {
            ISelectDataSourceFace selectWh = new SelectSQL();
            selectWh.DataBaseAlias = Raltafen.Quarofen.WF.Engine.DataSource.DS_INSTANCE;
            selectWh.SelectFromTable("ActInstanceBasic");
            selectWh.AddWhere("ActivityInstanceID", instanceId);

            DataSet dsWh = selectWh.ExecuteDataSet();
            if (dsWh.Tables[0].Rows.Count > 0)
            {
                DataRow dr = dsWh.Tables[0].Rows[0];

                ISelectDataSourceFace selectWs = new SelectSQL();
                // Scheme data is read under the DS_SCHEME alias, while the instance, batch and
                // to-do tables use DS_INSTANCE.
                selectWs.DataBaseAlias = Raltafen.Quarofen.WF.Engine.DataSource.DS_SCHEME;
                selectWs.SelectFromTable("ActSchemeBasic");
                selectWs.AddWhere("ActivitySchemeGuid", Converter.ToGuid(dr["ActivitySchemeGuid"]));

                DataSet dsWs = selectWs.ExecuteDataSet();
                if (dsWs.Tables[0].Rows.Count > 0)
                {
                    DataRow drWs = dsWs.Tables[0].Rows[0];

                    ISelectDataSourceFace selectWb = new SelectSQL();
                    selectWb.DataBaseAlias = Raltafen.Quarofen.WF.Engine.DataSource.DS_INSTANCE;
                    selectWb.SelectFromTable("ActInstanceTaskBatch");
                    selectWb.AddWhere("ActivityInstanceID", instanceId);
                    selectWb.AddWhere("ActivityTaskBatchID", taskBatchId);

                    DataSet dsWb = selectWb.ExecuteDataSet();
                    if (dsWb.Tables[0].Rows.Count > 0)
                    {
                        DataRow drWb = dsWb.Tables[0].Rows[0];
                        return new TaskTodo(
                            Converter.ToGuid(drWs["ActivityModelGuid"]),
                            Converter.ToGuid(drWs["ActivitySchemeGuid"]),
                            Convert.ToInt32(drWb["ActivityModelStepId"]),
                            instanceId,
                            taskBatchId,
                            taskId);
                    }
                }
            }

            // Reached when the instance, its scheme or the batch has no row.
            return null;
        }
		
	}
}

/*
 * Reads and updates rows of the ActInstanceTaskTodoList table, which holds the to-do tasks of a
 * workflow instance. Every method is static and targets the DS_INSTANCE data source by connection
 * string, with no caller transaction. Most methods build a parameterized SQL string for
 * cSqlHelper, while UpdateTaskStateByTaskID and the multi-state selects use the UpdateSQL and
 * SelectSQL builders. Select results pass through ConvertToList, which maps reader rows to
 * ActInstanceTaskTodoListInfo entities. Exceptions go to WFExceptionHandler.Catch, and if that
 * returns, the select methods hand back an empty list.
 */
using System;
using System.Collections;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.DAL.SQL;

namespace Raltafen.Quarofen.WF.Engine.BLL
{
    /// <summary>
    /// 实例待办任务表
    /// </summary>
    public class ActInstanceTaskTodoListBLL
    {
        #region 构造函数
        private const bool priIsGlobal = true;
        //表名
        private const string priTableName = "ActInstanceTaskTodoList";
        
        public ActInstanceTaskTodoListBLL()
        {
        }
        #endregion

        #region Instance公有方法
        /// <summary>
        /// 更新同一实例的任务状态
        /// </summary>
        public static void UpdateTaskStateByInstanceID(int activityInstanceID, int taskState)
        {
            try
            {
                // Sets every task of the instance to the same state, whatever its batch or current
                // state; e.g. three to-do rows spread over two batches all get taskState.
                string strSql
                    = "UPDATE ActInstanceTaskTodoList SET TaskState=@TaskState "
                    + "WHERE ActivityInstanceID=@ActivityInstanceID";

                cSqlHelper.ExecuteNonQuery(
                    cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE)
                    , CommandType.Text
                    , strSql
                    , cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID)
                    , cSqlHelper.NewSqlParameter("@TaskState", taskState)
                );
            }
            catch (Exception ex)
            {
                // Errors go to WFExceptionHandler.Catch and do not leave this method directly;
                // whether the caller sees a failure depends on that handler.
                WFExceptionHandler.Catch(ex);
            }
        }
        /// <summary>
        /// 更新同一实例同一执行状态的任务为指定的执行状态
        /// </summary>
        public static void UpdateTaskStateByTaskState(int activityInstanceID, int oldTaskState, int newTaskState)
        {
            try
            {
                // A conditional move between states: with oldTaskState 1 and newTaskState 2, rows
                // at 1 become 2 and rows in any other state stay as they are.
                string strSql
                    = "UPDATE ActInstanceTaskTodoList SET TaskState=@NewTaskState "
                    + "WHERE ActivityInstanceID=@ActivityInstanceID AND TaskState=@OldTaskState";

                cSqlHelper.ExecuteNonQuery(
                    cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE)
                    , CommandType.Text
                    , strSql
                    , cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID)
                    , cSqlHelper.NewSqlParameter("@OldTaskState", oldTaskState)
                    , cSqlHelper.NewSqlParameter("@NewTaskState", newTaskState)
                );
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
            }
        }
        /// <summary>
        /// 更新同一任务同一参与者的执行状态
        /// </summary>
        public static void UpdateTaskStateByTransactorID(int activityInstanceID, int activityTaskBatchID, string transactorID, int taskState)
        {
            try
            {
                // Narrows the update to one participant within one batch; rows with the same
                // TransactorID in other batches keep their state.
                string strSql
                    = "UPDATE ActInstanceTaskTodoList SET TaskState=@TaskState "
                    + "WHERE ActivityInstanceID=@ActivityInstanceID "
                    + "AND ActivityTaskBatchID=@ActivityTaskBatchID "
                    + "AND TransactorID=@TransactorID";

                cSqlHelper.ExecuteNonQuery(
                    cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE)
                    , CommandType.Text
                    , strSql
                    , cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID)
                    , cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID)
                    , cSqlHelper.NewSqlParameter("@TransactorID", transactorID)
                    , cSqlHelper.NewSqlParameter("@TaskState", taskState)
                );
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
            }
        }
        /// <summary>
        /// 修改任务的状态
        /// </summary>
        public static void UpdateTaskStateByTaskID(
            int activityInstanceID
            , int activityTaskBatchID
            , int activityTaskID
            , int taskState)
        {
            try
            {
                // Built with the UpdateSQL helper instead of a literal string; the table comes
                // from priTableName and DataBaseAlias points it at the instance data source.
                UpdateSQL objSQL = new Raltafen.Quarofen.DAL.SQL.UpdateSQL(priTableName);
                objSQL.DataBaseAlias = DataSource.DS_INSTANCE;
                // The three AddWhere calls pick out the task by instance, batch and task ID, and
                // AddFieldValue gives TaskState as the only column written.
                objSQL.AddWhere("ActivityInstanceID", activityInstanceID);
                objSQL.AddWhere("ActivityTaskBatchID", activityTaskBatchID);
                objSQL.AddWhere("ActivityTaskID", activityTaskID);
                objSQL.AddFieldValue("TaskState", taskState);
                objSQL.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
            }
        }
        /// <summary>
        /// 完成 任务,更新任务到完成状态,并记录任务完成时间
        /// </summary>
        public static void Finish(
            int activityInstanceID
            , int activityTaskBatchID
            , int activityTaskID
            , int taskState)
        {
            try
            {
                // The new state and the TargetDateTime stamp are written in one statement, so both
                // change together for the matched row.
                string strSql
                    = "UPDATE ActInstanceTaskTodoList Set TaskState=@TaskState,TargetDateTime=@TargetDateTime "
                    + "WHERE ActivityInstanceID=@ActivityInstanceID "
                    + "AND ActivityTaskBatchID=@ActivityTaskBatchID "
                    + "AND ActivityTaskID=@ActivityTaskID";

                // The stamp is DateTime.Now, the application's local clock at the moment of the
                // call, not a time taken from the database.
                cSqlHelper.ExecuteNonQuery(
                    cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE)
                    , CommandType.Text
                    , strSql
                    , cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID)
                    , cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID)
                    , cSqlHelper.NewSqlParameter("@ActivityTaskID", activityTaskID)
                    , cSqlHelper.NewSqlParameter("@TaskState", taskState)
                    , cSqlHelper.NewSqlParameter("@TargetDateTime", System.DateTime.Now)
                );
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
            }
        }
        /// <summary>
        /// 根据批次查找
        /// </summary>
        public static IList SelectByBatchID(int activityInstanceID, int activityTaskBatchID)
        {
            try
            {
                // Returns all tasks of one batch, in any state.
                string strSql = "SELECT * FROM ActInstanceTaskTodoList "
                    + "WHERE ActivityInstanceID=@ActivityInstanceID AND ActivityTaskBatchID=@ActivityTaskBatchID";

                IDataReader dr = cSqlHelper.ExecuteReader(
                    cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE)
                    , CommandType.Text
                    , strSql
                    , cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID)
                    , cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID)
                );

                // ConvertToList reads the rows from the reader into entity objects.
                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);

                // Reached only if WFExceptionHandler.Catch returns; the empty list lets callers
                // iterate without a null check.
                return new ArrayList();
            }
        }       
        
        /// <summary>
        /// Like SelectByBatchID, but it also filters on any of the given task states.
        /// </summary>
        public static IList SelectByBatchIdAndTaskState(int activityInstanceId, int activityTaskBatchId,params int[] taskState)
        {
            try
            {
                SelectSQL selectSql
                    = new SelectSQL();
                selectSql.SelectFromTable(priTableName);
                selectSql.DataBaseAlias = DataSource.DS_INSTANCE;
                selectSql.AddWhere("ActivityInstanceID", Comparison.Equals, activityInstanceId, true);
                selectSql.AddWhere("ActivityTaskBatchID", Comparison.Equals, activityTaskBatchId, true);

                
                
                WhereClause where = null;
                // The first state creates the TaskState clause and each later one is ORed onto
                // that same clause; e.g. states {1, 3} give TaskState=1 OR TaskState=3 next to the
                // instance and batch conditions. With an empty array the loop does not run, no
                // TaskState filter is added, and every row of the batch comes back.
                for (int i = 0; i < taskState.Length; i++)
                {
                    if (i == 0)
                    {
                        where = selectSql.AddWhere("TaskState", Comparison.Equals, taskState[i], true);
                    }
                    else
                    {
                        where.AddClause(LgOperator.OR, "TaskState", Comparison.Equals, taskState[i]);
                    }
                }

                // Runs against the data source set in DataBaseAlias above.
                IDataReader dr = selectSql.ExecuteReader();

                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);

                return new ArrayList();
            }
        }
        /// <summary>
        /// 根据参与者查找
        /// </summary>
        public static IList SelectByTransactorID(int activityInstanceID, int activityTaskBatchID, string transactorID)
        {
            try
            {
                // Returns one participant's tasks within a batch.
                string strSql = "SELECT * FROM ActInstanceTaskTodoList "
                    + "WHERE ActivityInstanceID = @ActivityInstanceID "
                    + "AND ActivityTaskBatchID = @ActivityTaskBatchID "
                    + "AND TransactorID = @TransactorID";

                IDataReader dr = cSqlHelper.ExecuteReader(
                    cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE)
                    , CommandType.Text
                    , strSql
                    , cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID)
                    , cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID)
                    , cSqlHelper.NewSqlParameter("@TransactorID", transactorID)
                );

                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);

                return new ArrayList();
            }
        }
        /// <summary>
        /// 根据taskid查找
        /// </summary>
        public static IList SelectByTaskID(int activityInstanceID, int activityTaskBatchID, int activityTaskID)
        {
            try
            {
                // Instance, batch and task ID are all fixed, yet the result is still returned as a
                // list.
                string strSql = "SELECT * FROM ActInstanceTaskTodoList "
                    + "WHERE ActivityInstanceID=@ActivityInstanceID AND ActivityTaskBatchID=@ActivityTaskBatchID "
                    + "AND ActivityTaskID=@ActivityTaskID";

                IDataReader dr = cSqlHelper.ExecuteReader(
                    cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE)
                    , CommandType.Text
                    , strSql
                    , cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID)
                    , cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID)
                    , cSqlHelper.NewSqlParameter("@ActivityTaskID", activityTaskID)
                );

                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);

                return new ArrayList();
            }
        }
        /// <summary>
        /// 查询实例的任务的(EntityID, SourceRefenceID)对,不重复.
        /// 用于具有会签性质的过程实例退回时删除监控通知记录
        /// </summary>
        /// <returns>{中包含IDictionary}</returns>
        public static IList SelectEntitySrc(int activityInstanceID)
        {
            // Declared outside the try so the catch can return it; if a failure happens partway
            // through the loop, the rows already added stay in the list that is returned.
            IList returnList = new ArrayList();

            try
            {
                // GROUP BY on both columns yields each distinct (EntityID, SourceRefenceID) pair
                // once, however many tasks share it.
                string strSql = "SELECT EntityID, SourceRefenceID FROM ActInstanceTaskTodoList "
                    + "WHERE (ActivityInstanceID = @ActivityInstanceID) "
                    + "GROUP BY EntityID, SourceRefenceID";

                DataSet ds = cSqlHelper.ExecuteDataset(
                    cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE)
                    , CommandType.Text
                    , strSql
                    , cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID)
                );
                // Only the first table of the DataSet is read; each row becomes a Hashtable keyed
                // by the two column names, holding the raw column values, which are DBNull.Value
                // for NULL columns.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    IDictionary childDict = new Hashtable();
                    childDict.Add("EntityID", dr["EntityID"]);
                    childDict.Add("SourceRefenceID", dr["SourceRefenceID"]);
                    returnList.Add(childDict);
                }

                return returnList;
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);

                return returnList;
            }
        }
        #endregion

        #region Entity公有方法
        /// <summary>
        /// 根据EntityID查找
        /// </summary>
        public static IList SelectByEntityID(int activityInstanceID, string entityID)
        {
            try
            {
                // Returns every task of the instance tied to the given entity, across all batches
                // and states.
                string strSql = "SELECT * FROM ActInstanceTaskTodoList "
                    + "WHERE ActivityInstanceID = @ActivityInstanceID AND EntityID = @EntityID";

                IDataReader dr = cSqlHelper.ExecuteReader(
                    cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE)
                    , CommandType.Text
                    , strSql
                    , cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID)
                    , cSqlHelper.NewSqlParameter("@EntityID", entityID)
                );

                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);

                return new ArrayList();
            }
        }

        /// <summary>
        /// 根据状态查询
        /// </summary>
        public static IList SelectByTaskState(int activityInstanceID, int taskState)
        {
            try
            {
                // Single-state filter over the whole instance; a call with exactly one int
                // argument resolves to this overload, not the params one below.
                string strSql = "SELECT * FROM ActInstanceTaskTodoList "
                    + "WHERE ActivityInstanceID = @ActivityInstanceID AND TaskState = @TaskState";

                IDataReader dr = cSqlHelper.ExecuteReader(
                    cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE)
                    , CommandType.Text
                    , strSql
                    , cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID)
                    , cSqlHelper.NewSqlParameter("@TaskState", taskState)
                );

                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);

                return new ArrayList();
            }
        }

        /// <summary>
        /// Receives calls with two or more states, or an explicit array; it builds the same OR
        /// group as SelectByBatchIdAndTaskState but without a batch condition.
        /// </summary>
        public static IList SelectByTaskState(int activityInstanceID, params int[] taskState)
        {
            try
            {
                SelectSQL selectSql = new SelectSQL();
                selectSql.SelectFromTable(priTableName);
                selectSql.DataBaseAlias = DataSource.DS_INSTANCE;
                selectSql.AddWhere("ActivityInstanceID", Comparison.Equals, activityInstanceID, true);
                

                WhereClause where = null;
                // An empty array adds no TaskState condition, so every task of the instance is
                // returned; {2, 4} gives TaskState=2 OR TaskState=4.
                for (int i = 0; i < taskState.Length; i++)
                {
                    if (i == 0)
                    {
                        where = selectSql.AddWhere("TaskState", Comparison.Equals, taskState[i], true);
                    }
                    else
                    {
                        where.AddClause(LgOperator.OR, "TaskState", Comparison.Equals, taskState[i]);
                    }
                }

                IDataReader dr = selectSql.ExecuteReader();

                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);

                return new ArrayList();
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 执行查询, 并将结果集封装为列表类型返回.
        /// </summary>
        /// <param name="dr">数据集</param>
        private static IList ConvertToList(IDataReader dr)
        {
            // Every select method funnels through this one conversion, so a change to the entity
            // mapping or to priTableName affects all of them at once.
            EntityConvertor<ActInstanceTaskTodoListInfo> convertor = new EntityConvertor<ActInstanceTaskTodoListInfo>();

            return convertor.Convert(dr, priTableName);
        }
        #endregion
    }
}

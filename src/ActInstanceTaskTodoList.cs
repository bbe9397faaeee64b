/*
 * Maps the ActInstanceTaskTodoList table. An instance holds one row's columns as plain properties,
 * while the static methods run parameterized SQL through cSqlHelper inside a transaction the
 * caller passes in. Rows are addressed by activity instance, task batch and task. Delete, update
 * and select each have a single-task form and a whole-batch form that drops the task key. Update
 * statements only ever change TaskState. The Select methods return the reader as it comes, and the
 * SelectList methods hand that reader to ConvertProvider to get an ArrayList.
 */
using System;
using System.Data;
using System.Collections;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine
{

    /// <summary>
    /// The ActInstanceTaskTodoList class.
    /// </summary>
    public class ActInstanceTaskTodoList
    {

        #region constants defined here

        /// <summary>
        /// Writes nine columns. EntityID, SourceRefenceID and DataSource are not named here, so a
        /// new row gets whatever the table supplies for unnamed columns, even though every SELECT
        /// below reads them back.
        /// </summary>
        private const string ActInstanceTaskTodoListInsert =
          "INSERT INTO ActInstanceTaskTodoList(" +
          "ActivityInstanceID, " +
          "ActivityTaskBatchID, " +
          "ActivityTaskID, " +
          "TransactorID, " +
          "TaskType, " +
          "ReceivedDateTime, " +
          "DueDateTime, " +
          "TargetDateTime, " +
          "TaskState) " +
          "VALUES (" +
          "@ActivityInstanceID, " +
          "@ActivityTaskBatchID, " +
          "@ActivityTaskID, " +
          "@TransactorID, " +
          "@TaskType, " +
          "@ReceivedDateTime, " +
          "@DueDateTime, " +
          "@TargetDateTime, " +
          "@TaskState)";

        /// <summary>
        /// Removes at most the rows that match all three keys. Compare the DeleteAll text below,
        /// which leaves out ActivityTaskID and so clears the whole batch.
        /// </summary>
        private const string ActInstanceTaskTodoListDelete =
          "DELETE FROM " +
          "ActInstanceTaskTodoList " +
          "WHERE " +
            "ActivityInstanceID=@ActivityInstanceID " +
            "AND ActivityTaskBatchID=@ActivityTaskBatchID " +
              "AND ActivityTaskID=@ActivityTaskID";

        private const string ActInstanceTaskTodoListDeleteAll =
          "DELETE FROM " +
          "ActInstanceTaskTodoList " +
          "WHERE " +
            "ActivityInstanceID=@ActivityInstanceID " +
            "AND ActivityTaskBatchID=@ActivityTaskBatchID";

        /// <summary>
        /// Sets TaskState only, on rows matching instance, batch and task. Every other column keeps
        /// its stored value.
        /// </summary>
        private const string ActInstanceTaskTodoListUpdate =
          "UPDATE ActInstanceTaskTodoList SET " +
          "TaskState=@TaskState " +
          "WHERE " +
            "ActivityInstanceID=@ActivityInstanceID " +
            "AND ActivityTaskBatchID=@ActivityTaskBatchID " +
              "AND ActivityTaskID=@ActivityTaskID";

        /// <summary>
        /// The same state change as the single-task update, but the WHERE clause stops at the
        /// batch. For example, batch 7 of instance 12 with three tasks gets all three rows set to
        /// the new TaskState.
        /// </summary>
        private const string ActInstanceTaskTodoListUpdateAll =
          "UPDATE ActInstanceTaskTodoList SET " +
          "TaskState=@TaskState " +
          "WHERE " +
          "ActivityInstanceID=@ActivityInstanceID " +
          "AND ActivityTaskBatchID=@ActivityTaskBatchID";

        /// <summary>
        /// Returns all twelve columns for one instance, batch and task. The column names match the
        /// properties of this class one for one.
        /// </summary>
        private const string ActInstanceTaskTodoListSelect =
          "SELECT " +
          "ActivityInstanceID, " +
          "ActivityTaskBatchID, " +
          "ActivityTaskID, " +
          "TransactorID, " +
          "EntityID, " +
          "TaskType, " +
          "ReceivedDateTime, " +
          "DueDateTime, " +
          "TargetDateTime, " +
          "TaskState, " +
          "SourceRefenceID, " +
          "DataSource " +
          "FROM ActInstanceTaskTodoList " +
          "WHERE " +
          "ActivityInstanceID=@ActivityInstanceID " +
          "AND ActivityTaskBatchID=@ActivityTaskBatchID " +
          "AND ActivityTaskID=@ActivityTaskID";

        /// <summary>
        /// Filters on TaskState alone, across every instance and batch in the table. It is used
        /// only by SelectAll.
        /// </summary>
        private const string ActInstanceTaskTodoListSelectAll =
            "SELECT " +
            "ActivityInstanceID, " +
            "ActivityTaskBatchID, " +
            "ActivityTaskID, " +
            "TransactorID, " +
            "EntityID, " +
            "TaskType, " +
            "ReceivedDateTime, " +
            "DueDateTime, " +
            "TargetDateTime, " +
            "TaskState, " +
            "SourceRefenceID, " +
            "DataSource " +
            "FROM ActInstanceTaskTodoList " +
            "WHERE " +
            "TaskState=@TaskState";

        /// <summary>
        /// The batch-wide select: the same columns as the single-task query, without the
        /// ActivityTaskID condition.
        /// </summary>
        private const string ActInstanceTaskTodoListSelect1 =
          "SELECT " +
          "ActivityInstanceID, " +
          "ActivityTaskBatchID, " +
          "ActivityTaskID, " +
          "TransactorID, " +
          "EntityID, " +
          "TaskType, " +
          "ReceivedDateTime, " +
          "DueDateTime, " +
          "TargetDateTime, " +
          "TaskState, " +
          "SourceRefenceID, " +
          "DataSource " +
          "FROM ActInstanceTaskTodoList " +
          "WHERE " +
          "ActivityInstanceID=@ActivityInstanceID " +
          "AND ActivityTaskBatchID=@ActivityTaskBatchID";

        /// <summary>
        /// Narrows a batch to the rows in one TaskState. SelectByState and SelectListByState both
        /// use it.
        /// </summary>
        private const string ActInstanceTaskTodoListSelectByState =
           "SELECT " +
           "ActivityInstanceID," +
           "ActivityTaskBatchID," +
          "ActivityTaskID," +
          "TransactorID," +
          "EntityID," +
          "TaskType," +
          "ReceivedDateTime," +
          "DueDateTime," +
          "TargetDateTime," +
          "TaskState," +
          "SourceRefenceID," +
          "DataSource " +
          "FROM ActInstanceTaskTodoList " +
          "WHERE " +
           "ActivityInstanceID=@ActivityInstanceID " +
            "AND ActivityTaskBatchID=@ActivityTaskBatchID " +
              "AND TaskState=@TaskState";

        #endregion

        #region members declaration here

        /// <summary>
        /// These are backing fields for the row properties. The static methods never read or write
        /// them; they take every value as an argument instead.
        /// </summary>
        private Int32 priActivityInstanceID;
        private Int32 priActivityTaskBatchID;
        private Int32 priActivityTaskID;
        private string priTransactorID;
        private string priEntityID;
        private Int32 priTaskType;
        private DateTime priReceivedDateTime;
        private DateTime priDueDateTime;
        private DateTime priTargetDateTime;
        private Int32 priTaskState;
        private string priSourceRefenceID;
        private string priDataSource;

        #endregion

        #region constructor of the class
        /// <summary>
        /// ActInstanceTaskTodoList
        /// </summary>
        public ActInstanceTaskTodoList()
        {
        }
        #endregion

        #region properties defined here

        /// <summary>
        /// Property: ActivityInstanceID
        /// </summary>
        public Int32 ActivityInstanceID
        {
            get { return this.priActivityInstanceID; }
            set { this.priActivityInstanceID = value; }
        }


        /// <summary>
        /// Property: ActivityTaskBatchID
        /// </summary>
        public Int32 ActivityTaskBatchID
        {
            get { return this.priActivityTaskBatchID; }
            set { this.priActivityTaskBatchID = value; }
        }


        /// <summary>
        /// Property: ActivityTaskID
        /// </summary>
        public Int32 ActivityTaskID
        {
            get { return this.priActivityTaskID; }
            set { this.priActivityTaskID = value; }
        }


        /// <summary>
        /// Property: TransactorID
        /// </summary>
        public string TransactorID
        {
            get { return this.priTransactorID; }
            set { this.priTransactorID = value; }
        }


        /// <summary>
        /// Property: EntityID
        /// </summary>
        public string EntityID
        {
            get { return this.priEntityID; }
            set { this.priEntityID = value; }
        }


        /// <summary>
        /// Property: TaskType
        /// </summary>
        public Int32 TaskType
        {
            get { return this.priTaskType; }
            set { this.priTaskType = value; }
        }


        /// <summary>
        /// Property: ReceivedDateTime
        /// </summary>
        public DateTime ReceivedDateTime
        {
            get { return this.priReceivedDateTime; }
            set { this.priReceivedDateTime = value; }
        }


        /// <summary>
        /// Property: DueDateTime
        /// </summary>
        public DateTime DueDateTime
        {
            get { return this.priDueDateTime; }
            set { this.priDueDateTime = value; }
        }


        /// <summary>
        /// Property: TargetDateTime
        /// </summary>
        public DateTime TargetDateTime
        {
            get { return this.priTargetDateTime; }
            set { this.priTargetDateTime = value; }
        }


        /// <summary>
        /// Property: TaskState
        /// </summary>
        public Int32 TaskState
        {
            get { return this.priTaskState; }
            set { this.priTaskState = value; }
        }

        /// <summary>
        /// Property: SourceRefenceID
        /// </summary>
        public string SourceRefenceID
        {
            // The property name is spelled exactly like the SourceRefenceID column in the SELECT
            // lists.
            get { return this.priSourceRefenceID; }
            set { this.priSourceRefenceID = value; }
        }

        /// <summary>
        /// Property: DataSource
        /// </summary>
        public string DataSource
        {
            get { return this.priDataSource; }
            set { this.priDataSource = value; }
        }
        #endregion

        #region methods defined here

        /// <summary>
        ///  public static void Add
        /// </summary>
        public static void Add(Int32 activityInstanceID, Int32 activityTaskBatchID, Int32 activityTaskID, string transactorID, Int32 taskType, DateTime receivedDateTime, DateTime dueDateTime, DateTime targetDateTime, Int32 taskState, IDbTransaction transaction)
        {
            // The alias only renames the argument. The statement runs inside the caller's
            // transaction, and no method here commits or rolls it back.
            IDbTransaction tran = transaction;
            cSqlHelper.ExecuteNonQuery(tran, System.Data.CommandType.Text, ActInstanceTaskTodoListInsert,
                                       cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID),
                                       cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID),
                                       cSqlHelper.NewSqlParameter("@ActivityTaskID", activityTaskID),
                                       cSqlHelper.NewSqlParameter("@TransactorID", transactorID),
                                       cSqlHelper.NewSqlParameter("@TaskType", taskType),
                                       cSqlHelper.NewSqlParameter("@ReceivedDateTime", receivedDateTime),
                                       cSqlHelper.NewSqlParameter("@DueDateTime", dueDateTime),
                                       cSqlHelper.NewSqlParameter("@TargetDateTime", targetDateTime),
                                       cSqlHelper.NewSqlParameter("@TaskState", taskState));
        }

        /// <summary>
        /// public static void Update
        /// </summary>
        public static void Update(Int32 activityInstanceID, Int32 activityTaskBatchID, Int32 activityTaskID, string transactorID, string entityID, Int32 taskType, DateTime receivedDateTime, DateTime dueDateTime, DateTime targetDateTime, Int32 taskState, string sourceRefenceID, string dataSource, IDbTransaction transaction)
        {
            IDbTransaction tran = transaction;
            // Twelve parameters are bound, but the statement text refers only to @TaskState and
            // the three key parameters. The row's other columns are therefore left unchanged
            // whatever values are passed.
            cSqlHelper.ExecuteNonQuery(tran, System.Data.CommandType.Text, ActInstanceTaskTodoListUpdate
                                       , cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID)
                                       , cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID)
                                       , cSqlHelper.NewSqlParameter("@ActivityTaskID", activityTaskID)
                                       , cSqlHelper.NewSqlParameter("@TransactorID", transactorID)
                                       , cSqlHelper.NewSqlParameter("@EntityID", entityID)
                                       , cSqlHelper.NewSqlParameter("@TaskType", taskType)
                                       , cSqlHelper.NewSqlParameter("@ReceivedDateTime", receivedDateTime)
                                       , cSqlHelper.NewSqlParameter("@DueDateTime", dueDateTime)
                                       , cSqlHelper.NewSqlParameter("@TargetDateTime", targetDateTime)
                                       , cSqlHelper.NewSqlParameter("@TaskState", taskState)
                                       , cSqlHelper.NewSqlParameter("@SourceRefenceID", sourceRefenceID)
                                       , cSqlHelper.NewSqlParameter("@DataSource", dataSource));
        }

        /// <summary>
        /// The activityTaskID argument is bound but has no counterpart in the statement. The call
        /// therefore changes TaskState on every row of the given instance and batch.
        /// </summary>
        public static void UpdateAll(Int32 activityInstanceID, Int32 activityTaskBatchID, Int32 activityTaskID, string transactorID, string entityID, Int32 taskType, DateTime receivedDateTime, DateTime dueDateTime, DateTime targetDateTime, Int32 taskState, string sourceRefenceID, string dataSource, IDbTransaction transaction)
        {
            IDbTransaction tran = transaction;
            cSqlHelper.ExecuteNonQuery(tran, System.Data.CommandType.Text, ActInstanceTaskTodoListUpdateAll
                                       , cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID)
                                       , cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID)
                                       , cSqlHelper.NewSqlParameter("@ActivityTaskID", activityTaskID)
                                       , cSqlHelper.NewSqlParameter("@TransactorID", transactorID)
                                       , cSqlHelper.NewSqlParameter("@EntityID", entityID)
                                       , cSqlHelper.NewSqlParameter("@TaskType", taskType)
                                       , cSqlHelper.NewSqlParameter("@ReceivedDateTime", receivedDateTime)
                                       , cSqlHelper.NewSqlParameter("@DueDateTime", dueDateTime)
                                       , cSqlHelper.NewSqlParameter("@TargetDateTime", targetDateTime)
                                       , cSqlHelper.NewSqlParameter("@TaskState", taskState)
                                       , cSqlHelper.NewSqlParameter("@SourceRefenceID", sourceRefenceID)
                                       , cSqlHelper.NewSqlParameter("@DataSource", dataSource));
        }

        /// <summary>
        /// public static void Delete
        /// </summary>
        public static void Delete(Int32 activityInstanceID, Int32 activityTaskBatchID, Int32 activityTaskID, IDbTransaction transaction)
        {
            IDbTransaction tran = transaction;
            // Deletes by the full three-part key. If no row matches, nothing is removed.
            cSqlHelper.ExecuteNonQuery(tran, System.Data.CommandType.Text, ActInstanceTaskTodoListDelete,
                                       cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID),
                                       cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID),
                                       cSqlHelper.NewSqlParameter("@ActivityTaskID", activityTaskID));
        }

        /// <summary>
        /// Clears the whole batch for the instance. It uses the same transaction rule as the other
        /// methods.
        /// </summary>
        public static void DeleteAll(Int32 activityInstanceID, Int32 activityTaskBatchID, IDbTransaction transaction)
        {
            IDbTransaction tran = transaction;
            cSqlHelper.ExecuteNonQuery(tran, System.Data.CommandType.Text, ActInstanceTaskTodoListDeleteAll,
                                       cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID),
                                       cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID));
        }

        /// <summary>
        /// public static IDataReader Select
        /// </summary>
        public static IDataReader Select(Int32 activityInstanceID, Int32 activityTaskBatchID, Int32 activityTaskID, IDbTransaction transaction)
        {
            IDbTransaction tran = transaction;
            // Returns the reader from cSqlHelper.ExecuteReader directly, with rows still unread,
            // and leaves reading it to the caller.
            return cSqlHelper.ExecuteReader(tran, System.Data.CommandType.Text, ActInstanceTaskTodoListSelect,
                                            cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID),
                                            cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID),
                                            cSqlHelper.NewSqlParameter("@ActivityTaskID", activityTaskID));
        }

        /// <summary>
        /// This overload leaves out the task key and reads every task row of the batch.
        /// </summary>
        public static IDataReader Select(Int32 activityInstanceID, Int32 activityTaskBatchID, IDbTransaction transaction)
        {
            IDbTransaction tran = transaction;
            return cSqlHelper.ExecuteReader(tran, System.Data.CommandType.Text, ActInstanceTaskTodoListSelect1,
                                            cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID),
                                            cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID));
        }

        /// <summary>
        /// Reads the rows of one batch whose TaskState equals taskState.
        /// </summary>
        public static IDataReader SelectByState(Int32 activityInstanceID, Int32 activityTaskBatchID, Int32 taskState, IDbTransaction transaction)
        {
            IDbTransaction tran = transaction;
            return cSqlHelper.ExecuteReader(tran, System.Data.CommandType.Text, ActInstanceTaskTodoListSelectByState,
                                            cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID),
                                            cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID),
                                            cSqlHelper.NewSqlParameter("@TaskState", taskState));
        }

        /// <summary>
        /// Reads the batch through the two-key Select overload, then has ConvertProvider turn the
        /// reader into an ArrayList. ConvertProvider is given this class's name as the target type.
        /// </summary>
        public static ArrayList SelectList(Int32 activityInstanceID, Int32 activityTaskBatchID, IDbTransaction transaction)
        {
            ConvertProvider provider = new ConvertProvider();
            return provider.Convert(Select(activityInstanceID, activityTaskBatchID, transaction), "ActInstanceTaskTodoList");
        }

        /// <summary>
        /// Same conversion path as the batch list, applied to the three-key Select.
        /// </summary>
        public static ArrayList SelectList(Int32 activityInstanceID, Int32 activityTaskBatchID, Int32 activityTaskID, IDbTransaction transaction)
        {
            ConvertProvider provider = new ConvertProvider();
            return provider.Convert(Select(activityInstanceID, activityTaskBatchID, activityTaskID, transaction), "ActInstanceTaskTodoList");
        }

        /// <summary>
        /// Converts the state-filtered batch reader the same way as the other list methods.
        /// </summary>
        public static ArrayList SelectListByState(Int32 activityInstanceID, Int32 activityTaskBatchID, Int32 taskState, IDbTransaction transaction)
        {
            ConvertProvider provider = new ConvertProvider();
            return provider.Convert(SelectByState(activityInstanceID, activityTaskBatchID, taskState, transaction), "ActInstanceTaskTodoList");
        }

        /// <summary>
        /// public static IDataReader SelectAll  按任务状态taskState查询
        /// </summary>
        public static IDataReader SelectAll( int taskState, IDbTransaction transaction)
        {
            // Only TaskState is bound, so the result spans all instances and batches that are in
            // that state.
            IDbTransaction tran = transaction;
            return cSqlHelper.ExecuteReader(tran, System.Data.CommandType.Text, ActInstanceTaskTodoListSelectAll,
                                            cSqlHelper.NewSqlParameter("@TaskState", taskState));
        }
        #endregion

    }
}

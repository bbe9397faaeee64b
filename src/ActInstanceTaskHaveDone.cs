/*
 * Maps one row of the ActInstanceTaskHaveDone table and provides static insert, update, delete and
 * select statements. Each statement is keyed on the triple of instance id, task batch id and task
 * id. Every static method runs on a transaction supplied by the caller and neither commits nor
 * rolls back, so the caller decides when the work becomes permanent. SelectList builds on Select
 * by passing its reader to ConvertProvider under the name "ActInstanceTaskHaveDone".
 */
#region using system
using System;
using System.Data;
using System.Collections;

#endregion

#region using Raltafen.Quarofen

using Raltafen.Quarofen.DAL;
#endregion


namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 活动实例任务执行完成表
	/// </summary>
	public class ActInstanceTaskHaveDone
	{

		#region 字段
		private int priActivityInstanceID;
		private int priActivityTaskBatchID;
		private int priActivityTaskID;
		private string priTransactorID = String.Empty;
		private string EntityID = String.Empty;
		private DateTime priTargetDateTime;
		private int priTaskState;
		private string priDataSource = String.Empty;
		#endregion

		#region 属性

		public ActInstanceTaskHaveDone()
		{
		}


		public int ActivityInstanceID
		{
			get { return priActivityInstanceID; }
			set { priActivityInstanceID = value; }
		}

		public int ActivityTaskBatchID
		{
			get { return priActivityTaskBatchID; }
			set { priActivityTaskBatchID = value; }
		}

		public int ActivityTaskID
		{
			get { return priActivityTaskID; }
			set { priActivityTaskID = value; }
		}

		public string TransactorID
		{
			get { return priTransactorID; }
			set { priTransactorID = value; }
		}

		public DateTime TargetDateTime
		{
			get { return priTargetDateTime; }
			set { priTargetDateTime = value; }
		}

		public int TaskState
		{
			get { return priTaskState; }
			set { priTaskState = value; }
		}

		public string DataSource
		{
			get { return priDataSource; }
			set { priDataSource = value; }
		}
		#endregion

		/// <summary>
		/// 插入记录
		/// </summary>
		public static void Insert(int activityInstanceID,int activityTaskBatchID,int activityTaskID,string transactorID,string entityID,DateTime targetDateTime,
			int taskState,string dataSource,IDbTransaction transaction)
		{
			  // The eight parameter names must match the placeholders in
			  // ActInstanceTaskHaveDoneInsert, and the row count returned by ExecuteNonQuery is
			  // discarded.
			  cSqlHelper.ExecuteNonQuery(transaction,CommandType.Text,ActInstanceTaskHaveDoneInsert,
				cSqlHelper.NewSqlParameter("@ActivityInstanceID",activityInstanceID),
				cSqlHelper.NewSqlParameter("@ActivityTaskBatchID",activityTaskBatchID),
				cSqlHelper.NewSqlParameter("@ActivityTaskID",activityTaskID),
				cSqlHelper.NewSqlParameter("@TransactorID",transactorID),
				cSqlHelper.NewSqlParameter("@EntityID",entityID),
				cSqlHelper.NewSqlParameter("@TargetDateTime",targetDateTime),
				cSqlHelper.NewSqlParameter("@TaskState",taskState),
				cSqlHelper.NewSqlParameter("@DataSource",dataSource));
			  
		}

		/// <summary>
		/// 更新记录
		/// </summary>
		public static void Update(int activityInstanceID,int activityTaskBatchID,int activityTaskID,string transactorID,string entityID,DateTime targetDateTime,
			int taskState,string dataSource,IDbTransaction transaction)
		{
			// Only the five non-key columns are overwritten and the key triple selects the row.
			// When no row matches, the statement changes nothing and its row count is discarded,
			// so the caller is not told.
			cSqlHelper.ExecuteNonQuery(transaction,CommandType.Text,ActInstanceTaskHaveDoneUpdate,
				cSqlHelper.NewSqlParameter("@ActivityInstanceID",activityInstanceID),
				cSqlHelper.NewSqlParameter("@ActivityTaskBatchID",activityTaskBatchID),
				cSqlHelper.NewSqlParameter("@ActivityTaskID",activityTaskID),
				cSqlHelper.NewSqlParameter("@TransactorID",transactorID),
				cSqlHelper.NewSqlParameter("@EntityID",entityID),
				cSqlHelper.NewSqlParameter("@TargetDateTime",targetDateTime),
				cSqlHelper.NewSqlParameter("@TaskState",taskState),
				cSqlHelper.NewSqlParameter("@DataSource",dataSource));
		}

		/// <summary>
		/// 删除记录
		/// </summary>
		public static void Delete (int activityInstanceID,int activityTaskBatchID,int activityTaskID,IDbTransaction transaction)
		{
			// Removes only rows matching all three keys; with no match the DELETE affects nothing.
			cSqlHelper.ExecuteNonQuery(transaction,CommandType.Text,ActInstanceTaskHaveDoneDelete,
				cSqlHelper.NewSqlParameter("@ActivityInstanceID",activityInstanceID),
				cSqlHelper.NewSqlParameter("@ActivityTaskBatchID",activityTaskBatchID),
				cSqlHelper.NewSqlParameter("@ActivityTaskID",activityTaskID));
		}

		/// <summary>
		/// 检索记录
		/// </summary>
		public static IDataReader Select(int activityInstanceID,int activityTaskBatchID,int activityTaskID,IDbTransaction transaction)
		{
			// The reader is returned unread, so the caller owns it and is responsible for closing
			// it.
			return  cSqlHelper.ExecuteReader(transaction,CommandType.Text,ActInstanceTaskHaveDoneSelect,
				cSqlHelper.NewSqlParameter("@ActivityInstanceID",activityInstanceID),
				cSqlHelper.NewSqlParameter("@ActivityTaskBatchID",activityTaskBatchID),
				cSqlHelper.NewSqlParameter("@ActivityTaskID",activityTaskID));
			
		}

		public static ArrayList SelectList(int activityInstanceID,int activityTaskBatchID,int activityTaskID,IDbTransaction transaction)
		{
			// The reader from Select is passed straight in, so conversion reads it while the
			// caller's transaction is still open.
			ConvertProvider convertProvider = new ConvertProvider();
			return convertProvider.Convert(ActInstanceTaskHaveDone.Select(activityInstanceID,
				activityTaskBatchID,activityTaskID,transaction),"ActInstanceTaskHaveDone");
		}

		#region SQL

		private static string ActInstanceTaskHaveDoneInsert =
			"INSERT INTO ActInstanceTaskHaveDone" +
			"(ActivityInstanceID, " +
			"ActivityTaskBatchID, " +
			"ActivityTaskID, " +
			"TransactorID, " +
			"EntityID, " +
			"TargetDateTime, " +
			"TaskState, DataSource)" +
			"VALUES " + 
			" (@ActivityInstanceID," +
			"@ActivityTaskBatchID," +
			"@ActivityTaskID," +
			"@TransactorID," +
			"@EntityID," +
			"@TargetDateTime," +
			"@TaskState," +
			"@DataSource)";

		/// <summary>
		/// The WHERE clause uses the same key triple as the delete and select statements, so all
		/// three address the same row.
		/// </summary>
		private static string ActInstanceTaskHaveDoneUpdate =
			"UPDATE ActInstanceTaskHaveDone SET " +
			"TransactorID=@TransactorID," + 
			"EntityID=@EntityID," +
			"TargetDateTime=@TargetDateTime," +
			"TaskState=@TaskState," +
			"DataSource=@DataSource " +
			"WHERE ActivityInstanceID=@ActivityInstanceID " +
			"AND ActivityTaskBatchID=@ActivityTaskBatchID " +
			"AND ActivityTaskID=@ActivityTaskID";

		private static string ActInstanceTaskHaveDoneDelete =
			"DELETE FROM ActInstanceTaskHaveDone WHERE " +
			"ActivityInstanceID = @ActivityInstanceID " +
			"AND ActivityTaskBatchID = @ActivityTaskBatchID " +
			"AND ActivityTaskID = @ActivityTaskID";

		private static string ActInstanceTaskHaveDoneSelect =
			"SELECT ActivityInstanceID," +
			"ActivityTaskBatchID," +
			"ActivityTaskID,"+
			"TransactorID,"+
			"EntityID,"+
			"TargetDateTime,"+
			"TaskState,DataSource " +
			" FROM ActInstanceTaskHaveDone WHERE "+
			"ActivityInstanceID=@ActivityInstanceID "+
			"AND ActivityTaskBatchID=@ActivityTaskBatchID "+
			"AND ActivityTaskID=@ActivityTaskID";

		#endregion



	}
}

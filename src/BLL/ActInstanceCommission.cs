/*
 * Reads and writes rows of the ActInstanceCommission table, each row tying an instance, task batch
 * and task to one transactor ID. SelectListByTaskID runs the private reader query and hands the
 * reader to ConvertProvider to build an ArrayList. Insert adds one row. Both run their SQL on the
 * transaction the caller supplies, and the SQL text sits in the two public static string fields at
 * the end of the class.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using Raltafen.Quarofen.DAL;
using System.Data;

namespace Raltafen.Quarofen.WF.Engine.BLL
{
	public class ActInstanceCommission  
	{
		/// <summary>
		/// 构造函数，
		/// </summary>
		public ActInstanceCommission()
		{
		}
		/// <summary>
		/// 按流程实例ID和任务批次ID和任务ID查询
		/// </summary>
		/// <param name="activityInstanceID">流程实例ID</param>
		/// <param name="activityTaskBatchID">任务批次ID </param>
		/// <param name="activityTaskID">活动任务ID</param>
		/// <returns>委派任务表</returns>
		private static IDataReader SelectByTaskID(int activityInstanceID, int activityTaskBatchID, int activityTaskID, IDbTransaction transaction) 
		{
			// Binds the three IDs to the @ names used in priSelectByTaskID and returns the
			// still-open reader. The query runs on the caller's transaction, so rows that Insert
			// added earlier in that same transaction can match.
			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, priSelectByTaskID,new IDbDataParameter[]{
																														cSqlHelper.NewSqlParameter("@ActivityInstanceID",activityInstanceID)
																														,cSqlHelper.NewSqlParameter("@ActivityTaskBatchID",activityTaskBatchID)
																														,cSqlHelper.NewSqlParameter("@ActivityTaskID",activityTaskID)});
		}

		/// <summary>
		/// 按流程实例ID和任务批次ID和任务ID查询
		/// </summary>
		/// <param name="activityInstanceID">流程实例ID</param>
		/// <param name="activityTaskBatchID">任务批次ID </param>
		/// <param name="activityTaskID">活动任务ID</param>
		/// <returns>委派任务表</returns>
		public static ArrayList SelectListByTaskID(int activityInstanceID, int activityTaskBatchID, int activityTaskID, IDbTransaction transaction) 
		{
			ConvertProvider cp=new ConvertProvider();
			// Only this public wrapper exposes the query. The raw reader from SelectByTaskID goes
			// straight into ConvertProvider.Convert together with the table name and is not kept
			// here.
			return cp.Convert(SelectByTaskID(activityInstanceID, activityTaskBatchID, activityTaskID, transaction),"ActInstanceCommission");
		}
		#region 插入方法
		/// <summary>
		/// 插入委托信息
		/// </summary>
		/// <param name="activityInstanceID">流程实例ID</param>
		/// <param name="activityTaskBatchID">任务批次ID</param>
		/// <param name="activityTaskID">活动任务ID</param>
		/// <param name="transactorID">委托用户ID</param>
		/// <param name="transaction">数据库连接事务处理</param>
		public static int Insert(int activityInstanceID,int activityTaskBatchID,int activityTaskID,string transactorID, IDbTransaction transaction)
		{
			// Returns the ExecuteNonQuery result, which for an INSERT is the number of rows added
			// (1 on success). Nothing here looks for an existing row first, so two calls with the
			// same four values issue two inserts.
			return cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, priInsert, new IDbDataParameter[]{
																												
																												cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID),
																												cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID),
																												cSqlHelper.NewSqlParameter("@ActivityTaskID", activityTaskID),
																												cSqlHelper.NewSqlParameter("@TransactorID", transactorID)});
		}
		#endregion

		/// <summary>
		/// 按流程实例ID和任务批次ID和任务ID查询
		/// </summary>
		public static string priSelectByTaskID = "SELECT ActivityInstanceID,ActivityTaskBatchID,ActivityTaskID,TransactorID" +
															   " FROM ActInstanceCommission " +
																							  " WHERE ActivityInstanceID=@ActivityInstanceID AND ActivityTaskBatchID=@ActivityTaskBatchID AND ActivityTaskID=@ActivityTaskID";


		/// <summary>
		/// 插入委托信息
		/// </summary>
		public static string priInsert = @"INSERT INTO ActInstanceCommission(ActivityInstanceID,ActivityTaskBatchID,ActivityTaskID,TransactorID) VALUES(@ActivityInstanceID,@ActivityTaskBatchID,@ActivityTaskID,@TransactorID)";
	}
}

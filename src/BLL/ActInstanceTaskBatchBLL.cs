/*
 * Reads and updates rows of the ActInstanceTaskBatch table in the instance database, where each
 * row is a task batch of one activity instance. Every query is filtered by activity instance ID,
 * and every select turns its rows into ActInstanceTaskBatchInfo entities through the shared
 * ConvertToList. Each method catches its own failure and reports it through
 * WFExceptionHandler.Catch, which does not rethrow. Selects then return an empty ArrayList and
 * updates simply return, so an empty result can mean either no rows or a failed query.
 */
using System;
using System.Collections;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.WF.Engine.Entity;

namespace Raltafen.Quarofen.WF.Engine.BLL
{
	public class ActInstanceTaskBatchBLL
	{
		public ActInstanceTaskBatchBLL()
		{}

		/// <summary>
		/// The table name is used both as the query source and as the name EntityConvertor is given
		/// when it maps rows.
		/// </summary>
		const string priTableName = "ActInstanceTaskBatch";

		/// <summary>
		/// 根据批次标识查询实例任务批次表
		/// </summary>
		/// <param name="activityInstanceID"></param>
		/// <param name="activityTaskBatchID"></param>
		/// <returns></returns>
		public static IList SelectByBatchID(int activityInstanceID, int activityTaskBatchID)
		{
			try
			{
                // This query is built with the query builder rather than a SQL string. Both keys
                // go in through AddWhere, and the alias points the query at the instance database,
                // as the other methods' connection strings do.
                ISelectDataSourceFace sql = new SelectSQL();
                sql.SelectFromTable(priTableName);
                sql.DataBaseAlias = DataSource.DS_INSTANCE;
				sql.AddWhere("ActivityInstanceID", activityInstanceID);
				sql.AddWhere("ActivityTaskBatchID", activityTaskBatchID);
				IDataReader dr = sql.ExecuteReader();
				return ConvertToList(dr);
			}
			catch(Exception ex)
			{
				WFExceptionHandler.Catch(ex);
				return new ArrayList();
			}
		}


		/// <summary>
		/// 根据实例标识和待办状态查询实例任务批次表
		/// </summary>
		/// <param name="activityInstanceID"></param>
		/// <param name="taskState"></param>
		/// <returns></returns>
		public static IList SelectByTodoState(int activityInstanceID, int taskState)
		{
			try
			{
				string sql = "SELECT * FROM ActInstanceTaskBatch WHERE (ActivityInstanceID=@ActivityInstanceID) "
					+ "AND (ActivityTaskBatchID IN (SELECT ActivityTaskBatchID "
					+ "FROM ActInstanceTaskTodoList " 
					+ " WHERE ActivityInstanceID = @ActivityInstanceID AND TaskState = @TaskState GROUP BY ActivityTaskBatchID))";

				IDataReader dr = cSqlHelper.ExecuteReader(cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE), 
					CommandType.Text,
					sql, 
					new IDbDataParameter[]{
										  cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID),
										  cSqlHelper.NewSqlParameter("@TaskState", taskState)
									  });
				return ConvertToList(dr);
			}
			catch(Exception ex)
			{
				WFExceptionHandler.Catch(ex);
				return new ArrayList();
			}
		}


		/// <summary>
		/// 更新批次的应办时间
		/// </summary>
		/// <param name="activityInstanceID"></param>
		/// <param name="activityTaskBatchID"></param>
		/// <param name="dueDateTime"></param>
		public static void UpdateDueTime(int activityInstanceID, int activityTaskBatchID, DateTime dueDateTime)
		{
			try
			{
				// Sets the due time of the batch named by instance ID and batch ID. If no row
				// matches, nothing changes and no error is raised.
				string sql = "UPDATE ActInstanceTaskBatch SET DueDateTime=@DueDateTime " 
					+ "WHERE ActivityInstanceID=@ActivityInstanceID AND ActivityTaskBatchID=@ActivityTaskBatchID";
			
				cSqlHelper.ExecuteNonQuery(cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE),
											CommandType.Text, 
											sql,
											new IDbDataParameter[]{
																  cSqlHelper.NewSqlParameter("@DueDateTime", dueDateTime),
																  cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID),
																  cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID)
															  });
			}
			catch(Exception ex)
			{
				WFExceptionHandler.Catch(ex);
			}
		}


		/// <summary>
		/// 更新批次的完成时间
		/// </summary>
		/// <param name="activityInstanceID"></param>
		/// <param name="activityTaskBatchID"></param>
		/// <param name="completeDateTime"></param>
		public static void UpdateCompleteTime(int activityInstanceID, int activityTaskBatchID, DateTime completeDateTime)
		{
			try
			{
				// This has the same shape as UpdateDueTime but sets the completion time. A failure
				// is reported and swallowed, so the caller is not told that the time was not
				// written.
				string sql = "UPDATE ActInstanceTaskBatch SET CompleteDateTime=@CompleteDateTime " 
					+ "WHERE ActivityInstanceID=@ActivityInstanceID AND ActivityTaskBatchID=@ActivityTaskBatchID";
			
				cSqlHelper.ExecuteNonQuery(cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE),
											CommandType.Text, 
											sql,
											new IDbDataParameter[]{
																  cSqlHelper.NewSqlParameter("@CompleteDateTime", completeDateTime),
																  cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID),
																  cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID)
															  });
			}
			catch(Exception ex)
			{
				WFExceptionHandler.Catch(ex);
			}
		}


		/// <summary>
		/// 根据模型步骤标识查询批次
		/// </summary>
		/// <param name="activityInstanceID"></param>
		/// <param name="activityModelStepId"></param>
		/// <returns></returns>
		public static IList SelectByStepId(int activityInstanceID, int activityModelStepId)
		{
			try
			{
				// Rows are ordered newest first by CreatedDateTime, so when a step has run several
				// times, element 0 is its latest batch.
				string sql = "SELECT * FROM ActInstanceTaskBatch WHERE ActivityInstanceID=@ActivityInstanceID " 
					+ "AND ActivityModelStepId=@ActivityModelStepId ORDER BY CreatedDateTime DESC";

				IDataReader dr = cSqlHelper.ExecuteReader(cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE), 
															CommandType.Text,
															sql, 
															new IDbDataParameter[]{
																				  cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID),
																				  cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId)
																			  });
				return ConvertToList(dr);
			}
			catch(Exception ex)
			{
				WFExceptionHandler.Catch(ex);
				return new ArrayList();
			}
		}


		/// <summary>
		/// 根据实例标识查询批次
		/// </summary>
		/// <param name="activityInstanceID"></param>
		/// <returns></returns>
		public static IList SelectByInstanceID(int activityInstanceID)
		{
			try
			{
				// Returns all batches of the instance, newest first, in the same order as
				// SelectByStepId.
				string sql = "SELECT * FROM ActInstanceTaskBatch WHERE ActivityInstanceID=@ActivityInstanceID " 
					+ "ORDER BY CreatedDateTime DESC";

				IDataReader dr = cSqlHelper.ExecuteReader(cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE), 
															CommandType.Text,
															sql, 
															new IDbDataParameter[]{
																				  cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID)
																			  });
				return ConvertToList(dr);
			}
			catch(Exception ex)
			{
				WFExceptionHandler.Catch(ex);
				return new ArrayList();
			}
		}		


		/// <summary>
		/// 私有方法，将IDataReader的结果集转换为entity数组
		/// </summary>
		private static IList ConvertToList(IDataReader dr)
		{
			// Every select here maps its rows at this one point: the reader's rows become
			// ActInstanceTaskBatchInfo objects, with the table name passed to the convertor.
			EntityConvertor<ActInstanceTaskBatchInfo> conv = new EntityConvertor<ActInstanceTaskBatchInfo>();
			return conv.Convert(dr, priTableName);
		}
	}
}

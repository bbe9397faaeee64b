/*
 * Reads and writes ActInstanceTaskHaveDone rows in the instance database. Both queries end in
 * ConvertToList, which turns the reader into ActInstanceTaskHaveDoneInfo entities. The first query
 * runs hand-written SQL through cSqlHelper; the second builds its filter with SelectSQL and adds a
 * task ID column. Every public method catches any exception and passes it to
 * WFExceptionHandler.Catch, then carries on. A failed read therefore looks like an empty result,
 * and a failed insert returns to the caller without signalling an error.
 */
using System;
using System.Data;
using System.Data.SqlClient; 
using System.Collections;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine.BLL
{
	/// <summary>
	/// A_ActInstanceTaskHaveDone 的摘要说明。
	/// </summary>
	public class ActInstanceTaskHaveDoneBLL
	{
		/// <summary>
		/// The same table name is used for the builder queries, the insert and the conversion.
		/// </summary>
		private const string priTableName = "ActInstanceTaskHaveDone";
		public ActInstanceTaskHaveDoneBLL()
		{}

		/// <summary>
		/// 根据ActivityInstanceID和ActivityTaskBatchID获取ActInstanceTaskHaveDone集合
		/// </summary>
		public static IList SelectByBatchID(int activityInstanceID,int activityTaskBatchID)
		{
			try
			{
				// Both key values are sent as parameters, not pasted into the SQL text.
				string ActInstanceTaskHaveDoneSelect = "SELECT * FROM ActInstanceTaskHaveDone WHERE ActivityInstanceID=@ActivityInstanceID AND ActivityTaskBatchID=@ActivityTaskBatchID";


			string cnnStr = cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE);
			CommandType cmdType = CommandType.Text;
			string cmdStr = ActInstanceTaskHaveDoneSelect;
			IDbDataParameter[] cmdParms = new IDbDataParameter[]
			{
				cSqlHelper.NewSqlParameter("@ActivityInstanceID",activityInstanceID),
				cSqlHelper.NewSqlParameter("@ActivityTaskBatchID",activityTaskBatchID) 
			}; 

			// The reader is opened against the DS_INSTANCE connection string and handed straight
			// to ConvertToList.
			IDataReader dr = cSqlHelper.ExecuteReader(cnnStr, cmdType, cmdStr, cmdParms);
			return ConvertToList(dr);
			}
			catch(Exception ex)
			{
				WFExceptionHandler.Catch(ex);
				// The caller cannot tell this empty list apart from a batch that has no rows.
				return new ArrayList();
			}
		}

		/// <summary>
		/// 根据ActivityInstanceID、ActivityTaskBatchID和ActivityTaskID获取ActInstanceTaskHaveDone集合
		/// </summary>
		public static IList SelectByTaskID(int activityInstanceID,int activityTaskBatchID,int activityTaskID)
		{
			try
			{
				// Adds one WHERE condition per column, narrowing the result to one task of one
				// batch of one activity instance.
				ISelectDataSourceFace sql = new SelectSQL();
				sql.SelectFromTable(priTableName);
				sql.DataBaseAlias = DataSource.DS_INSTANCE;
				sql.AddWhere("ActivityInstanceID", activityInstanceID);
				sql.AddWhere("ActivityTaskBatchID", activityTaskBatchID);
				sql.AddWhere("ActivityTaskID", activityTaskID);
				IDataReader dr = sql.ExecuteReader();
				return ConvertToList(dr);
			}
			catch(Exception ex)
			{
				WFExceptionHandler.Catch(ex);
				return new ArrayList();
			}
		}

		public static void Add(int activityInstanceID,int activityTaskBatchID,int activityTaskID,
			string transactorID,string entityID,DateTime targetDateTime,int taskState,string dataSource )
		{
			try
			{
				// Each AddFieldValue names a column and its value. All eight columns are set
				// before the single ExecuteNonQuery.
				InsertSQL sql = new InsertSQL(priTableName); 
				sql.DataBaseAlias = DataSource.DS_INSTANCE;
				sql.AddFieldValue("ActivityInstanceID", activityInstanceID);
				sql.AddFieldValue("ActivityTaskBatchID", activityTaskBatchID);
				sql.AddFieldValue("ActivityTaskID", activityTaskID);
				sql.AddFieldValue("TransactorID", transactorID);
				sql.AddFieldValue("EntityID", entityID);
				sql.AddFieldValue("TargetDateTime", targetDateTime);
				sql.AddFieldValue("TaskState", taskState);
				sql.AddFieldValue("DataSource", dataSource);
				sql.ExecuteNonQuery();
			}
			catch(Exception ex)
			{
				// The exception is reported and not rethrown, so Add always returns normally.
				WFExceptionHandler.Catch(ex);
			}
		}

		/// <summary>
		/// IDataReader转换为IList
		/// </summary>
		private static IList ConvertToList(IDataReader dr)
		{
			EntityConvertor<ActInstanceTaskHaveDoneInfo> converter = new EntityConvertor<ActInstanceTaskHaveDoneInfo>();
			return converter.Convert(dr, priTableName);
		}
			
	}
}

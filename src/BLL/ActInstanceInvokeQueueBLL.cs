/*
 * Reads and writes rows of the ActInstanceInvokeQueue table in the instance database; each row
 * links a parent instance and task batch to a child instance, with a data body, states, a remote
 * IP and a direction. Insert writes one row through InsertSQL. The three lookups run parameterized
 * SQL through cSqlHelper and pass the reader to ConvertToList, which maps the rows to
 * ActInstanceInvokeQueueInfo entities. Local invokes match on the ID alone, while remote rows
 * reach child lookups only with Direction -1 and parent lookups only with Direction 1.
 */
using System;
using System.Collections;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine.BLL
{
	/// <summary>
	/// 所有表格都应该实现以下静态方法： insert,update,delete,select all,paged select 等,
	/// 本类实现了方案实例调用实体的基本功能
	/// </summary>
	public class ActInstanceInvokeQueueBLL
	{
		/// <summary>
		/// Used as the insert target and as the table name passed to the entity convertor; the
		/// SELECT texts spell the table name out, so renaming it means editing both.
		/// </summary>
		private const string priTableName = "ActInstanceInvokeQueue";
		public static void Insert(int parentInstanceID,int parentTaskBatchID,bool isLocalInvoke,bool isSynchInvoke,int childInstanceID,string dataBody,int exchangeState,int childInstState,string remoteIP,int direction)
		{
			try
			{
				IInsertDataSourceFace query = new InsertSQL(priTableName);
                // Points the insert at the same DS_INSTANCE database that the lookups read from.
                query.DataBaseAlias = DataSource.DS_INSTANCE;
				query.AddFieldValue("ParentInstanceID",parentInstanceID);
				query.AddFieldValue("ParentTaskBatchID",parentTaskBatchID);
				query.AddFieldValue("IsLocalInvoke",isLocalInvoke);
				query.AddFieldValue("IsSynchInvoke",isSynchInvoke);
				query.AddFieldValue("ChildInstanceID",childInstanceID);
				query.AddFieldValue("DataBody",dataBody);
				query.AddFieldValue("ExchangeState",exchangeState);
				query.AddFieldValue("ChildInstState",childInstState);
				query.AddFieldValue("RemoteIP",remoteIP);
				query.AddFieldValue("Direction",direction);
				query.ExecuteNonQuery();
			}
			catch(Exception ex)
			{
				// Insert errors are reported and thrown on, so no caller goes on without the row.
				WFExceptionHandler.Catch(ex);
				throw;
			}
		}
		public static IList SelectByChildID(int childInstanceID)
		{
			try
			{
                // The ID parameter appears in both branches: a child's row matches when the invoke
                // is local, or when it is remote and Direction is -1.
                string sql = "SELECT * FROM ActInstanceInvokeQueue WHERE (ChildInstanceID=@ChildInstanceID AND IsLocalInvoke=1) OR (ChildInstanceID=@ChildInstanceID AND IsLocalInvoke=0 AND Direction=-1)";
                string connectionString = cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE);
                int cmdType = (int)CommandType.Text;
                string cmdText = sql;
                
                IDataReader dr;
                dr = cSqlHelper.ExecuteReader(
                    connectionString,
                    (CommandType)cmdType,
                    cmdText,
                    cSqlHelper.NewSqlParameter("@ChildInstanceID", childInstanceID)
                    );
				return ConvertToList(dr);
			}
			catch( Exception ex )
			{
				// An error is reported and thrown on, so it is not taken for no rows.
				WFExceptionHandler.Catch( ex );
				throw;
			}
		}
		public static IList SelectByParentID(int parentInstanceID)
		{
			try
			{
                string sql = "SELECT * FROM ActInstanceInvokeQueue WHERE (ParentInstanceID=@ParentInstanceID AND IsLocalInvoke=1) OR (ParentInstanceID=@ParentInstanceID AND IsLocalInvoke=0 AND Direction=1)";
                string connectionString = cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE);
                int cmdType = (int)CommandType.Text;
                string cmdText = sql;
                
                IDataReader dr;
                dr = cSqlHelper.ExecuteReader(
                    connectionString,
                    (CommandType)cmdType,
                    cmdText,
                    cSqlHelper.NewSqlParameter("@ParentInstanceID", parentInstanceID)
                    );
				return ConvertToList(dr);
			}
			catch( Exception ex )
			{
				WFExceptionHandler.Catch( ex );
				// Unlike SelectByChildID, a failure here is reported and then returned as an empty
				// list, so callers see the same result as no matching rows.
				return new ArrayList();
			}
		}
		public static IList SelectByParentBatchID(int parentInstanceID,int parentTaskBatchID)
		{
			try
			{
                // Only local rows are filtered by batch; remote rows with Direction 1 match on
                // parent ID alone, so they come back for every batch of that parent.
                string sql = "SELECT * FROM ActInstanceInvokeQueue WHERE (ParentInstanceID=@ParentInstanceID AND ParentTaskBatchID=@ParentTaskBatchID AND IsLocalInvoke=1) OR (ParentInstanceID=@ParentInstanceID AND IsLocalInvoke=0 AND Direction=1)";
                string connectionString = cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE);
                int cmdType = (int)CommandType.Text;
                string cmdText = sql;
                
                IDataReader dr;
                dr = cSqlHelper.ExecuteReader(
                    connectionString,
                    (CommandType)cmdType,
                    cmdText,
                    cSqlHelper.NewSqlParameter("@ParentInstanceID", parentInstanceID),
                    cSqlHelper.NewSqlParameter("@ParentTaskBatchID", parentTaskBatchID)
                    );
				return ConvertToList(dr);
			}
			catch( Exception ex )
			{
				WFExceptionHandler.Catch( ex );
				return new ArrayList();
			}
		}
		
		/// <summary>
		/// 将DataReader转换为数据实体列表
		/// </summary>
		/// <param name="dr">数据库数据访问游标</param>
		/// <returns>数据实体列表</returns>
		private static IList ConvertToList(IDataReader dr)
		{
			// The convertor maps each reader row to an ActInstanceInvokeQueueInfo, with
			// priTableName passed along.
			EntityConvertor<ActInstanceInvokeQueueInfo> convertor = new EntityConvertor<ActInstanceInvokeQueueInfo>();
			return convertor.Convert(dr,priTableName);
		}
	}
}

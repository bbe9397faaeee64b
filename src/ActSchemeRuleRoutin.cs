/*
 * Maps one row of the ActSchemeRuleRoutin table to an object and reads such rows with
 * parameterized SQL. Each Select overload builds its parameters, runs its fixed query through
 * cSqlHelper on the caller's transaction and returns the open reader. The matching SelectList
 * overload passes that reader, together with the table name, to ConvertProvider and returns the
 * resulting ArrayList. One pair of overloads matches the full key of scheme GUID, connector ID and
 * rule ID. The other pair matches every rule row of one connector in a scheme.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// ActSchemeRuleRoutin。
	/// </summary>
	public class ActSchemeRuleRoutin
	{
		public ActSchemeRuleRoutin()
		{
		}

		/// <summary>
		/// The fields start at Guid.Empty, zero and String.Empty, so an object that has not been
		/// filled from a row holds no null strings.
		/// </summary>
		private Guid priActivitySchemeGuid = Guid.Empty;
		/// <summary>ACTIVITYSCHEMEGUID
		/// </summary>
		public Guid ActivitySchemeGuid
		{
			get{ return priActivitySchemeGuid; }
			set{ priActivitySchemeGuid = value;}
		}
		private int priActivityConnectorID = 0;
		/// <summary>ActivityConnectorID
		/// </summary>
		public int ActivityConnectorID
		{
			get{ return priActivityConnectorID; }
			set{ priActivityConnectorID = value;}
		}
		private int priRoutinRuleID = 0;
		/// <summary>RoutinRuleID
		/// </summary>
		public int RoutinRuleID
		{
			get{ return priRoutinRuleID; }
			set{ priRoutinRuleID = value;}
		}
		private String priRoutinRuleType = String.Empty;
		/// <summary>RoutinRuleType
		/// </summary>
		public String RoutinRuleType
		{
			get{ return priRoutinRuleType; }
			set{ priRoutinRuleType = value;}
		}
		private String priRuleExp = String.Empty;
		/// <summary>RULEEXP
		/// </summary>
		public String RuleExp
		{
			get{ return priRuleExp; }
			set{ priRuleExp = value;}
		}
		#region 数据库操作

		/// <summary>
		/// Filters on all three key columns. The parameter names in this text must match the ones
		/// built in the three-key Select overload below.
		/// </summary>
		private static String ActSchemeRuleRoutinSelect = 
			"SELECT "  + 
					"ActivitySchemeGuid" +
					",ActivityConnectorID" +
					",RoutinRuleID" +
					",RoutinRuleType" +
					",RuleExp" +
			" FROM ActSchemeRuleRoutin" +
					" WHERE " +
					" ActivitySchemeGuid = @ActivitySchemeGuid" +
					" AND " +
					" ActivityConnectorID = @ActivityConnectorID" +
					" AND " +
					" RoutinRuleID = @RoutinRuleID";

		/// <summary>获取指定结点源结果集。
		/// </summary>
		/// <returns></returns>
		public static IDataReader Select(
Guid activitySchemeGuid
,int activityConnectorID
,int routinRuleID
			,IDbTransaction transaction)
		{
			// The command runs on the given transaction, not on a connection string, so the
			// connection comes from the caller. The reader is returned still open, and the caller
			// reads and closes it.
			IDbTransaction trans = transaction;
			// The command type is held as an int and cast back to CommandType in the call; its
			// value is CommandType.Text.
			int cmdType = (int)CommandType.Text;
			string cmdText = ActSchemeRuleRoutinSelect;
			IDbDataParameter[] cmdParms = new IDbDataParameter[]{
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid)
				,cSqlHelper.NewSqlParameter("@ActivityConnectorID",activityConnectorID)
				,cSqlHelper.NewSqlParameter("@RoutinRuleID",routinRuleID)
			}; 
			return cSqlHelper.ExecuteReader(
				 trans 
				,(CommandType)cmdType
				,cmdText
				,cmdParms);
		}

		/// <summary>获取指定结点源结果集。
		/// </summary>
		/// <returns></returns>
		public static ArrayList SelectList(
Guid activitySchemeGuid
,int activityConnectorID
,int routinRuleID
			,IDbTransaction transaction)
		{
			// The reader from Select goes straight to the converter along with the table name. It
			// is not read anywhere else in this class.
			ConvertProvider cp = new ConvertProvider();
			return cp.Convert(
				Select(
					activitySchemeGuid,activityConnectorID,routinRuleID,
					transaction)
				,"ActSchemeRuleRoutin");	
		}

		/// <summary>
		/// Has the same columns as ActSchemeRuleRoutinSelect but no rule ID filter, so it can
		/// return several rows for one connector.
		/// </summary>
		private static String ActSchemeRuleRoutinSelectByConnID = 
			"SELECT "  + 
			"ActivitySchemeGuid" +
			",ActivityConnectorID" +
			",RoutinRuleID" +
			",RoutinRuleType" +
			",RuleExp" +
			" FROM ActSchemeRuleRoutin" +
			" WHERE " +
			" ActivitySchemeGuid = @ActivitySchemeGuid" +
			" AND " +
			" ActivityConnectorID = @ActivityConnectorID";

		/// <summary>获取指定结点源结果集。
		/// </summary>
		/// <returns></returns>
		public static IDataReader Select(
			Guid activitySchemeGuid
			,int activityConnectorID
			,IDbTransaction transaction)
		{
			IDbTransaction trans = transaction;
			int cmdType = (int)CommandType.Text;
			string cmdText = ActSchemeRuleRoutinSelectByConnID;
			// Only the two parameters named in ActSchemeRuleRoutinSelectByConnID are built here.
			IDbDataParameter[] cmdParms = new IDbDataParameter[]{
															cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid)
															,cSqlHelper.NewSqlParameter("@ActivityConnectorID",activityConnectorID)
														}; 
			return cSqlHelper.ExecuteReader(
				trans 
				,(CommandType)cmdType
				,cmdText
				,cmdParms);
		}

		/// <summary>获取指定结点源结果集。
		/// </summary>
		/// <returns></returns>
		public static ArrayList SelectList(
			Guid activitySchemeGuid
			,int activityConnectorID
			,IDbTransaction transaction)
		{
			// Follows the same path as the three-key SelectList, but the list may hold several
			// entries, or none when the connector has no rule rows.
			ConvertProvider cp = new ConvertProvider();
			return cp.Convert(
				Select(
				activitySchemeGuid,activityConnectorID,
				transaction)
				,"ActSchemeRuleRoutin");	
		}
		#endregion

	}
}

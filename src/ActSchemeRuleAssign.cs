/*
 * Reads and writes rows of the ActSchemeRuleAssign table, where each row ties an assignment rule
 * (AssignRuleID, with its type and expression) to one step of one activity scheme, keyed by
 * ActivitySchemeGuid, ActivityModelStepId and AssignRuleID. Every public method is static: it
 * builds named parameters from its arguments and runs one of the fixed SQL strings below through
 * cSqlHelper inside the caller's transaction, leaving commit or rollback to the caller. Instances
 * only hold the five column values in properties, and the static methods never read them. The
 * caller of a Select method is left to close the returned reader, as SelectByRule does.
 */
using System;
using System.Data;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 审批分配规则
	/// </summary>
	public class ActSchemeRuleAssign
	{
		/// <summary>
		/// No existence check comes before this insert, so calling Add with a key that is already
		/// stored leaves the outcome to the database.
		/// </summary>
		private static string ActSchemeRuleAssignInsert = "INSERT INTO ActSchemeRuleAssign(ActivitySchemeGuid,ActivityModelStepId,AssignRuleID,AssignRuleType,RuleExp) VALUES(@ActivitySchemeGuid,@ActivityModelStepId,@AssignRuleID,@AssignRuleType,@RuleExp)";
		/// <summary>
		/// Only AssignRuleType and RuleExp are written, and the three key columns pick the row, so
		/// a key with no matching row changes nothing in the table.
		/// </summary>
		private static string ActSchemeRuleAssignUpdate = "UPDATE ActSchemeRuleAssign SET AssignRuleType=@AssignRuleType,RuleExp=@RuleExp WHERE ActivitySchemeGuid = @ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId AND AssignRuleID=@AssignRuleID";
		/// <summary>
		/// Matches on all three keys, so only the given rule of the given step is removed, while
		/// the statement below drops every rule of the step.
		/// </summary>
		private static string ActSchemeRuleAssignDelete = "DELETE FROM ActSchemeRuleAssign WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId AND AssignRuleID=@AssignRuleID";
		/// <summary>
		/// AssignRuleID is left out here, so every rule of the step in that scheme goes at once,
		/// and other steps and schemes are untouched.
		/// </summary>
		private static string ActSchemeRuleAssignDeleteByActivityModelStepId = "DELETE FROM ActSchemeRuleAssign WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId";
		private static string ActSchemeRuleAssignSelect = "SELECT ActivitySchemeGuid,ActivityModelStepId,AssignRuleID,AssignRuleType,RuleExp FROM ActSchemeRuleAssign WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId AND AssignRuleID=@AssignRuleID";
		private static string ActSchemeRuleAssignSelectByActivityModelStepId = "SELECT ActivitySchemeGuid,ActivityModelStepId,AssignRuleID,AssignRuleType,RuleExp FROM ActSchemeRuleAssign WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId";
		/// <summary>
		/// The &lt;&gt; filter keeps every rule whose type differs from the value passed in, and
		/// SelectByRuleType always passes BASE_ASSIGN_RULE; under SQL comparison rules a row whose
		/// AssignRuleType is NULL does not satisfy &lt;&gt; and is left out as well.
		/// </summary>
		private static string ActSchemeRuleAssignSelectByRuleType = "SELECT ActivitySchemeGuid,ActivityModelStepId,AssignRuleID,AssignRuleType,RuleExp FROM ActSchemeRuleAssign WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId AND AssignRuleType<>@AssignRuleType";
		
		/// <summary>
		/// These instance fields back the properties only; the strings start empty rather than
		/// null, and the keys start at Guid.Empty and 0 until set.
		/// </summary>
		private Guid priActivitySchemeGuid = Guid.Empty;
		private int priActivityModelStepId;
		private int priAssignRuleID;
		private string priAssignRuleType = string.Empty;
		private string priRuleExp = string.Empty;

		/// <summary>
		/// 构造函数
		/// </summary>
		public ActSchemeRuleAssign()
		{
		}

		/// <summary>
		/// ActivityScheme主键GUID
		/// </summary>
		public Guid ActivitySchemeGuid
		{
			get { return priActivitySchemeGuid; }
			set { priActivitySchemeGuid = value; }
		}
		/// <summary>
		/// ActivityModelStep主键ID
		/// </summary>
		public int ActivityModelStepId
		{
			get { return priActivityModelStepId; }
			set { priActivityModelStepId = value; }
		}
		/// <summary>
		/// ActDefaultAssignRule主键ID
		/// </summary>
		public int AssignRuleID
		{
			get { return priAssignRuleID; }
			set { priAssignRuleID = value; }
		}
		/// <summary>
		/// ActDefaultAssignRule主键RuleType
		/// </summary>
		public string AssignRuleType
		{
			get { return priAssignRuleType; }
			set { priAssignRuleType = value; }
		}
		/// <summary>
		/// 审批规则表达式
		/// </summary>
		public string RuleExp
		{
			get { return priRuleExp; }
			set { priRuleExp = value; }
		}

		/// <summary>
		/// 增加一条记录
		/// </summary>
		/// <param name="activitySchemeGuid">ActivityScheme主键GUID</param>
		/// <param name="activityModelStepId">ActivityModelStep主键ID</param>
		/// <param name="assignRuleID">ActDefaultAssignRule主键ID</param>
		/// <param name="assignRuleType">审批规则类别</param>
		/// <param name="ruleExp">审批规则表达式</param>
		/// <param name="transaction">数据库事务</param>
		public static void Add(Guid activitySchemeGuid, int activityModelStepId, int assignRuleID, string assignRuleType, string ruleExp, IDbTransaction transaction)
		{
			// Each parameter name must match an @ placeholder in ActSchemeRuleAssignInsert
			// exactly, one per column.
			IDbDataParameter[] prams={
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId),
				cSqlHelper.NewSqlParameter("@AssignRuleID", assignRuleID),
				cSqlHelper.NewSqlParameter("@AssignRuleType", assignRuleType),
				cSqlHelper.NewSqlParameter("@RuleExp", ruleExp)
			            };
			// Runs on the caller's transaction, so the new row becomes permanent only when that
			// transaction commits.
			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, ActSchemeRuleAssignInsert, prams);
		}
		
		/// <summary>
		/// 更新记录
		/// </summary>
		/// <param name="activitySchemeGuid">ActivityScheme主键GUID</param>
		/// <param name="activityModelStepId">ActivityModelStep主键ID</param>
		/// <param name="assignRuleID">ActDefaultAssignRule主键ID</param>
		/// <param name="assignRuleType">审批规则类别</param>
		/// <param name="ruleExp">审批规则表达式</param>
		/// <param name="transaction">数据库事务</param>
		public static void Update(Guid activitySchemeGuid, int activityModelStepId, int assignRuleID, string assignRuleType, string ruleExp, IDbTransaction transaction)
		{
			// All five values are passed even though only two are written, because the other three
			// feed the WHERE clause.
			IDbDataParameter[] prams={
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId),
				cSqlHelper.NewSqlParameter("@AssignRuleID", assignRuleID),
				cSqlHelper.NewSqlParameter("@AssignRuleType", assignRuleType),
				cSqlHelper.NewSqlParameter("@RuleExp", ruleExp)
			            };
			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, ActSchemeRuleAssignUpdate, prams);
		}
		
		/// <summary>
		/// 删除记录
		/// </summary>
		/// <param name="activitySchemeGuid">ActivityScheme主键GUID</param>
		/// <param name="activityModelStepId">ActivityModelStep主键ID</param>
		/// <param name="assignRuleID">ActDefaultAssignRule主键ID</param>
		/// <param name="transaction">数据库事务</param>
		public static void Delete(Guid activitySchemeGuid, int activityModelStepId, int assignRuleID, IDbTransaction transaction)
		{
			// One parameter per key column, matching the placeholders of the single-rule delete.
			IDbDataParameter[] prams={
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId),
				cSqlHelper.NewSqlParameter("@AssignRuleID", assignRuleID)
			            };
			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, ActSchemeRuleAssignDelete, prams);
		}
		
		/// <summary>
		/// 根据环节ID删除记录
		/// </summary>
		/// <param name="activitySchemeGuid">ActivityScheme主键GUID</param>
		/// <param name="activityModelStepId">ActivityModelStep主键ID</param>
		/// <param name="transaction">数据库事务</param>
		public static void Delete(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
		{
			// With no @AssignRuleID this overload is the one the compiler picks whenever no rule
			// ID is passed, so leaving out the ID removes every rule of the step.
			IDbDataParameter[] prams={
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId)
			            };
			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, ActSchemeRuleAssignDeleteByActivityModelStepId, prams);
		}
		
		/// <summary>
		/// 获取记录
		/// </summary>
		/// <param name="activitySchemeGuid">ActivityScheme主键GUID</param>
		/// <param name="activityModelStepId">ActivityModelStep主键ID</param>
		/// <param name="assignRuleID">ActDefaultAssignRule主键ID</param>
		/// <param name="transaction">数据库事务</param>
		/// <returns>返回IDataReader对象</returns>
		public static IDataReader Select(Guid activitySchemeGuid, int activityModelStepId, int assignRuleID, IDbTransaction transaction)
		{
			IDbDataParameter[] prams={
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId),
				cSqlHelper.NewSqlParameter("@AssignRuleID", assignRuleID)
			            };
			// The open reader goes back to the caller to read and close; an unknown key yields a
			// reader with no rows.
			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActSchemeRuleAssignSelect, prams);
		}
		
		/// <summary>
		/// 根据环节ID获取记录
		/// </summary>
		/// <param name="activitySchemeGuid">ActivityScheme主键GUID</param>
		/// <param name="activityModelStepId">ActivityModelStep主键ID</param>
		/// <param name="transaction">数据库事务</param>
		/// <returns>返回IDataReader对象</returns>
		public static IDataReader Select(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
		{
			IDbDataParameter[] prams={
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId)
			            };
			// The query has no ORDER BY, so rows come back in whatever order the database returns
			// them.
			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActSchemeRuleAssignSelectByActivityModelStepId, prams);
		}
		
		/// <summary>
		/// 根据环节ID获取记录
		/// </summary>
		/// <param name="activitySchemeGuid">ActivityScheme主键GUID</param>
		/// <param name="activityModelStepId">ActivityModelStep主键ID</param>
		/// <param name="transaction">数据库事务</param>
		public static System.Collections.ArrayList SelectList(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
		{
            // The reader from the step-level Select goes straight into the converter, keyed by the
            // class name string taken from typeof, so renaming the class changes that key.
            ConvertProvider provider = new ConvertProvider();
			return provider.Convert(Select(activitySchemeGuid,activityModelStepId,transaction),typeof(ActSchemeRuleAssign).Name);
		}
		
		/// <summary>
		/// 根据规则类别获取记录
		/// </summary>
		/// <param name="activitySchemeGuid">ActivityScheme主键GUID</param>
		/// <param name="activityModelStepId">ActivityModelStep主键ID</param>
		/// <param name="transaction">数据库事务</param>
		/// <returns>返回IDataReader对象</returns>
		public static IDataReader SelectByRuleType(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
		{
			// BASE_ASSIGN_RULE is fixed here, so this method returns the rules of every other type
			// for the step.
			IDbDataParameter[] prams={
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId),
				cSqlHelper.NewSqlParameter("@AssignRuleType", "BASE_ASSIGN_RULE")
			            };
			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActSchemeRuleAssignSelectByRuleType, prams);
		}
		
		/// <summary>
		/// 根据规则类别获取记录
		/// </summary>
		/// <param name="activitySchemeGuid">ActivityScheme主键GUID</param>
		/// <param name="activityModelStepId">ActivityModelStep主键ID</param>
		/// <param name="transaction">数据库事务</param>
		/// <returns>返回ArrayList对象</returns>
		public static System.Collections.ArrayList SelectByRule(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
		{
			// Worked example: if the step holds rules of types A, BASE_ASSIGN_RULE and A, the
			// result is the list A, A; duplicates are kept, and only the type strings are
			// returned, not rule IDs or expressions.
			System.Collections.ArrayList priActRule = new System.Collections.ArrayList();
			IDataReader reader = SelectByRuleType(activitySchemeGuid,activityModelStepId,transaction);
			try
			{
				if(!reader.Equals(null))
				{
					// Each row's AssignRuleType is cast directly to string; NULL types never reach
					// the cast, because the SQL <> filter already excludes them.
					while (reader.Read())
						priActRule.Add(((string)reader["AssignRuleType"]));
				}
			}
			finally
			{
				// Closing in finally releases the reader even when Read or the cast throws, and
				// the exception still passes on to the caller.
				reader.Close();
			}
			// An empty list, not null, comes back when the step has no rule other than the base
			// type.
			return priActRule;
		}
	}
}

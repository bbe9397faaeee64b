namespace Raltafen.Quarofen.WF.Engine
{
	using Raltafen.Quarofen.DAL;
	using System;
	using System.Data;
	using System.Collections;

	/// <summary>
	/// ActSchemeCustomRule 数据访问类
	/// </summary>
	public class ActSchemeCustomRule 
	{
		#region SQL声明
		/// <summary>
		/// The key is scheme, connector and next step, so this returns at most the rule for one
		/// branch of a connector.
		/// </summary>
		private static string ActSchemeCustomRuleSelect = "SELECT ActivitySchemeGuid,ActivityConnectorID,NextStepId,RuleExp FROM ActSchemeCustomRule WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityConnectorID=@ActivityConnectorID AND NextStepId=@NextStepId";
		/// <summary>
		/// Returns the rules for every next step of one connector in the scheme.
		/// </summary>
		private static string ActSchemeCustomRuleSelectAll = "SELECT ActivitySchemeGuid,ActivityConnectorID,NextStepId,RuleExp FROM ActSchemeCustomRule WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityConnectorID=@ActivityConnectorID";
		#endregion

		#region private变量
		/// <summary>
		/// Fields are not given initial values, so the Guid is Guid.Empty and RuleExp is null until
		/// they are set.
		/// </summary>
		private System.Guid	priActivitySchemeGuid;
		private int			priActivityConnectorID;
		private int			priNextStepId;
		private string		priRuleExp;
		#endregion

		#region 构造函数
		/// <summary>
		/// Create new instance of ActSchemeCustomRule
		/// </summary>
		public ActSchemeCustomRule() 
		{
		}
		#endregion

		#region 属性get;set
		/// <summary>
		///  ActivitySchemeGuid表ACTSCHEMECUSTOMRULE的基本字段属性。
		/// </summary>
		public System.Guid ActivitySchemeGuid
		{
			get{return priActivitySchemeGuid;}
			set{priActivitySchemeGuid = value;}
		}

		/// <summary>
		///  ActivityConnectorID表ACTSCHEMECUSTOMRULE的基本字段属性。
		/// </summary>
		public int ActivityConnectorID
		{
			get{return priActivityConnectorID;}
			set{priActivityConnectorID = value;}
		}

		/// <summary>
		///  NextStepId表ACTSCHEMECUSTOMRULE的基本字段属性。
		/// </summary>
		public int NextStepId
		{
			get{return priNextStepId;}
			set{priNextStepId = value;}
		}

		/// <summary>
		///  RuleExp表ACTSCHEMECUSTOMRULE的基本字段属性。
		/// </summary>
		public string RuleExp
		{
			get{return priRuleExp;}
			set{priRuleExp = value;}
		}

		#endregion

		#region 方法

		#region Select,SelectActSchemeCustomRule

		/// <summary>
		/// 返回ActSchemeCustomRule中的一条记录，根据活动方案、岔口和下一节点等字段返回记录集,使用ActSchemeGuid、ActivityConnectorID、NextStepId域作为关键字返回记录
		/// </summary>
		/// <param name="activitySchemeGuid">generated from ACTSCHEMECUSTOMRULE.ActivitySchemeGuid by CodeGenerate</param>
		/// <param name="activityConnectorID">generated from ACTSCHEMECUSTOMRULE.ActivityConnectorID by CodeGenerate</param>
		/// <param name="nextStepId">generated from ACTSCHEMECUSTOMRULE.NextStepId by CodeGenerate</param>
		/// <param name="transaction">事务</param>
		/// <returns>返回一个DataReader。说明：对于多记录的情况，一般是先SelectCount再用本方法循环</returns>
		public static IDataReader Select(Guid activitySchemeGuid, int activityConnectorID, int nextStepId, IDbTransaction transaction) 
		{
			// Set the delegate
			IDbTransaction DbTrans = transaction;
			
			// Execute the command
			int pCommandType = (int)CommandType.Text;
			string pCommandText = ActSchemeCustomRuleSelect;
			IDbDataParameter[] parms = new IDbDataParameter[]{
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@ActivityConnectorID",activityConnectorID),
				cSqlHelper.NewSqlParameter("@NextStepId",nextStepId)
			};

			// The caller, or SelectList through ConvertProvider, must consume and close the
			// reader.
			return cSqlHelper.ExecuteReader(DbTrans, (CommandType)pCommandType, pCommandText, parms);
		}
		#endregion

		#region SelectList,SelectListActSchemeCustomRule

		/// <summary>
		/// 根据活动方案、岔口和下一节点获得自定义的路由规则记录
		/// </summary>
		/// <param name="activitySchemeGuid">generated from ACTIVITYSCHEME.ActivitySchemeId by CodeGenerate</param>
		/// <param name="activityConnectorID">generated from ACTIVITYCONNECTOR.ActivityConnectorID by CodeGenerate</param>
		/// <param name="nextStepId">generated from ACTIVITYCONNECTOR.NextSteps by CodeGenerate</param>
		/// <param name="transaction">事务</param>
		/// <returns>ArrayList集合中为ActSchemeCustomRule实体</returns>
		public static ArrayList SelectList(Guid activitySchemeGuid, int activityConnectorID, int nextStepId, IDbTransaction transaction) 
		{
			ConvertProvider cp = new ConvertProvider();
			return cp.Convert(Select(activitySchemeGuid, activityConnectorID, nextStepId, transaction), "ActSchemeCustomRule");
		}
		#endregion


		#region SelectAll,根据岔口直接返回规则列表

		/// <summary>
		/// 返回ActSchemeCustomRule中的一条记录，根据活动方案和岔口等字段返回记录集,使用ActSchemeGuid、ActivityConnectorID域作为关键字返回记录
		/// </summary>
		/// <param name="activitySchemeGuid">generated from ACTSCHEMECUSTOMRULE.ActivitySchemeGuid by CodeGenerate</param>
		/// <param name="activityConnectorID">generated from ACTSCHEMECUSTOMRULE.ActivityConnectorID by CodeGenerate</param>
		/// <param name="transaction">事务</param>
		/// <returns>返回一个DataReader。说明：对于多记录的情况，一般是先SelectCount再用本方法循环</returns>
		public static IDataReader SelectAll(Guid activitySchemeGuid, int activityConnectorID, IDbTransaction transaction) 
		{
			// Set the delegate
			IDbTransaction DbTrans = transaction;
			
			// Execute the command
			int pCommandType = (int)CommandType.Text;
			string pCommandText = ActSchemeCustomRuleSelectAll;
			IDbDataParameter[] parms = new IDbDataParameter[]{
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@ActivityConnectorID",activityConnectorID)
			};

			return cSqlHelper.ExecuteReader(DbTrans, (CommandType)pCommandType, pCommandText, parms);
		}

		/// <summary>
		/// 根据活动方案和岔口获得自定义的路由规则记录
		/// </summary>
		/// <param name="activitySchemeGuid">generated from ACTIVITYSCHEME.ActivitySchemeId by CodeGenerate</param>
		/// <param name="activityConnectorID">generated from ACTIVITYCONNECTOR.ActivityConnectorID by CodeGenerate</param>
		/// <param name="transaction">事务</param>
		/// <returns>ArrayList集合中为ActSchemeCustomRule实体</returns>
		public static ArrayList SelectListAll(Guid activitySchemeGuid, int activityConnectorID, IDbTransaction transaction) 
		{
			ConvertProvider cp = new ConvertProvider();
			// An empty list means the scheme defines no custom rules for this connector.
			return cp.Convert(SelectAll(activitySchemeGuid, activityConnectorID, transaction), "ActSchemeCustomRule");
		}
		#endregion

		#endregion
	}
}

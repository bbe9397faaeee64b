/*
 * Holds one handler row of a workflow step (scheme, step, event type, invoke type and invoke
 * address) and reads such rows from the ActSchemeStepCHdl table. There are two queries. Select
 * narrows the rows to a single event type, and SelectAll returns the handlers for every event type
 * of the step. Each query has a reader form that runs text SQL through cSqlHelper inside the
 * caller's transaction, and a list form that passes that reader to ConvertProvider under the name
 * "ActSchemeStepCHdl". Neither query sorts its rows.
 */
using System;
using System.Collections;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 环节活动处理服务实体类
	/// </summary>
	public class ActSchemeStepCHdl
	{
		/// <summary>
		/// The scheme Guid starts as Guid.Empty and the step id as 0.
		/// </summary>
		Guid priActivitySchemeGuid = Guid.Empty;
		int priActivityModelStepId = 0;
		/// <summary>
		/// These three strings have no initialiser, so they stay null until set.
		/// ActSchemeStepAutoParam starts its strings as empty instead.
		/// </summary>
		string priEventType;
		string priInvokeType;
		string priInvokeAddress;


        public ActSchemeStepCHdl()
        {
        }

		#region ActSchemeStepCHdl

		/// <summary>
		/// 活动方案编号
		/// </summary>
        public Guid ActivitySchemeGuid
		{
			get { return priActivitySchemeGuid; }
			set { priActivitySchemeGuid = value; }
		}

		/// <summary>
		/// 环节编号
		/// </summary>
        public int ActivityModelStepId
		{
			get { return priActivityModelStepId; }
			set { priActivityModelStepId = value; }
		}

		/// <summary>
		/// 事件类型
		/// </summary>
        public string EventType
		{
            get { return priEventType; }
            set { priEventType = value; }
		}

		/// <summary>
		/// 调用方式
		/// </summary>
        public string InvokeType
		{
			get { return priInvokeType; }
			set { priInvokeType = value; }
		}

		/// <summary>
		/// 服务地址
		/// </summary>
        public string InvokeAddress
		{
			get { return priInvokeAddress; }
			set { priInvokeAddress = value; }
		}
		#endregion

        /// <summary>
        /// 通过环节ID查找数据库环节自动处理表
        /// </summary>
        /// <param name="activitySchemeGuid">活动方案编号</param>
        /// <param name="activityModelStepId">模型环节编号</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="transaction">事务类型</param>
        /// <returns>DataReader</returns>
        public static IDataReader Select(Guid activitySchemeGuid, int activityModelStepId, string eventType, IDbTransaction transaction)
        {
            IDbTransaction dbTran = transaction;
            CommandType ctype = CommandType.Text;
            string strSql = ActSchemeStepCHdlSelect;
            // Three parameters are bound. The event type takes part in an equality filter, so only
            // rows whose EventType the database treats as equal to eventType are returned.
            IDbDataParameter[] paras ={	cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid),
                                      cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId),
                                   cSqlHelper.NewSqlParameter("@EventType", eventType)};
            // The reader is returned open and is not closed here; the caller or SelectList's
            // converter consumes it.
            return cSqlHelper.ExecuteReader(dbTran, ctype, strSql, paras);
        }

        /// <summary>
        /// 通过环节ID查找数据库环节自动处理表
        /// </summary>
        /// <param name="activitySchemeGuid">活动方案编号</param>
        /// <param name="activityModelStepId">模型环节编号</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="transaction">事务类型</param>
        /// <returns>ArrayList</returns>
        public static ArrayList SelectList(Guid activitySchemeGuid, int activityModelStepId, string eventType, IDbTransaction transaction)
        {
            ConvertProvider cp = new ConvertProvider();
            // Same path as SelectAllList, but with the event-type filter applied before
            // conversion.
            return cp.Convert(Select(activitySchemeGuid, activityModelStepId, eventType, transaction), "ActSchemeStepCHdl");
        }

        /// <summary>
        /// 通过环节ID查找数据库环节自动处理表
        /// </summary>
        /// <param name="activitySchemeGuid">活动方案编号</param>
        /// <param name="activityModelStepId">模型环节编号</param>
        /// <param name="transaction">事务类型</param>
        /// <returns>DataReader</returns>
        public static IDataReader SelectAll(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
        {
            IDbTransaction dbTran = transaction;
            CommandType ctype = CommandType.Text;
            string strSql = ActSchemeStepCHdlSelectAll;
            // Only two parameters are bound, matching the two placeholders in
            // ActSchemeStepCHdlSelectAll, so handlers of every event type come back.
            IDbDataParameter[] paras ={	cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid),
                                      cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId)};
            return cSqlHelper.ExecuteReader(dbTran, ctype, strSql, paras);
        }

        /// <summary>
        /// 通过环节ID查找数据库环节自动处理表
        /// </summary>
        /// <param name="activitySchemeGuid">活动方案编号</param>
        /// <param name="activityModelStepId">模型环节编号</param>
        /// <param name="transaction">事务类型</param>
        /// <returns>ArrayList</returns>
        public static ArrayList SelectAllList(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
        {
            ConvertProvider cp = new ConvertProvider();
            // Converts the unfiltered reader from SelectAll under the same type name that
            // SelectList uses, so both lists hold the same kind of item.
            return cp.Convert(SelectAll(activitySchemeGuid, activityModelStepId, transaction), "ActSchemeStepCHdl");
        }

        /// <summary>
        /// There is no ORDER BY, so the row order is whatever the database returns. Code that needs
        /// a particular handler first must sort the rows itself.
        /// </summary>
        private static string ActSchemeStepCHdlSelectAll = "SELECT ActivitySchemeGuid, ActivityModelStepId, EventType, InvokeType, InvokeAddress FROM ActSchemeStepCHdl WHERE ActivitySchemeGuid = @ActivitySchemeGuid  AND ActivityModelStepId = @ActivityModelStepId";
        /// <summary>
        /// This is identical to the SelectAll statement apart from the extra EventType condition.
        /// </summary>
        private static string ActSchemeStepCHdlSelect = "SELECT ActivitySchemeGuid,ActivityModelStepId,EventType,InvokeType,InvokeAddress FROM ActSchemeStepCHdl WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId AND EventType=@EventType";
	}
}

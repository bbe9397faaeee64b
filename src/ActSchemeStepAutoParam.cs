/*
 * Holds one parameter row of an automatic step (scheme, step, key name, value type and value
 * expression) and reads such rows from the ActSchemeStepAutoParam table. SelectByStepID binds the
 * scheme Guid and step id to a text SQL command and runs it through cSqlHelper inside the caller's
 * transaction, returning an open reader. SelectListByStepID wraps that call and hands the reader
 * to ConvertProvider under this class's name to get an ArrayList. Rows come back sorted by
 * KeyName.
 */
using System;
using System.Collections;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 环节自动处理参数表
	/// </summary>
	public class ActSchemeStepAutoParam
	{
		/// <summary>
		/// String fields start as empty strings rather than null, so a new instance only holds null
		/// strings after a setter assigns null; the step id starts at 0.
		/// </summary>
		Guid priActivitySchemeGuid = Guid.Empty;
		string priKeyName = string.Empty;
		string priValueType = string.Empty;
		string priValueExp = string.Empty;
		int priActivityModelStepId;


        public ActSchemeStepAutoParam()
        {
        }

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
        /// 参数关键字
        /// </summary>
        public string KeyName
        {
            get { return priKeyName; }
            set { priKeyName = value; }
        }

        /// <summary>
        /// 参数值类型
        /// </summary>
        public string ValueType
        {
            get { return priValueType; }
            set { priValueType = value; }
        }

        /// <summary>
        /// 参数表达式
        /// </summary>
        public string ValueExp
        {
            get { return priValueExp; }
            set { priValueExp = value; }
        }

        /// <summary>
        /// 通过环节编号查询自动处理环节的参数
        /// </summary>
        /// <param name="activitySchemeGuid">活动方案编号</param>
        /// <param name="activityModelStepId">活动模型环节</param>
        /// <param name="transaction">事务类型</param>
        /// <returns>DataReader</returns>
        public static IDataReader SelectByStepID(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
        {
            IDbTransaction dbTran = transaction;
            CommandType ctype = CommandType.Text;
            // The SQL text is kept in a private static field at the end of the class, so every
            // call runs the same statement.
            string strSql = ActSchemeStepAutoParamSelectByStepID;
            // The parameter names must match the @ placeholders in the SQL text exactly, or the
            // query will not bind.
            IDbDataParameter[] paras ={	cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid),
                                      cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId) };
            // The reader is returned open and is not closed here; whoever receives it, such as
            // SelectListByStepID's converter, has to read and close it.
            return cSqlHelper.ExecuteReader(dbTran, ctype, strSql, paras);
        }

        /// <summary>
        /// 通过环节编号查询自动处理环节的参数
        /// </summary>
        /// <param name="activitySchemeGuid">活动方案编号</param>
        /// <param name="activityModelStepId">活动模型环节</param>
        /// <param name="transaction">事务类型</param>
        /// <returns>ArrayList</returns>
        public static ArrayList SelectListByStepID(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
        {
            ConvertProvider cp = new ConvertProvider();
            // The reader goes straight to ConvertProvider with the string
            // "ActSchemeStepAutoParam", so what the list holds depends on how ConvertProvider
            // handles that name. If no rows match, the reader simply has no rows.
            return cp.Convert(SelectByStepID(activitySchemeGuid, activityModelStepId, transaction), "ActSchemeStepAutoParam");
        }

        /// <summary>
        /// The selected columns carry the same names as this class's properties. ORDER BY KeyName
        /// gives a fixed order, so the same step always yields its parameters in the same key
        /// order.
        /// </summary>
        private static string ActSchemeStepAutoParamSelectByStepID = "SELECT ActivitySchemeGuid,ActivityModelStepId,KeyName,ValueType,ValueExp FROM ActSchemeStepAutoParam WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId ORDER BY KeyName";
    }
}

/*
 * Reads the ActSchemeStep rows of one scheme from the instance database and returns them as lists
 * of ActSchemeStepInfo. Each public method sets the scheme GUID as an SQL parameter, and one of
 * them also sets the model step ID. It then opens a reader through cSqlHelper and passes it to
 * ConvertToList. No method here catches exceptions, so database errors reach the caller.
 */
using System;
using System.Data;
using System.Collections;
using System.Data.SqlClient;

using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine.BLL
{
    public class ActSchemeStepBLL
    {
        public ActSchemeStepBLL()
        {
        }

        /// <summary>
        /// 根据方案id，取得该方案所有配置好的方案活动列表
        /// </summary>
        /// <returns>IList</returns>
        public static IList SelectBySchemeGuid(Guid activitySchemeGuid)
        {
            // Only the scheme filter is applied, so every step row configured for the scheme is
            // returned, in whatever order the database yields.
            const string ActSchemeStepSelect = "SELECT * FROM ActSchemeStep WHERE ActivitySchemeGuid=@ActivitySchemeGuid";

            string cnnStr = cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE);
            CommandType cmdType = CommandType.Text;
            string cmdStr = ActSchemeStepSelect;
            IDbDataParameter[] cmdParms = new IDbDataParameter[]
			{cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid)}; 

            IDataReader dr = cSqlHelper.ExecuteReader(cnnStr, cmdType, cmdStr, cmdParms);
            return ConvertToList(dr);
        }

        /// <summary>
        /// 取得指定actModelStepId的方案活动
        /// </summary>
        /// <returns></returns>
        public static IList SelectByStepId(Guid activitySchemeGuid,int activityModelStepId)
        {
            // The pair of scheme GUID and model step ID narrows the rows to one model step, but
            // the result is still a list, which may be empty.
            const string ActSchemeStepSelect = "SELECT * FROM ActSchemeStep WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId";

            string cnnStr = cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE);
            CommandType cmdType = CommandType.Text;
            string cmdStr = ActSchemeStepSelect;
            IDbDataParameter[] cmdParms = new IDbDataParameter[]
			{
                cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid),
                cSqlHelper.NewSqlParameter("@ActivityModelStepId",activityModelStepId)
            }; 

            IDataReader dr = cSqlHelper.ExecuteReader(cnnStr, cmdType, cmdStr, cmdParms);
            return ConvertToList(dr);
        }
        /// <summary>
        /// 根据方案id,取得该方案所有配置好的ActAction 不空的方案活动列表
        /// </summary>
        /// <returns>IList</returns>
        public static IList SelectByAction(Guid activitySchemeGuid)
        {
            // Keeps only rows whose IsLocalInvoke column is NULL. A row with any non-null value in
            // that column is left out.
            const string ActSchemeStepSelect = "SELECT * FROM ActSchemeStep WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND IsLocalInvoke IS NULL";

            string cnnStr = cSqlHelper.GetConnectionString(DataSource.DS_INSTANCE);
            CommandType cmdType = CommandType.Text;
            string cmdStr = ActSchemeStepSelect;
            IDbDataParameter[] cmdParms = new IDbDataParameter[]
			{cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid)}; 

            // Each method opens its own reader on the DS_INSTANCE connection string, not on a
            // caller's transaction.
            IDataReader dr = cSqlHelper.ExecuteReader(cnnStr, cmdType, cmdStr, cmdParms);
            return ConvertToList(dr);
        }
        /// <summary>
        /// IDataReader转换成IList
        /// </summary>
        private static IList ConvertToList(IDataReader dr)
        {
            // The table name given to the converter matches the one named in the three queries.
            EntityConvertor<ActSchemeStepInfo> c = new EntityConvertor<ActSchemeStepInfo>();
            return c.Convert(dr,"ActSchemeStep");	
        }
    }
}

/*
 * Reads the routing rules stored in the scheme database for one connector of one activity scheme.
 * SelectByConnectorID runs a parameterized SELECT through a connection string rather than a caller
 * transaction, then hands the reader to ConvertToList, which maps rows to ActSchemeRuleRoutinInfo
 * objects through EntityConvertor.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.WF.Engine.Entity;

namespace Raltafen.Quarofen.WF.Engine.BLL
{
    /// <summary>
    /// 方案规则汇聚引擎定义表的业务逻辑类。
    /// </summary>
    public class ActSchemeRuleRoutinBLL
    {
        private const string priTableName = "ActSchemeRuleRoutin";

        /// <summary>
        /// 获取指定方案下指定活动规则汇聚的处理规则
        /// </summary>
        public static IList SelectByConnectorID(Guid activitySchemeGuid, int activityConnectorID)
        {
            try
            {
                // Both filters are bound as parameters, so the scheme GUID and connector ID are
                // never pasted into the SQL text.
                string strSql = "SELECT * FROM ActSchemeRuleRoutin WHERE ActivitySchemeGuid = @ActivitySchemeGuid AND ActivityConnectorID = @ActivityConnectorID";
                // Reads from the scheme data source, not the instance data source that
                // ActInstanceBasicBLL writes to.
                string strConn = cSqlHelper.GetConnectionString(DataSource.DS_SCHEME);
                int cmdType = (int)CommandType.Text;
                string cmdText = strSql;
                IDataReader dr;
                IDbDataParameter[] parameters = new IDbDataParameter[]
				{
					cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid),
					cSqlHelper.NewSqlParameter("@ActivityConnectorID",activityConnectorID)
				};
                dr = cSqlHelper.ExecuteReader(strConn, (CommandType)cmdType, cmdText, parameters);
                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
                // An empty ArrayList on failure looks the same to callers as a connector with no
                // rules.
                return new ArrayList();
            }
        }
        /// <summary>
        /// IDataReader转换
        /// </summary>
        private static IList ConvertToList(IDataReader dr)
        {
            EntityConvertor<ActSchemeRuleRoutinInfo> entityConvertor = new EntityConvertor<ActSchemeRuleRoutinInfo>();
            return entityConvertor.Convert(dr, priTableName);
        }
    }
}

/*
 * Looks up ActSchemeCustomRule rows in the scheme database for a scheme and connector, optionally
 * narrowed to one next step. Each method runs a parameterized text query on a connection string
 * from cSqlHelper and turns the reader into a list through EntityConvertor with the table name.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;

using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.DAL.SQL;
using System.Collections;
namespace Raltafen.Quarofen.WF.Engine.BLL
{
    public class ActSchemeCustomRuleBLL
    {
        const string priTableName = "ActSchemeCustomRule";
        /// <summary>
        /// All three keys must match. On any exception the error goes to WFExceptionHandler and an
        /// empty ArrayList is returned, so a failure looks the same to callers as no matching
        /// rules.
        /// </summary>
        public static IList SelectByStepId(Guid activitySchemeGuid, int activityConnectorID, int nextStepId)
        {
            try
            {
                string _sql = "SELECT * FROM ActSchemeCustomRule WHERE ActivitySchemeGuid=@ActivitySchemeGuid "
                    + "AND ActivityConnectorID=@ActivityConnectorID AND NextStepId=@NextStepId";
                string connStr = cSqlHelper.GetConnectionString(DataSource.DS_SCHEME);
                CommandType cmdType = CommandType.Text;
                string cmdText = _sql;
                IDataReader dr = cSqlHelper.ExecuteReader(connStr, cmdType, cmdText
                    , cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid)
                    , cSqlHelper.NewSqlParameter("@ActivityConnectorID", activityConnectorID)
                    , cSqlHelper.NewSqlParameter("@NextStepId", nextStepId));
                return ConvertToList(dr);
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                return new ArrayList();
            }
        }

        /// <summary>
        /// Same as SelectByStepId without the NextStepId filter, so it returns every rule on the
        /// connector. Failures also yield an empty list.
        /// </summary>
        public static IList SelectByConnectorID(Guid activitySchemeGuid, int activityConnectorID)
        {
            try
            {
                string _sql = "SELECT * FROM ActSchemeCustomRule WHERE ActivitySchemeGuid=@ActivitySchemeGuid "
                    + "AND ActivityConnectorID=@ActivityConnectorID";
                string connStr = cSqlHelper.GetConnectionString(DataSource.DS_SCHEME);
                CommandType cmdType = CommandType.Text;
                string cmdText = _sql;
                IDataReader dr = cSqlHelper.ExecuteReader(connStr, cmdType, cmdText
                    , cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid)
                    , cSqlHelper.NewSqlParameter("@ActivityConnectorID", activityConnectorID));
                return ConvertToList(dr);
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                return new ArrayList();
            }
        }

        /// <summary>
        /// The convertor is given the constant table name "ActSchemeCustomRule" along with the
        /// reader.
        /// </summary>
        private static IList ConvertToList(IDataReader dr)
        {
            EntityConvertor<ActSchemeCustomRuleInfo> convertor = new EntityConvertor<ActSchemeCustomRuleInfo>();
            return convertor.Convert(dr, priTableName);
        }
    }
}

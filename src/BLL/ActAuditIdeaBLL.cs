/*
 * Loads the audit-idea rows of one step from the ActAuditIdea table in the scheme database, using
 * the SelectSQL query builder, and turns the reader into a typed list with EntityConvertor. Any
 * exception is passed to WFExceptionHandler.Catch and replaced by an empty list, so a caller sees
 * failure and "no rows" the same way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine.BLL
{
    /// <summary>
    /// 审批意见业务类
    /// </summary>
    public class ActAuditIdeaBLL
    {
        /// <summary>
        /// One name serves both as the table queried and as the name passed to EntityConvertor.
        /// </summary>
        private const string tableName = "ActAuditIdea";

        public ActAuditIdeaBLL()
        {
            
        }

        /// <summary>
        /// 根据环节ID获得其审批意见类型
        /// </summary>
        /// <param name="activitySchemeGuid">活动方案编号</param>
        /// <param name="activityModelStepId">环节编号</param>
        public static List<ActAuditIdeaInfo> SelectByStepID(Guid activitySchemeGuid, int activityModelStepId)
        {
            try
            {
                ISelectDataSourceFace select = new SelectSQL();
                select.SelectFromTable(tableName);
                // This alias sends the query to the scheme database (DS_SCHEME) rather than the
                // instance database.
                select.DataBaseAlias = DataSource.DS_SCHEME;

                select.AddWhere("ActivitySchemeGuid", activitySchemeGuid);
                select.AddWhere("ActivityModelStepId", activityModelStepId);

                // The reader goes to ConvertToList and is not closed in this method.
                IDataReader dr = select.ExecuteReader();
                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
                // After the handler runs, an empty list is returned so callers never receive null.
                WFExceptionHandler.Catch(ex);
                return new List<ActAuditIdeaInfo>();
            }
        }

        private static List<ActAuditIdeaInfo> ConvertToList(IDataReader dr)
        {
            EntityConvertor<ActAuditIdeaInfo> ec = new EntityConvertor<ActAuditIdeaInfo>();
            return ec.Convert(dr, tableName);
        }
    }
}

/*
 * Loads the automatic-execution rows stored for one scheme step from the ActSchemeStepAuto table
 * in the scheme database. It turns them into ActSchemeStepAutoInfo objects. SelectByStepId filters
 * on scheme GUID and step id through parameters, and ConvertToList hands the reader to
 * EntityConvertor together with the table name.
 */
#region

using System;
using System.Collections;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Utility;

#endregion

namespace Raltafen.Quarofen.WF.Engine.BLL
{
    /// <summary>
    /// 流程实例节点自动执行信息
    /// </summary>
    public class ActSchemeStepAutoBLL
    {
        #region 属性

        private const string priTableName = "ActSchemeStepAuto";

        #endregion

        #region 公共方法

        /// <summary>
        /// 根据流程实例步骤ID查询节点跳转规则信息
        /// </summary>
        /// <param name="activitySchemeGuid">模型方案ID</param>
        /// <param name="activityModelStepId">模型步骤ID</param>
        /// <returns></returns>
        public static IList SelectByStepId(Guid activitySchemeGuid, int activityModelStepId)
        {
            try
            {
                string strSql = "SELECT * FROM ActSchemeStepAuto WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId";
                // This call uses a connection string rather than a transaction, so the read is not
                // part of any caller's transaction.
                var dr = cSqlHelper.ExecuteReader(cSqlHelper.GetConnectionString(DataSource.DS_SCHEME),
                                                  CommandType.Text, strSql,
                                                  cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid),
                                                  cSqlHelper.NewSqlParameter("@ActivityModelStepId",
                                                                             activityModelStepId));

                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
                // Errors are reported, not thrown; callers get an empty list, just as for a step
                // with no rows.
                WFExceptionHandler.Catch(ex);
                return new ArrayList();
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 将DataReader转换为List对象
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private static IList ConvertToList(IDataReader dr)
        {
            var _ec = new EntityConvertor<ActSchemeStepAutoInfo>();
            IList l = _ec.Convert(dr, priTableName);
            return l;
        }

        #endregion
    }
}

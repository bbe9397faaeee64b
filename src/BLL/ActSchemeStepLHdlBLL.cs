/*
 * Reads the outgoing handle rows configured for a scheme step from ActSchemeStepLHdl in the scheme
 * database. SelectByStepId also loads every Sys_Action row from the common database. It copies
 * each action's sort number onto the handle whose LHandleID equals its ActionName, and returns
 * ActSchemeStepLHdlInfo objects in that sort order. SelectByHandleID narrows the query to one
 * handle id and converts the reader through EntityConvertor without sorting. Both methods report
 * errors and return an empty list instead of throwing.
 */
#region

using System;
using System.Collections;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Utility;

#endregion

namespace Raltafen.Quarofen.WF.Engine.BLL
{
    /// <summary>
    /// 流程实例节点跳转规则信息
    /// </summary>
    public class ActSchemeStepLHdlBLL
    {
        private const string tableName = "ActSchemeStepLHdl";

        #region 公共方法

        /// <summary>
        /// 根据流程实例步骤ID查询节点跳转规则信息
        /// </summary>
        /// <param name="activitySchemeGuid">实例ID</param>
        /// <param name="activityModelStepId">步骤ID</param>
        /// <returns></returns>
        public static IList SelectByStepId(Guid activitySchemeGuid, int activityModelStepId)
        {
            try
            {
                SelectSQL selectSQL = new SelectSQL();
                selectSQL.SelectFromTable(tableName);
                selectSQL.AddWhere("ActivitySchemeGuid", activitySchemeGuid);
                selectSQL.DataBaseAlias = DataSource.DS_SCHEME;
                selectSQL.AddWhere("ActivityModelStepId", activityModelStepId);
                DataSet dsLHandleActionName = selectSQL.ExecuteDataSet();
                // The Sort column exists only in memory; it is added before the loop so that each
                // row can receive the number looked up from Sys_Action.
                dsLHandleActionName.Tables[0].Columns.Add("Sort", typeof (int));
                SelectSQL selSort = new SelectSQL();
                selSort.SelectFromTable("Sys_Action");
                selSort.DataBaseAlias = DataSource.DS_COMMON;
                // Sys_Action is read in full, with no filter, and matched in memory below.
                DataSet dsLSort = selSort.ExecuteDataSet(); // 取得排序号

                //遍历获取序号
                foreach (DataRow dr in dsLHandleActionName.Tables[0].Rows)
                {
                    string lHandleActionName = Convert.ToString(dr["LHandleID"]); // LHandleName存的是真实名称
                    // When several actions share the name, only the first match's sort is used,
                    // and a handle with no match keeps Sort as DBNull.
                    DataRow[] rows1 = dsLSort.Tables[0].Select(String.Format("ActionName='{0}'", lHandleActionName));
                    if (rows1.Length > 0)
                    {
                        int sort = Convert.ToInt32(rows1[0]["sort"]);
                        dr["Sort"] = sort;
                    }
                }

                //根据SQL查询的执行顺序排序
                DataRow[] rows = dsLHandleActionName.Tables[0].Select("1>0", "sort");

                ArrayList list = new ArrayList();

                foreach (DataRow dr in rows)
                {
                    // Building the objects from the sorted DataRow array keeps that order;
                    // ConvertToList works on a reader and could not use the sorted array.
                    ActSchemeStepLHdlInfo actSchemeStepLHdlInfo = new ActSchemeStepLHdlInfo();
                    actSchemeStepLHdlInfo.ActivityModelStepId = Convert.ToInt32(dr["ActivityModelStepId"]);
                    actSchemeStepLHdlInfo.ActivitySchemeGuid = Converter.ToGuid(dr["ActivitySchemeGuid"]);
                    actSchemeStepLHdlInfo.LHandeCase = Converter.ToString(dr["LHANDECASE"]);
                    actSchemeStepLHdlInfo.LHandleGrant = Converter.ToString(dr["LHANDLEGRANT"]);
                    actSchemeStepLHdlInfo.LHandleID = Converter.ToString(dr["LHANDLEID"]);
                    actSchemeStepLHdlInfo.LHandleName = Converter.ToString(dr["LHandleName"]);
                    list.Add(actSchemeStepLHdlInfo);
                }

                return list;
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
                return new ArrayList();
            }
        }
        /// <summary>
        /// 根据流程实例步骤ID,节点输出规则名称查询节点跳转规则信息
        /// </summary>
        /// <param name="activitySchemeGuid">实例ID</param>
        /// <param name="activityModelStepId">步骤ID</param>
        /// <param name="handleId">节点输出规则名称</param>
        /// <returns></returns>
        public static IList SelectByHandleID(Guid activitySchemeGuid, int activityModelStepId, string handleId)
        {
            try
            {
                SelectSQL selectSQL = new SelectSQL();
                selectSQL.SelectFromTable(tableName);
                selectSQL.DataBaseAlias = DataSource.DS_SCHEME;
                selectSQL.AddWhere("ActivitySchemeGuid", activitySchemeGuid);
                selectSQL.AddWhere("ActivityModelStepId", activityModelStepId);
                selectSQL.AddWhere("LHandleID", handleId);
                IDataReader dr = selectSQL.ExecuteReader();
                // The reader goes straight to the convertor, so the row order is whatever the
                // database returns.
                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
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
            var _ec = new EntityConvertor<ActSchemeStepLHdlInfo>();
            IList l = _ec.Convert(dr, tableName);
            return l;
        }

        #endregion
    }
}

/*
 * Reads step definitions of a workflow model from the model data source and maps each result set
 * into a list of ActivityModelStepsInfo. Each public query builds parameterized SQL with a
 * connection string from DS_MODEL, then passes the reader to ConvertToList, which maps rows
 * through EntityConvertor keyed by the table name. SelectPrev and SelectNext follow the
 * parent/child links in ActivityModelStepRel to reach neighbouring steps. Every query catches any
 * exception, hands it to WFExceptionHandler.Catch and returns an empty list, so an empty result
 * means either no match or a failure.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Raltafen.Quarofen.DAL;
using System.Data;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.Common;

namespace Raltafen.Quarofen.WF.Engine.BLL
{
    public class ActivityModelStepsBLL
    {
        /// <summary>
        /// Passed to EntityConvertor as the mapping key for every query in this class; the SQL
        /// strings spell the table name out separately, so renaming the table means changing both.
        /// </summary>
        private const string priTableName = "ActivityModelSteps";
 
        /// <summary>
        /// 按模型GUID和步骤编号查询
        /// </summary>
        /// <param name="activityModelGuid">模型Guid</param>
        /// <param name="activityModelStepId">步骤编号</param>
        /// <returns>活动步骤模型业务实体列表</returns>
        public static List<ActivityModelStepsInfo> SelectByStepId(Guid activityModelGuid, int activityModelStepId)
        {
            // Any exception from reading the connection string, running the query or mapping rows
            // goes to the catch below, which hands it to WFExceptionHandler.Catch and returns an
            // empty list instead of rethrowing.
            try
            {
                string sql = "SELECT * FROM ActivityModelSteps WHERE ActivityModelGuid = @ActivityModelGuid AND ActivityModelStepId = @ActivityModelStepId";
                string connectionString = cSqlHelper.GetConnectionString(DataSource.DS_MODEL);
                CommandType cmdType = CommandType.Text;
                string cmdText = sql;
                IDataReader dr;
                IDbDataParameter[] dbParameters = new IDbDataParameter[]
                {cSqlHelper.NewSqlParameter("@ActivityModelGuid",activityModelGuid),
                cSqlHelper.NewSqlParameter("@ActivityModelStepId",activityModelStepId)};

                dr = cSqlHelper.ExecuteReader(connectionString, cmdType, cmdText, dbParameters);
                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
                return new List<ActivityModelStepsInfo>();
            }
        }

        /// <summary>
        /// 根步骤活动步骤
        /// </summary>
        /// <param name="activityModelGuid">模型Guid</param>
        /// <returns>根步骤活动步骤业务实体</returns>
        public static List<ActivityModelStepsInfo> SelectByRootStep(Guid activityModelGuid, bool isRootStep)
        {
            try
            {
                // isRootStep filters in both directions: true returns the model's root steps,
                // false returns all its other steps, and a model with several rows flagged as root
                // yields every one of them.
                string sql = @"SELECT * FROM ActivityModelSteps WHERE ActivityModelGuid = @ActivityModelGuid AND IsRootStep = @IsRootStep";
                string connectionString = cSqlHelper.GetConnectionString(DataSource.DS_MODEL);
                CommandType cmdType = CommandType.Text;
                string cmdText = sql;
                IDataReader dr;
                IDbDataParameter[] dbParameters = new IDbDataParameter[]
                { cSqlHelper.NewSqlParameter("@ActivityModelGuid",activityModelGuid),
                               cSqlHelper.NewSqlParameter("@IsRootStep",isRootStep)};

                dr = cSqlHelper.ExecuteReader(connectionString, cmdType, cmdText, dbParameters);
                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
                return new List<ActivityModelStepsInfo>();
            }
        }
        /// <summary>
        /// 查询上一步骤模型实体
        /// </summary>
        /// <param name="activityModelGuid">当前步骤模型实体</param>
        /// <returns>活动步骤模型业务实体</returns>
        public static List<ActivityModelStepsInfo> SelectPrev(Guid activityModelGuid, int childStepId)
        {
            try
            {
                // The subquery collects each ParentStepId whose link points at childStepId in the
                // same model, and the outer query loads those steps. With links 1→3 and 2→3,
                // SelectPrev(g, 3) returns steps 1 and 2, and a step with no incoming link gives
                // an empty list. The @ActivityModelGuid placeholder appears twice, and the one
                // parameter binds both uses.
                string sql = "SELECT * FROM ActivityModelSteps WHERE ActivityModelGuid=@ActivityModelGuid AND ActivityModelStepId IN (SELECT ParentStepId FROM ActivityModelStepRel WHERE ActivityModelGuid=@ActivityModelGuid AND ChildStepId=@ChildStepId)";
                string connectionString = cSqlHelper.GetConnectionString(DataSource.DS_MODEL);
                CommandType cmdType = CommandType.Text;
                string cmdText = sql;
                IDataReader dr;
                IDbDataParameter[] dbParameters = new IDbDataParameter[]
                { cSqlHelper.NewSqlParameter("@ActivityModelGuid",activityModelGuid),
                               cSqlHelper.NewSqlParameter("@ChildStepId",childStepId)};

                dr = cSqlHelper.ExecuteReader(connectionString, cmdType, cmdText, dbParameters);
                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
                return new List<ActivityModelStepsInfo>();
            }
        }

        /// <summary>
        /// 查询下一步骤模型实体
        /// </summary>
        /// <param name="activityModelGuid">当前步骤模型实体</param>
        /// <returns>活动步骤模型业务实体</returns>
        public static List<ActivityModelStepsInfo> SelectNext(Guid activityModelGuid, int parentStepId)
        {
            try
            {
                // This mirrors SelectPrev by collecting the ChildStepId values linked from
                // parentStepId. With links 3→4 and 3→5, SelectNext(g, 3) returns steps 4 and 5,
                // and a step with no outgoing link gives an empty list. IN returns each child once
                // even if the same link is stored twice.
                string sql = "SELECT * FROM ActivityModelSteps WHERE ActivityModelGuid=@ActivityModelGuid AND ActivityModelStepId IN (SELECT ChildStepId FROM ActivityModelStepRel WHERE ActivityModelGuid=@ActivityModelGuid AND ParentStepId=@ParentStepId)";
                string connectionString = cSqlHelper.GetConnectionString(DataSource.DS_MODEL);
                CommandType cmdType = CommandType.Text;
                string cmdText = sql;
                IDataReader dr;
                IDbDataParameter[] dbParameters = new IDbDataParameter[]
                { cSqlHelper.NewSqlParameter("@ActivityModelGuid",activityModelGuid),
                               cSqlHelper.NewSqlParameter("@ParentStepId",parentStepId)};

                dr = cSqlHelper.ExecuteReader(connectionString, cmdType, cmdText, dbParameters);
                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
                return new List<ActivityModelStepsInfo>();
            }
        }
        #region Private
        private static List<ActivityModelStepsInfo> ConvertToList(IDataReader dr)
        {
            // A fresh convertor is made on each call, and the single priTableName key serves all
            // four queries, since each selects every column of the same table.
            EntityConvertor<ActivityModelStepsInfo> convertor = new EntityConvertor<ActivityModelStepsInfo>();

            return convertor.Convert(dr, priTableName);

        }
        #endregion
    }
}

/*
 * Reads and writes rows of the ActInstanceBasic table in the instance database, one row per
 * workflow instance. Add opens its own transaction, inserts the row and reads back the new
 * identity. The update, delay and finish methods each build an UpdateSQL keyed on
 * ActivityInstanceID and run it on its own, with no caller transaction. SelectByInstanceID hands
 * its reader to ConvertToList, which maps rows to ActInstanceBasicInfo objects. Errors are passed
 * to WFExceptionHandler.Catch and not rethrown here, so a failed write returns normally and a
 * failed read gives 0 or an empty list.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.WF.Engine.Entity;

namespace Raltafen.Quarofen.WF.Engine.BLL
{
    /// <summary>
    /// 流程实例基本信息表的业务逻辑类。
    /// </summary>
    public class ActInstanceBasicBLL
    {
        /// <summary>
        /// Table name used by every statement in this class and also passed to EntityConvertor
        /// along with the reader.
        /// </summary>
        private const string priTableName = "ActInstanceBasic";

        /// <summary>
        /// 添加流程实例基本信息
        /// </summary>
        public static int Add(Guid activitySchemeGuid, DateTime startupTime, DateTime dueTime, string initiator, string curStep, int curState)
        {
            // The insert and the identity query below both run on this one transaction, so they
            // share a connection; on a separate connection SCOPE_IDENTITY would not see the new
            // row.
            IDbTransaction trans = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
            // Stays 0 unless the identity read succeeds, so 0 is what callers get when the insert
            // or the read fails and the handler returns.
            int insID = 0;
            try
            {
                IInsertDataSourceFace sql = new InsertSQL(priTableName);
                sql.Transaction = trans;
                sql.AddFieldValue("ActivitySchemeGuid", activitySchemeGuid);
                sql.AddFieldValue("StartupTime", startupTime);
                sql.AddFieldValue("DueTime", dueTime);
                sql.AddFieldValue("Initiator", initiator);
                sql.AddFieldValue("CurStep", curStep);
                sql.AddFieldValue("CurState", curState);
                sql.ExecuteNonQuery();

                // Takes the ID this insert made in this session, so a concurrent insert in another
                // session can't be taken for it.
                insID = Convert.ToInt32(cSqlHelper.ExecuteDataset(trans, CommandType.Text, "SELECT SCOPE_IDENTITY()").Tables[0].Rows[0][0]);
                // Convert.ToInt32 above turns the decimal that SCOPE_IDENTITY returns into an int;
                // an identity of 42 comes back as 42M and becomes 42.
                return insID;
            }
            catch (Exception ex)
            {
                // If the handler returns, the transaction is rolled back and control falls through
                // to the final return with insID still 0.
                WFExceptionHandler.Catch(ex);
                cSqlHelper.RollbackTrans(trans);
            }
            finally
            {
                // Runs on the success path too: the return above completes only after this commit,
                // so the new row is committed before the caller gets its ID.
                cSqlHelper.CommitTrans(trans);
            }
            return insID;
        }

        /// <summary>
        /// 更改到期时间
        /// </summary>
        public static void UpdateDueTime(int activityInstanceID, DateTime dueTime)
        {
            try
            {
                // Each update names the table and the instance database alias itself and changes
                // only one column. The count from ExecuteNonQuery is ignored, so an ID that
                // matches no row goes unnoticed.
                IUpdateDataSourceFace sql = new UpdateSQL();
                sql.UpdateTable = priTableName;
                sql.DataBaseAlias = DataSource.DS_INSTANCE;
                sql.AddFieldValue("DueTime", dueTime);
                sql.AddWhere("ActivityInstanceID", activityInstanceID);
                sql.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
            }
        }

        /// <summary>
        /// 修改当前状态
        /// </summary>
        public static void UpdateCurState(int activityInstanceID, int curState)
        {
            try
            {
                IUpdateDataSourceFace sql = new UpdateSQL();
                sql.UpdateTable = priTableName;
                sql.DataBaseAlias = DataSource.DS_INSTANCE;
                // CurState is written as a plain int; FinishInstance writes the Completed value of
                // ActivityInstanceState into the same column.
                sql.AddFieldValue("CurState", curState);
                sql.AddWhere("ActivityInstanceID", activityInstanceID);
                sql.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
            }
        }

        /// <summary>
        /// 修改当前步骤
        /// </summary>
        public static void UpdateCurStep(int activityInstanceID, string curStep)
        {
            try
            {
                IUpdateDataSourceFace sql = new UpdateSQL();
                sql.UpdateTable = priTableName;
                sql.DataBaseAlias = DataSource.DS_INSTANCE;
                // CurStep is a string column; FinishInstance also stores its step number here, as
                // text.
                sql.AddFieldValue("CurStep", curStep);
                sql.AddWhere("ActivityInstanceID", activityInstanceID);
                sql.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
            }
        }

        /// <summary>
        /// 清空流程到期时间，使流程不显示到期
        /// </summary>
        public static void StartDelay(int activityInstanceID)
        {
            try
            {
                IUpdateDataSourceFace sql = new UpdateSQL();
                sql.UpdateTable = priTableName;
                sql.DataBaseAlias = DataSource.DS_INSTANCE;
                // DBNull.Value is how ADO.NET writes SQL NULL, so DueTime is emptied rather than
                // set to some date.
                sql.AddFieldValue("DueTime", DBNull.Value);
                sql.AddWhere("ActivityInstanceID", activityInstanceID);
                sql.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
            }
        }

        /// <summary>
        /// 实例ID获取流程实例
        /// </summary>
        public static List<ActInstanceBasicInfo> SelectByInstanceID(int activityInstanceID)
        {
            try
            {
                ISelectDataSourceFace sqlSel = new SelectSQL();
                sqlSel.SelectFromTable(priTableName);
                sqlSel.DataBaseAlias = DataSource.DS_INSTANCE;
                sqlSel.AddWhere("ActivityInstanceID", activityInstanceID);
                IDataReader dr = sqlSel.ExecuteReader();
                return ConvertToList(dr);
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
                // The list is empty both when no row matches and when the query fails, so callers
                // cannot tell the two apart.
                return new List<ActInstanceBasicInfo>();
            }
        }

        /// <summary>
        /// 完成流程实例
        /// </summary>
        public static void FinishInstance(int activityInstanceID, int curStepId)
        {
            try
            {
                IUpdateDataSourceFace sql = new UpdateSQL();
                sql.UpdateTable = priTableName;
                sql.DataBaseAlias = DataSource.DS_INSTANCE;
                sql.AddWhere("ActivityInstanceID", activityInstanceID);
                // DateTime.Now is the local clock of the machine running this code, not the
                // database server's clock.
                sql.AddFieldValue("CompleteTime", DateTime.Now);
                // The step number is stored as text to fit the string column that UpdateCurStep
                // writes; 7 is stored as "7".
                sql.AddFieldValue("CurStep", curStepId.ToString());
                // The enum is cast to int because CurState holds the numeric state, as in
                // UpdateCurState.
                sql.AddFieldValue("CurState", (int)ActivityInstanceState.Completed);
                sql.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
            }
        }
        /// <summary>
        /// IDataReader转换
        /// </summary>
        private static List<ActInstanceBasicInfo> ConvertToList(IDataReader dr)
        {
            // A new converter is built on each call.
            EntityConvertor<ActInstanceBasicInfo> entityConvertor = new EntityConvertor<ActInstanceBasicInfo>();
            return entityConvertor.Convert(dr, priTableName);
        }
    }
}

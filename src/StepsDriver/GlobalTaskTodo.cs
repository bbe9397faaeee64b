/*
 * Reads to-do rows from the ViewTaskTodoProp view and, for each row, works out the task's context:
 * the name of its single preceding model step, warning times derived from the global and step due
 * dates, the global deadline, and the transactor's main organization and company. The two
 * AppendGlobalTodo overloads differ in three ways: the filter (task ID or transactor ID), which
 * second transaction serves the predecessor lookup, and the second overload skipping rows whose
 * step lacks exactly one predecessor. Each successful query replaces the DataSet exposed through
 * DsGlobal. Both overloads commit their second transaction in a finally block.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Noah.Principal;
using Raltafen.Noah.Principal.Configuration;

namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{
	/// <summary>
	/// 用于处理ViewGlobalTaskTodo的数据。
	/// </summary>
	internal class GlobalTaskTodo
	{
        /// <summary>
        /// Starts as an empty DataSet with no tables, so reading DsGlobal before any
        /// AppendGlobalTodo call gives no Tables[0].
        /// </summary>
        private DataSet priDsGlobal = new DataSet();
		public GlobalTaskTodo()
		{
		}

        public DataSet DsGlobal
        {
            get { return priDsGlobal; }
        }

        public void AppendGlobalTodo(int instanceID, int taskBatchID, int taskID,IDbTransaction TRANS_WFDB)
		{
            # region 历史环节
            // A separate transaction on the instance data source, used only for the predecessor
            // lookup; the view query runs on the caller's TRANS_WFDB. This transaction is
            // committed in finally even after an exception, while the caller's transaction is
            // neither committed nor rolled back here.
            IDbTransaction TRANS_WFDB_Instance = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
            try
            {
                #region 第一步，查询固有属性，拼装任务对象
                string sql = "SELECT * FROM ViewTaskTodoProp "
                    + "WHERE ActivityInstanceID=@ActivityInstanceID "
                    + "AND ActivityTaskBatchID=@ActivityTaskBatchID "
                    + "AND ActivityTaskID=@ActivityTaskID";

                // After a successful query, DsGlobal holds only this query's rows, and earlier
                // results are dropped. The three parameters match the @ names in the WHERE clause
                // above.
                priDsGlobal = cSqlHelper.ExecuteDataset(TRANS_WFDB, CommandType.Text, sql,
                    new IDbDataParameter[]{
					cSqlHelper.NewSqlParameter("@ActivityInstanceID",instanceID),
					cSqlHelper.NewSqlParameter("@ActivityTaskBatchID",taskBatchID),
					cSqlHelper.NewSqlParameter("@ActivityTaskID",taskID)});

                foreach (DataRow dr in priDsGlobal.Tables[0].Rows)
                {
                    //得到前置节点的名称，以防止干预之后，转移了原来的去向。
                    ArrayList steps = cActivityModelSteps.SelectListPrev(Raltafen.Quarofen.DAL.Converter.ToGuid(dr["ActivityModelGuid"]),
                        System.Convert.ToInt32(dr["ActivityModelStepId"]),TRANS_WFDB_Instance);
                    string prevStepName = "";
                    // Only exactly one predecessor yields a name. With zero or several
                    // predecessors, prevStepName stays empty but the row is still processed.
                    if (steps.Count == 1)
                        prevStepName = ((cActivityModelSteps)steps[0]).ActivityModelStepName;

                  // Read from configuration again for each row; it selects the user manager used
                  // for the transactor lookup below.
                  string DomainID = ConfigManager.GetInstance().Noah_domainId;
                    // Both warning times stay at 1 January 1900 in three cases: the due date is
                    // null or DBNull, either scheme lookup returns no rows, or the lookups throw.
                    DateTime startupTime = System.DateTime.Parse("1/1/1900 00:00:00");
                    DateTime dueTime = System.DateTime.Parse("1/1/1900 00:00:00");
                    try
                    {
                        IList entityList = ActSchemeBasicBLL.SelectBySchemeGuid(Raltafen.Quarofen.DAL.Converter.ToGuid(dr["ActivitySchemeGuid"]));
                        IList entityStepList = ActSchemeStepBLL.SelectByStepId(Raltafen.Quarofen.DAL.Converter.ToGuid(dr["ActivitySchemeGuid"]),
                            System.Convert.ToInt32(dr["ActivityModelStepId"]));

                        // Both lists must be non-empty, and only their first entries are used. The
                        // basic info supplies the warning setting for the global due date, and the
                        // step info the setting for the step due date.
                        if (entityList.Count > 0 && entityStepList.Count>0)
                        {
                            ActSchemeBasicInfo basicInfo=entityList[0] as ActSchemeBasicInfo;
                            ActSchemeStepInfo stepInfo=entityStepList[0] as ActSchemeStepInfo;

                            // A missing value in a DataRow comes back as DBNull.Value, which the
                            // cast to DateTime would reject, hence the DBNull test before casting.
                            if (dr["GlobalDueTime"] != null && dr["GlobalDueTime"] != System.DBNull.Value)
                            {
                                startupTime = TimeLimit.GetWT((DateTime)dr["GlobalDueTime"], basicInfo.WarningTime, basicInfo.WarningTimeUnit);
                            }
                            if (dr["DueDateTime"] != null && dr["DueDateTime"] != System.DBNull.Value)
                            {
                                dueTime = TimeLimit.GetWT((DateTime)dr["DueDateTime"], stepInfo.WarningTime, stepInfo.WarningTimeUnit);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures in the scheme lookups or GetWT are caught here rather than by
                        // the outer handler, so the per-row work goes on after
                        // WFExceptionHandler.Catch returns.
                        WFExceptionHandler.Catch(e);
                    }



                    // The deadline is the raw GlobalDueTime with no warning offset, or 1 January
                    // 1900 when that column is empty.
                    DateTime taskDeadLine = System.DateTime.Parse("1/1/1900 00:00:00");
                    if (dr["GlobalDueTime"] != null && dr["GlobalDueTime"] != System.DBNull.Value)
                    {
                        taskDeadLine = (DateTime)dr["GlobalDueTime"];
                    }
                    SimpleUserManager userManager = OUFactory.CreateUserManager(DomainID);
                    SimpleUser user = userManager.GetUser(dr["TransactorID"].ToString());
                    // Index 0 takes the first main organization. An exception from this or the
                    // user lookup is not caught inside the loop, so it skips the remaining rows
                    // and reaches the outer catch.
                    SimpleOrganize myOrg = user.GetOrganize(QueryScope.Main)[0];

                    string CompanyID = string.Empty;
                    string CompanyName = string.Empty;

                    // When GetCompany returns null, CompanyID and CompanyName stay empty strings.
                    SimpleOrganize companyOrg = user.GetCompany();
                    if (companyOrg != null)
                    {
                        CompanyID = companyOrg.ID;
                        CompanyName = companyOrg.Name;
                }

                    
                }

                #endregion
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
            finally
            {
                cSqlHelper.CommitTrans(TRANS_WFDB_Instance);
            }
            #endregion

        }//end AppendGlobalTodo

        /// <summary>
        /// 转办、加签和会签等创建任务的方式，用户ID已知的往GToDoList里添加数据
        /// </summary>
        /// <param name="instanceID"></param>
        /// <param name="taskBatchID"></param>
        /// <param name="transactorID"></param>
        /// <param name="TRANS_WFDB"></param>
        public void AppendGlobalTodo(int instanceID, int taskBatchID,string transactorID, IDbTransaction TRANS_WFDB)
        {
            # region models库，历史环节
            // Same steps as the task-ID overload, with two differences. The predecessor lookup
            // runs on a transaction for the model data source. Rows are matched by transactor ID,
            // so every task of that transactor in the batch is covered.
            IDbTransaction TRANS_WFDB_Model = cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);
            try
            {
                #region 第一步，查询固有属性，拼装任务对象
                string sql = "SELECT * FROM ViewTaskTodoProp "
                    + "WHERE ActivityInstanceID=@ActivityInstanceID "
                    + "AND ActivityTaskBatchID=@ActivityTaskBatchID "
                    + "AND TransactorID=@TransactorID";

                // As in the other overload, a successful query replaces DsGlobal's previous
                // contents.
                priDsGlobal = cSqlHelper.ExecuteDataset(TRANS_WFDB, CommandType.Text, sql,
                    new IDbDataParameter[]{
					cSqlHelper.NewSqlParameter("@ActivityInstanceID",instanceID),
					cSqlHelper.NewSqlParameter("@ActivityTaskBatchID",taskBatchID),
					cSqlHelper.NewSqlParameter("@TransactorID",transactorID)});

                foreach (DataRow dr in priDsGlobal.Tables[0].Rows)
                {
                    //得到前置节点的名称，以防止干预之后，转移了原来的去向。
                    ArrayList steps = cActivityModelSteps.SelectListPrev(Raltafen.Quarofen.DAL.Converter.ToGuid(dr["ActivityModelGuid"]),
                        System.Convert.ToInt32(dr["ActivityModelStepId"]),TRANS_WFDB_Model);
                    string DomainID = ConfigManager.GetInstance().Noah_domainId;
                    string prevStepName = "";
                    // Here the single-predecessor test guards all remaining per-row work. A row
                    // whose step has zero or several predecessors gets no warning times, deadline
                    // or user lookup at all.
                    if (steps.Count == 1)
                    {
                        prevStepName = ((cActivityModelSteps)steps[0]).ActivityModelStepName;

                        DateTime startupTime = System.DateTime.Parse("1/1/1900 00:00:00");
                        DateTime dueTime = System.DateTime.Parse("1/1/1900 00:00:00");
                        try
                        {
                            IList entityList = ActSchemeBasicBLL.SelectBySchemeGuid(Raltafen.Quarofen.DAL.Converter.ToGuid(dr["ActivitySchemeGuid"]));
                            IList entityStepList = ActSchemeStepBLL.SelectByStepId(Raltafen.Quarofen.DAL.Converter.ToGuid(dr["ActivitySchemeGuid"]),
                                System.Convert.ToInt32(dr["ActivityModelStepId"]));

                            if (entityList.Count > 0 && entityStepList.Count > 0)
                            {
                                ActSchemeBasicInfo basicInfo = entityList[0] as ActSchemeBasicInfo;
                                ActSchemeStepInfo stepInfo = entityStepList[0] as ActSchemeStepInfo;

                                if (dr["GlobalDueTime"] != null && dr["GlobalDueTime"] != System.DBNull.Value)
                                {
                                    startupTime = TimeLimit.GetWT((DateTime)dr["GlobalDueTime"], basicInfo.WarningTime, basicInfo.WarningTimeUnit);
                                }
                                if (dr["DueDateTime"] != null && dr["DueDateTime"] != System.DBNull.Value)
                                {
                                    dueTime = TimeLimit.GetWT((DateTime)dr["DueDateTime"], stepInfo.WarningTime, stepInfo.WarningTimeUnit);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            WFExceptionHandler.Catch(e);
                        }

                        DateTime taskDeadLine = System.DateTime.Parse("1/1/1900 00:00:00");
                        if (dr["GlobalDueTime"] != null && dr["GlobalDueTime"] != System.DBNull.Value)
                        {
                            taskDeadLine = (DateTime)dr["GlobalDueTime"];
                        }
                        SimpleUserManager userManager = OUFactory.CreateUserManager(DomainID);
                        SimpleUser user = userManager.GetUser(dr["TransactorID"].ToString());
                        // As in the other overload, a failed user or organization lookup escapes
                        // the inner try and stops the loop for later rows.
                        SimpleOrganize myOrg = user.GetOrganize(QueryScope.Main)[0];

                        string CompanyID = string.Empty;
                        string CompanyName = string.Empty;

                        SimpleOrganize companyOrg = user.GetCompany();
                        if (companyOrg != null)
                        {
                            CompanyID = companyOrg.ID;
                            CompanyName = companyOrg.Name;
                        }
                    }

                }

                #endregion
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
            finally
            {
                // Committed even when the view query or a user lookup failed.
                cSqlHelper.CommitTrans(TRANS_WFDB_Model);
            }
            #endregion
        }//end AppendGlobalTodo

		public void Initialize()
		{
		}//end Initialize

		public void Create()
		{
				
		}//end Create
	}
}

/*
 * Implements the threshold assignment rule for a workflow step. GetTransactor builds the step's
 * transactor list from its base assignment rule. IsForward decides whether a task batch moves
 * forward by comparing the tasks not sent back against the count or percent threshold in the
 * step's threshold rule. Both read the step's rule rows through ActSchemeRuleAssign.SelectList
 * inside transactions taken from the scheme data source (and, for IsForward, also the instance
 * data source), and commit them in finally blocks. IsStepCmplt hands its question to AssignParser.
 */
using System;
using System.Data;
using System.Collections;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine.AssignParser
{
	/// <summary>
	/// 解析阈值条件的职员指派规则
	/// </summary>
	internal sealed class ThresholdAssignParser : IAssignParser
	{
		/// <summary>
		/// 构造阈值指派规则解析器
		/// </summary>
		public ThresholdAssignParser()
		{
		}

		/// <summary>
		/// 获取执行该步骤的步骤执行者
		/// </summary>
		/// <param name="appointUserID">指定的职员ID</param>
		/// <param name="schemeGuid">方案GUID</param>
		/// <param name="modelStepId">模型步骤ID</param>
		/// <param name="instanceID">实例ID</param>
		/// <param name="curUserID">当前执行该步骤的职员ID</param>
		/// <param name="formXml">表单Xml</param>
		/// <returns>步骤执行者(TransactorInfo)的集合</returns>
		public ArrayList GetTransactor(ArrayList appointUserID, Guid schemeGuid, int modelStepId, 
									   int instanceID, string curUserID, string formXml)
		{
            // The scheme transaction is used for the rule lookup and is committed in the finally
            // block on both the success and the failure path.
            IDbTransaction tran = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
            try
            {
                ArrayList list       = new ArrayList();
                ArrayList transactor = new ArrayList();
                string    commDesc   = string.Empty;
                list = ActSchemeRuleAssign.SelectList(schemeGuid, modelStepId, tran);
                for (int i = 0; i < list.Count; i++)
                {
                    // The rule type is trimmed and upper-cased, so stored case and padding don't
                    // matter; when several rows are BASE_ASSIGN_RULE, commDesc is overwritten each
                    // time and the last such row in list order supplies the expression.
                    string assignRuleType = (list[i] as ActSchemeRuleAssign).AssignRuleType.Trim().ToUpper();
                    if (assignRuleType.Equals("BASE_ASSIGN_RULE"))
                    {
                        commDesc = (list[i] as ActSchemeRuleAssign).RuleExp;
                    }
                }
                Hashtable ht = AssignParser.ParseRuleExp(commDesc);
                // The parsed rule table, together with the instance, current user and form XML,
                // goes to Transactor.InitUserInfo, whose entries are Hashtables, one per
                // transactor.
                transactor = Transactor.InitUserInfo(schemeGuid, modelStepId, instanceID, ht, curUserID, formXml);
                // Every returned entry gets TASK_STAT set to "1" before the list is handed back.
                for (int i = 0; i < transactor.Count; i++)
                {
                    (transactor[i] as Hashtable)["TASK_STAT"] = "1";
                }
                return transactor;
            }
            catch (Exception ex)
            {
                // A failure is reported and thrown on, not taken for a step with no transactors.
                Utility.WFExceptionHandler.Catch(ex);
                throw;
            }
            finally
            {
                cSqlHelper.CommitTrans(tran);
            }
		}

		/// <summary>
		/// 判断该步骤是否应该向前流转
		/// </summary>
		/// <param name="schemeGuid">方案GUID</param>
		/// <param name="modelStepId">模型步骤ID</param>
		/// <param name="instanceID">实例ID</param>
		/// <param name="taskBatchID">任务批次号ID</param>
		/// <param name="curUserID">当前执行该步骤的职员ID</param>
		/// <param name="handleType">办理方式（1：向前办理 -1：向后办理）</param>
		/// <returns>true：向前流转  false：向后流转</returns>
		public bool IsForward(Guid schemeGuid, int modelStepId, int instanceID, int taskBatchID,
							  string curUserID, int handleType)
		{
            // Two transactions are opened: the instance one for the task counts and the scheme one
            // for the rule lookup; the finally block commits both, also after the early returns
            // and after a caught exception.
            IDbTransaction tranInstance = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
            IDbTransaction tranScheme   = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
			try
			{
				//计算总任务数

                string cmdText = "SELECT COUNT(*) AS CountTasks " +
								 "FROM ActInstanceTaskTodoList " +
								 "WHERE ActivityInstanceID=" + "@ActivityInstanceID" + " AND " +
								 "ActivityTaskBatchID=" + "@ActivityTaskBatchID";

                IDbDataParameter[] sqlParas = new IDbDataParameter[2];
                sqlParas[0] = cSqlHelper.NewSqlParameter("@ActivityInstanceID", instanceID);
                sqlParas[1] = cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", taskBatchID);

                DataSet ds = cSqlHelper.ExecuteDataset(tranInstance, CommandType.Text, cmdText, sqlParas);

				// COUNT(*) always yields exactly one row, so row 0 is read directly.
				DataRow dr = ds.Tables[0].Rows[0];
				int countTasks = Converter.ToInt32(dr["CountTasks"]);
				// A batch with no tasks is not moved forward; this return also keeps the percent
				// branch below from dividing by zero.
				if(countTasks == 0)
				{
					return false;
				}

				//计算打回任务数
				cmdText        = "SELECT COUNT(*) AS CountBwdTasks " +
									"FROM ActInstanceTaskTodoList " +
									"WHERE ActivityInstanceID=@ActivityInstanceID " +
									"AND ActivityTaskBatchID=@ActivityTaskBatchID " +
									"AND TransactorID<>@TransactorID AND TaskState=-1";

                // The second count takes only sent-back tasks (TaskState -1) of other transactors,
                // because TransactorID<> leaves out the current user's own row.
                sqlParas = new IDbDataParameter[3];
                sqlParas[0] = cSqlHelper.NewSqlParameter("@ActivityInstanceID", instanceID);
                sqlParas[1] = cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", taskBatchID);
                sqlParas[2] = cSqlHelper.NewSqlParameter("@TransactorID",        curUserID);
                ds          = cSqlHelper.ExecuteDataset(tranInstance, CommandType.Text, cmdText, sqlParas);

				dr             = ds.Tables[0].Rows[0];
				int countBwdTasks   = Converter.ToInt32(dr["CountBwdTasks"]);
				// The current user's own action is added here: handling backward (-1) counts as
				// one more sent-back task. Example: 5 tasks, 1 other sent back and the current
				// user sending back gives countBwdTasks 2 and countFwdTasks 3.
				if(handleType == -1)
				{
					countBwdTasks += 1;
				}

				int countFwdTasks = countTasks - countBwdTasks;

				//解析阈值条件
				ArrayList list              = ActSchemeRuleAssign.SelectList(schemeGuid, modelStepId, tranScheme);

				for (int i = 0; i < list.Count; i++)
				{
					string assignRuleType = (list[i] as ActSchemeRuleAssign).AssignRuleType.Trim().ToUpper();
					// Only the first THRESHOLD_ASSIGN_RULE row with a known threshold type decides
					// the result; a row with another type reaches default and the loop moves on to
					// the next row.
					if(assignRuleType.Equals("THRESHOLD_ASSIGN_RULE"))
					{
						string commDesc       = (list[i] as ActSchemeRuleAssign).RuleExp;
						Hashtable ht          = RuleParseTools.ParseRuleExp(commDesc);
						string thresholdType  = ht["THRESHOLD_TYPE"].ToString();
						// THRESHOLD_VALUE has to parse as an int; otherwise the exception is
						// caught below and the method returns false.
						int thresholdValue    = int.Parse(ht["THRESHOLD_VALUE"].ToString());
						switch(thresholdType)
						{
							case "count":
							{
								if(countFwdTasks >= thresholdValue)
								{
									return true;
								}
								break;
							}
							case "percent":
							{
								// Integer percent, truncated: 2 of 3 tasks forward gives 200 / 3 =
								// 66, so a threshold of 66 passes and 67 fails.
								if(countFwdTasks * 100 / countTasks >= thresholdValue)
								{
									return true;
								}
								break;
							}
							default:
								// This continue applies to the for loop, so the return false below
								// is skipped for an unknown type.
								continue;
						}
						// A known type whose threshold was not met ends the search with false.
						return false;
					}
				}
				// No usable threshold rule means no forward move.
				return false;
			}
			catch (Exception ex)
			{
				// Unlike GetTransactor, a failure here is reported and turned into false instead
				// of being rethrown.
				WFExceptionHandler.Catch(ex);
				return false;
			}
            finally
            {
                cSqlHelper.CommitTrans(tranInstance);
                cSqlHelper.CommitTrans(tranScheme);
            }
		}

		/// <summary>
		/// 判断该步骤是否已经完成
		/// </summary>
		/// <param name="schemeGuid">方案GUID</param>
		/// <param name="modelStepId">模型步骤ID</param>
		/// <param name="instanceID">实例ID</param>
		/// <param name="taskBatchID">任务批次号ID</param>
		/// <param name="curUserID">当前执行该步骤的职员ID</param>
		/// <returns>true：完成  false：未完成</returns>
		public bool IsStepCmplt(Guid schemeGuid, int modelStepId, int instanceID, int taskBatchID, string curUserID)
		{
            // Completion is not threshold-specific and is decided by the shared
            // AssignParser.IsStepCmplt.
            return  AssignParser.IsStepCmplt(schemeGuid, modelStepId, instanceID, taskBatchID, curUserID);
		}


		/// <summary>
		/// 获取子流程中执行该步骤的步骤执行者
		/// </summary>
		/// <param name="schemeGuid">方案GUID</param>
		/// <param name="modelStepId">模型步骤ID</param>
		/// <param name="instanceID">实例ID</param>
		/// <param name="curUserID">当前执行该步骤的职员ID</param>
		/// <param name="formXml">表单Xml</param>
		/// <returns>步骤执行者(TransactorInfo)的集合</returns>
		public ArrayList GetSubTransctor(Guid schemeGuid, int modelStepId, int instanceID, string curUserID, string formXml)
		{
			return new ArrayList();
		}
	}
}

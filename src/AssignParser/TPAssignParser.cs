using System;
using System.Collections;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.DAL;
using System.Data;

namespace Raltafen.Quarofen.WF.Engine.AssignParser
{
    /// <summary>
    /// TP分派解析器
    /// </summary>
    sealed class TPAssignParser : IAssignParser
    {
        public TPAssignParser()
        {
        }

        #region IAssignParser 成员

        public ArrayList GetTransactor(ArrayList appointUserID, Guid schemeGuid, Int32 modelStepId, Int32 instanceID, string curUserID, string formXml)
        {
            // Two transactions are taken: one on the principle source for the Sys_users query and
            // one on the scheme source for the rules. Both are committed in finally.
            IDbTransaction principleTrans = cSqlHelper.GetTransByAlias(DataSource.DS_PRINCIPLE);
            IDbTransaction schemeTrans = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);

            try
            {
                ArrayList rules = new ArrayList();

                ArrayList userList = new ArrayList();
                string baseRuleExp = string.Empty;
                string thresholdRuleExp = string.Empty;
                rules = ActSchemeRuleAssign.SelectList(schemeGuid, modelStepId, schemeTrans);
                // As with the base rule, the last TP_ASSIGN_RULE read supplies the threshold
                // expression.
                for (int i = 0; i < rules.Count; i++)
                {
                    if ((rules[i] as ActSchemeRuleAssign).AssignRuleType.Trim().ToUpper().Equals("BASE_ASSIGN_RULE"))
                        baseRuleExp = (rules[i] as ActSchemeRuleAssign).RuleExp;
                    if ((rules[i] as ActSchemeRuleAssign).AssignRuleType.Trim().ToUpper().Equals("TP_ASSIGN_RULE"))
                        thresholdRuleExp = (rules[i] as ActSchemeRuleAssign).RuleExp;
                }

                //提取基本规则层次部分
                Hashtable baseRule = AssignParser.ParseRuleExp(baseRuleExp);

                userList = Transactor.InitUserInfo(schemeGuid, modelStepId, instanceID, baseRule, curUserID, formXml);

                string userIDs = string.Empty;
                ArrayList userParams = new ArrayList();
                // Builds the IN list as numbered parameters. For example, three candidates give
                // "@UserID0,@UserID1,@UserID2", each bound to that user's USER_ID.
                for (int i = 0; i < userList.Count; i++)
                {
                    string paramName = "@UserID" + i.ToString();
                    if (userIDs.Length == 0)
                        userIDs = paramName;
                    else
                        userIDs = userIDs + "," + paramName;
                    userParams.Add(cSqlHelper.NewSqlParameter(paramName, (userList[i] as Hashtable)["USER_ID"].ToString()));
                }

                // The TP rule's own expression holds THRESHOLD_TYPE and THRESHOLD_VALUE; without
                // them this throws.
                Hashtable thresholdRule = RuleParseTools.ParseRuleExp(thresholdRuleExp);

                string thresholdType = thresholdRule["THRESHOLD_TYPE"].ToString();//阈值类型
                // int.Parse throws on a non-numeric THRESHOLD_VALUE, and the catch below then
                // reports and rethrows. Any type other than "percent" keeps the value as a plain
                // user count.
                int thresholdValue = int.Parse(thresholdRule["THRESHOLD_VALUE"].ToString());//阈值 1,2

                // Integer division rounds down, e.g. 50 percent of 5 candidates gives 250/100 = 2
                // users, but never below one user.
                if (thresholdType.Equals("percent"))
                {
                    thresholdValue = Math.Max(1, thresholdValue * userList.Count / 100);
                }
                ArrayList users = new ArrayList();
                // No candidate, no query: "IN()" is no SQL.
                if (userList.Count == 0)
                {
                    // This check comes after the threshold is parsed, so an empty candidate list
                    // with an unreadable TP rule still throws.
                    return userList;
                }
                // Only the int threshold is put into the SQL text directly; user ids go in as
                // parameters. Rows come back in descending priority, and at most thresholdValue of
                // them are returned.
                string sql = @"SELECT TOP " + thresholdValue.ToString() + " * FROM Sys_users WHERE user_id IN(" + userIDs + ") ORDER BY priority DESC";
                DataSet dsTrans = cSqlHelper.ExecuteDataset(principleTrans, CommandType.Text, sql, (IDbDataParameter[])userParams.ToArray(typeof(IDbDataParameter)));
                foreach (DataRow dr in dsTrans.Tables[0].Rows)
                {
                    users.Add(dr["user_id"].ToString());
                }

                // For example, with a count threshold of 2 and five candidates, the two
                // highest-priority users get "1" and the other three get "2".
                for (int i = 0; i < userList.Count; i++)
                {
                    if (users.Contains((userList[i] as Hashtable)["USER_ID"].ToString()))
                    {
                        (userList[i] as Hashtable)["TASK_STAT"] = "1";
                    }
                    else
                    {
                        (userList[i] as Hashtable)["TASK_STAT"] = "2";
                    }
                }

                return userList;
            }
            catch (Exception ex)
            {
                Utility.WFExceptionHandler.Catch(ex);
                // Reports the error and rethrows, unlike IsForward, which turns failures into
                // false.
                throw;
            }
            finally
            {
                cSqlHelper.CommitTrans(principleTrans);
                cSqlHelper.CommitTrans(schemeTrans);
            }
        }

        /// <summary>
        /// 判断步骤是否可以向前流转
        /// </summary>
        /// <param name="schemeGuid"></param>
        /// <param name="modelStepId"></param>
        /// <param name="instanceID"></param>
        /// <param name="taskBatchID"></param>
        /// <param name="handleType">-1为回退</param>
        /// <returns></returns>
        public bool IsForward(Guid schemeGuid, Int32 modelStepId, Int32 instanceID, Int32 taskBatchID, string curUserID, Int32 handleType)
        {
            IDbTransaction instTrans = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
            IDbTransaction schemeTrans = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
            try
            {
                string sql = @"SELECT COUNT(*) AS CountTasks FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@ActivityInstanceID AND ActivityTaskBatchID=@ActivityTaskBatchID";
                DataSet ds = cSqlHelper.ExecuteDataset(instTrans, CommandType.Text, sql
                                        , cSqlHelper.NewSqlParameter("@ActivityInstanceID", instanceID)
                                        , cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", taskBatchID));

                DataRow dr = ds.Tables[0].Rows[0];

                Int32 countTasks = Converter.ToInt32(dr["CountTasks"]);

                // If the batch has no rows, the step does not move forward. This also keeps the
                // percent branch from dividing by zero.
                if (countTasks == 0) return false;

                //统计退回人数
                sql = @"SELECT COUNT(*) AS CountBwdTasks FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@ActivityInstanceID AND ActivityTaskBatchID=@ActivityTaskBatchID AND TransactorID<>@TransactorID AND TaskState=-1";
                ds = cSqlHelper.ExecuteDataset(instTrans, CommandType.Text, sql
                                        , cSqlHelper.NewSqlParameter("@ActivityInstanceID", instanceID)
                                        , cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", taskBatchID)
                                        , cSqlHelper.NewSqlParameter("@TransactorID", curUserID));

                dr = ds.Tables[0].Rows[0];
                Int32 countBwdTasks = Converter.ToInt32(dr["CountBwdTasks"]);

                // When the current action is itself a return, the current user is counted as
                // returned too, since the query above excluded their rows.
                if (handleType == -1)//回退动作
                {
                    countBwdTasks++;
                }

                //得到未办结的人数（todoList中需要完成的任务量）
                Int32 countTodoListTasks = countTasks - countBwdTasks;

                ArrayList rules = ActSchemeRuleAssign.SelectList(schemeGuid, modelStepId, schemeTrans);

                for (int i = 0; i < rules.Count; i++)
                {
                    string ruleType = (rules[i] as ActSchemeRuleAssign).AssignRuleType.Trim().ToUpper();

                    // Only the first TP rule with a known threshold type decides the result.
                    if (ruleType.Equals("TP_ASSIGN_RULE"))
                    {
                        string ruleExp = (rules[i] as ActSchemeRuleAssign).RuleExp;

                        Hashtable thresholdRule = RuleParseTools.ParseRuleExp(ruleExp);
                        string thresholdType = thresholdRule["THRESHOLD_TYPE"].ToString();//阈值类型
                        int thresholdValue = int.Parse(thresholdRule["THRESHOLD_VALUE"].ToString());//阈值 1,2

                        switch (thresholdType)
                        {
                            case "count"://计数
                                {
                                    if (countTodoListTasks >= thresholdValue)
                                    {
                                        return true;
                                    }
                                    break;
                                }
                            case "percent"://百分比
                                {
                                    // Integer percentage of the remaining tasks. Continuing the
                                    // example, 3 * 100 / 5 = 60, which passes a threshold of 60
                                    // but not 61.
                                    if (countTodoListTasks * 100 / countTasks >= thresholdValue)
                                    {
                                        return true;
                                    }
                                    break;
                                }
                            default:
                                // An unknown threshold type skips this rule and moves on to the
                                // next TP rule.
                                continue;
                        }
                        return false;
                    }
                }

                // Reached when the step has no TP rule with a count or percent type.
                return false;
            }
            catch (Exception ex)
            {
                Utility.WFExceptionHandler.Catch(ex);
                // Any failure is reported and answered with false, so an error never lets the step
                // move forward.
                return false;
            }
            finally
            {
                cSqlHelper.CommitTrans(instTrans);
                cSqlHelper.CommitTrans(schemeTrans);
            }
        }

        public bool IsStepCmplt(Guid schemeGuid, Int32 modelStepId, Int32 instanceID, Int32 taskBatchID, string curUserID)
        {
            // Completion of the step is decided by the shared AssignParser rule.
            return AssignParser.IsStepCmplt(schemeGuid, modelStepId, instanceID, taskBatchID, curUserID);
        }

        public ArrayList GetSubTransctor(Guid schemeGuid, Int32 modelStepId, Int32 instanceID, string curUserID, string formXml)
        {
            // A TP step yields no sub-transactors, so this returns an empty list every time.
            return new ArrayList();
        }
        #endregion
    }
}

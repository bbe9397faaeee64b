/*
 * Picks, from the candidates a step's base assignment rule yields, the one with the smallest
 * current workload, and tags every candidate with the result. GetTransactor reads the step's rules
 * from the scheme database, parses the BASE_ASSIGN_RULE expression, and gets candidate hashtables
 * from Transactor.InitUserInfo. It then counts, in the instance database, each candidate's
 * ActInstanceTaskTodoList rows with TaskState 1 and ActInstanceTaskHaveDone rows whose
 * TargetDateTime is today. These counts are summed per user in htbInfo, and the smallest total
 * gets TASK_STAT "1" while the rest get "2". Both transactions are obtained at the start and
 * committed in the finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine;
using Raltafen.Quarofen.WF.Engine.BLL;
using System.Globalization;
using Raltafen.Quarofen.WF.Engine.Entity;

namespace Raltafen.Quarofen.WF.Engine.AssignParser
{
    /// <summary>
    /// 描述工作量均衡分配类
    /// </summary>
    internal sealed class WorkloadAssignParser : IAssignParser
    {
        #region IAssignParser 成员

        /// <summary>
        /// 工作量均衡取办理人
        /// </summary>
        /// <param name="schemeGuid">流程方案GUID</param>
        /// <param name="modelStepId">节点序号</param>
        /// <param name="instanceID">流程实例序号</param>
        /// <param name="curUserID">当前用户GUID</param>
        public ArrayList GetTransactor(ArrayList appointUserID, Guid schemeGuid, int modelStepId, int instanceID, string curUserID, string formXml)
        {
            IDbTransaction iTransInst = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);   //获得工作流实例管理数据库的事务
            IDbTransaction iTransWF = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);   //获得工作流方案管理数据库的事务
            try
            {
                ArrayList alTmpRule = new ArrayList();
                ArrayList alTransactor = new ArrayList();

                //基础赋值（获取办理人信息和赋值公式）
                string _ruleExp = string.Empty;
                string _paramExp = string.Empty;

                //活动节点赋值规则
                alTmpRule = ActSchemeRuleAssign.SelectList(schemeGuid, modelStepId, iTransWF);

                #region 获得基础赋值办理人
                // Type matching ignores surrounding spaces and case. If several rules match, the
                // last one wins because each match overwrites _ruleExp; if none match, the empty
                // string is parsed.
                for (int i = 0; i < alTmpRule.Count; i++)
                {
                    if ((alTmpRule[i] as ActSchemeRuleAssign).AssignRuleType.Trim().ToUpper().Equals("BASE_ASSIGN_RULE"))
                    {
                        _ruleExp = (alTmpRule[i] as ActSchemeRuleAssign).RuleExp;
                    }
                }
                //参数赋值
                Hashtable htSeg = AssignParser.ParseRuleExp(_ruleExp);
                #endregion
                // Each candidate is a Hashtable keyed "USER_ID"; this list order decides ties
                // later.
                alTransactor = Transactor.InitUserInfo(schemeGuid, modelStepId, instanceID, htSeg, curUserID, formXml);

                string transactorIds = string.Empty;
                List<string> transactorIdList = new List<string>();
                Hashtable htbInfo = new Hashtable();
                // For three candidates this builds "@TransactorID0,@TransactorID1,@TransactorID2",
                // whose names line up with CreateIdParams by index. Every user starts at 0, so
                // users with no task rows keep a workload of 0.
                for (int i = 0; i < alTransactor.Count; i++)
                {
                    string paramName = "@TransactorID" + i.ToString(CultureInfo.InvariantCulture);
                    if (transactorIds.Length == 0)
                    {
                        transactorIds = paramName;
                    }
                    else
                    {
                        transactorIds = transactorIds + "," + paramName;
                    }
                    transactorIdList.Add((alTransactor[i] as Hashtable)["USER_ID"].ToString());

                    // Hashtable.Add throws on a duplicate user ID; the catch below then makes the
                    // whole call throw.
                    htbInfo.Add((alTransactor[i] as Hashtable)["USER_ID"].ToString(), 0);
                }


                #region 获得代办办理人
                // No candidate, no query: "IN()" is no SQL.
                if (alTransactor.Count == 0)
                {
                    return alTransactor;
                }

                //获取办理人的待办工作量
                string strTDGZL = "SELECT COUNT(*) AS CountTDWL,TransactorID FROM ActInstanceTaskTodoList " +
                "WHERE TaskState=1 AND TransactorID IN(" + transactorIds + ") GROUP BY TransactorID ORDER BY TransactorID";
                #endregion
                // Rows come back only for users with at least one matching task, and each row's
                // count replaces that user's 0.
                DataSet dsTDGZL = cSqlHelper.ExecuteDataset(iTransInst, CommandType.Text, strTDGZL, CreateIdParams(transactorIdList));
                foreach (DataRow dr in dsTDGZL.Tables[0].Rows)
                {
                    htbInfo[(String)dr["TransactorID"]] = Converter.ToInt32(dr["CountTDWL"]);

                }
                #region 获取办理人的已办且当天到达工作量
                string strHDGZL = "SELECT COUNT(*) AS CountHDWL,TransactorID FROM ActInstanceTaskHaveDone " +
                    "WHERE TransactorID IN(" + transactorIds + ") AND DATEDIFF(day,TargetDateTime,GETDATE())=0 GROUP BY TransactorID";
                #endregion
                // Today's count is added to the to-do count, so 2 to-do plus 3 today gives 5.
                // DATEDIFF(day, ...) = 0 compares calendar days against the database server's
                // GETDATE().
                DataSet dsHDGZL = cSqlHelper.ExecuteDataset(iTransInst, CommandType.Text, strHDGZL, CreateIdParams(transactorIdList));
                foreach (DataRow dr in dsHDGZL.Tables[0].Rows)
                {
                    htbInfo[(String)dr["TransactorID"]] = (int)htbInfo[(String)dr["TransactorID"]] + Converter.ToInt32(dr["CountHDWL"]);
                }
                #region 取工作量最少的那个
                // -1 marks "nothing picked yet", which works because counts are never negative.
                // The strict comparison gives ties to the earliest candidate: with totals A=3,
                // B=1, C=1, B is picked.
                int minGzl = -1;
                string transactorIdCorver = string.Empty;
                for (int i = 0; i < alTransactor.Count; i++)
                {
                    if (minGzl == -1 || minGzl > (int)htbInfo[(alTransactor[i] as Hashtable)["USER_ID"].ToString()])
                    {
                        transactorIdCorver = (alTransactor[i] as Hashtable)["USER_ID"].ToString();
                        minGzl = (int)htbInfo[(alTransactor[i] as Hashtable)["USER_ID"].ToString()];
                    }
                }
                // Every candidate is tagged, and the same Hashtable objects in alTransactor are
                // changed and returned.
                for (int i = 0; i < alTransactor.Count; i++)
                {
                    if ((alTransactor[i] as Hashtable)["USER_ID"].ToString().Equals(transactorIdCorver))
                    {
                        (alTransactor[i] as Hashtable)["TASK_STAT"] = "1";
                    }
                    else
                    {
                        (alTransactor[i] as Hashtable)["TASK_STAT"] = "2";
                    }

                }
                #endregion
                return alTransactor;
            }
            catch (Exception ex)
            {
                // Any failure is reported and thrown on.
                Utility.WFExceptionHandler.Catch(ex);
                throw;
            }
            finally
            {
                // Runs after the early return and after a rethrow as well, so both transactions
                // are committed on every exit.
                cSqlHelper.CommitTrans(iTransInst);
                cSqlHelper.CommitTrans(iTransWF);
            }
        }

        private static IDbDataParameter[] CreateIdParams(List<string> transactorIdList)
        {
            IDbDataParameter[] idParams = new IDbDataParameter[transactorIdList.Count];
            for (int i = 0; i < transactorIdList.Count; i++)
            {
                idParams[i] = cSqlHelper.NewSqlParameter("@TransactorID" + i.ToString(CultureInfo.InvariantCulture), transactorIdList[i]);
            }
            return idParams;
        }

        /// <summary>
        /// Pure delegation to the shared AssignParser logic; workload balancing plays no part here.
        /// </summary>
        public bool IsForward(Guid schemeGuid, int modelStepId, int instanceID,int taskBatchID, string curUserID,int handleType)
        {
            return AssignParser.IsForward(schemeGuid, modelStepId, instanceID, taskBatchID, curUserID, handleType);
        }

        public bool IsStepCmplt(Guid schemeGuid, int modelStepId, int instanceID, int taskBatchID, string curUserID)
        {
            return AssignParser.IsStepCmplt(schemeGuid, modelStepId, instanceID, taskBatchID, curUserID);
        }

        /// <summary>
        /// Returns a new empty list on every call and uses none of its arguments.
        /// </summary>
        public ArrayList GetSubTransctor(Guid schemeGuid, int modelStepId, int instanceID, string curUserID, string formXml)
        {
            ArrayList alTransactor = new ArrayList();
            return alTransactor;
        }
        #endregion
    }
}

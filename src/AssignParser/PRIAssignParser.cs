/*
 * Picks, among the candidates produced for a step, the one with the highest priority and marks it
 * differently from the rest. GetTransactor reads the step's rule assignments from the scheme
 * database and parses the base rule expression. It then asks Transactor.InitUserInfo for candidate
 * rows and queries Sys_users in the principle database for the highest priority among them. That
 * user's TASK_STAT is set to "1" and every other candidate's to "2". IsForward and IsStepCmplt
 * delegate to AssignParser unchanged, and GetSubTransctor always returns a new empty list.
 */
#region

using System.Collections;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine;
using Raltafen.Quarofen.WF.Engine.BLL;

#endregion

namespace Raltafen.Quarofen.WF.Engine.AssignParser
{
    /// <summary>
    /// 优先级分配规则解析器
    /// </summary>
    internal sealed class PRIAssignParser : IAssignParser
    {
        public PRIAssignParser()
        {
        }

        #region IAssignParser 成员

        /// <summary>
        /// 优先级分配方法
        /// </summary>
        /// <param name="appointUserID">指定处理人</param>
        /// <param name="schemeGuid">流程实例ID</param>
        /// <param name="modelStepId">流程实例步骤ID</param>
        /// <param name="instanceID">流程实例ID</param>
        /// <returns></returns>
        public ArrayList GetTransactor(ArrayList appointUserID, System.Guid schemeGuid, int modelStepId,
                                       int instanceID, string curUserID, string formXml)
        {
            // Both transactions are opened before the try so that the finally block commits them
            // on every exit: normal return, the early empty return, or a rethrown exception.
            IDbTransaction transPrinciple = cSqlHelper.GetTransByAlias(DataSource.DS_PRINCIPLE);
            IDbTransaction transScheme = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
            try
            {
                ArrayList alActSchemeRuleAssign = new ArrayList();
                ArrayList alTaskList = new ArrayList();
                string str_RuleExp = string.Empty;
                alActSchemeRuleAssign = ActSchemeRuleAssign.SelectList(schemeGuid, modelStepId, transScheme);
                // The loop does not stop at a match, so if several rows are BASE_ASSIGN_RULE the
                // last one's RuleExp wins; with none, str_RuleExp stays empty and that is what
                // gets parsed.
                for (int i = 0; i < alActSchemeRuleAssign.Count; i++)
                {
                    string equalFieldName = ((ActSchemeRuleAssign) alActSchemeRuleAssign[i]).AssignRuleType.Trim().ToUpper();
                    if (equalFieldName.Equals("BASE_ASSIGN_RULE"))
                    {
                        str_RuleExp = ((ActSchemeRuleAssign) alActSchemeRuleAssign[i]).RuleExp; // 取得规则表达式
                    }
                }
                Hashtable AssignParams = new Hashtable();
                AssignParams = AssignParser.ParseRuleExp(str_RuleExp);
                alTaskList = Transactor.InitUserInfo(schemeGuid, modelStepId,
                                                     instanceID, AssignParams, curUserID, formXml);
                string UserIDs = string.Empty;
                ArrayList userParams = new ArrayList();
                for (int i = 0; i < alTaskList.Count; i++)
                {
                    // Each candidate gets its own numbered parameter, so three candidates yield
                    // "@UserID0,@UserID1,@UserID2" and no user id is spliced into the SQL text.
                    string paramName = "@UserID" + i;
                    userParams.Add(cSqlHelper.NewSqlParameter(paramName, ((Hashtable) alTaskList[i])["USER_ID"].ToString()));
                    if (UserIDs.Length == 0)
                        UserIDs = paramName;
                    else
                        UserIDs = UserIDs + "," + paramName;
                }
                string curmaxPriorityUser = string.Empty;
                // No candidate, no query: "IN()" is no SQL.
                if (alTaskList.Count == 0)
                {
                    return alTaskList;
                }
                // Only the top row by priority is fetched; among users with equal priority, which
                // one comes first is not fixed by the ORDER BY.
                string sql = "SELECT TOP 1 * FROM Sys_users WHERE user_id IN(" + UserIDs +
                             ") ORDER BY priority DESC";
                DataSet ds = cSqlHelper.ExecuteDataset(transPrinciple, CommandType.Text, sql,
                                                       (IDbDataParameter[]) userParams.ToArray(typeof (IDbDataParameter)));
                // At most one row arrives because of TOP 1. If none of the candidate ids exists in
                // Sys_users, curmaxPriorityUser stays empty.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    curmaxPriorityUser = dr["user_id"].ToString();
                }

                // Every list entry whose USER_ID equals the chosen id gets "1", so a user listed
                // twice is marked twice; all other entries get "2".
                for (int i = 0; i < alTaskList.Count; i++)
                {
                    if (((Hashtable) alTaskList[i])["USER_ID"].ToString().Equals(curmaxPriorityUser))
                    {
                        ((Hashtable) alTaskList[i])["TASK_STAT"] = "1";
                    }
                    else
                    {
                        ((Hashtable) alTaskList[i])["TASK_STAT"] = "2";
                    }
                }
                return alTaskList;
            }
            catch (System.Exception ex)
            {
                // Any exception, including from the SQL, is reported and thrown on.
                Utility.WFExceptionHandler.Catch(ex);
                throw;
            }
            finally
            {
                cSqlHelper.CommitTrans(transPrinciple);
                cSqlHelper.CommitTrans(transScheme);
            }
        }

        /// <summary>
        /// 当前是否向前跳转
        /// </summary>
        /// <param name="schemeGuid">流程实例ID</param>
        /// <param name="modelStepId">实例步骤ID</param>
        /// <param name="instanceID">流程实例ID</param>
        /// <param name="taskBatchID">流程任务批次ID</param>
        /// <param name="curUserID"></param>
        /// <returns></returns>
        public bool IsForward(System.Guid schemeGuid, int modelStepId, int instanceID, int taskBatchID,
                              string curUserID, int handleType)
        {
            return AssignParser.IsForward(schemeGuid, modelStepId, instanceID, taskBatchID, curUserID, handleType);
        }

        /// <summary>
        /// 判断是否跳转主步骤
        /// </summary>
        /// <param name="schemeGuid">流程实例ID</param>
        /// <param name="modelStepId">实例步骤ID</param>
        /// <param name="instanceID">流程实例ID</param>
        /// <param name="taskBatchID">流程任务批次ID</param>
        /// <param name="curUserID"></param>
        /// <returns></returns>
        public bool IsStepCmplt(System.Guid schemeGuid, int modelStepId, int instanceID, int taskBatchID,
                                string curUserID)
        {
            return AssignParser.IsStepCmplt(schemeGuid, modelStepId, instanceID, taskBatchID, curUserID);
        }

        /// <summary>
        /// 取得子流程业务对象待处理人集合
        /// </summary>
        /// <param name="schemeGuid">方案id</param>
        /// <param name="modelStepId">步骤id</param>
        /// <param name="instanceID">流程实例id</param>
        /// <param name="curUserID">当前处理人id</param>
        /// <param name="formXml">业务表单xml</param>
        /// <returns>子流程业务对象待处理人集合</returns>
        public ArrayList GetSubTransctor(System.Guid schemeGuid, int modelStepId, int instanceID, string curUserID,
                                         string formXml)
        {
            return new ArrayList();
        }

        #endregion
    }
}

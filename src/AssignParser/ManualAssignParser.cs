/*
 * Chooses transactors for a manual assignment step. GetTransactor reads the step's rules from the
 * scheme database and takes the base rule's expression. It asks Transactor.InitUserInfo for the
 * candidate users, then marks each candidate with TASK_STAT "1" if the caller appointed them and
 * "2" otherwise. The forward and completion checks go straight to the shared AssignParser logic,
 * and no sub-transactors are ever produced.
 */
using System;
using System.Collections;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.Common;
using Raltafen.Quarofen.ScriptEngine;
using Raltafen.Quarofen.DAL;
using System.Data;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine.AssignParser
{
    /// <summary>
    /// 手工分派解析器
    /// </summary>
    sealed class ManualAssignParser : IAssignParser
    {
        public ManualAssignParser()
        {
        }

        #region IAssignParser 成员

        public ArrayList GetTransactor(ArrayList appointUserID, Guid schemeGuid, Int32 modelStepId, Int32 instanceID, string curUserID, string formXml)
        {
            // The scheme transaction is committed in the finally block, so it is committed whether
            // the method returns or throws.
            IDbTransaction schemeTrans = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);

            try
            {
                ArrayList rules = new ArrayList();
                ArrayList userList = new ArrayList();
                string baseRuleExp = string.Empty;

                rules = ActSchemeRuleAssign.SelectList(schemeGuid, modelStepId, schemeTrans);
                // If several rules have type BASE_ASSIGN_RULE, the last one read wins. If there is
                // none, an empty expression goes to ParseRuleExp.
                for (int i = 0; i < rules.Count; i++)
                {
                    if ((rules[i] as ActSchemeRuleAssign).AssignRuleType.Trim().ToUpper().Equals("BASE_ASSIGN_RULE"))
                        baseRuleExp = (rules[i] as ActSchemeRuleAssign).RuleExp;
                }

                //提取基本规则层次部分
                Hashtable baseRule = AssignParser.ParseRuleExp(baseRuleExp);

                userList = Transactor.InitUserInfo(schemeGuid, modelStepId, instanceID, baseRule, curUserID, formXml);

                // Membership is tested with ArrayList.Contains against the USER_ID string. A
                // candidate is therefore marked "1" only when appointUserID holds an equal string.
                for (int i = 0; i < userList.Count; i++)
                {
                    if (appointUserID.Contains((userList[i] as Hashtable)["USER_ID"].ToString()))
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
                // The error is reported through WFExceptionHandler and then rethrown as it was, so
                // callers still see the failure.
                throw;
            }
            finally
            {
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
            // Forwarding is decided by the shared AssignParser rule.
            return AssignParser.IsForward(schemeGuid, modelStepId, instanceID, taskBatchID, curUserID, handleType);
        }

        public bool IsStepCmplt(Guid schemeGuid, Int32 modelStepId, Int32 instanceID, Int32 taskBatchID, string curUserID)
        {
            return AssignParser.IsStepCmplt(schemeGuid, modelStepId, instanceID, taskBatchID, curUserID);
        }

        public ArrayList GetSubTransctor(Guid schemeGuid, Int32 modelStepId, Int32 instanceID, string curUserID, string formXml)
        {
            // A manual step yields no sub-transactors, so this returns an empty list every time.
            return new ArrayList();
        }
        #endregion
    }
}

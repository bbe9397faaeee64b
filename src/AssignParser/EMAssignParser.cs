using System;
using System.Collections;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.ExceptionManagement;
using Raltafen.Quarofen.WF.Engine.Definition;

namespace Raltafen.Quarofen.WF.Engine.AssignParser
{
	/// <summary>
	/// 解析方案某环节的办理人。
	/// </summary>
	internal class EMAssignParser : IAssignParser
	{
        ///<summary>
        ///构造函数
        ///</summary> 
        public EMAssignParser()
        {

        }

        #region IAssignParser 成员
        /// <summary>
        /// 解析方案某环节的办理人。
        /// </summary>
        public ArrayList GetTransactor(ArrayList appointUserID, Guid schemeGuid, int modelStepId, int instanceID, string curUserID, string formXml)
        {
            // The transaction is committed in the finally block, so it is committed both after a
            // normal return and after an exception has been reported.
            IDbTransaction tran = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);

            try
            {
                ArrayList actSchemeRuleAssignList = new ArrayList();
                ArrayList userList = new ArrayList();
                string ruleStrExp = String.Empty;

                //数据库中获得将要执行的规则表达式。
                actSchemeRuleAssignList = ActSchemeRuleAssign.SelectList(schemeGuid, modelStepId, tran);

                // The loop does not stop at the first match, so if several rows have type
                // BASE_ASSIGN_RULE the last one's RuleExp is used; if none match, ruleStrExp stays
                // String.Empty and is still passed to ParseRuleExp.
                for (int i = 0; i < actSchemeRuleAssignList.Count; i++)
                {
                    // Trim and ToUpper make the match ignore surrounding spaces and letter case,
                    // so a type stored as " base_assign_rule" also matches.
                    if (((ActSchemeRuleAssign)actSchemeRuleAssignList[i]).AssignRuleType.Trim().ToUpper().Equals("BASE_ASSIGN_RULE"))
                    {
                        ruleStrExp = ((ActSchemeRuleAssign)actSchemeRuleAssignList[i]).RuleExp;
                    }
                }

                Hashtable dr = AssignParser.ParseRuleExp(ruleStrExp);

                userList = Transactor.InitUserInfo(schemeGuid, modelStepId, instanceID, dr, curUserID, formXml);

                // Each user entry gets TASK_STAT "1" when its USER_ID string is found in
                // appointUserID and "2" otherwise; ArrayList.Contains compares with Equals, so an
                // entry only matches if appointUserID holds the ID as a string.
                for (int i = 0; i < userList.Count; i++)
                {
                    // Throws inside the try if a user entry has no USER_ID or appointUserID is
                    // null, and the method then throws on.
                    if (appointUserID.Contains(((Hashtable)userList[i])["USER_ID"].ToString()))
                    {
                        // 当前用户，就是被送审的用户

                        ((Hashtable)userList[i])["TASK_STAT"] = "1";
                    }
                    else
                    {
                        ((Hashtable)userList[i])["TASK_STAT"] = "2";
                    }
                }

                return userList;
            }
            catch (Exception ex)
            {
                // Any failure is reported and thrown on.
                Utility.WFExceptionHandler.Catch(ex);
                throw;
            }
            finally
            {
                cSqlHelper.CommitTrans(tran);
            }
        }

        public bool IsForward(Guid schemeGuid, int modelStepId,
            int instanceID, int taskBatchID, string curUserID, int handleType)
        {
            return AssignParser.IsForward(schemeGuid, modelStepId, instanceID, taskBatchID, curUserID, handleType);
        }


        public bool IsStepCmplt(Guid schemeGuid, int modelStepId, int instanceID, int taskBatchID, string curUserID)
        {
            IDbTransaction tran = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
            try
            {
                //步骤办理完成条件：
                //1.TaskState不为已办理，也不为系统自动办理，也不为待办理态（即已办理的人，送审的人会重新把办理状态置为待办理态）。
                //2.TaskState不为已办理，也不为系统自动办理，其办理人等于当前办理人（即已办理的人，办理人就是当前办理人）
                ArrayList list = ActInstanceTaskTodoList.SelectList(instanceID, taskBatchID, tran);
                // One row that is not Completed, Completed_Auto or Pending and whose trimmed
                // TransactorID differs from curUserID makes the step incomplete; an empty batch
                // returns true. The ID comparison is exact and case-sensitive, and curUserID
                // itself is not trimmed.
                for (int i = 0; i < list.Count; i++)
                {
                    if (((ActInstanceTaskTodoList)list[i]).TaskState != TaskStateEnum.Completed && ((ActInstanceTaskTodoList)list[i]).TaskState != TaskStateEnum.Completed_Auto && ((ActInstanceTaskTodoList)list[i]).TaskState != TaskStateEnum.Pending &&
                        !((ActInstanceTaskTodoList)list[i]).TransactorID.Trim().Equals(curUserID))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // An error, such as a null TransactorID, is reported and thrown on.
                Utility.WFExceptionHandler.Catch(ex);
                throw;
            }
            finally
            {
                // As in GetTransactor, the commit runs on both the success and the exception path.
                cSqlHelper.CommitTrans(tran);
            }
        }

        public ArrayList GetSubTransctor(Guid schemeGuid, int modelStepId, int instanceID, string curUserID, string formXml)
        {
            // Always returns a new empty list, whatever the arguments.
            return new ArrayList();
        }
        #endregion
    }
}

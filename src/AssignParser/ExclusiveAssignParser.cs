using System;
using System.Data;
using System.Collections;

using Raltafen.Quarofen.ExceptionManagement;
using Raltafen.Quarofen.WF.Engine.BLL;


namespace Raltafen.Quarofen.WF.Engine.AssignParser
{
	/// <summary>
	/// 唯一办理确定办理人
	/// </summary>
	internal sealed class ExclusiveAssignParser : IAssignParser
    {
		/// <summary>
		/// 初始化
		/// </summary>
        public ExclusiveAssignParser()
        {
        }

		/// <summary>
		/// 读取办理人
		/// </summary>
		/// <param name="appointUserID">指定的办理人</param>
		/// <param name="schemeGuid">方案Guid</param>
		/// <param name="modelStepId">步骤Id</param>
		/// <param name="instanceID">实例Id</param>
		/// <param name="curUserID">当前办理人</param>
        /// <param name="formXml">流程窗体表单数据xmldocument</param>
		/// <returns></returns>
		public ArrayList GetTransactor(ArrayList appointUserID, Guid schemeGuid, int modelStepId, int instanceID, string curUserID, string formXml)
		{
            // The rule lookup runs inside a transaction on the scheme data source, and the finally
            // block always commits it, whether or not an exception was thrown.
            IDbTransaction trans = DAL.cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
            try
            {                
                #region 获取规则表达式
                ArrayList rulesList = new ArrayList();
                ArrayList result = new ArrayList();
                string ruleExp = string.Empty;
                // If several rows have type BASE_ASSIGN_RULE, the loop keeps the last one's
                // expression. If there are none, an empty expression is passed to the parser.
                rulesList = ActSchemeRuleAssign.SelectList(schemeGuid,modelStepId,trans);
                for(int i=0; i < rulesList.Count; i ++)
                {
				    // The type is trimmed and upper-cased before comparing, so stored values such
				    // as " base_assign_rule" still match.
				    string ruleType = ((ActSchemeRuleAssign)rulesList[i]).AssignRuleType.Trim().ToUpper();
				    if (ruleType.Equals("BASE_ASSIGN_RULE"))
                    {
					    ruleExp = ((ActSchemeRuleAssign)rulesList[i]).RuleExp;
				    }
                }
                Hashtable ht = AssignParser.ParseRuleExp(ruleExp);
                #endregion

                #region 读配置表达式得到原集合中的 人员列表
                // Every returned handler row gets TASK_STAT set to "1". This state is what the
                // step driver later selects on when it raises task-created events.
                result = Transactor.InitUserInfo(schemeGuid,modelStepId,instanceID,ht,curUserID,formXml);
                for (int i = 0; i < result.Count; i++)
                {
                    ((Hashtable)result[i])["TASK_STAT"]="1";
                }
                #endregion

                return result;
            }
            catch (Exception ex)
            {
                // Any failure is reported and thrown on, as in the other parsers.
                Utility.WFExceptionHandler.Catch(ex);
                throw;
            }
            finally
            {
                DAL.cSqlHelper.CommitTrans(trans);
            }        
        }

		/// <summary>
		/// 手动发送下一步
		/// </summary>
		/// <param name="schemeGuid">方案Guid</param>
		/// <param name="modelStepId">步骤Id</param>
		/// <param name="instanceID">实例Id</param>
		/// <param name="taskBatchID">任务批次Id</param>
		/// <param name="curUserID">当前办理人</param>
		/// <param name="handleType">办理方式(1：前进，0：后退)</param>
		/// <returns></returns>
		public bool IsForward(Guid schemeGuid, int modelStepId, int instanceID, int taskBatchID, string curUserID, int handleType)
		{
			return AssignParser.IsForward(schemeGuid,modelStepId,instanceID,taskBatchID,curUserID,handleType);			
		}

		/// <summary>
		/// 判断步骤是否完成
		/// </summary>
		/// <param name="schemeGuid">方案Guid</param>
		/// <param name="modelStepId">步骤Id</param>
		/// <param name="instanceID">实例Id</param>
		/// <param name="taskBatchID">任务批次Id</param>
		/// <param name="curUserID">当前办理人</param>
		/// <returns></returns>
		public bool IsStepCmplt(Guid schemeGuid, int modelStepId, int instanceID, int taskBatchID, string curUserID)
		{
            // This reads the instance data source under its own transaction, which the finally
            // block commits whether the check passes or fails.
            IDbTransaction trans = DAL.cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
            try
            {
                ArrayList result = ActInstanceTaskTodoList.SelectList(instanceID, taskBatchID, trans);
                for (int i = 0; i < result.Count; i++)
                {
                    // The step counts as unfinished while another handler's task in this batch
                    // is in a state other than 2, 0 or -1. Tasks held by the current user are
                    // ignored, so the handler who claimed the task finishes the step by acting.
                    if ((((ActInstanceTaskTodoList)result[i]).TaskState != 2
                              &&
                              ((ActInstanceTaskTodoList)result[i]).TaskState != 0
                              &&
                              ((ActInstanceTaskTodoList)result[i]).TaskState != -1)
                             &&
                             (!((ActInstanceTaskTodoList)result[i]).TransactorID.Trim().Equals(curUserID)))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                // Any exception reports the step as not complete, so a database error blocks the
                // flow instead of advancing it.
                return false;
            }
            finally
            {
                DAL.cSqlHelper.CommitTrans(trans);
            }
		}

		/// <summary>
		/// 读取子流程办理人
		/// </summary>
		/// <param name="schemeGuid">方案Guid</param>
		/// <param name="modelStepId">步骤Id</param>
		/// <param name="instanceID">实例Id</param>
		/// <param name="curUserID">当前办理人</param>
        /// <param name="formXml">流程窗体表单数据xmldocument</param>
		/// <returns></returns>
		public ArrayList GetSubTransctor(Guid schemeGuid, int modelStepId, int instanceID, string curUserID, string formXml)
		{
			// Sub-flow handlers are not resolved by this parser. The result is always an empty
			// list.
			return new ArrayList();
		}
	}
}

using System;
using System.Data;
using System.Collections;

using Raltafen.Quarofen.ExceptionManagement;
using Raltafen.Quarofen.WF.Engine.BLL;


namespace Raltafen.Quarofen.WF.Engine.AssignParser
{
	/// <summary>
	/// 会签方式表达式
    /// 所有人办理都完成之后，下一个节点才能激活
	/// </summary>
    internal sealed class AndAssignParser : IAssignParser
    {
		/// <summary>
		/// 初始化
		/// </summary>
        public AndAssignParser()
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

            // The lookup uses the same transaction pattern as the exclusive parser: the scheme
            // data source, always committed in finally.
            IDbTransaction trans = DAL.cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
            try
            {
                #region 获取规则表达式
                ArrayList rulesList = new ArrayList();
                ArrayList result = new ArrayList();
                string ruleExp = string.Empty;
                // When several BASE_ASSIGN_RULE rows exist, the last one wins. With no matching
                // row, an empty expression reaches ParseRuleExp.
                rulesList = ActSchemeRuleAssign.SelectList(schemeGuid, modelStepId, trans);
                for (int i = 0; i < rulesList.Count; i++)
                {
                    string ruleType = ((ActSchemeRuleAssign)rulesList[i]).AssignRuleType.Trim().ToUpper();
                    if (ruleType.Equals("BASE_ASSIGN_RULE"))
                    {
                        ruleExp = ((ActSchemeRuleAssign)rulesList[i]).RuleExp;
                    }
                }
                Hashtable ht = AssignParser.ParseRuleExp(ruleExp);
                #endregion

                #region 读配置表达式得到原集合中的 人员列表
                // Every resolved handler gets TASK_STAT "1", so all joint signers start with an
                // open task at once.
                result = Transactor.InitUserInfo(schemeGuid, modelStepId, instanceID, ht, curUserID, formXml);
                for (int i = 0; i < result.Count; i++)
                {
                    ((Hashtable)result[i])["TASK_STAT"] = "1";
                }
                #endregion

                return result;
            }
            catch (Exception ex)
            {
                // A failure is reported and thrown on, not taken for a step with no handlers.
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
		/// <param name="handleType">办理方式(1:前进，0：后退)</param>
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
			// Completion is left to the shared AssignParser check. The joint-signing rule, that
			// every handler must finish before the next node activates, depends on that shared
			// logic.
			return AssignParser.IsStepCmplt(schemeGuid,modelStepId,instanceID,taskBatchID,curUserID);			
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
			// Sub-flow handlers are not resolved for joint signing. The result is always an empty
			// list.
			return new ArrayList();
		}		
	}
}

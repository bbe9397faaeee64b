/*
 * Finds which assignment rule types a scheme step uses, leaving out the base rule. WFFactory turns
 * that type list into an IAssignParser. Each public method then hands one question to the parser:
 * whether the step is complete, whether handling is a forward, who the transactors are, and who
 * the countersign transactors are. No state is kept, so every call reads the rule types again
 * within its own scheme-source transaction.
 */
using System;
using System.Data;
using System.Collections;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.AssignParser;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.WF.Engine.Definition;
using Raltafen.Quarofen.ExceptionManagement;
using Raltafen.Quarofen.Common;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 分派控制类。
	/// </summary>
	public class AssignController
	{
		public AssignController() 
		{
		}
		/// <summary>
        /// 获取指定类型的规则类型。	
        /// </summary>
        public ArrayList GetAssignRuleType(Guid schemeGuid,int modelStepId)
		{
			// The transaction is passed to ActSchemeRuleAssign.SelectList so the read runs inside
			// it. The finally block commits it even after the exception is rethrown.
			IDbTransaction trans = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);

            try
            {
                ArrayList assignRuleList = ActSchemeRuleAssign.SelectList(schemeGuid, modelStepId,  trans);
                ArrayList typeList = new ArrayList();

                for (int i = 0; i < assignRuleList.Count; i++)
                {
                    // Types are trimmed and upper-cased before the comparison and before being
                    // stored. For example, " base_assign_rule " is dropped and " and_assign_rule"
                    // becomes "AND_ASSIGN_RULE". Duplicate types are kept.
                    if (!((ActSchemeRuleAssign)assignRuleList[i]).AssignRuleType.Trim().ToUpper().Equals(RuleType.BASE_ASSIGN_RULE)) //基础分派规则
                    {
                        typeList.Add(((ActSchemeRuleAssign)assignRuleList[i]).AssignRuleType.Trim().ToUpper());
                    }
                }
                return typeList;
            }
            catch (Exception e)
            {
                // The error is reported and thrown on, so no caller reads a list that was not read.
                ExceptionManager.Handle(e);
                throw;
            }
            finally
            {
                cSqlHelper.CommitTrans(trans);
            }
		}

		//* waitingStep调用的步骤完成规则

		/// <summary>
		/// 检查跟踪信息设定步骤是否已经完成。
		/// </summary>
		public bool StepCmpltCall(Guid schemeGuid,int modelStepId,int instanceID,int taskBatchID,string curUserID)
		{
			ArrayList typeArray=GetAssignRuleType(schemeGuid,modelStepId);
			// The factory builds the parser from the filtered type list; its result is cast to
			// IAssignParser.
			IAssignParser parser=(IAssignParser)(new WFFactory().CreateAssignor(typeArray));
			return parser.IsStepCmplt(schemeGuid,modelStepId, instanceID, taskBatchID, curUserID);
		}

		//* 转发步骤确定
		/// <summary>
		/// 判断任务处理是转发
		/// </summary>
		public bool ForwardFlowCall(Guid schemeGuid,int modelStepId,int instanceID,int taskBatchID,string curUserID,int handleType)
		{
			ArrayList typeArray=GetAssignRuleType(schemeGuid,modelStepId);
			IAssignParser parser=(IAssignParser)(new WFFactory().CreateAssignor(typeArray));
			return parser.IsForward(schemeGuid,modelStepId,instanceID,taskBatchID,curUserID,handleType);
		}

		/// <summary>
		/// 获取参与者标识(ListString)。
		/// </summary>
		/// <param name="appointUserID"> List 指定的用户Id列表</param>
		/// <param name="formXml">表单数据</param>
		public ArrayList GetTransactorList(Guid schemeGuid,int modelStepId,int instanceID,string curUserID, ArrayList appointUserID,string formXml)
		{
			ArrayList typeArray=GetAssignRuleType(schemeGuid,modelStepId);
			ArrayList transactors=new ArrayList();

			IAssignParser parser=(IAssignParser)(new WFFactory().CreateAssignor(typeArray));
			// The empty list created above is replaced by the parser's list, and the tag insert
			// below changes that returned list.
			transactors=parser.GetTransactor(appointUserID,schemeGuid,modelStepId,instanceID,curUserID,formXml);
	
			// Index 0 gets a rule tag, so callers must skip the first element to reach the
			// transactors. One type gives its own name, as in ["AND_ASSIGN_RULE", user1, user2].
			// Two or more types give COMBINE_ASSIGN_RULE, and none gives UNDIFINED_ASSIGN_RULE.
			if (typeArray.Count==1)
			{
				transactors.Insert(0,typeArray[0]);
			}
			else if(typeArray.Count>1)
			{
				transactors.Insert(0,RuleType.COMBINE_ASSIGN_RULE);
			}
			else
			{
				transactors.Insert(0,RuleType.UNDIFINED_ASSIGN_RULE);
			}

			return transactors;
		}

		/// <summary>
		/// 获取会签参与者标识
		/// </summary>
		public ArrayList GetSubTransactor(Guid schemeGuid,int modelStepId,int instanceID,string curUserID,string formXml)
		{
			// Countersign lookups take no appointed users and add no tag, unlike
			// GetTransactorList.
			ArrayList typeArray=GetAssignRuleType(schemeGuid,modelStepId);
			IAssignParser parser=(IAssignParser)(new WFFactory().CreateAssignor(typeArray));
			return parser.GetSubTransctor(schemeGuid,modelStepId, instanceID, curUserID, formXml);
		}
	}
}

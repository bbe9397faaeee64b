/*
 * Assigns a step's candidates in a fixed cycle. Both lookups read the step's assignment rules from
 * the scheme database and build the candidate list from the base rule through
 * Transactor.InitUserInfo. They then mark only the user who is next in the cycle sequence as
 * active. GetTransactor starts at the first user of the sequence, while GetSubTransctor moves on
 * from the current user. The rollback and completion checks are passed straight to the shared
 * AssignParser helpers.
 */
using System;
using System.Collections;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine;
using Raltafen.Quarofen.WF.Engine.BLL;

using Raltafen.Quarofen.ExceptionManagement;

namespace Raltafen.Quarofen.WF.Engine.AssignParser
{
	internal sealed class CycleAssignParser : IAssignParser
	{
		public CycleAssignParser()
		{
		}

		/// <summary>
		/// Each candidate Hashtable gets TASK_STAT "1" if its USER_ID is the first id in the cycle
		/// sequence and "0" otherwise; appointUserID is not read.
		/// </summary>
		public ArrayList GetTransactor(ArrayList appointUserID,Guid schemeGuid, int modelStepId , int instanceID , string curUserID,string formXml)
		{
			IDbTransaction dbTransScheme = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
			try
			{
				ArrayList schemeRuleList = new ArrayList();
				ArrayList reListUserInfo = new ArrayList();
				string baseRuleExp=string.Empty;
				string cycleRuleExp=string.Empty;
				schemeRuleList=ActSchemeRuleAssign.SelectList(schemeGuid,modelStepId,dbTransScheme);
				for(int i=0;i<schemeRuleList.Count;i++)
				{
					// Rule types are matched after trimming and upper-casing. If several rows
					// share a type, the last one read wins, and a type that never appears leaves
					// its expression empty.
					string assignRule=(schemeRuleList[i] as ActSchemeRuleAssign).AssignRuleType.Trim().ToUpper();
					if(assignRule.Equals("BASE_ASSIGN_RULE"))
						baseRuleExp=(schemeRuleList[i] as ActSchemeRuleAssign).RuleExp;
					else if(assignRule.Equals("CYCLE_ASSIGN_RULE"))
						cycleRuleExp=(schemeRuleList[i] as ActSchemeRuleAssign).RuleExp;
				}
				Hashtable baseRuleInfo=AssignParser.ParseRuleExp(baseRuleExp);
				reListUserInfo=Transactor.InitUserInfo(schemeGuid,modelStepId,instanceID,baseRuleInfo,curUserID,formXml);
				string nexTransactorID=string.Empty;
				nexTransactorID=AssignParser.GetNextUserBySeq("",cycleRuleExp);
				for(int i=0;i<reListUserInfo.Count;i++)
				{
					// USER_ID is compared case-sensitively to the id from the sequence, which
					// ParseRuleExp lower-cased.
					if((reListUserInfo[i] as Hashtable)["USER_ID"].ToString().Equals(nexTransactorID))
					{
						(reListUserInfo[i] as Hashtable)["TASK_STAT"]="1";
					}
					else
					{
						(reListUserInfo[i] as Hashtable)["TASK_STAT"]="0";
					}
				}
				return reListUserInfo;
			}
			catch(Exception ex)
			{
				Utility.WFExceptionHandler.Catch(ex);
				// The error is reported and then rethrown, so callers never get a partial list;
				// finally still commits the scheme transaction.
				throw;
			}
			finally
			{
				cSqlHelper.CommitTrans(dbTransScheme);
			}
		}

		/// <summary>
		/// 判断是否能回退本活动
		/// </summary>
		/// <returns></returns>
		public bool IsForward(Guid schemeGuid,int modelStepId,int instanceID,int taskBatchID,string curUserID, int handleType)
		{
			return AssignParser.IsForward(schemeGuid,modelStepId,instanceID,taskBatchID,curUserID,handleType);
		}

		/// <summary>
		/// 判断环节是否完成
		/// </summary>
		/// <returns></returns>
		public bool IsStepCmplt(Guid schemeGuid, int modelStepId , int instanceID , int taskBatchID , string curUserID)
		{
			return AssignParser.IsStepCmplt(schemeGuid,modelStepId,instanceID,taskBatchID,curUserID);
		}

		/// <summary>
		/// 获取子流程执行用户
		/// </summary>
		/// <param name="schemeGuid">方案ID</param>
		/// <param name="modelStepId">环节映射ID</param>
		/// <param name="instanceID">环节实例ID</param>
		/// <param name="curUserID">当前处理用户ID</param>
		/// <returns></returns>
		public ArrayList GetSubTransctor(Guid schemeGuid, int modelStepId, int instanceID, string curUserID, string formXml)
		{
			IDbTransaction dbTransScheme = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
			try
			{
				ArrayList schemeRuleList = new ArrayList();
				ArrayList reListUserInfo = new ArrayList();
				string baseRuleExp=string.Empty;
				string cycleRuleExp=string.Empty;
				schemeRuleList=ActSchemeRuleAssign.SelectList(schemeGuid,modelStepId,dbTransScheme);
				for(int i=0;i<schemeRuleList.Count;i++)
				{
					string assignRule=(schemeRuleList[i] as ActSchemeRuleAssign).AssignRuleType.Trim().ToUpper();
					if(assignRule.Equals("BASE_ASSIGN_RULE"))
						baseRuleExp=(schemeRuleList[i] as ActSchemeRuleAssign).RuleExp;
					else if(assignRule.Equals("CYCLE_ASSIGN_RULE"))
						cycleRuleExp=(schemeRuleList[i] as ActSchemeRuleAssign).RuleExp;
				}
				Hashtable baseRuleInfo=AssignParser.ParseRuleExp(baseRuleExp);
				reListUserInfo=Transactor.InitUserInfo(schemeGuid,modelStepId,instanceID,baseRuleInfo,curUserID,formXml);
				string nexTransactorID=string.Empty;
				nexTransactorID=AssignParser.GetNextUserBySeq(curUserID,cycleRuleExp);
				for(int i=0;i<reListUserInfo.Count;i++)
				{
					if((reListUserInfo[i] as Hashtable)["USER_ID"].ToString().Equals(nexTransactorID))
					{
						(reListUserInfo[i] as Hashtable)["TASK_STAT"]="1";
					}
					else
					{
						(reListUserInfo[i] as Hashtable)["TASK_STAT"]="0";
					}
				}
				return reListUserInfo;
			}
			catch(Exception ex)
			{
				Utility.WFExceptionHandler.Catch(ex);
				throw;
			}
			finally
			{
				cSqlHelper.CommitTrans(dbTransScheme);
			}
		}
    }
}

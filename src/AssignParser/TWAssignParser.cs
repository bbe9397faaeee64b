/*
 * Picks a step's transactors by workload, where a user's load is their open to-do tasks plus the
 * tasks they finished today. From the candidates the base rule gives, it marks the threshold
 * number with the lowest load as active. IsForward uses the same threshold rule to decide whether
 * enough of a batch's tasks are still not rolled back. Both methods hold an instance and a scheme
 * transaction and commit both in finally. Completion is checked by the shared AssignParser helper,
 * and the sub-flow lookup returns an empty list.
 */
using System;
using System.Collections;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Utility;

using Raltafen.Quarofen.ExceptionManagement;

namespace Raltafen.Quarofen.WF.Engine.AssignParser
{
	internal sealed class TWAssignParser : IAssignParser
	{
		public TWAssignParser()
		{
		}

		/// <summary>
		/// 获取传递用户
		/// </summary>
		/// <returns></returns>
		public ArrayList GetTransactor(ArrayList appointUserID,Guid schemeGuid, int modelStepId , int instanceID , string curUserID,string formXml)
		{
			// Task counts come from the instance alias and assignment rules from the scheme alias,
			// so two transactions are opened; both are committed in finally whatever the outcome.
			IDbTransaction dbTransInstance = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
			IDbTransaction dbTransScheme = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
			try
			{
				ArrayList schemeRuleList = new ArrayList();
				ArrayList reListUserInfo = new ArrayList();
				string baseRuleExp=string.Empty;
				string thresholdRuleExp=string.Empty;
				string tdwlRuleExp=string.Empty;
				schemeRuleList=ActSchemeRuleAssign.SelectList(schemeGuid,modelStepId,dbTransScheme);
				string assignRule;
				Hashtable baseRuleInfo;
				for(int i=0;i<schemeRuleList.Count;i++)
				{
					// Only BASE_ASSIGN_RULE and TW_ASSIGN_RULE rows are used, and for each of them
					// the last row read wins.
					assignRule=(schemeRuleList[i] as ActSchemeRuleAssign).AssignRuleType.Trim().ToUpper();
					if(assignRule.Equals("BASE_ASSIGN_RULE"))
						baseRuleExp=(schemeRuleList[i] as ActSchemeRuleAssign).RuleExp;
					else if(assignRule.Equals("TW_ASSIGN_RULE"))
						thresholdRuleExp=(schemeRuleList[i] as ActSchemeRuleAssign).RuleExp;
				}

				baseRuleInfo=AssignParser.ParseRuleExp(baseRuleExp);
				reListUserInfo=Transactor.InitUserInfo(schemeGuid,modelStepId,instanceID,baseRuleInfo,curUserID,formXml);

				#region Obtain all the transactors'id
				string transactorString=string.Empty;
				ArrayList transactorIDList=new ArrayList();
				Hashtable userInfo=new Hashtable();
				for(int i=0;i<reListUserInfo.Count;i++)
				{
					// Builds a placeholder list such as
					// "@TransactorID0,@TransactorID1,@TransactorID2" for the IN clause.
					// BuildTransactorParameters creates the matching parameters by the same index,
					// so the two must stay in the same order.
					string paramName="@TransactorID"+i.ToString();
					if(transactorString.Length==0)
					{
						transactorString=paramName;
					}
					else
					{
						transactorString=transactorString+","+paramName;
					}
					transactorIDList.Add((reListUserInfo[i] as Hashtable)["USER_ID"].ToString());

					// Every candidate starts with a load of 0. A duplicate USER_ID makes Add
					// throw, and the method then throws on.
					userInfo.Add((reListUserInfo[i] as Hashtable)["USER_ID"].ToString(), 0);
				}
				#endregion

				#region Analyse the threshold assign's rule exp
				Hashtable thresholdRule = RuleParseTools.ParseRuleExp(thresholdRuleExp);
				string thresholdType = thresholdRule["THRESHOLD_TYPE"].ToString();
				// THRESHOLD_TYPE and THRESHOLD_VALUE must both be present and the value must be an
				// integer. Otherwise the method throws.
				int thresholdValue = int.Parse(thresholdRule["THRESHOLD_VALUE"].ToString());

				// A percent threshold becomes a head count by integer division, rounding down: 50
				// percent of 5 candidates gives 250/100 = 2, and 10 percent of 5 gives 0. Any
				// other type keeps the value as a count.
				if (thresholdType.Equals("percent"))
				{
					thresholdValue = thresholdValue * reListUserInfo.Count / 100;
				}
				#endregion

				#region Query all the Unsettled Task List
				// No candidate, no query: "IN()" is no SQL.
				if(reListUserInfo.Count==0)
				{
					return reListUserInfo;
				}
				// Counts each candidate's to-do tasks with TaskState 1; candidates without rows
				// keep their starting load of 0.
				string sql1 = "SELECT COUNT(*) AS CountTDWL,TransactorID FROM ActInstanceTaskTodoList " 
						  + "WHERE TaskState=1 AND TransactorID IN("+ transactorString +") "
						  + "GROUP BY TransactorID ORDER BY TransactorID";
				DataSet dsTDWL = cSqlHelper.ExecuteDataset(dbTransInstance,CommandType.Text, sql1, BuildTransactorParameters(transactorIDList));
				foreach(DataRow dr in dsTDWL.Tables[0].Rows)
				{
					userInfo[dr["TransactorID"]]=Converter.ToInt32(dr["CountTDWL"]);
				}
				#endregion

				#region Query all the Done Task List
				// Adds the tasks finished on the database server's current calendar day (DATEDIFF
				// by day equals 0) to each candidate's load.
				sql1="SELECT COUNT(*) AS CountHDWL,TransactorID FROM ActInstanceTaskHaveDone " 
						   + "WHERE TransactorID IN("+ transactorString +") AND DATEDIFF(day,TargetDateTime,GETDATE())=0 "
						   + "GROUP BY TransactorID";
				DataSet dsHDWL = cSqlHelper.ExecuteDataset(dbTransInstance,CommandType.Text, sql1, BuildTransactorParameters(transactorIDList));
				foreach(DataRow dr in dsHDWL.Tables[0].Rows)
				{
					userInfo[dr["TransactorID"]]=(int)userInfo[dr["TransactorID"]] + Converter.ToInt32(dr["CountHDWL"]);
				}
				#endregion

				#region Calculate Begin!!Put all the left Tasks to the least person's Task List
				int leastTaskNum=-1;
				string leastTaskPersonID=string.Empty;
				ArrayList leastTaskUserIDArray = new ArrayList();
				// Runs thresholdValue rounds, and each round picks the lowest-load candidate not
				// yet picked, then sets it to -1 so later rounds skip it. Because the test is >=,
				// a tie goes to the later candidate in list order. Example with loads A=3, B=1,
				// C=1 and a threshold of 2: round one ends on C and round two on B. A threshold of
				// 0 or less picks nobody, so every candidate gets "2".
				for(int i=0;i<thresholdValue;i++)
				{
					for(int j=0;j<reListUserInfo.Count;j++)
					{
						string personID=(reListUserInfo[j] as Hashtable)["USER_ID"].ToString();
						if ((leastTaskNum==-1 || leastTaskNum>=(int)userInfo[personID]) && (int)userInfo[personID]!=-1)
						{
							leastTaskPersonID=personID;
							leastTaskNum=(int)userInfo[personID];
						}
					}

					leastTaskUserIDArray.Add(leastTaskPersonID);
					userInfo[leastTaskPersonID]=-1;
					leastTaskNum=-1;
				}

				for(int i=0;i<reListUserInfo.Count;i++)
				{
					if (leastTaskUserIDArray.Contains((reListUserInfo[i] as Hashtable)["USER_ID"].ToString()))
					{
						(reListUserInfo[i] as Hashtable)["TASK_STAT"]="1";
					}
					else
					{
						(reListUserInfo[i] as Hashtable)["TASK_STAT"]="2";
					}
				}
				#endregion

				return reListUserInfo;
			}
			catch(Exception ex)
			{
				WFExceptionHandler.Catch(ex);
				// Any failure is thrown on, so it is not taken for an empty candidate list.
				throw;
			}
			finally
			{
				cSqlHelper.CommitTrans(dbTransInstance);
				cSqlHelper.CommitTrans(dbTransScheme);
			}
		}

		private static IDbDataParameter[] BuildTransactorParameters(ArrayList transactorIDList)
		{
			IDbDataParameter[] parameters = new IDbDataParameter[transactorIDList.Count];
			for(int i=0;i<transactorIDList.Count;i++)
			{
				parameters[i]=cSqlHelper.NewSqlParameter("@TransactorID"+i.ToString(),transactorIDList[i]);
			}
			return parameters;
		}


		/// <summary>
		/// 判断是否能回退本活动
		/// </summary>
		/// <returns></returns>
		public bool IsForward(Guid schemeGuid,int modelStepId,int instanceID,int taskBatchID,string curUserID, int handleType)
		{
			IDbTransaction dbTransInstance = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
			IDbTransaction dbTransScheme = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
			try
			{
				#region 取办件总数
				// Counts all tasks in this instance and batch. A total of 0 returns false, which
				// also keeps the percent test below from dividing by zero.
				string sql="SELECT COUNT(*) AS CountTasks FROM ActInstanceTaskTodoList " 
						 + "WHERE ActivityInstanceID=@ActivityInstanceID AND ActivityTaskBatchID=@ActivityTaskBatchID";
				DataSet dsCount=cSqlHelper.ExecuteDataset(
									dbTransInstance,
									CommandType.Text,
									sql,
									cSqlHelper.NewSqlParameter("@ActivityInstanceID",instanceID),
									cSqlHelper.NewSqlParameter("@ActivityTaskBatchID",taskBatchID));
				DataRow drCount=dsCount.Tables[0].Rows[0];
				int countTasks=Converter.ToInt32(drCount["CountTasks"]);
				if (countTasks==0)
				{
					return false;
				}
				#endregion

				#region 取环节待办列表中其他人的已退回任务数
				sql="SELECT COUNT(*) AS CountBwdTasks FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@ActivityInstanceID "
						 + "AND ActivityTaskBatchID=@ActivityTaskBatchID AND TransactorID<>@TransactorID AND TaskState=-1";
				DataSet dsBwdTasksCount=cSqlHelper.ExecuteDataset(
											dbTransInstance,
											CommandType.Text,
											sql,
											cSqlHelper.NewSqlParameter("@ActivityInstanceID",instanceID),
											cSqlHelper.NewSqlParameter("@ActivityTaskBatchID",taskBatchID),
											cSqlHelper.NewSqlParameter("@TransactorID",curUserID));
				DataRow drBwdTasksCount=dsBwdTasksCount.Tables[0].Rows[0];
				int countBwdTasks=Converter.ToInt32(drBwdTasksCount["CountBwdTasks"]);
				// A handleType of -1 also counts the current user's own rollback, since the query
				// leaves out that user's tasks.
				if (handleType==-1)
				{
					countBwdTasks++;
				}
				#endregion

				#region 阈值判断
				// Example: 5 tasks, 1 rolled back by others, handleType -1 makes 2 rolled back and
				// 3 not. A count threshold of 3 gives true. A percent threshold of 60 gives 300/5
				// = 60, also true, while 70 gives false.
				int countNotBwdTasks=countTasks-countBwdTasks;
				ArrayList schemeRuleList=ActSchemeRuleAssign.SelectList(schemeGuid,modelStepId,dbTransScheme);
				for(int i=0;i<schemeRuleList.Count;i++)
				{
					string assignRule=(schemeRuleList[i] as ActSchemeRuleAssign).AssignRuleType.Trim().ToUpper();
					// The first TW_ASSIGN_RULE whose type is count or percent decides the result.
					// Other types fall through to later rules, and if none decides, the method
					// returns false.
					if(assignRule.Equals("TW_ASSIGN_RULE"))
					{
						string thresholdRuleExp=(schemeRuleList[i] as ActSchemeRuleAssign).RuleExp;

						#region 阈值规则
						Hashtable thresholdRule = RuleParseTools.ParseRuleExp(thresholdRuleExp);
						string thresholdType = thresholdRule["THRESHOLD_TYPE"].ToString();
						int thresholdValue = int.Parse(thresholdRule["THRESHOLD_VALUE"].ToString());

						switch(thresholdType)
						{
							case "count":
								if (countNotBwdTasks>=thresholdValue) return true;
								return false;
							case "percent":
								if (countNotBwdTasks*100/countTasks>=thresholdValue) return true;
								return false;
						}
						#endregion
					}
				}
				#endregion

				return false;
			}
			catch(Exception ex)
			{
				WFExceptionHandler.Catch(ex);
				// Errors are reported and read as "cannot roll back".
				return false;
			}
			finally
			{
				cSqlHelper.CommitTrans(dbTransInstance);
				cSqlHelper.CommitTrans(dbTransScheme);
			}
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
		/// 获取子流程传递用户
		/// </summary>
		/// <param name="schemeGuid">方案ID</param>
		/// <param name="modelStepId">环节映射ID</param>
		/// <param name="instanceID">环节实例ID</param>
		/// <param name="curUserID">当前处理用户ID</param>
		/// <returns></returns>
		public ArrayList GetSubTransctor(Guid schemeGuid, int modelStepId, int instanceID, string curUserID, string formXml)
		{
			// Always returns an empty list; no sub-flow transactor is assigned here.
			return new ArrayList();
		}
    }
}

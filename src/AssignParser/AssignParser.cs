/*
 * Holds the static helpers the assignment parsers share. Two of them check whether a step may be
 * rolled back and whether it is complete, reading the instance to-do table inside an
 * instance-database transaction that is committed in finally on every path. The others turn a rule
 * string into a table with upper-cased keys and find the next user in a cycle sequence.
 */
using System;
using System.Collections;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.BLL;

using Raltafen.Quarofen.ExceptionManagement;

namespace Raltafen.Quarofen.WF.Engine.AssignParser
{
	internal class AssignParser
	{
		public AssignParser()
		{
		}

		#region APIs

		/// <summary>
		/// 获取传递用户
		/// </summary>
		/// <returns></returns>
		public static ArrayList GetTransactor(ArrayList appointUserID,Guid schemeGuid, int modelStepId , int instanceID , string curUserID,string formXml)
		{
			// Always returns an empty list; none of the arguments are read.
			return new ArrayList();
		}

	
		/// <summary>
		/// 判断是否能回退本活动
		/// </summary>
		/// <returns></returns>
		public static bool IsForward(Guid schemeGuid,int modelStepId,int instanceID,int taskBatchID,string curUserID, int handleType)
		{
			// Only handleType 1 is checked; any other value returns false without a query.
			if (handleType==1)
			{   //待办任务可以回退
				IDbTransaction dbTrans = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
				try
				{
					// Any task in this instance and batch that another transactor holds with
					// TaskState -1 blocks the rollback; a count of 0 allows it.
					string sql="SELECT COUNT(*) AS CountBwdTasks FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@ActivityInstanceID "
						 + "AND ActivityTaskBatchID=@ActivityTaskBatchID AND TransactorID<>@TransactorID AND TaskState=-1";
					DataSet ds=cSqlHelper.ExecuteDataset(
						dbTrans,
						CommandType.Text,
						sql,
						cSqlHelper.NewSqlParameter("@ActivityInstanceID",instanceID),
						cSqlHelper.NewSqlParameter("@ActivityTaskBatchID",taskBatchID),
						cSqlHelper.NewSqlParameter("@TransactorID",curUserID));
					DataRow dr=ds.Tables[0].Rows[0];
					if (System.Convert.ToInt32(dr["CountBwdTasks"])>0) return false;
					return true;
				}
				catch(Exception ex)
				{
					ExceptionManager.Handle(ex);
					// Errors go to ExceptionManager and are read as "cannot roll back".
					return false;
				}
				finally
				{
					cSqlHelper.CommitTrans(dbTrans);
				}
			}
			return false;
		}


		/// <summary>
		/// 判断环节是否完成
		/// </summary>
		/// <returns></returns>
		public static bool IsStepCmplt(Guid schemeGuid, int modelStepId , int instanceID , int taskBatchID , string curUserID)
		{
			IDbTransaction dbTrans = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
			try
			{
				ArrayList taskInfoList = ActInstanceTaskTodoList.SelectList(instanceID,taskBatchID,dbTrans);
				// An empty task list counts as complete. TransactorID is trimmed so padded
				// database values still match curUserID, and the comparison is case-sensitive.
				for(int i=0;i<taskInfoList.Count;i++)
				{
					// The step is incomplete while another user's task is in a state other than 2
					// or -1.
					if( ((taskInfoList[i] as ActInstanceTaskTodoList).TaskState!=2 
						&& (taskInfoList[i] as ActInstanceTaskTodoList).TaskState!=-1)
						&& !(taskInfoList[i] as ActInstanceTaskTodoList).TransactorID.Trim().Equals(curUserID) )
					{
						return false;
					}
				}
				return true;
			}
			catch(Exception ex)
			{
				ExceptionManager.Handle(ex);
				return false;
			}
			finally
			{
				cSqlHelper.CommitTrans(dbTrans);
			}
		}

		#endregion

		#region Common Process

		/// <summary>
		/// 解析规则表达式
		/// </summary>
		/// <param name="ruleExp"></param>
		/// <returns></returns>
		public static Hashtable ParseRuleExp(string ruleExp)
		{
			Hashtable resultRule = new Hashtable();
			// Each '|' segment is split on '=', and keys are upper-cased and values lower-cased.
			// Text after a second '=' is dropped, a segment without '=' throws, and a repeated key
			// throws from Hashtable.Add. Example: "Threshold_Type=Count|THRESHOLD_VALUE=3" gives
			// THRESHOLD_TYPE→count and THRESHOLD_VALUE→3.
			string[] sub_exp=ruleExp.Split('|');
			for(int i=0;i<sub_exp.Length;i++)
			{
				string[] keyValue=sub_exp[i].Split('=');
				resultRule.Add(keyValue[0].ToUpper(),keyValue[1].ToLower());
			}
			return resultRule;
		}

		/// <summary>
		/// 获取传递用户
		/// </summary>
		/// <returns></returns>
		public static string GetNextUserBySeq(string curUserId,string cycleRuleExp)
		{
			System.Collections.Hashtable cycleRule = AssignParser.ParseRuleExp(cycleRuleExp);			
			// Drops the first and last character of USER_SEQ, so "[u1,u2,u3]" becomes "u1,u2,u3";
			// a missing USER_SEQ key throws. ParseRuleExp lower-cased the value, so the ids
			// compared below are lower-case.
			string seq=cycleRule["USER_SEQ"].ToString().Substring(1,cycleRule["USER_SEQ"].ToString().Length-2);
			string[] userseq=seq.Split(',');
			if(curUserId=="") 
				return userseq[0];
			else
			{
				// With the sequence u1,u2,u3, curUserId "" gives u1 and u1 gives u2. u3 (the last)
				// or an id not in the sequence gives "", so the cycle does not wrap.
				for(int i=0;i<userseq.Length;i++)
					if(userseq[i].Equals(curUserId) && i!=(userseq.Length-1))
					{
						return userseq[i+1];
					}
				return "";
			}
		}
		#endregion
	}
}

using System;
using System.Collections;
using System.Data;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine.RoutinRouter {
	//路由工具
	internal class RouterUtility
	{
		public RouterUtility()
		{
		}

		/// <summary>
		/// 查询nexStepID的所有上游环节
		/// </summary>
		/// <param name="nextStepID">目标环节标识</param>
		/// <param name="allPrev">目标环节的上游环节标识集合</param>
		/// <returns>目标环节的上游环节标识集合</returns>
		public static ArrayList FindAllPrevSteps(Guid modelGuid,int nextStepID,ref ArrayList allPrev)
		{
			// One transaction is opened per call, and each recursive call opens its own.
			IDbTransaction trans = cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);
			try
			{
				// Returns the direct predecessors of nextStepID in the model.
				ArrayList stepList = cActivityModelSteps.SelectListPrev(modelGuid,nextStepID,trans);
				for (int inx=0;inx<stepList.Count;inx++)
				{
					int key =((cActivityModelSteps)stepList[inx]).ActivityModelStepId;
					// The Contains check stops cycles in the model from recursing forever; a step
					// already seen is not visited again.
					if (!allPrev.Contains(key))
					{
						allPrev.Add(key);
						// allPrev is shared by ref, so the recursion already adds to the same list
						// and this merge finds nothing new.
						ArrayList temp = FindAllPrevSteps(modelGuid,key,ref allPrev);
						for (int index=0;index<temp.Count;index++)
						{
							if (!allPrev.Contains(temp[index]))
								allPrev.Add(temp[index]);
						}
					}
				}
				// The result is the caller's list itself, so callers should pass an empty list to
				// get only this step's ancestors.
				return allPrev;
			}
			catch(Exception ex)
			{
				// A failure is reported and thrown on, so no caller goes on with a partial list;
				// the finally block then still runs its commit.
				Utility.WFExceptionHandler.Catch(ex);
				cSqlHelper.RollbackTrans(trans);
				throw;
			}
			finally
			{
				cSqlHelper.CommitTrans(trans);
			}
		}
	}
}

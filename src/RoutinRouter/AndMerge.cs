/*
 * Routes an AND-merge point of a workflow model: the constructor fixes the model and scheme GUIDs,
 * the current step, the side-branch steps, the side connector and a direction flag, and the three
 * methods read only those values plus the database. GetRetreatSteps lists the preceding steps a
 * step may return to, GetStartupSteps lists the side steps to start when Direction is true, and
 * IsConverged counts the instance's open tasks on the merging branches to decide whether the join
 * may proceed. Database failures in GetRetreatSteps and IsConverged go to WFExceptionHandler and
 * become an empty list or false.
 */
namespace Raltafen.Quarofen.WF.Engine.RoutinRouter
{

	using System;
	using System.Collections;
    using Raltafen.Quarofen.WF.Engine.BLL;
    using Raltafen.Quarofen.WF.Engine.Entity;
    using Raltafen.Quarofen.WF.Engine.Utility;
    using Raltafen.Quarofen.DAL.SQL;
	
	/// <summary>
	/// 并汇聚分支的路由.
	/// </summary>
	internal class AndMerge : IRoutinRouter
	{
		#region 字段定义
		private Guid priModelGuid = Guid.Empty;
		private Guid priSchemeGuid = Guid.Empty;
		private int priCurStepId;
		private IList priSideSteps = new ArrayList();
		private bool priDirection;
		private int priSideConnectorId;
		#endregion
				
		/// <summary>
		/// 
		/// </summary>
		/// <param name="modelGuid">模型GUID</param>
		/// <param name="schemeGuid">方案GUID</param>
		/// <param name="curStepId">当前步骤ID</param>
		/// <param name="sideSteps">副线的步骤集合</param>
		/// <param name="sideConnectorId">副线的出口</param>
		/// <param name="direction">汇聚副线的方向</param>
		public AndMerge(Guid modelGuid, Guid schemeGuid, int curStepId, IList sideSteps, int sideConnectorId, bool direction)
		{
			this.priModelGuid = modelGuid;
			this.priSchemeGuid = schemeGuid;
			this.priCurStepId = curStepId;
			this.priSideSteps = sideSteps;
			this.priSideConnectorId = sideConnectorId;
			this.priDirection = direction;
		}
		
		#region IRoutinRouter 成员
		/// <summary>
		/// 分支字节道的岔口
		/// </summary>
		public int SideConnectorId
		{
			get{return this.priSideConnectorId;}
		}

		/// <summary>
		/// 模型GUID
		/// </summary>
		public System.Guid ModelGuid
		{
			get{return this.priModelGuid;}
		}

		/// <summary>
		/// 方案GUID
		/// </summary>
		public System.Guid SchemeGuid
		{
			get{return this.priSchemeGuid;}
		}

		/// <summary>
		/// 副分支上游的审批或者处理步骤
		/// </summary>
		public IList SideSteps
		{
			get{return this.priSideSteps;}
		}

		/// <summary>
		/// 当前步骤ID
		/// </summary>
		public int CurStepId
		{
			get{return this.priCurStepId;}
		}

		/// <summary>
		/// 主线的路由方向
		/// </summary>
		public bool Direction
		{
			get{return this.priDirection;}
		}

		/// <summary>
		/// 获取回退时候的目标步骤
		/// </summary>
		/// <param name="modelGuid">模型GUID</param>
		/// <param name="modelStepId">目标步骤ID</param>
		/// <param name="instanceID">实例ID</param>
		/// <returns>步骤ID集合</returns>
		public IList GetRetreatSteps(Guid modelGuid, int modelStepId, int instanceID)
		{
			try
			{
				// Of the preceding steps, only those whose ActionName, trimmed and lowercased, is
				// "voidstep" are returned; start, invoke and every other kind are dropped, so the
				// result may be empty.
				IList steps =ActivityModelStepsBLL.SelectPrev(modelGuid,modelStepId);
				ArrayList retVal = new ArrayList();
				for(int i=0;i<steps.Count;i++)
				{
					ActivityModelStepsInfo step =(ActivityModelStepsInfo) steps[i];
					switch(step.ActionName.Trim().ToLower())
					{
						case "startstep":
							break;
						case "invokestep":
							break;
						case "voidstep":
							retVal.Add(step.ActivityModelStepId);
							break;
						default:
							break;
					}
				}
			
				return retVal;
			}
			catch(Exception ex)
			{
				// Any failure yields an empty list, which callers see the same as having no
				// targets.
				WFExceptionHandler.Catch (ex);
				return new ArrayList();
			}
		}

		/// <summary>
		/// 获得汇聚分支中即将追加执行的步骤集合
		/// </summary>
		/// <param name="formXML">传递的表单XML</param>
		/// <param name="isPretreatment">是否为预处理状态</param>
		/// <param name="appointStepID">需要指派处理人的步骤集合</param>
		/// <returns>汇聚分支中待启动执行的步骤</returns>
		public IList GetStartupSteps(ArrayList appointStepID, string formXML, bool isPretreatment)
		{
			IList steps = new ArrayList();
			// When Direction is false no side step is started at all.
			if(this.priDirection)
			{
				for(int i=0;i<this.priSideSteps.Count;i++)
				{
					ActivityModelStepsInfo step = this.priSideSteps[i] as ActivityModelStepsInfo;
					// Action names are compared after trimming and lowercasing, so "VoidStep "
					// also matches and is skipped.
					if(step.ActionName.Trim().ToLower().Equals("voidstep"))
						continue;
					if(step.ActionName.Trim().ToLower().Equals("autostep"))
					{//是机器步骤(自动步骤)
						if(isPretreatment)
						{//预处理状态
							//添加判断，这个动作在预处理阶段确保用户不可见
							IList stepAuto = ActSchemeStepAutoBLL.SelectByStepId(this.priSchemeGuid,step.ActivityModelStepId);
							// Only the first auto-step row is read; an empty result throws, and
							// since this method has no catch, the exception reaches the caller.
							ActSchemeStepAutoInfo autoStep = (ActSchemeStepAutoInfo)stepAuto[0];
							if(autoStep.IsVisible == true)
							{
								steps.Add(step);
							}
						}
						else
						{//运行状态
							// Outside pretreatment an auto step is always added, whatever its
							// IsVisible value.
							steps.Add(step);
						}
					}
					else
					{
						steps.Add(step);
					}
				}
				return steps;
			}
			else
			{
				return new ArrayList();
			}
		}

		/// <summary>
		/// 判断是否通过进入汇聚点
		/// </summary>
		/// <param name="instanceID">实例ID</param>
		/// <param name="isPretreatment">是否为预处理状态</param>
		/// <returns>是否可以执行</returns>
		public bool IsConverged(int instanceID, bool isPretreatment)
		{
			try
			{
				// If the side connector is not found, the method falls through to return false.
				IList l = ActivityConnectorBLL.SelectByConnectorID(this.priModelGuid,this.priSideConnectorId);
				if(l.Count > 0)
				{//如果是可以提交的情况
					//获得并汇聚岔口的出口
					ActivityConnectorInfo connector =(ActivityConnectorInfo)l[0];
					ArrayList parallelSteps = new ArrayList();
					//从出口回溯并节点的汇聚分支看还有多少步骤
					RouterUtility.FindAllPrevSteps(this.priModelGuid, int.Parse(connector.NextSteps),ref parallelSteps);
					if(parallelSteps.Count == 0)
					{
						// No upstream steps means nothing to wait for, so the join passes at once.
						return true;
					}
					// Joins the step ids with commas for the IN filter, e.g. [4, 5, 6] becomes
					// "4,5,6".
					string ids = parallelSteps[0].ToString();
					for(int m=1;m<parallelSteps.Count;m++)
					{
						ids +=","+parallelSteps[m].ToString();
					}
					SelectSQL sq = new SelectSQL();
					sq.DataBaseAlias = DataSource.DS_INSTANCE;
					sq.SelectFromTable("ViewTaskTodoProp");
					sq.AddWhere("ActivityInstanceID",instanceID);
					sq.AddWhere("TaskState",1);
					sq.AddWhere("ActivityModelStepId",Comparison.IN,ids);
					int count = sq.ExecuteCount();
					// Pretreatment passes only when exactly one matching task with TaskState 1
					// remains, the run state only when none remain; e.g. a count of 1 passes
					// pretreatment but fails in the run state.
					if((isPretreatment == true && count == 1)
						|| (isPretreatment == false && count == 0))
					{
						return true;
					}
				}
				return false;
			}
			catch(Exception ex)
			{
				WFExceptionHandler.Catch (ex);
				// Any failure, including a bad NextSteps value, blocks the merge rather than
				// letting it through.
				return false;
			}
		}
		
		
		#endregion
		
	}
}

/*
 * Works out where a workflow goes next from a model step, using the model's step links and the
 * scheme's routing rules. GetNextShape reads a step's successors and the connector between them,
 * and stores them in a Hashtable together with a router type. GetStartupSteps and IsConverged read
 * that table and ask a router built by WFFactory for the answer. Both then look past empty steps
 * and some automatic steps by calling themselves on those steps. The model and scheme GUIDs are
 * fixed at construction and shared by every call.
 */
using System;
using System.Collections;
using Raltafen.Quarofen.WF.Engine.RoutinRouter; 
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Definition;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 路由控制器，用于控制工作流引擎之间的路由控制，尤其是汇聚处的控制。
	/// </summary>
    public class RouteController
    {
        private Guid priModelGuid = Guid.Empty;
        private Guid priSchemeGuid = Guid.Empty;
        
		/// <summary>路由对象构造函数。
        /// </summary>
        /// <param name="modelGuid"></param>
        /// <param name="schemeGuid"></param>
		public RouteController(Guid modelGuid,Guid schemeGuid)
		{
		    // Both GUIDs are set only here and exposed read-only, so one controller serves a
		    // single model and scheme.
		    priModelGuid = modelGuid;
		    priSchemeGuid  = schemeGuid;
		}

		/// <summary>活动模型ID
        /// </summary>
        public Guid ModelGuid
        {
            get{return priModelGuid;}
        }

		/// <summary>活动方案GUID
        /// </summary>
        public Guid SchemeGuid
        {
            get{return priSchemeGuid;}
        }

		/// <summary>根据当前节点获取路由驱动启动的流程节点列表
		/// 若启动节点为用户操作步骤，则返回用户节点列表
		/// 若启动节点为自动活动，包括开始/终止节点，后台自动启动活动，则返回启动的自动活动节点列表
		/// </summary>
		/// <param name="appointStepID">可能会指定下一步的处理节点。</param>
        /// <param name="isPretreatment">判断是否是预处理模式。</param>
		public IList GetStartupSteps(int curStepId,ArrayList appointStepID,String formXML, bool isPretreatment)
		{ 
			// 先取到路由器
			Hashtable nextInfo = GetNextShape(curStepId);
			// The casts rely on GetNextShape always putting the TYPE and SIDE_CONNECTOR_ID keys in
			// its table, even when its lookup fails. The private overload may shrink the successor
			// list taken from that table.
			return GetStartupSteps((ERouterType)nextInfo["TYPE"],(int)nextInfo["SIDE_CONNECTOR_ID"],
				curStepId,nextInfo["SIDE_STEP_LIST"] as IList,appointStepID,formXML, isPretreatment);
        }

	    /// <summary>
		/// 根据不同的路由器，解析并返回相应的下一步处理节点
		/// 若启动节点为用户操作步骤，则返回用户节点列表
		/// 若启动节点为自动活动，包括开始/终止节点，后台自动启动活动，则返回启动的自动活动节点列表
		/// </summary>
		private IList GetStartupSteps(ERouterType routerType,int connectorID,int curStepId,IList nextSteps,ArrayList appointStepID,String formXML, bool isPretreatment)
		{
			// The router receives the current step and its successors. Its result becomes the base
			// list, and steps found further on are added to it.
			IRoutinRouter router = new WFFactory().CreateRouter(routerType,priModelGuid,priSchemeGuid,curStepId,nextSteps,connectorID,true);
            IList result = router.GetStartupSteps(appointStepID,formXML, isPretreatment);

            // ids is filled only from the router's own picks, so a step the router already
            // returned is not added again from a deeper level.
            ArrayList ids = new ArrayList();
            for(int i = 0; i < result.Count; i++)
            {
                ActivityModelStepsInfo step = result[i] as ActivityModelStepsInfo;
                ids.Add(step.ActivityModelStepId);
            }

            // j is decremented after each RemoveAt so that the element sliding into the removed
            // slot is not skipped. The removal also changes the list the caller passed in.
            for(int j = 0; j < nextSteps.Count; j ++)
            {
                ActivityModelStepsInfo step = nextSteps[j] as ActivityModelStepsInfo;
                // Only empty and automatic steps are followed on; any other step is a processing
                // step and stays as the router chose it.
                if(step.ActionName.Trim().ToLower()!="voidstep" && !step.ActionName.Trim().ToLower().Equals("autostep")) continue;//空节点不可能是处理节点
                if(step.ActionName.Trim().ToLower().Equals("autostep"))
                {
                    // Like IsConverged, the scheme row is read only when one exists; an automatic
                    // step without one is passed over.
                    IList autoSteps = ActSchemeStepAutoBLL.SelectByStepId(priSchemeGuid, step.ActivityModelStepId);
                    ActSchemeStepAutoInfo autoStep = autoSteps.Count > 0 ? autoSteps[0] as ActSchemeStepAutoInfo : null;
                    // In pretreatment mode, a visible automatic step counts as a processing step
                    // and is kept. Outside pretreatment, every automatic step that is reached here
                    // is walked through.
                    if(autoStep != null && autoStep.IsVisible && isPretreatment)
                        //如果该自动节点是处理节点
                        continue;
                }
                //经过该节点的路由判断不是可启动的处理节点的话，继续往下寻找
                nextSteps.RemoveAt(j--); //为了程序后续性能，要把不是处理节点的移除以防继续判断

                // Recurses on the successors of the skipped step, keeping the original router type
                // and connector ID. For example, if step 5 leads to empty step 7 and step 7 leads
                // to step 9, step 7 is dropped, and step 9 is added if the router returns it and
                // it is not in ids.
                IList list = ActivityModelStepsBLL.SelectNext(priModelGuid,step.ActivityModelStepId);
                IList steps=this.GetStartupSteps(routerType,connectorID,step.ActivityModelStepId,list,appointStepID,formXML, isPretreatment);
                for(int i = 0; i < steps.Count; i++)
                {
                    ActivityModelStepsInfo entity = steps[i] as ActivityModelStepsInfo;
                    if(!ids.Contains(entity.ActivityModelStepId))
                        result.Add(steps[i]);
                }
            }
            return result; 
		}

		/// <summary>级联调用，判断该节点执行后，流程是否到达汇聚状态。
		/// </summary>
		/// <param name="instanceID">其它分支单要流转到该节点时的数据对象GUID。</param>
		/// <returns></returns>
		public bool IsConverged(int instanceID,int curStepId,bool isPretreatment)
		{ 
			// Uses the same lookup as GetStartupSteps: a router built from the step's successors
			// decides convergence first.
			Hashtable nextShape = GetNextShape(curStepId);

			ERouterType	type		= (ERouterType)nextShape["TYPE"];
			IList		sideSteps	= (IList)nextShape["SIDE_STEP_LIST"];
			int		connectorID	= (int)nextShape["SIDE_CONNECTOR_ID"];
			IRoutinRouter router = new WFFactory().CreateRouter(type,priModelGuid,priSchemeGuid,curStepId,sideSteps,connectorID,true);
			bool t = router.IsConverged(instanceID, isPretreatment);
			if(!t)
			{
				// Successors are checked only when the router reports no convergence. The first
				// empty step, or the first automatic step that has a scheme row and is not visible
				// in pretreatment, ends the loop, and that step's own answer is returned.
				for(int i = 0; i < sideSteps.Count; i++)
				{
					ActivityModelStepsInfo step = sideSteps[i] as ActivityModelStepsInfo;
					switch(step.ActionName.ToLower())
					{
						case "autostep":
							IList autoSteps = ActSchemeStepAutoBLL.SelectByStepId(priSchemeGuid, step.ActivityModelStepId);
							if(autoSteps.Count > 0)
							{
								ActSchemeStepAutoInfo autoStep = autoSteps[0] as ActSchemeStepAutoInfo;
								// A break here leaves only the switch, so the loop moves on to the
								// next successor.
								if(autoStep.IsVisible && isPretreatment)
								{
									//如果该自动节点是处理节点
									break;
								}
								return IsConverged(instanceID,step.ActivityModelStepId,isPretreatment);
							}
							// An automatic step with no scheme row is passed over in the same way.
							break;
						case "voidstep":
							return IsConverged(instanceID,step.ActivityModelStepId,isPretreatment);
					}
				}
			}
			// Reached when the router found convergence, or when no successor was an empty step or
			// a walkable automatic step.
			return t;
		}

		/// <summary>获取当前节点的轮廓路由器
		/// </summary>
		/// <param name="modelGuid"></param>
		/// <param name="schemeGuid"></param>
		/// <param name="curStepId"></param>
		/// <param name="prevSteps"></param>
		private ERouterType GetPrevRouter(Guid modelGuid,Guid schemeGuid,int curStepId,IList prevSteps)
		{
			try
			{
				// Returns NOTHING when there are no predecessors. Every later path that finds no
				// matching connector or rule ends at the same result.
				if(prevSteps.Count == 0) return ERouterType.NOTHING;

				if(prevSteps.Count == 1)//只有一个前一节点，则该节点的路由一定是分支类型的
				{
					ActivityModelStepsInfo step = prevSteps[0] as ActivityModelStepsInfo;
					IList branchs = ActivityConnectorBLL.SelectBranchByPreStep(modelGuid,step.ActivityModelStepId.ToString());//获取分支连接器
					if(branchs.Count > 0)
					{
						ActivityConnectorInfo branch = branchs[0] as ActivityConnectorInfo;
						IList routins = ActSchemeRuleRoutinBLL.SelectByConnectorID(schemeGuid,branch.ActivityConnectorID);
						if(routins.Count > 0)
						{
							ActSchemeRuleRoutinInfo routin = routins[0] as ActSchemeRuleRoutinInfo;
							// The rule type is upper-cased before matching, so the lower-case
							// cases "manual" and "script" can only match a value taken from the
							// parsed rule expression.
							string routinType = routin.RoutinRuleType.ToUpper();
							
							if(routinType.Equals("OR_BRANCH")) //是判断分支，需要解释出具体是何种分支
							{
								// The ACTIVE_TYPE entry from the parsed expression replaces
								// OR_BRANCH as the value to switch on. If that entry is absent,
								// ToString throws and the catch returns NOTHING.
								Hashtable ht=RuleParseTools.ParseRuleExp(routin.RuleExp);
								routinType =ht["ACTIVE_TYPE"].ToString();	
							}
							switch(routinType)
							{
								case "AND_BRANCH":
									return ERouterType.AND_BRANCH;
								case "manual":
									return ERouterType.MANUAL_BRANCH;
								case "script":
									return ERouterType.SCRIPT_BRANCH;
							}
						}
					}
					else
					{
						// A single predecessor with no branch connector is treated as a plain
						// link.
						return ERouterType.SIMPLE_CONNECTOR;
					}
				}
				else if(prevSteps.Count > 1)//不止一个前一节点，则该节点的路由为
				{
					// With several predecessors, the merge connector is looked up by the current
					// step, not by any predecessor.
					IList merges = ActivityConnectorBLL.SelectMergeByNextStep(modelGuid,curStepId.ToString());//获取汇聚连接器
					if(merges.Count > 0)
					{
						ActivityConnectorInfo merge = merges[0] as ActivityConnectorInfo;
						IList routins = ActSchemeRuleRoutinBLL.SelectByConnectorID(schemeGuid,merge.ActivityConnectorID);
						if(routins.Count > 0)
						{
							ActSchemeRuleRoutinInfo routin = routins[0] as ActSchemeRuleRoutinInfo;
							switch(routin.RoutinRuleType.ToUpper())
							{
								case "AND_MERGE":
									return ERouterType.AND_MERGE;
								case "OR_MERGE":
									return ERouterType.OR_MERGE;
							}
						}
					}
				}
				return ERouterType.NOTHING;
			}
			catch(Exception ex)
			{
				// Any exception is reported and turned into NOTHING, so a failed lookup looks the
				// same as a step with no router.
				Raltafen.Quarofen.WF.Engine.Utility.WFExceptionHandler.Catch(ex);
				return ERouterType.NOTHING;
			}
		}

        /// <summary>获取下一节点的信息
        /// 返回  连接器，路由类型，下一节点列表，多选模式
        /// </summary>
        /// <param name="curStepId">当前节点</param>
        public Hashtable GetNextShape(int curStepId)
        {
            // The defaults are stored first so that every key exists even if a query below throws.
            // The catch returns this partly filled table.
            Hashtable ht = new Hashtable();
            ht.Add("TYPE", ERouterType.NOTHING);
            ht.Add("SIDE_CONNECTOR_ID", 0);
            ht.Add("SIDE_STEP_LIST", new ArrayList());
			
            ht.Add("SIDE_SELECT_MODE", "multi");
			ht.Add("SIDE_SELECT_COMPRISE", new System.Collections.Specialized.NameValueCollection());
			ht.Add("SIDE_SELECT_MUTEX", new System.Collections.Specialized.NameValueCollection());
			ht.Add("SIDE_SELECT_NECESSARY", new ArrayList()); //被选中、未被选中的都放在前半段，必选的放在后半段

            try
            {
                IList nexts = ActivityModelStepsBLL.SelectNext(priModelGuid,curStepId);//获取转移起来的后继节点

                ht["SIDE_STEP_LIST"] = nexts;

				// With no successors, TYPE stays NOTHING and the list is empty.
				if(nexts.Count == 0)
				{
					ht["TYPE"] = ERouterType.NOTHING;
				}
                if(nexts.Count == 1)
                {
					ActivityModelStepsInfo next = nexts[0] as ActivityModelStepsInfo;
					// With one successor, the check is whether that successor is the target of a
					// merge connector. For example, if step 9 joins two branches and its rule is
					// AND_MERGE, TYPE becomes AND_MERGE and SIDE_CONNECTOR_ID becomes that
					// connector's ID.
					IList mergers =ActivityConnectorBLL.SelectMergeByNextStep(this.priModelGuid,next.ActivityModelStepId.ToString());
					if(mergers.Count > 0)
					{
						ActivityConnectorInfo merger = mergers[0] as ActivityConnectorInfo;
						// The connector ID is kept even when no rule row matches. In that case
						// TYPE stays NOTHING.
						ht["SIDE_CONNECTOR_ID"] = merger.ActivityConnectorID;

						IList routins = ActSchemeRuleRoutinBLL.SelectByConnectorID(this.priSchemeGuid,merger.ActivityConnectorID);
						if(routins.Count > 0)
						{
							ActSchemeRuleRoutinInfo routin = routins[0] as ActSchemeRuleRoutinInfo;
							switch(routin.RoutinRuleType.ToUpper())
							{
								case "AND_MERGE":
									ht["TYPE"] = ERouterType.AND_MERGE;
									break;
								case "OR_MERGE":
									ht["TYPE"] = ERouterType.OR_MERGE;
									break;
							}
						}
					}
					else
					{
						ht["TYPE"] = ERouterType.SIMPLE_CONNECTOR;
					}
                }
                else if(nexts.Count > 1)
                {
					// Several successors mean a branch, and SchemeConnector supplies the type, the
					// select mode and the comprise, mutex and necessary sets. When it returns
					// null, all defaults stay, including TYPE NOTHING and mode "multi".
					SchemeConnector connector = SchemeConnector.GetByPrevStep(priModelGuid,priSchemeGuid,curStepId); 
					if(connector!=null)
					{
						ht["SIDE_CONNECTOR_ID"] = connector.ConnectorID;
						ht["TYPE"] =connector.RouterType;
						ht["SIDE_SELECT_MODE"] = connector.SelectMode;
						ht["SIDE_SELECT_COMPRISE"] = connector.SelectComprise;
						ht["SIDE_SELECT_MUTEX"] = connector.SelectMutex;
						ht["SIDE_SELECT_NECESSARY"] = connector.SelectNecessary;
					}
                }

                return ht;
            }
            catch(Exception ex)
            {
				Raltafen.Quarofen.WF.Engine.Utility.WFExceptionHandler.Catch(ex);
                return ht;
            }
		}
        #region 菲律宾需求要求新增
        /// <summary>
        /// 得到所有前继所有的活动节点
        /// </summary>
        /// <param name="modelStepId"></param>
        /// <returns></returns>
        public ArrayList GetAllPrevSteps(int modelStepId)
        {
            ArrayList resList = new ArrayList();
            // RouterUtility fills resList through the ref argument, starting from the given step
            // in this controller's model.
            RouterUtility.FindAllPrevSteps(this.priModelGuid, modelStepId, ref resList);
            return resList;
        }
        #endregion

    }
}

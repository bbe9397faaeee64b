/*
 * Routes a flow across a conditional connector by running each scripted rule attached to the
 * connector against the submitted form XML. It collects the model steps of every rule that
 * evaluates to true. When no rule holds, it falls back to the connector's side steps that no rule
 * names. Errors are reported and then rethrown to the caller.
 */
using System;
using System.Collections;
using Raltafen.Quarofen.ScriptEngine;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine.RoutinRouter
{
	/// <summary>
	/// 条件分支转发器
	/// </summary>
	internal class ScriptBranch: IRoutinRouter
	{
		private int priCurStepId;
		private bool priDirection;
		private int priSideConnectorId;
		private Guid priModelGuid = Guid.Empty, priSchemeGuid = Guid.Empty;
		/// <summary>
		/// Holds the candidate target steps of the connector, used only for the fallback when no
		/// rule matches.
		/// </summary>
		private IList priSideSteps = new ArrayList();  //目标步骤集合


		public ScriptBranch(Guid modelGuid, Guid schemeGuid, int curStepId, IList sideSteps, int sideConnectorId, bool direction)
		{
			priModelGuid		= modelGuid;
			priSchemeGuid		= schemeGuid;
			priCurStepId		= curStepId;
			priSideSteps		= sideSteps;
			priSideConnectorId	= sideConnectorId;
			priDirection		= direction;
		}


		public int SideConnectorId
		{
			get{return priSideConnectorId;}
		}

		public Guid ModelGuid
		{
			get{return priModelGuid;}
		}

		public Guid SchemeGuid
		{
			get{return priSchemeGuid;}
		}

		public IList SideSteps
		{
			get{return priSideSteps;}
		}

		public int CurStepId
		{
			get{return priCurStepId;}
		}

		public bool Direction
		{
			get{return priDirection;}
		}


		/// <summary>
		/// 取得回退步骤集合
		/// </summary>
		/// <param name="modelGuid"></param>
		/// <param name="modelStepId"></param>
		/// <returns></returns>
		public IList GetRetreatSteps(Guid modelGuid, int modelStepId, int instanceID)
		{
			return null;
		}


		/// <summary>
		/// 获取目标步骤
		/// </summary>
		/// <returns></returns>
		public IList GetStartupSteps(ArrayList appointStepID, string formXML, bool isPretreatment)
		{
			ArrayList list = new ArrayList();

			try
			{
				//返回与本连接线定义的规则，调用SchemeCustomRuleBLL的取规则的方法
				IList rules = ActSchemeCustomRuleBLL.SelectByConnectorID(priSchemeGuid, priSideConnectorId);

				for(int i = 0; i < rules.Count; i ++)
				{
					ActSchemeCustomRuleInfo rule = rules[i] as ActSchemeCustomRuleInfo;
				
					//执行规则逻辑
					cScriptHost scriptHost = new cScriptHost();
					// Each rule runs in a new script host, and the form XML is handed to it so
					// that the expression can test form values.
					scriptHost.ExtFormXML = formXML;

					// The result is cast to bool below, so a rule that returns anything else, or
					// nothing, makes the cast throw and ends up in the catch.
					struHostReturn sHoseturn = scriptHost.ScriptRun(rule.RuleExp);

					//返回值为真,说明表达式的条件成立，返回这个规则中对应的步骤
					if((bool)sHoseturn.RtnValue == true)
					{
						// Every true rule adds its steps, so several matching rules give several
						// targets, and two rules naming the same step add that step twice.
						list.AddRange(ActivityModelStepsBLL.SelectByStepId(priModelGuid, rule.NextStepId));
					}
				}

				//如果条件规则中没有找到合适的方向，则加入所有未被规则引用的步骤
				if(list.Count == 0)
				{
					// Example: with side steps 10, 11 and 12, and rules naming 10 and 11 that are
					// both false, the result is [12]. If every side step is named by some rule,
					// the result stays empty.
					for(int i = 0; i < priSideSteps.Count; i ++)
					{
						ActivityModelStepsInfo sysStep = priSideSteps[i] as ActivityModelStepsInfo;
						bool isExist = false;

						for(int j = 0; j < rules.Count; j ++)
						{
							int stepID = (rules[j] as ActSchemeCustomRuleInfo).NextStepId;
							if(sysStep.ActivityModelStepId == stepID)
							{
								isExist = true;
								break;
							}
						}

						if(!isExist)
							list.Add(sysStep);
					}
				}

				return list;
			}
			catch(Exception ex)
			{
				// A failure part-way through is reported and thrown on, so the flow is not routed
				// to only some of the steps.
				WFExceptionHandler.Catch(ex);
				throw;
			}
		}


		/// <summary>
		/// 判断是否已经聚合
		/// </summary>
		/// <param name="instanceID"></param>
		/// <param name="isPretreatment"></param>
		/// <returns></returns>
		public bool IsConverged(int instanceID, bool isPretreatment)
		{
			return true;
		}
	}
}

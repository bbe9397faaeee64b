namespace Raltafen.Quarofen.WF.Engine.RoutinRouter
{
	using System;
	using System.Collections;
	using Raltafen.Quarofen.ScriptEngine;
	using Raltafen.Quarofen.WF.Engine.BLL;
	using Raltafen.Quarofen.WF.Engine.Entity;
	using Raltafen.Quarofen.WF.Engine.Utility;
	using Raltafen.Quarofen.DAL;
	using System.Data.SqlClient;
	using Raltafen.Quarofen.WF.Engine;
	/// <summary>
	/// Summary description for ManualBranch.
	/// </summary>
	internal class ManualBranch:IRoutinRouter
	{
		/// <summary>
		/// Fixed at construction; no member of this class changes these fields afterwards.
		/// </summary>
		private int priCurStepId;
		private bool priDirection;
		private int priSideConnectorId;
		private System.Guid priModelGuid = System.Guid.Empty;
		private System.Guid priSchemeGuid = System.Guid.Empty;
		private IList priSideSteps = new ArrayList();
		
		public ManualBranch(System.Guid modelGuid, System.Guid schemeGuid, int curStepId, IList sideSteps, int sideConnectorId, bool direction)
		{
			this.priModelGuid = modelGuid;
			this.priSchemeGuid = schemeGuid;
			this.priCurStepId = curStepId;
			this.priSideSteps = sideSteps;
			this.priSideConnectorId = sideConnectorId;
			this.priDirection = direction;
		}
		public int SideConnectorId
		{
			get
			{
				return priSideConnectorId;
			}
		}

		public System.Guid ModelGuid
		{
			get
			{
				return this.priModelGuid;
			}
		}

		public System.Guid SchemeGuid
		{
			get
			{
				return this.priSchemeGuid;
			}
		}

		public IList SideSteps
		{
			get
			{
				return priSideSteps;
			}
		}

		public int CurStepId
		{
			get
			{
                return this.priCurStepId;
			}
		}

		public bool Direction
		{
			get
			{
                return this.priDirection;
			}
		}


        /// <summary>
        /// 获取退回边界
        /// </summary>
        /// <param name="modelGuid"></param>
        /// <param name="modelStepId"></param>
		/// <param name="instanceID"></param>
		/// <returns></returns>
		public IList GetRetreatSteps(System.Guid modelGuid, int modelStepId, int instanceID)
		{
			return null;
		}

		/// <summary>
		/// Get the Startup steps in all steps set that should be stared after 
		/// the currrent step been processed
		/// </summary>
		/// <returns></returns>
		public IList GetStartupSteps(ArrayList appointStepID, string formXML, bool isPretreatment)
		{
			IList normalSteps = new ArrayList();
			if(isPretreatment)
			{
				for(int i=0; i<priSideSteps.Count; i++)
				{
					ActivityModelStepsInfo tmpSmnt = priSideSteps[i] as ActivityModelStepsInfo;
					// Both branches trim ActionName before matching, so " autostep " is an auto step.
					switch(tmpSmnt.ActionName.Trim().ToLower())
					{
						case "voidstep": break;
						case "autostep":
							// Only the first scheme auto-setting row is read; an empty result
							// makes the indexer throw.
							IList miscList = ActSchemeStepAutoBLL.SelectByStepId(priSchemeGuid, tmpSmnt.ActivityModelStepId);
                            ActSchemeStepAutoInfo miscEntity = miscList[0] as ActSchemeStepAutoInfo;
							if(miscEntity.IsVisible)
							{
								normalSteps.Add(tmpSmnt);
							}
							break;
						default:
							normalSteps.Add(tmpSmnt);
							break;
					}		
				}
				return normalSteps;
			}
			else
			{
				for(int i=0; i<priSideSteps.Count; i++)
				{
					// Every entry must be an ActivityModelStepsInfo, otherwise the as-cast yields
					// null and the member access throws.
					ActivityModelStepsInfo tmpSmnt = priSideSteps[i] as ActivityModelStepsInfo;
					// appointStepID holds ids as strings, so step 12 matches "12" and not a boxed
					// int 12.
					if(appointStepID.Contains(tmpSmnt.ActivityModelStepId.ToString()) || tmpSmnt.ActionName.Trim().ToLower().Equals("autostep"))
					{
						normalSteps.Add(tmpSmnt);
					}	
				}
				return normalSteps;
			}
		}

		/// <summary>
		/// Every process should be called after submitting. But the instance must be finished if it returns true
		/// </summary>
		/// <returns></returns>
		public bool IsConverged(int instanceID, bool isPretreatment)
		{
			return true;
		}

	}
}

/*
 * Routes a parallel split: from the side steps reached from the current step, it returns every
 * step to activate at once, and it treats the branch as already converged. The constructor fixes
 * the model, scheme, current step, side steps, connector and direction. GetStartupSteps then
 * filters the side steps by action name and, for auto steps during pretreatment, by the scheme's
 * visibility setting.
 */
using System;
using System.Collections;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.EventUtil;

namespace Raltafen.Quarofen.WF.Engine.RoutinRouter
{
	/// <summary>
	/// 并发
	/// </summary>
    internal class AndBranch : IRoutinRouter
    {
        #region 构造函数
        /// <summary>
        /// Stores the arguments as given; sideSteps is kept by reference, so later changes to that
        /// list show up in GetStartupSteps.
        /// </summary>
        public AndBranch(
            Guid modelGuid, 
            Guid schemeGuid, 
            int curStepId,
            IList sideSteps, 
            int sideConnectorId,
            bool direction)
        {                       
            this.priModelGuid = modelGuid;
            this.priSchemeGuid = schemeGuid;
            this.priCurStepId = curStepId;
            this.priSideSteps = sideSteps;
            this.priSideConnectorId = sideConnectorId;
            this.priDirection = direction;
        }	
        #endregion
        #region 属性
        public Guid ModelGuid
        {
            get
            {
                return this.priModelGuid;
            }
        }

        public Guid SchemeGuid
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
                return this.priSideSteps;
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
        #endregion
        #region 方法
        /// <summary>
        /// 获取可回退步骤
        /// </summary>
        /// <param name="modelGuid">模型Guid</param>
        /// <param name="modelStepId">步骤Id</param>
        /// <param name="instanceID">实例Id</param>
		/// <returns>退回步骤列表</returns>
		public IList GetRetreatSteps(Guid modelGuid, int modelStepId, int instanceID)
        {
            //获取可退回到的步骤暂不支持
            return null;
        }

		/// <summary>
		/// 获取激活步骤
		/// </summary>
		/// <param name="appointStepID">指定步骤Id</param>
		/// <param name="formXML">表单数据</param>
		/// <param name="isPretreatment">是否预处理规则</param>
		/// <returns>激活步骤集合</returns>
		public IList GetStartupSteps(ArrayList appointStepID, string formXML, bool isPretreatment)
        {
            IList result = new ArrayList();
            // Only a forward direction yields steps; with direction false the method returns a new
            // empty list.
            if (priDirection)
            {
                for (int i = 0; i < priSideSteps.Count; i++)
                {
                    // Each element must be an ActivityModelStepsInfo with a non-null ActionName
                    // for the checks below to run.
                    ActivityModelStepsInfo step = priSideSteps[i] as ActivityModelStepsInfo;
                    
                    // Action names are trimmed and lower-cased, so " VoidStep " is skipped just
                    // like "voidstep".
                    if (!step.ActionName.Trim().ToLower().Equals("voidstep"))
                    {
                        if (step.ActionName.Trim().ToLower().Equals("autostep"))
                        {
                            // Outside pretreatment every auto step is activated; during
                            // pretreatment only those whose scheme auto-step row has IsVisible
                            // true are listed. Example: side steps A (plain), B (voidstep) and C
                            // (autostep, IsVisible false) give [A] with pretreatment and [A, C]
                            // without.
                            if (!isPretreatment)
                            {
                                result.Add(step);
                            }
                            else
                            {
                                // Only the first matching auto-step row is read, so the lookup
                                // must return at least one row for this scheme and step.
                                IList schemeSteps= ActSchemeStepAutoBLL.SelectByStepId(priSchemeGuid,step.ActivityModelStepId);
                                ActSchemeStepAutoInfo schemeStep = schemeSteps[0] as ActSchemeStepAutoInfo;
                                if (schemeStep.IsVisible)
                                {
                                    result.Add(step);
                                }
                                
                            }
                        }
                        else
                        {
                            result.Add(step);
                        }
                    }
                }
                return result;
            }
            else
            {
                return new ArrayList();
            }
        }

        /// <summary>
        /// 是否出口步骤已经汇聚
        /// </summary>
        /// <param name="instanceID">实例ID</param>
        /// <returns>TRUE：已经汇聚  FALSE：尚未汇聚</returns>
        public bool IsConverged(int instanceID, bool isPretreatment)
        {
            // Returns true for any instance and flag, so a parallel split never waits for
            // convergence here.
            return true;
        }
        #endregion
        #region 变量
        private int priCurStepId;
        private Guid priModelGuid = Guid.Empty;
        private Guid priSchemeGuid = Guid.Empty;
        private IList priSideSteps = new ArrayList();
        private bool priDirection;
        private int priSideConnectorId;
        #endregion

        #region IRoutinRouter 成员


        /// <summary>
        /// Read-only; the connector ID is set only through the constructor.
        /// </summary>
        public int SideConnectorId
        {
            get { return this.priSideConnectorId; }
        }

        #endregion
    }
}

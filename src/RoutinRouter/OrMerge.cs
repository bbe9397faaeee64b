/*
 * Router for an or-merge point. It holds the model, the scheme, the current step, the sibling
 * steps that lead into the same merge and the merge connector, all fixed at construction.
 * GetStartupSteps picks which sibling steps start when moving forward, dropping void steps and,
 * during pretreatment, invisible auto steps. IsConverged counts, for one instance, the open tasks
 * on any predecessor of the connector's next step, and treats the merge as reached when that count
 * is zero, or exactly one during pretreatment.
 */
using System;
using System.Collections;
using Raltafen.Quarofen.WF.Engine;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;

namespace Raltafen.Quarofen.WF.Engine.RoutinRouter
{
    /// <summary>
    /// 或者汇聚路由算法。
    /// </summary>
    internal class OrMerge : IRoutinRouter
    {
        /// <summary>
        /// 当前步骤ID号
        /// </summary>
        private int priCurStepId;

        /// <summary>
        /// 流程的流转方向，true 为向后流转 false 为 向前回退
        /// </summary>
        private bool priDirection;

        /// <summary>
        /// 等待路由分支查询条件的模型对象
        /// </summary>
        private Guid priModelGuid = Guid.Empty;

        /// <summary>
        /// 方案ID
        /// </summary>
        private Guid priSchemeGuid = Guid.Empty;

        /// <summary>
        /// 等待汇聚的步骤集
        /// </summary>
        private IList priSideSteps = new ArrayList(); 

        /// <summary>
        /// 等待路由分支连接线ID
        /// </summary>
        private int priSideConnectorId;

        /// <summary>
        /// 用来完成流程步骤或者或者汇聚的构造方法
        /// </summary>
        /// <param name="modelGuid">模型ID</param>
        /// <param name="schemeGuid">方案ID</param>
        /// <param name="curStepID">当前步骤ID</param>
        /// <param name="sideSteps">相邻分支路由到同一步骤的集合</param>
        /// <param name="sideConnectorId">连接线的ID</param>
        /// <param name="direction">true 为前进 false 为回退</param>
        public OrMerge(Guid modelGuid, Guid schemeGuid, int curStepId, 
                       IList sideSteps, int sideConnectorId, bool direction)
        {
            // The given side-step list reference replaces the empty list from the field
            // initializer.
            priModelGuid       = modelGuid;
            priSchemeGuid      = schemeGuid;
            priCurStepId       = curStepId;
            priSideSteps       = sideSteps;
            priSideConnectorId = sideConnectorId;
            priDirection       = direction;
        }

        /// <summary>
        /// 相邻分支汇聚点的连接concectorID。
        /// </summary>
        public int SideConnectorId
        {
            get { return priSideConnectorId; }
        }

        /// <summary>
        /// 当前流程模型的ID。
        /// </summary>
        public Guid ModelGuid
        {
            get { return priModelGuid; }
        }

        /// <summary>
        /// 当前流程方案ID。
        /// </summary>
        public Guid SchemeGuid
        {
            get { return priSchemeGuid; }
        }

        /// <summary>
        /// 与当前分支相关的同步步骤集。
        /// </summary>
        public IList SideSteps
        {
            get { return priSideSteps; }
        }

        /// <summary>
        /// 当前步骤ID。
        /// </summary>
        public int CurStepId
        {
            get { return priCurStepId; }
        }

        /// <summary>
        /// 流程的流转方向，true 为向后流转 false 为 向前回退。
        /// </summary>
        public bool Direction
        {
            get { return priDirection; }
        }

        /// <summary>
        /// 获取回退的初始步骤
        /// </summary>
        /// <param name="modelGuid">模型GUID</param>
        /// <param name="modelStepId">当前模型Guid</param>
        /// <param name="instanceID">流程实例ID</param>
        /// <returns></returns>
        public IList GetRetreatSteps(Guid modelGuid, int modelStepId, int instanceID)
        {
            return null;
        }

        /// <summary>
        /// 获取流程启动初始步骤。
        /// </summary>
        /// <returns>流程步骤集</returns>
        public IList GetStartupSteps(ArrayList appointStepID, string formXML, bool isPretreatment)
        {
            IList startupSteps = new ArrayList();

            // Only the forward direction starts steps; a rollback gets a new empty list.
            if (priDirection != true)
            {
                return new ArrayList();
            }

            for (int i = 0; i < priSideSteps.Count; i++)
            {
                // Side steps are read as ActivityModelStepsInfo, and action names are compared
                // trimmed and lower-cased.
                ActivityModelStepsInfo mdlStep = priSideSteps[i] as ActivityModelStepsInfo;
                // Void steps are never started.
                if (mdlStep.ActionName.Trim().ToLower().Equals("voidstep"))
                {
                    continue;
                }
                if (mdlStep.ActionName.Trim().ToLower().Equals("autostep"))
                {
                    // Outside pretreatment every auto step is started.
                    if (isPretreatment == false)
                    {
                        startupSteps.Add(mdlStep);
                    }
                    else //预处理
                    {
                        // During pretreatment the scheme's auto-step settings for this step
                        // decide: the first row's IsVisible flag keeps or drops the step.
                        IList ateps = ActSchemeStepAutoBLL.SelectByStepId(priSchemeGuid, mdlStep.ActivityModelStepId);
                        ActSchemeStepAutoInfo ateInfo = ateps[0] as ActSchemeStepAutoInfo;
                        if (ateInfo.IsVisible)
                        {
                            startupSteps.Add(mdlStep);
                        }
                    }
                }
                else
                {
                    // Every other action type is started as it is.
                    startupSteps.Add(mdlStep);                   
                }
            }

            return startupSteps;
        }

		/// <summary>
		/// 判断指定方案实例指定汇聚路由分支的下一步骤定义是否为或者汇聚点。
		/// </summary>
		/// <param name="instanceID">流程实例ID</param>
		/// <returns><b>true</b> 汇聚命中；<b>false</b> 汇聚未命中</returns>
        public bool IsConverged(int instanceID, bool isPretreatment)
		{
            try
            {
                // The connector is looked up by model and connector ID; if none is found the merge
                // counts as not reached.
                IList list = ActivityConnectorBLL.SelectByConnectorID(priModelGuid, priSideConnectorId);
                if (list.Count > 0)
                {
                    ActivityConnectorInfo connInfo = list[0] as ActivityConnectorInfo;
                    ArrayList allPreSteps = new ArrayList();
                    // NextSteps is parsed as a single step ID, and every step before it is
                    // collected into allPreSteps.
                    RouterUtility.FindAllPrevSteps(priModelGuid, int.Parse(connInfo.NextSteps), ref allPreSteps);
                    // A next step with no predecessors has nothing to wait for, so it counts as
                    // converged.
                    if (allPreSteps.Count == 0)
                        return true;
                    // Predecessor IDs are joined by commas, e.g. 3, 5 and 8 become "3,5,8", and
                    // passed as one value to the IN filter.
                    string cStr = allPreSteps[0].ToString();
                    for (int j = 1; j < allPreSteps.Count; j++)
                        cStr += "," + allPreSteps[j].ToString();
                    ISelectDataSourceFace sdf = new SelectSQL();
                    sdf.DataBaseAlias = DataSource.DS_INSTANCE;
                    sdf.SelectFromTable("ViewTaskTodoProp");
                    sdf.AddWhere("ActivityInstanceID", instanceID);
                    // TaskState 1 selects open tasks only.
                    sdf.AddWhere("TaskState", (int)1);
                    sdf.AddWhere("ActivityModelStepId", Comparison.IN, cStr);
                    int MSum = sdf.ExecuteCount();
                    // During pretreatment one open predecessor task still counts as converged;
                    // otherwise none may remain. Example: predecessors 3, 5 and 8 with one open
                    // task on 5 give MSum 1, which is true in pretreatment and false otherwise.
                    if ((isPretreatment && MSum == 1) || (!isPretreatment && MSum == 0))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // Errors are reported and read as not converged.
                WFExceptionHandler.Catch(ex);
                return false;
            }
		}
    }
}

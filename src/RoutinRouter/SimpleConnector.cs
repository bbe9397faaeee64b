/*
 * IRoutinRouter for a plain connector between steps. The constructor fixes the model, scheme,
 * current step, candidate side steps and direction. GetRetreatSteps offers a reject target only
 * when the step has exactly one predecessor and that predecessor is a void step. GetStartupSteps
 * returns the side steps that can start when direction is true: void steps are dropped, and in
 * pretreatment auto steps are kept only if their scheme marks them visible. IsConverged finds the
 * steps that come before the first side step and counts this instance's tasks in ViewTaskTodoProp
 * that sit at those steps with TaskState 1.
 */
using System;
using System.Collections;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.DAL.SQL;

namespace Raltafen.Quarofen.WF.Engine.RoutinRouter
{
    internal class SimpleConnector : IRoutinRouter
    {
        Guid priModelGuid = Guid.Empty;
        Guid priSchemeGuid = Guid.Empty;
        IList priSideSteps = new ArrayList();
        int priCurStepId;
        bool priDirection;

        public SimpleConnector(Guid modelGuid, Guid schemeGuid, int curStepId, IList sideSteps, bool direction)
        {
            priModelGuid = modelGuid;
            priSchemeGuid = schemeGuid;
            priCurStepId = curStepId;
            priSideSteps = sideSteps;
            priDirection = direction;
        }

        public Guid ModelGuid
        {
            get { return priModelGuid; }
        }

        public Guid SchemeGuid
        {
            get { return priSchemeGuid; }
        }

        public IList SideSteps
        {
            get { return priSideSteps; }
        }

        public int CurStepId
        {
            get { return priCurStepId; }
        }

        public bool Direction
        {
            get { return priDirection; }
        }

        /// <summary>
        /// 获取驳回环节集
        /// </summary>
        /// <returns></returns>
        public IList GetRetreatSteps(Guid modelGuid, int modelStepId, int instanceID)
        {
            try
            {
                // Fetches the steps that lead into modelStepId within the model.
                IList modelSteps = ActivityModelStepsBLL.SelectPrev(modelGuid, modelStepId);

                ArrayList backSteps = new ArrayList();

                // With zero predecessors, or with several, no reject target is offered and the
                // empty list is returned.
                if (modelSteps.Count == 1)
                {
                    ActivityModelStepsInfo stepInfo = modelSteps[0] as ActivityModelStepsInfo;
                    // The action name is trimmed and lower-cased before the match. For example, "
                    // VoidStep" becomes "voidstep" and the step's id is added. Start, invoke and
                    // any other step type add nothing. The list holds ints here, whereas
                    // GetStartupSteps returns step objects.
                    switch (stepInfo.ActionName.Trim().ToLower())
                    {
                        case Config.STEP_TYPE_START: break;
                        case Config.STEP_TYPE_INVOKE: break;
                        case Config.STEP_TYPE_VOID: backSteps.Add(stepInfo.ActivityModelStepId); break;
                    }
                }

                return backSteps;
            }
            catch (Exception ex)
            {
                // Any exception is handed to WFExceptionHandler and turned into an empty list, so
                // a failure looks the same as having no reject target.
                WFExceptionHandler.Catch(ex);
                return new ArrayList();
            }
        }

        public IList GetStartupSteps(ArrayList appointStepID, string formXML,bool isPretreatment)
        {
            IList result = new ArrayList();

            // When direction is false, no steps are started.
            if (priDirection == false) return result;

            for (int i = 0; i < priSideSteps.Count; i++)
            {
                // Each side step is cast with 'as', so the list is expected to hold
                // ActivityModelStepsInfo items.
                ActivityModelStepsInfo step = priSideSteps[i] as ActivityModelStepsInfo;

                // Void steps are never returned as startup steps. Names are compared trimmed and
                // lower-cased, as in GetRetreatSteps.
                if (!step.ActionName.Trim().ToLower().Equals(Config.STEP_TYPE_VOID))
                {
                    if (step.ActionName.Trim().ToLower().Equals(Config.STEP_TYPE_AUTO))
                    {
                        // In pretreatment, an auto step counts only if the scheme marks it
                        // visible. Outside pretreatment every auto step is added.
                        if (isPretreatment)
                        {
                            IList autoStep = ActSchemeStepAutoBLL.SelectByStepId(priSchemeGuid, step.ActivityModelStepId);
                            // Only the first auto record returned for the step is checked for
                            // IsVisible.
                            ActSchemeStepAutoInfo autoInfo = autoStep[0] as ActSchemeStepAutoInfo;
                            if (autoInfo.IsVisible)
                            {
                                result.Add(step);
                            }
                        }
                        else
                        {
                            result.Add(step);
                        }                        
                    }
                    else
                    {
                        // Every step type other than void and auto is added unchanged.
                        result.Add(step);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 并聚规则
        /// </summary>
        /// <param name="isPretreatment">是否预处理</param>
        /// <param name="instanceID">活动实例编号</param>
        /// <returns>是否并聚</returns>
        public bool IsConverged(int instanceID, bool isPretreatment)
        {
            // An empty side-step list is never treated as converged.
            if (priSideSteps.Count <= 0) return false;
            // Only the first side step is used as the join point, so the other side steps do not
            // affect the result.
            ActivityModelStepsInfo info = priSideSteps[0] as ActivityModelStepsInfo;
            ArrayList results = new ArrayList();
            // RouterUtility.FindAllPrevSteps fills results through the ref argument, starting from
            // the first side step's id.
            RouterUtility.FindAllPrevSteps(priModelGuid, info.ActivityModelStepId, ref results);

            // When no earlier steps are found there is nothing to wait for, so the join counts as
            // converged.
            if (results.Count == 0)
                return true;

            // Joins the step ids with commas for the IN filter. For example, results [3, 5, 8]
            // give "3,5,8".
            string param = results[0].ToString();
            for (int i = 1; i < results.Count; i++)
            {
                param += "," + results[i].ToString();
            }

            ISelectDataSourceFace select = new SelectSQL();
            // Open tasks are counted in the instance database, not in the scheme database.
            select.DataBaseAlias = DataSource.DS_INSTANCE;

            select.SelectFromTable("ViewTaskTodoProp");
            select.AddWhere("ActivityInstanceID", instanceID);
            // Only rows with TaskState 1 are counted.
            select.AddWhere("TaskState", 1);
            select.AddWhere("ActivityModelStepId", Comparison.IN, param);

            int modelStep = select.ExecuteCount();

            // && binds before ||. Pretreatment needs exactly one matching row, and normal
            // processing needs none. For example, pretreatment with a count of 1 returns true,
            // normal processing with a count of 1 returns false, and a count of 2 always returns
            // false.
            if (isPretreatment && modelStep == 1 || !isPretreatment && modelStep == 0)
                return true;

            return false;
        }
    }
}

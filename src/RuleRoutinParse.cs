/*
 * Decides how a workflow instance moves through connectors: whether a merge point may go on, and
 * which following steps start after a branch. The merge checks read the connector row from the
 * model data source, collect every step leading directly or indirectly to the connector's next
 * step through FindAllPrevSteps, and count the instance's tasks in state 1 on those steps in the
 * instance data source. The branch methods return the given next steps, the steps the caller
 * appointed, or the steps whose custom rule scripts return true against the form XML. Each method
 * that takes transactions by alias from cSqlHelper commits them in its finally block.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.DAL;
using System.Data;
using Raltafen.Quarofen.ScriptEngine;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// RuleRoutinParse 的摘要说明。
	/// </summary>
	public class RuleRoutinParse
	{
		/// <summary>
		/// All methods are static, so an instance carries no state.
		/// </summary>
		public RuleRoutinParse()
		{
		}

		/// <summary>
		/// 查找给定环节的所有前续节点包括直接相连的前续节点和间接前续。
		/// </summary>
		/// <param name="modelGuid"></param>
		/// <param name="nextStepID"></param>
		/// <param name="allPrev"></param>
		/// <returns></returns>
		private static ArrayList FindAllPrevSteps(Guid modelGuid, int nextStepID, ref ArrayList allPrev)
		{
            // Every recursive call takes its own model transaction by alias and commits it in its
            // own finally block.
            IDbTransaction localtran = cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);
            try
            {
                // Loads only the steps that lead directly into nextStepID; the loop below walks
                // further back from each of them.
                ArrayList alTranPrev = cActivityModelSteps.SelectListPrev(modelGuid, nextStepID, localtran);
                for (int i = 0; i < alTranPrev.Count; i++)
                {
                    int cTranPrev = (alTranPrev[i] as cActivityModelSteps).ActivityModelStepId;
                    // A step already in allPrev is skipped, so each id is added once and a cycle
                    // in the model ends the recursion. Example: step 5 has predecessors 3 and 4,
                    // and 3 has predecessor 1; the walk adds 3, recurses to add 1, returns, then
                    // adds 4, leaving [3, 1, 4].
                    if (!allPrev.Contains(cTranPrev))
                    {
                        allPrev.Add(cTranPrev);
                        // The recursive call fills and returns the same allPrev list, so the loop
                        // below finds every entry already present.
                        ArrayList temp = FindAllPrevSteps(modelGuid, cTranPrev, ref allPrev);
                        for (int j = 0; j < temp.Count; j++)
                        {
                            // ArrayList.Contains compares boxed ints by value, so the same step id
                            // found on two paths is still kept once.
                            if (!allPrev.Contains(temp[j])) allPrev.Add(temp[j]);
                        }
                    }
                }
                // Returns the list passed in; the callers in this class ignore the return value
                // and read allPrev.
                return allPrev;
            }catch(Exception e){
                // A failed search is reported and thrown on, so no caller judges a merge on a
                // partial list.
                WFExceptionHandler.Catch(e);
                cSqlHelper.RollbackTrans(localtran);
                throw;
            }
            finally{
                cSqlHelper.CommitTrans(localtran);
            }
        }

        /// <summary>
        /// 判断And Branch所有前续环节是否结束。由Watch Service在新建任务环节时触发isBeforeSubmit为false.SubmitTask根
        /// 据ExceptObject绕过本方法。
        /// </summary>
        /// <param name="modelGuid"></param>
        /// <param name="instanceID"></param>
        /// <param name="connectorID"></param>
        /// <param name="isBeforeSubmit"></param>
        /// <returns></returns>
        public static bool IsMergeAndReady(Guid modelGuid, int instanceID, int connectorID, bool isBeforeSubmit)
        {
            // Two transactions are needed: the connector and the step graph come from the model
            // source, the task count from the instance source.
            IDbTransaction insttrans = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
            IDbTransaction modeltrans = cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);

            try
            {
                string sql = "SELECT * FROM ActivityConnector WHERE ActivityModelGuid=@ActivityModelGuid AND ActivityConnectorID=@ActivityConnectorID";
                IDbDataParameter[] parms = new IDbDataParameter[]{ cSqlHelper.NewSqlParameter("@ActivityModelGuid", modelGuid), 
													   cSqlHelper.NewSqlParameter("@ActivityConnectorID", connectorID )
												   };

                DataSet ds = cSqlHelper.ExecuteDataset(modeltrans, CommandType.Text, sql, parms);
                // The NextSteps column of the connector row is read as a single step id; no row or
                // a non-numeric value throws, and the catch below turns that into false.
                int nextSteps = int.Parse(ds.Tables[0].Rows[0]["NextSteps"].ToString());
                ArrayList allPrev = new ArrayList();
                // The search starts from the step the connector leads to, so every step upstream
                // of it is collected, not only those on the merging branches.
                FindAllPrevSteps(modelGuid, nextSteps, ref allPrev);
                string prevID = string.Empty;
                for (int i = 0; i < allPrev.Count; i++)
                {
                    // Builds a comma-separated list of the ids, for example [3, 1, 4] becomes
                    // "3,1,4".
                    if (prevID.Length == 0) prevID += allPrev[i].ToString();
                    else prevID = prevID + "," + allPrev[i].ToString();
                }
                // The ids are written into the IN clause as text built from integer step ids,
                // while the instance id goes in as a parameter; the count covers this instance's
                // tasks in state 1 on any upstream step.
                sql = "SELECT COUNT(*) AS ActTaskCount FROM ViewTaskTodoProp WHERE ActivityInstanceID=@ActivityInstanceID AND TaskState=1 AND ActivityModelStepId in (" + prevID + ")";
                parms = new IDbDataParameter[]{ cSqlHelper.NewSqlParameter("@ActivityInstanceID", instanceID)};

                DataSet dset = cSqlHelper.ExecuteDataset(insttrans, CommandType.Text, sql, parms);
                int taskCount = Converter.ToInt32(dset.Tables[0].Rows[0]["ActTaskCount"]);
                // Before submit, the task being submitted is still counted, so a count of exactly
                // one means it is the last; after submit, the count must be zero. Example: two
                // open upstream tasks before submit give 2, so the merge waits.
                if (isBeforeSubmit && taskCount == 1) return true;
                if (!isBeforeSubmit && taskCount == 0) return true;
                return false;
            }
            catch(Exception e)
            {
                // Errors are reported and turned into false, so a failed check reads the same as a
                // merge that is not ready.
                WFExceptionHandler.Catch(e);
                return false;
            }
            finally
            {
                // Both transactions are committed whether the check succeeded or failed.
                cSqlHelper.CommitTrans(insttrans);
                cSqlHelper.CommitTrans(modeltrans);
            }
		}

        // <summary>
        // 判断Or Connetor的所有前续分支是否已经执行完毕
        // </summary>
        // <param name="InstanceID">流程实例ID</param>
        // <param name="connectorID">节点ID</param>
        // <param name="isBeforeSubmit"></param>
        // <returns>布尔型，为真说明已经execute了,可以进行or合并</returns>
        public static bool IsMergeOrReady(Guid modelGuid, int instanceID, int connectorID, bool isBeforeSubmit)
        {
            // Runs the same queries and the same test as IsMergeAndReady, so this check waits for
            // the same upstream tasks.
            IDbTransaction insttrans = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
            IDbTransaction modeltrans = cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);

            try
            {
                string sql = "SELECT * FROM ActivityConnector WHERE ActivityModelGuid=@ActivityModelGuid AND ActivityConnectorID=@ActivityConnectorID";
                IDbDataParameter[] parms = new IDbDataParameter[]{ cSqlHelper.NewSqlParameter("@ActivityModelGuid", modelGuid), 
													   cSqlHelper.NewSqlParameter("@ActivityConnectorID", connectorID )
												   };

                DataSet ds = cSqlHelper.ExecuteDataset(modeltrans, CommandType.Text, sql, parms);
                int nextSteps = int.Parse(ds.Tables[0].Rows[0]["NextSteps"].ToString());
                ArrayList allPrev = new ArrayList();
                FindAllPrevSteps(modelGuid, nextSteps, ref allPrev);
                string prevID = string.Empty;
                for (int i = 0; i < allPrev.Count; i++)
                {
                    if (prevID.Length == 0) prevID += allPrev[i].ToString();
                    else prevID = prevID + "," + allPrev[i].ToString();
                }
                sql = "SELECT COUNT(*) AS ActTaskCount FROM ViewTaskTodoProp WHERE ActivityInstanceID=@ActivityInstanceID AND TaskState=1 AND ActivityModelStepId in (" + prevID + ")";
                parms = new IDbDataParameter[]{ cSqlHelper.NewSqlParameter("@ActivityInstanceID", instanceID)};

                DataSet dset = cSqlHelper.ExecuteDataset(insttrans, CommandType.Text, sql, parms);
                int taskCount = Converter.ToInt32(dset.Tables[0].Rows[0]["ActTaskCount"]);

                // The same count rule as IsMergeAndReady: exactly one open task before submit,
                // none after.
                if (isBeforeSubmit && taskCount == 1) return true;
                if (!isBeforeSubmit && taskCount == 0) return true;
                return false;
            }
            catch(Exception e)
            {
                WFExceptionHandler.Catch(e);
                return false;
            }
            finally
            {
                cSqlHelper.CommitTrans(insttrans);
                cSqlHelper.CommitTrans(modeltrans);
            }
			
		}

        /// <summary>
        /// 投票类型的merge条件
        /// </summary>
        /// <param name="instanceID"></param>
        /// <param name="connectorID"></param>
        /// <param name="modelStepID"></param>
        /// <returns></returns>
        public static bool IsMergeVoteReady(int instanceID, int connectorID, ArrayList modelStepID)
        {
            return false;
        }


        /// <summary>
        /// and工作直接返回后续环节
        /// </summary>
        /// <param name="nextSteps"></param>
        /// <returns></returns>
        public static ArrayList GetStepsByAndBranch(ArrayList nextSteps)
        {
            // Returns the same list object, not a copy, so changes the caller makes to the result
            // also change nextSteps.
            return nextSteps;
        }

        /// <summary>
        /// or根据任务分配向导提示返回要执行的一个或多个直接后续环节
        /// </summary>
        /// <param name="nextSteps"></param>
        /// <param name="schemeGuid"></param>
        /// <returns></returns>
        public static ArrayList GetStepsByOrBranch(ArrayList nextSteps, Guid schemeGuid, ArrayList appointStepID)
        {
            IDbTransaction schemetrans = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
            IDbTransaction modeltrans = cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);

            try
            {
                // With no appointed steps, every direct next step is returned; this return still
                // passes through finally, so both transactions are committed.
                if (appointStepID.Count == 0) return nextSteps;
                ArrayList out_nextSteps = new ArrayList();
                for (int i = 0; i < appointStepID.Count; i++)
                {
                    // The scheme's model guid is looked up again on each pass, though it depends
                    // only on schemeGuid.
                    Guid modelGuid = (ActSchemeBasic.SelectList(schemeGuid, schemetrans)[0] as ActSchemeBasic).ActivityModelGuid;
                    // Each appointed id is parsed and its step row loaded from the model, in the
                    // order of appointStepID; the result is built from appointStepID alone.
                    out_nextSteps.Add(cActivityModelSteps.SelectList(modelGuid, int.Parse(appointStepID[i].ToString()), modeltrans)[0]);
                }
                return out_nextSteps;
            }
            catch(Exception e)
            {
                // Any failure, including a non-numeric id or a missing row, is reported and
                // thrown on.
                WFExceptionHandler.Catch(e);
                throw;
            }
            finally
            {
                cSqlHelper.CommitTrans(schemetrans);
                cSqlHelper.CommitTrans(modeltrans);
            }
        }


        /// <summary>
        /// 获取满足or脚本条件的节点
        /// </summary>
        /// <param name="nextSteps"></param>
        /// <param name="schemeGuid"></param>
        /// <returns></returns>
        public static ArrayList GetStepsByOrBScript(ArrayList nextSteps, Guid schemeGuid, int connectorID, String formXML)
        {
            IDbTransaction schemetrans = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
            IDbTransaction modeltrans = cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);

            try
            {
                // Loads the custom rules defined in this scheme for this connector; each rule
                // names one target step and one script expression.
                ArrayList customerRules = ActSchemeCustomRule.SelectListAll(schemeGuid, connectorID, schemetrans);

                ArrayList nextStepsByCustomRule = new ArrayList();

                for (int i = 0; i < customerRules.Count; i++)
                {
                    int nextStepId = (customerRules[i] as ActSchemeCustomRule).NextStepId;
                    string ruleExp = (customerRules[i] as ActSchemeCustomRule).RuleExp;

                    // A new script host is made for each rule, with formXML set before the
                    // expression runs, so every rule is evaluated against the submitted form.
                    cScriptHost myHost = new cScriptHost();
                    myHost.ExtFormXML = formXML;
                    struHostReturn myReturn = myHost.ScriptRun(ruleExp); 
                    // The script must return a bool; any other result throws, and the method
                    // reports it and throws it on.
                    bool boolResult = (bool)myReturn.RtnValue;
                    // A true result adds the rule's target step; several rules may add steps, and
                    // two true rules with the same target add that step twice.
                    if  (boolResult) 
                    {
                        Guid modelGuid = (ActSchemeBasic.SelectList(schemeGuid, schemetrans)[0] as ActSchemeBasic).ActivityModelGuid;
                        nextStepsByCustomRule.Add(cActivityModelSteps.SelectList(modelGuid, nextStepId, modeltrans)[0]);
                    }
                }

                // The fallback runs only when no rule returned true.
                if (nextStepsByCustomRule.Count == 0) 
                {
                    // 针对外向边也可定制脚本用来选择后续环节
                    // 在这里增加了对从表型业务通过脚本定制后续环节的支持，满足：
                    // nextSteps中有、且按照定制规则成立的环节可以进入nextStepsByCustomRule
                    for (int i=0; i<nextSteps.Count; i++)
                    {
                        // Holds the step id of the i-th direct next step, compared below with each
                        // rule's target.
                        int stepCount = (nextSteps[i] as cActivityModelSteps).ActivityModelStepId;;
                        bool hasDefinedSteps = false;
                        for (int j=0; j<customerRules.Count; j++)
                        {
                            int nextStepId = (customerRules[j] as ActSchemeCustomRule).NextStepId;
                            if (stepCount == nextStepId) 
                            {
                                hasDefinedSteps = true;
                                break;
                            };
                        }

                        // A next step with no rule at all passes through; one whose rules all
                        // returned false stays out. Example: next steps 7 and 8 with one false
                        // rule for 7 gives [8]. If every next step has a rule and none is true,
                        // the list comes back empty.
                        if (!hasDefinedSteps)
                        {
                            Guid modelGuid = (ActSchemeBasic.SelectList(schemeGuid, schemetrans)[0] as ActSchemeBasic).ActivityModelGuid;
                            nextStepsByCustomRule.Add(cActivityModelSteps.SelectList(modelGuid, stepCount, modeltrans)[0]);
                        }
                    }
                }
                return nextStepsByCustomRule;
            }
            catch(Exception e)
            {
                // Errors are reported and thrown on; the transactions are still committed in
                // finally.
                WFExceptionHandler.Catch(e);
                throw;
            }
            finally
            {
                cSqlHelper.CommitTrans(schemetrans);
                cSqlHelper.CommitTrans(modeltrans);
            }
        }
	}
}

/*
 * Runs automatic workflow steps for one instance, identified by the model, scheme and instance ids
 * fixed at construction. StartupStep reads the step's automatic-invocation settings. For the ASPX
 * type it evaluates each configured parameter through the script host and hands the address and
 * query to ExterAdapter.CallAspxPin. It then starts the step through StepDriver and raises
 * StepStartup with the step's model and scheme records. StartupTasks records a to-do entry on the
 * instance side, and FinishStep only raises StepFinish. Events go through private On* helpers that
 * skip the call when no handler is attached.
 */
namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{
    using Raltafen.Quarofen.DAL;
    using Raltafen.Quarofen.DAL.SQL;
    using Raltafen.Quarofen.ExceptionManagement;
    using Raltafen.Quarofen.ScriptEngine;
    using Raltafen.Quarofen.WF.Engine;
    using Raltafen.Quarofen.WF.Engine.BLL;
    using Raltafen.Quarofen.WF.Engine.Entity;
    using Raltafen.Quarofen.WF.Engine.EventUtil;
    using Raltafen.Quarofen.WF.Engine.Utility;
    using System;
    using System.Collections;
    using System.Data;
    using System.Threading;

    internal sealed class AutoStepDriver : IStepDriver
    {
        /// <summary>
        /// The three ids are set only in the constructor and are read by the queries, the script
        /// host and the event arguments.
        /// </summary>
        private int priInstanceID;
        private Guid priModelGuid = Guid.Empty;
        private Guid priSchemeGuid = Guid.Empty;
        private WFTimer timer = new WFTimer();

        public event FlowStartupEventHandler FlowStartup;

        public event FlowFinishEventHandler FlowFinish;

        public event StepStartupEventHandler StepStartup;

        public event StepFinishEventHandler StepFinish;

        public event SubflowStartupEventHandler SubflowStartup;

        public event SubflowFinishEventHandler SubflowFinish;

        public event SubflowCallEventHandler SubflowCall;

        public event SubflowCallbackEventHandler SubflowCallback;

        public event TaskRemovedEventHandler TaskRemoved;

        public event TaskCreatedEventHandler TaskCreated;

        /// <summary>
        /// Stores the ids only; no lookup happens until a step method is called.
        /// </summary>
        public AutoStepDriver(Guid modelGuid, Guid schemeGuid, int instanceID)
        {
            this.priModelGuid = modelGuid;
            this.priSchemeGuid = schemeGuid;
            this.priInstanceID = instanceID;
        }

        public int RollBackToStep(int modelStepID, string sourceRefenceID, string curUserID, string formXml)
        {
            return 0;
        }

        /// <summary>
        /// Returns the ids from StepDriver.StartupStep, whose first element becomes the task batch
        /// id in the StepStartup event. A failure is reported and thrown on.
        /// </summary>
        public int[] StartupStep(int modelStepID, IList bornList)
        {
            // The scheme transaction serves the two settings lookups and is committed in finally
            // on every path.
            IDbTransaction transaction = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
            try
            {
                ArrayList list = ActSchemeStepAuto.SelectListByStepID(this.priSchemeGuid, modelStepID, transaction);
                // Without an automatic-invocation row no external call is made, but the step is
                // still started below.
                if (list.Count > 0)
                {
                    // Only the first settings row counts when several exist for the step.
                    string invokeType = (list[0] as ActSchemeStepAuto).InvokeType;
                    string invokeAddress = (list[0] as ActSchemeStepAuto).InvokeAddress;
                    bool isVisible = (list[0] as ActSchemeStepAuto).IsVisible;
                    ArrayList list2 = ActSchemeStepAutoParam.SelectListByStepID(this.priSchemeGuid, modelStepID, transaction);
                    // One script host evaluates all the parameters. Its form XML and instance id
                    // are reset before each expression, so each one runs against this instance
                    // with an empty form.
                    cScriptHost host = new cScriptHost();
                    string str5 = invokeType;
                    // Only "ASPX" triggers a call; any other invoke type, including null, falls to
                    // default and does nothing.
                    switch (str5)
                    {
                        case "ASPX":
                            string str6 = string.Empty;
                            string strUrl = string.Empty;
                            // Builds a query string of the form key=value joined by "&". With
                            // params A and B evaluating to 1 and x, it becomes "A=1&B=x". Values
                            // are URL-encoded, so '&', '=' or a space stays in its value.
                            for (int i = 0; i < list2.Count; i++)
                            {
                                // The separator is added before every pair but the first, so no
                                // trailing '&' appears.
                                if (str6.Length != 0)
                                {
                                    str6 = str6 + "&";
                                }
                                str6 = str6 + (list2[i] as ActSchemeStepAutoParam).KeyName;
                                host.ExtFormXML = "";
                                host.ExtInstanceID = this.priInstanceID;
                                // ValueType selects how ValueExp is evaluated; if RtnValue is
                                // null, ToString() throws and the failure goes to the catch below.
                                struHostReturn return2 = host.ExpressionRun((list2[i] as ActSchemeStepAutoParam).ValueType, (list2[i] as ActSchemeStepAutoParam).ValueExp);
                                str6 = str6 + "=" + Uri.EscapeDataString(return2.RtnValue.ToString());
                            }
                            strUrl = invokeAddress + "?" + str6;
                            // The address and the built query string are passed as two separate
                            // arguments.
                            ExterAdapter.CallAspxPin(invokeAddress, str6);
                            break;

                        default:
                            break;
                    }
                }

                // The step is started only after any external call has returned, so a failing call
                // means the step is not started.
                int[] numArray = StepDriver.StartupStep(this.priModelGuid, modelStepID, this.priSchemeGuid, this.priInstanceID);
                // These empty records are what the event receives when a lookup below returns no
                // rows.
                ActivityModelStepsInfo info = new ActivityModelStepsInfo();
                ActSchemeStepInfo info2 = new ActSchemeStepInfo();
                IList list4 = ActivityModelStepsBLL.SelectByStepId(this.priModelGuid, modelStepID);
                if (list4.Count > 0)
                {
                    info = list4[0] as ActivityModelStepsInfo;
                }
                IList list5 = ActSchemeStepBLL.SelectByStepId(this.priSchemeGuid, modelStepID);
                if (list5.Count > 0)
                {
                    info2 = list5[0] as ActSchemeStepInfo;
                }
                // An empty array from StepDriver.StartupStep throws IndexOutOfRangeException here,
                // after the step has already been started.
                StepStartupEventArgs e = new StepStartupEventArgs(this.priModelGuid, this.priSchemeGuid, this.priInstanceID, modelStepID, numArray[0], info, info2);
                this.OnStepStartup(e);
                return numArray;
            }
            catch (Exception exception)
            {
                WFExceptionHandler.Catch(exception);
                throw;
            }
            finally
            {
                cSqlHelper.CommitTrans(transaction);
            }
        }

        /// <summary>
        /// Looks up the step preceding modelStepId and, when that step has a scheme step, adds a
        /// single to-do entry for the batch with fixed values, written as done: the steps behind an
        /// automatic step start at once and must not wait on it. Always returns an empty list.
        /// </summary>
        public ArrayList StartupTasks(int modelStepId, int taskBatchID, string curUserID, ArrayList appointUserID, bool isFirstStep, bool isSubmitCall, string formXml)
        {
            // Three separate transactions, one per database; all three are committed in finally,
            // and after an exception the to-do entry is rolled back first and the error thrown on.
            IDbTransaction trans = cSqlHelper.GetTransByAlias(DataSource.DS_SCHEME);
            IDbTransaction transaction2 = cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);
            IDbTransaction instTrans = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
            try
            {
                // Each lookup depends on the one before it: the scheme row gives the model guid,
                // the model gives the step before modelStepId, and the scheme gives that step's
                // settings. An empty result at any level skips the insert.
                ArrayList list = ActSchemeBasic.SelectList(this.priSchemeGuid, trans);
                if (list.Count > 0)
                {
                    // Only the first row from SelectListPrev is used.
                    ArrayList list2 = cActivityModelSteps.SelectListPrev((list[0] as ActSchemeBasic).ActivityModelGuid, modelStepId, transaction2);
                    if (list2.Count > 0)
                    {
                        ArrayList list3 = ActSchemeStep.SelectList(this.priSchemeGuid, (list2[0] as cActivityModelSteps).ActivityModelStepId, trans);
                        if (list3.Count > 0)
                        {
                            ActSchemeStep step = list3[0] as ActSchemeStep;
                            string workTaskFormId = string.Empty;
                            if (step.TaskFormID != null)
                            {
                                workTaskFormId = step.TaskFormID;
                            }
                            // The entry is tied only to this instance and taskBatchID; every other
                            // value is fixed, and each date argument is the current time.
                            ActInstanceTaskTodoList.Add(this.priInstanceID, taskBatchID, 1, "0", 0, DateTime.Now, DateTime.Now, DateTime.Now, 2, instTrans);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                WFExceptionHandler.Catch(exception);
                cSqlHelper.RollbackTrans(instTrans);
                throw;
            }
            finally
            {
                cSqlHelper.CommitTrans(trans);
                cSqlHelper.CommitTrans(transaction2);
                cSqlHelper.CommitTrans(instTrans);
            }
            return new ArrayList();
        }

        public void RevokeStep(int modelStepId, int taskBatchId)
        {
        }

        /// <summary>
        /// Does no database work; it only raises StepFinish with the ids passed in and those held
        /// by the driver.
        /// </summary>
        public void FinishStep(int modelStepID, int taskBatchID)
        {
            StepFinishEventArgs e = new StepFinishEventArgs(this.priModelGuid, this.priSchemeGuid, this.priInstanceID, modelStepID, taskBatchID);
            this.OnStepFinish(e);
        }

        public bool RollEnable(int modelStepId)
        {
            return false;
        }

        /// <summary>
        /// Each On* helper checks the event for null first, because invoking an event with no
        /// handlers throws NullReferenceException; the driver itself is passed as the sender.
        /// </summary>
        private void OnFlowStartup(FlowStartupEventArgs e)
        {
            if (this.FlowStartup != null)
            {
                this.FlowStartup(this, e);
            }
        }

        private void OnFlowFinish(FlowFinishEventArgs e)
        {
            if (this.FlowFinish != null)
            {
                this.FlowFinish(this, e);
            }
        }

        private void OnStepStartup(StepStartupEventArgs e)
        {
            if (this.StepStartup != null)
            {
                this.StepStartup(this, e);
            }
        }

        private void OnStepFinish(StepFinishEventArgs e)
        {
            if (this.StepFinish != null)
            {
                this.StepFinish(this, e);
            }
        }

        private void OnSubflowStartup(SubflowStartupEventArgs e)
        {
            if (this.SubflowStartup != null)
            {
                this.SubflowStartup(this, e);
            }
        }

        private void OnSubflowFinish(SubflowFinishEventArgs e)
        {
            if (this.SubflowFinish != null)
            {
                this.SubflowFinish(this, e);
            }
        }

        private void OnSubflowCall(SubflowCallEventArgs e)
        {
            if (this.SubflowCall != null)
            {
                this.SubflowCall(this, e);
            }
        }

        private void OnSubflowCallback(SubflowCallbackEventArgs e)
        {
            if (this.SubflowCallback != null)
            {
                this.SubflowCallback(this, e);
            }
        }

        private void OnTaskRemoved(TaskEventArgs e)
        {
            if (this.TaskRemoved != null)
            {
                this.TaskRemoved(this, e);
            }
        }

        private void OnTaskCreated(TaskCreatedEventArgs e)
        {
            if (this.TaskCreated != null)
            {
                this.TaskCreated(this, e);
            }
        }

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

        public int InstanceID
        {
            get
            {
                return this.priInstanceID;
            }
        }

        /// <summary>
        /// Write-only; the timer set here replaces the one created with the field.
        /// </summary>
        public WFTimer Timer
        {
            set
            {
                this.timer = value;
            }
        }
    }
}

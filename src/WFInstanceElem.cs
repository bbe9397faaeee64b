/*
 * Drives one workflow instance at one step and task batch. It records a user's action on a task,
 * asks the assignment and route controllers whether the step is complete and which way the flow
 * goes, and then starts the next steps, rolls back to earlier ones, or ends the route at the
 * model's stop step. The five identifiers given to the constructor fix the instance, step and
 * batch that every method works on, and the step and route controllers are built from them. Task
 * state changes go through the task BLL classes or direct updates on ActInstanceTaskTodoList. Each
 * change is announced through this element's own task events, while flow, step and subflow events
 * are handed straight to the step controller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System.Runtime.CompilerServices;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.EventUtil;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.WF.Engine.Common;

namespace Raltafen.Quarofen.WF.Engine
{
    /// <summary>
    /// WFInstanceElem 
    /// </summary>
    public class WFInstanceElem
    {
        #region Fields
        /// <summary>
        /// Built in the constructor from the model, scheme and instance ids. It starts, finishes,
        /// rolls back and revokes steps, and it holds the handlers for every flow, step and subflow
        /// event this class exposes.
        /// </summary>
        private StepController stepHandler;
        /// <summary>
        /// Created with no arguments, unlike the other two controllers, because every call on it
        /// here passes the scheme, step, instance and batch explicitly.
        /// </summary>
        private AssignController assignHandler = new AssignController();
        /// <summary>
        /// Built from the model and scheme only. Each call passes the instance and step, and the
        /// controller is used to test convergence and to list the steps that follow the current
        /// one.
        /// </summary>
        private RouteController routeHandler;

        /// <summary>
        /// These identifiers are set once in the constructor and are only read after that, through
        /// the public properties or directly inside the methods.
        /// </summary>
        private Guid priModelGuid = Guid.Empty;
        private Guid priSchemeGuid = Guid.Empty;
        private int priInstanceID;
        private int priModelStepId;
        private int priTaskBatchID;

        /// <summary>
        /// This default instance is replaced through the Timer setter, which also hands the new
        /// value to the step controller.
        /// </summary>
        private WFTimer timer = new WFTimer();
        /// <summary>
        /// This default set is replaced through the Resource setter. BindSet is called on it for
        /// every new task batch in Submit, RollBack and Retreat.
        /// </summary>
        private WFResourceSet resource = new WFResourceSet();
        #endregion

        #region Constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="modelGuid">模型主键</param>
        /// <param name="schemeGuid">方案主键</param>
        /// <param name="instanceID">流程实例主键</param>
        /// <param name="modelStepId">流程活动主键</param>
        /// <param name="taskBatchID">任务批次主键</param>
        public WFInstanceElem(Guid modelGuid, Guid schemeGuid, int instanceID, int modelStepId, int taskBatchID)
        {
            // The instance id goes to the step controller but not to the route controller.
            priModelGuid = modelGuid;
            priSchemeGuid = schemeGuid;
            priInstanceID = instanceID;
            priModelStepId = modelStepId;
            priTaskBatchID = taskBatchID;
            // The step controller must exist before any forwarded event accessor or the Timer
            // setter is used, since those dereference it. Building it here guarantees that.
            stepHandler = new StepController(modelGuid, schemeGuid, instanceID);
            routeHandler = new RouteController(modelGuid, schemeGuid);
        }
        #endregion

        #region Properties
        /// <summary>
        /// 模型主键
        /// </summary>
        public Guid ModelGuid
        {
            get { return priModelGuid; }
        }

        /// <summary>
        /// 方案主键
        /// </summary>
        public Guid SchemeGuid
        {
            get { return priSchemeGuid; }
        }

        /// <summary>
        /// 流程实例主键
        /// </summary>
        public int InstanceID
        {
            get { return priInstanceID; }
        }

        /// <summary>
        /// 流程活动主键
        /// </summary>
        public int ModelStepId
        {
            get { return priModelStepId; }
        }

        /// <summary>
        /// 任务批次主键
        /// </summary>
        public int TaskBatchID
        {
            get { return priTaskBatchID; }
        }

        /// <summary>
        /// 计时器
        /// </summary>
        internal WFTimer Timer
        {
            set
            {
                // Both copies are assigned together, so this element and its step controller
                // always hold the same timer.
                timer = value;
                stepHandler.Timer = value;
            }
        }

        /// <summary>
        /// 资源定义集合
        /// </summary>
        internal WFResourceSet Resource
        {
            // The setter has no getter; the value is read only through the field, when BindSet is
            // called.
            set { resource = value; }
        }
        #endregion

        #region Instance
        /// <summary>
        /// 子流程回调
        /// </summary>
        /// <param name="sourceRefenceID">业务标识</param>
        public void CallBack(string sourceRefenceID)
        {
            // Every to-do task in this batch is submitted as its own transactor, with no appointed
            // steps or users and an empty form. Errors are reported and thrown on to the caller.
            try
            {
                // The batch lookup acts as an existence check. When the instance has no such
                // batch, the list is empty and nothing is submitted.
                IList populations = ActInstanceTaskBatchBLL.SelectByBatchID(this.priInstanceID, this.priTaskBatchID);
                if (populations.Count > 0)
                {
                    ActInstanceTaskBatchInfo taskbatch = populations[0] as ActInstanceTaskBatchInfo;
                    IList taskToDolist = ActInstanceTaskTodoListBLL.SelectByBatchID(this.priInstanceID, this.priTaskBatchID);
                    for (int i = 0; i < taskToDolist.Count; i++)
                    {
                        ActInstanceTaskTodoListInfo taskTodoList = taskToDolist[i] as ActInstanceTaskTodoListInfo;
                        // Each call runs the whole Submit path with this task's transactor as the
                        // current user. In the call where the batch completion check first passes,
                        // that call finishes the step and starts the next steps.
                        this.Submit(new ArrayList(), taskTodoList.ActivityTaskID, taskTodoList.TransactorID, 
                            sourceRefenceID, new ArrayList(), "");
                    }
                }
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                // The bare throw rethrows the same exception object with its stack trace after the
                // handler has processed it, so the caller still sees the failure.
                throw;
            }
        }

        /// <summary>
        /// 任务转交方法
        /// </summary>
        /// <param name="appointStepID">指派的步骤标识集</param>
        /// <param name="taskID">任务号</param>
        /// <param name="curUserID">当前用户</param>
        /// <param name="sourceRefenceID">业务变量</param>
        /// <param name="appointUserID">指派的人员集</param>
        /// <param name="formXML">业务表单XML</param>
        public void Submit(ArrayList appointStepID, int taskID, string curUserID, string sourceRefenceID, ArrayList appointUserID, string formXML)
        {
            // Submit works in stages. It marks the task executed, then stops if the batch is still
            // incomplete, after re-dispatching countersign participants. It also stops if the flow
            // may not move forward, or if the step is not converged, in which case it finishes the
            // step first. Otherwise it finishes the step, routes, starts each next step with its
            // batches, resources and tasks, records the new current step and runs the custom
            // hooks. Any exception goes to WFExceptionHandler.Catch and is not rethrown.
            try
            {
                //绑定事件
                this.EventBinding();

                //1、执行任务
                this.FinishTask(taskID, (int)WFEnums.WFTaskState.Executed, curUserID);

                //2、判断任务分派完成
                //2.1 如未完成则为会签的参与者重新分派任务
                if (!this.assignHandler.StepCmpltCall(
                    this.priSchemeGuid, this.priModelStepId, this.priInstanceID, this.priTaskBatchID, curUserID))
                {
                    #region Create Next TASK
                    // Each element is a Hashtable with TASK_STAT and USER_ID keys. Only rows whose
                    // TASK_STAT text is "1" get tasks: for rows with user "u1" and "1" and user
                    // "u2" and "0", only u1's tasks are touched.
                    ArrayList operators = this.assignHandler.GetSubTransactor(
                        this.priSchemeGuid, this.priModelStepId, this.priInstanceID, curUserID, formXML);

                    //2.1.1为参与者分派任务
                    for (int i = 0; i < operators.Count; i++)
                    {
                        //2.1.2生成任务
                        if ((operators[i] as Hashtable)["TASK_STAT"].ToString().Equals("1"))
                        {
                            // That user's to-do rows in this batch are set to Signed and then read
                            // back, so that the events below carry the real task ids.
                            ActInstanceTaskTodoListBLL.UpdateTaskStateByTransactorID(this.priInstanceID, this.priTaskBatchID,
                                (operators[i] as Hashtable)["USER_ID"].ToString(), (int)WFEnums.WFTaskState.Signed);
                            IList taskTodoList = ActInstanceTaskTodoListBLL.
                                SelectByTransactorID(this.priInstanceID, this.priTaskBatchID, (operators[i] as Hashtable)["USER_ID"].ToString());

                            // One TaskCreated event is raised per task row. Each uses the row's
                            // own instance and batch ids but this element's model, scheme and
                            // step.
                            foreach (ActInstanceTaskTodoListInfo taskInfo in taskTodoList)
                            {
                                TaskCreatedEventArgs e1 = new TaskCreatedEventArgs(this.priModelGuid,
                                       this.priSchemeGuid, this.priModelStepId, taskInfo.ActivityInstanceID,
                                       taskInfo.ActivityTaskBatchID, taskInfo.ActivityTaskID);
                                OnTaskCreated(e1);
                            }
                        }
                    }
                    #endregion

                    // The step stays open while other participants still hold tasks. Nothing is
                    // routed and the current step is not updated.
                    return;
                }

                //2.2 前进任务
                if (this.assignHandler.ForwardFlowCall(this.priSchemeGuid,
                    this.priModelStepId, this.priInstanceID, this.priTaskBatchID, curUserID, (int)WFDirection.Forward))
                {
                    //有剥离标记直接剥离
                    if (!routeHandler.IsConverged(this.priInstanceID, this.priModelStepId, false))
                    {
                        // When the step is not converged, it is closed here but routing is
                        // skipped. No next step is started and the current step is not updated by
                        // this call.
                        this.stepHandler.FinishStep(this.priModelStepId, this.priTaskBatchID);
                        return;
                    }
                }
                else
                {
                    // When ForwardFlowCall refuses, the step is neither finished nor routed, even
                    // though the task itself was already marked executed.
                    return;
                }

                // 3、当全部任务执行完成时，当前步骤结束活动
                this.stepHandler.FinishStep(this.priModelStepId, this.priTaskBatchID);

                // 4、查找路由后的出发步骤集合
                IList startupSteps = this.routeHandler.GetStartupSteps
                    (this.priModelStepId, BuildStepId(appointStepID), formXML, false);
                // With no start-up steps the current step has already been finished. UpdateCurStep
                // and the custom hooks are then skipped.
                if (startupSteps.Count == 0)
                {
                    return;
                }

                // 4.1 写入下一活动集合
                string nextStep =
                    (startupSteps[0] as ActivityModelStepsInfo).
                    ActivityModelStepId.ToString();

                // nextStep is seeded with the first step id, and later iterations append the
                // others. For start-up steps 12 and 15 the value becomes "12,15", which
                // UpdateCurStep then writes.
                for (int i = 0; i < startupSteps.Count; i++)
                {
                    #region for loop
                    // 4.2 生成活动实例
                    #region StartUp Setp

                    int[] taskBatchs = this.stepHandler.StartupStep(
                        startupSteps[i] as ActivityModelStepsInfo, BuildBornId(appointStepID));

                    #endregion

                    // Iteration 0 is skipped because its id already seeded nextStep.
                    if (i > 0)
                    {
                        nextStep = nextStep + "," + (startupSteps[i] as ActivityModelStepsInfo).ActivityModelStepId.ToString();
                    }

                    // 4.3 为步骤参与者分派动态角色

                    //如下一步骤存在步骤已指派参与者；则分派步骤的参与者，否则为空
                    ArrayList appointUserIDs = new ArrayList();
                    // Each element of appointUserID is a Hashtable with a STEP_ID and an ArrayList
                    // under USER_ID. The loop does not break, so if two entries match the same
                    // step, the later one wins. A null list or no match leaves an empty list.
                    if (appointUserID != null)
                    {
                        for (int j = 0; j < appointUserID.Count; j++)
                        {
                            if ((appointUserID[j] as Hashtable)["STEP_ID"].
                                ToString().Equals((startupSteps[i] as ActivityModelStepsInfo).
                                ActivityModelStepId.ToString()))
                            {
                                // The cast throws InvalidCastException if USER_ID holds anything
                                // other than an ArrayList. The outer catch then takes the
                                // exception, and steps started so far stay started.
                                appointUserIDs = (ArrayList)(appointUserID[j] as Hashtable)["USER_ID"];
                            }
                        }
                    }

                    // 4.4 为步骤参与者分派任务
                    for (int j = 0; j < taskBatchs.Length; j++)
                    {
                        #region 转资源
                        // Resources are bound to each new batch before its tasks are created. One
                        // start-up step can yield several batches, and each gets its own BindSet
                        // and StartupStepTasks call.
                        this.resource.BindSet(
                        this.InstanceID, taskBatchs[j], this.SchemeGuid,
                        startupSteps[i] as ActivityModelStepsInfo, sourceRefenceID);
                        #endregion

                        #region StartUp StepTask
                        // 4.4 为步骤参与者分派任务

                        ArrayList operatora = this.stepHandler.StartupStepTasks(startupSteps[i] as ActivityModelStepsInfo, taskBatchs[j], curUserID, appointUserIDs, false, formXML);
                        #endregion
                    }
                    #endregion
                }
                // The current step is written only after every next step and its tasks have been
                // started.
                ActInstanceBasicBLL.UpdateCurStep(this.priInstanceID, nextStep);


                #region CustomExePoint
                // ExeAfter runs once for the step just finished. ExeBefore then runs for each
                // started step, in start-up order, after the current step column has been updated.
                CustomHandleParse.ExeAfter(this.priSchemeGuid, this.priModelStepId, this.priInstanceID, formXML, curUserID);
                for (int i = 0; i < startupSteps.Count; i++)
                {
                    CustomHandleParse.ExeBefore
                    (this.priSchemeGuid, (startupSteps[i] as ActivityModelStepsInfo).ActivityModelStepId, this.priInstanceID, formXML, curUserID);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Errors stop the remaining stages but are not rethrown, so a caller such as
                // CallBack continues with its next task.
                WFExceptionHandler.Catch(ex);
            }
        }

        /// <summary>
        /// 是否可以提交
        /// </summary>
        /// <param name="curUserID">当前用户</param>
        /// <returns>布尔值</returns>
        public bool IsNextEnable(string curUserID)
        {
            // 如完成并分派下一步的参与者
            if (
                this.assignHandler.StepCmpltCall(
                    this.priSchemeGuid, 
                    this.priModelStepId, 
                    this.priInstanceID, 
                    this.priTaskBatchID, 
                    curUserID) 
                &&

                // 前进任务
                this.assignHandler.ForwardFlowCall(
                    this.priSchemeGuid,
                    this.priModelStepId, 
                    this.priInstanceID, 
                    this.priTaskBatchID, 
                    curUserID, 
                    (int)WFDirection.Forward))
            {
                // The && short-circuits, so ForwardFlowCall is asked only once the batch is
                // complete. No task state is changed here. IsConverged receives true here, whereas
                // Submit passes false.
                return routeHandler.IsConverged(this.priInstanceID, this.priModelStepId, true);
            }
            else
                return false;
        }

        /// <summary>
        /// 获取方向
        /// </summary>
        /// <param name="curUserID">当前用户</param>
        /// <returns>方向int值</returns>
        public int GetDirection(string curUserID)
        {
            //如完成并分派下一步的参与者
            if (
                this.assignHandler.StepCmpltCall(
                    this.priSchemeGuid, 
                    this.priModelStepId, 
                    this.priInstanceID, 
                    this.priTaskBatchID, 
                    curUserID))
            {
                // 前进任务
                if (this.assignHandler.ForwardFlowCall(
                    this.priSchemeGuid,
                    this.priModelStepId,
                    this.priInstanceID,
                    this.priTaskBatchID,
                    curUserID,
                    (int)WFDirection.Backward))
                {
                    // The three outcomes are: batch complete and ForwardFlowCall true gives
                    // Forward; complete and false gives Backward; incomplete gives KeepClient.
                    // ForwardFlowCall is asked with WFDirection.Backward in this method.
                    return (int)WFDirection.Forward;
                }
                else
                    return (int)WFDirection.Backward;
            }
            else
                return (int)WFDirection.KeepClient;
        }

        /// <summary>
        /// 任务回退方法
        /// </summary>
        /// <param name="taskID">任务号</param>
        /// <param name="appointStepID">回退后的步骤</param>
        /// <param name="sourceRefenceID">业务标识</param>
        /// <param name="curUserID">当前用户</param>
        public void RollBack(int taskID, ArrayList appointStepID, string sourceRefenceID, string curUserID)
        {
            // The transaction is obtained on the model alias before any work is done. The finally
            // block calls CommitTrans on every exit path, including after the catch has called
            // RollbackTrans.
            IDbTransaction trans = cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);
            try
            {
                //绑定事件
                this.EventBinding();

                //1、更新任务追踪、生成任务执行记录、激发活动完成事件
                this.FinishTask(taskID, (int)WFEnums.WFTaskState.BackSend, curUserID);

                //转向
                int direction = this.GetDirection(curUserID);

                // 2、当前步骤回退设置
                //回退则创建回退前的步骤任务实例
                if (direction == (int)WFDirection.Backward)
                {
                    #region 生成回退步骤项
                    // Unlike Submit, appointStepID here holds boxed ints, and the (int) cast
                    // throws for any other element type. Steps are rolled back only when
                    // GetDirection returned Backward; Forward and KeepClient do nothing after the
                    // task is marked BackSend.
                    for (int i = 0; i < appointStepID.Count; i++)
                    {
                        // toStepIds[0] throws ArgumentOutOfRangeException when the id matches no
                        // step of this model. The catch handles it, and earlier steps in the loop
                        // stay rolled back.
                        List<ActivityModelStepsInfo> toStepIds = ActivityModelStepsBLL.SelectByStepId(this.ModelGuid, (int)appointStepID[i]);

                        //2.1 步骤环节回退
                        int taskBatchID = this.stepHandler.RollBackToStep(toStepIds[0].ActivityModelStepId, sourceRefenceID, curUserID);

                        // A batch id of 0 means RollBackToStep created no batch. In that case no
                        // resources are bound and no events are raised for that step.
                        if (taskBatchID != 0)
                        {
                            //2.2 构建资源集
                            this.resource.BindSet(
                                this.InstanceID, taskBatchID, this.SchemeGuid, toStepIds[0], sourceRefenceID);

                            //2.3 为参与者生成任务
                            IList operators = ActInstanceTaskTodoListBLL.SelectByBatchIdAndTaskState(
                                InstanceID, taskBatchID, (int)WFEnums.WFTaskState.Accepted);

                            // Only Accepted rows of the new batch are announced, each as a
                            // TaskCreated event for the target step.
                            foreach (ActInstanceTaskTodoListInfo taskInfo in operators)
                            {
                                TaskCreatedEventArgs e = new TaskCreatedEventArgs(this.priModelGuid,
                                    this.priSchemeGuid, toStepIds[0].ActivityModelStepId, 
                                    this.priInstanceID, taskBatchID, taskInfo.ActivityTaskID);
                                OnTaskCreated(e);
                            }
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
                cSqlHelper.RollbackTrans(trans);
            }
            finally
            {
                cSqlHelper.CommitTrans(trans);
            }
        }

        /// <summary>
        /// 销毁任务方法
        /// </summary>
        /// <param name="taskID">任务号</param>
        /// <param name="sourceRefenceID">业务变量</param>
        /// <param name="curUserID">当前用户</param>
        public void Retreat(int taskID, string sourceRefenceID, string curUserID)
        {
            // Unlike Submit and RollBack, Retreat does not call EventBinding. Tasks created by the
            // step controller during it reach this element's TaskCreated handlers only if an
            // earlier call bound them.
            IDbTransaction trans = cSqlHelper.GetTransByAlias(DataSource.DS_MODEL);
            try
            {
                //1、更新任务追踪、生成任务执行记录、激发活动完成事件
                this.FinishTask(taskID, (int)WFEnums.WFTaskState.BackSend, curUserID);

                // 2、判断任务完成，进行下一步骤的回退方向判断
                // 2.1 如完成 前进任务
                if (this.assignHandler.StepCmpltCall(this.priSchemeGuid, this.priModelStepId, this.priInstanceID, this.priTaskBatchID, curUserID))
                {
                    // When ForwardFlowCall returns true, nothing more happens. Only a false answer
                    // sends the flow back to every previous step.
                    if (this.assignHandler.ForwardFlowCall(this.priSchemeGuid, this.priModelStepId, this.priInstanceID, this.priTaskBatchID, curUserID, (int)WFDirection.Backward))
                    {
                    }
                    else
                    {
                        #region 生成回退任务
                        // Every step returned as previous to the current one is rolled back, so a
                        // step reached from two branches sends work back to both.
                        List<ActivityModelStepsInfo> toSteps = ActivityModelStepsBLL.SelectPrev(this.priModelGuid, this.priModelStepId);
                        for (int i = 0; i < toSteps.Count; i++)
                        {
                            // 2.2.1 回退
                            int taskBatchID = this.stepHandler.RollBackToStep(
                                toSteps[i].ActivityModelStepId, sourceRefenceID, curUserID);
                            // As in RollBack, a zero batch id means nothing was created for that
                            // step, and it is skipped.
                            if (taskBatchID != 0)
                            {
                                // 2.2.2 构建资源集
                                this.resource.BindSet(
                                    this.InstanceID, taskBatchID, this.SchemeGuid, toSteps[i], sourceRefenceID);

                                // 2.2.3 为参与者生成任务
                                IList operators = ActInstanceTaskTodoListBLL.SelectByBatchIdAndTaskState(
                                    InstanceID, taskBatchID, (int)WFEnums.WFTaskState.Accepted);

                                foreach (ActInstanceTaskTodoListInfo taskInfo in operators)
                                {
                                    TaskCreatedEventArgs e = new TaskCreatedEventArgs(this.priModelGuid,
                                        this.priSchemeGuid, toSteps[i].ActivityModelStepId,
                                        this.priInstanceID, taskBatchID, taskInfo.ActivityTaskID);
                                    OnTaskCreated(e);
                                }
                            }
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
                cSqlHelper.RollbackTrans(trans);
                // The return leaves the method after the rollback, but the finally block still
                // runs.
                return;
            }
            finally
            {
                cSqlHelper.CommitTrans(trans);
            }
        }

        /// <summary>
        /// 指派任务
        /// </summary>
        /// <param name="taskID">任务号</param>
        public void HoldTask(int taskID)
        {
            try
            {
                // Only the exclusive rule has any effect. Under other rule types HoldTask changes
                // nothing and raises no event.
                ArrayList assignRuleType = this.assignHandler.GetAssignRuleType(this.priSchemeGuid, this.priModelStepId);

                //独占规则
                if (assignRuleType.Contains("EXCLUSIVE_ASSIGN_RULE"))
                {
                    // The claimed task is set to Accepted first. The second update then excludes
                    // it by task id, so the two updates cannot conflict.
                    IUpdateDataSourceFace sql = new UpdateSQL("ActInstanceTaskTodoList");
                    sql.DataBaseAlias = DataSource.DS_INSTANCE;
                    sql.AddWhere("ActivityInstanceID", this.priInstanceID);
                    sql.AddWhere("ActivityTaskBatchID", this.priTaskBatchID);
                    sql.AddWhere("ActivityTaskID", taskID);
                    sql.AddFieldValue("TaskState", (int)WFEnums.WFTaskState.Accepted);
                    sql.ExecuteNonQuery();

                    // The other tasks of the batch that are still Accepted are parked as Pending.
                    // For tasks 7 (claimed), 8 (Accepted) and 9 (Executed), only 8 becomes
                    // Pending.
                    IUpdateDataSourceFace sql1 = new UpdateSQL("ActInstanceTaskTodoList");
                    sql1.DataBaseAlias = DataSource.DS_INSTANCE;
                    sql1.AddWhere("ActivityInstanceID", this.priInstanceID);
                    sql1.AddWhere("ActivityTaskBatchID", this.priTaskBatchID);
                    sql1.AddWhere("ActivityTaskID", Comparison.NotEqual, taskID);
                    sql1.AddWhere("TaskState", (int)WFEnums.WFTaskState.Accepted);
                    sql1.AddFieldValue("TaskState", (int)WFEnums.WFTaskState.Pending);
                    sql1.ExecuteNonQuery();

                    // A single TaskActivated event is raised, for the claimed task. The tasks
                    // parked as Pending raise no event here.
                    TaskEventArgs e = new TaskEventArgs(priInstanceID, priTaskBatchID, taskID);
                    OnTaskActivated(e);
                }
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
            }
        }

        /// <summary>
        /// 步骤撤回
        /// </summary>
        /// <param name="revokeStepId">撤回的步骤集合</param>
        public void Revoke(int curTaskId, int[] revokeStepId)
        {
            // Revoke has no exception handling, so failures reach the caller. For each revoked
            // step, every batch of this instance is revoked only if it still has Accepted or
            // Pending tasks.
            for (int i = 0; i < revokeStepId.Length; i++)
            {
                IList taskBatch = ActInstanceTaskBatchBLL.SelectByStepId(this.priInstanceID, revokeStepId[i]);
                foreach (ActInstanceTaskBatchInfo taskBatchInfo in taskBatch)
                {
                    IList taskToDolist = ActInstanceTaskTodoListBLL.SelectByBatchIdAndTaskState(
                        this.priInstanceID, 
                        taskBatchInfo.ActivityTaskBatchID, 
                        (int)WFEnums.WFTaskState.Accepted, 
                        (int)WFEnums.WFTaskState.Pending);

                    if (taskToDolist.Count > 0)
                    {
                        this.stepHandler.RevokeStep(revokeStepId[i], taskBatchInfo.ActivityTaskBatchID);
                    }
                }
            }
            //撤回本条任务
            ActInstanceTaskTodoListBLL.UpdateTaskStateByTaskID(priInstanceID, priTaskBatchID, curTaskId, (int)WFEnums.WFTaskState.Accepted);

            // After the current task is set back to Accepted, it is announced again through
            // TaskCreated with this element's own model, scheme, step, instance and batch ids.
            TaskCreatedEventArgs e = new TaskCreatedEventArgs(priModelGuid, priSchemeGuid, priModelStepId, priInstanceID, priTaskBatchID, curTaskId);
            OnTaskCreated(e);
        }

        /// <summary>
        /// 释放任务
        /// </summary>
        public void Release()
        {
            try
            {
                // The Pending rows are read before the update because afterwards they are Accepted
                // and this query would return none. Their ids are needed for the events below.
                IList pendings = ActInstanceTaskTodoListBLL.SelectByBatchIdAndTaskState(this.priInstanceID, this.priTaskBatchID, (int)WFEnums.WFTaskState.Pending);
                IUpdateDataSourceFace sql = new UpdateSQL("ActInstanceTaskTodoList");
                sql.DataBaseAlias = DataSource.DS_INSTANCE;
                sql.AddWhere("ActivityInstanceID", this.priInstanceID);
                sql.AddWhere("ActivityTaskBatchID", this.priTaskBatchID);
                sql.AddWhere("TaskState", (int)WFEnums.WFTaskState.Pending);
                sql.AddFieldValue("TaskState", (int)WFEnums.WFTaskState.Accepted);
                sql.ExecuteNonQuery();

                // One TaskPending event is raised per task that was Pending, even though its
                // stored state is now Accepted.
                foreach (ActInstanceTaskTodoListInfo pending in pendings)
                {
                    TaskEventArgs e = new TaskEventArgs(priInstanceID, priTaskBatchID, pending.ActivityTaskID); 
                    OnTaskPending(e);
                }
            }
            catch (Exception ex)
            {
                WFExceptionHandler.Catch(ex);
            }
        }

        /// <summary>
        /// 路由终止 
        /// </summary>
        /// <param name="taskId">任务主键</param>
        /// <param name="curUserId">当前用户</param>
        public void RouteEnd(int taskId, string curUserId)
        {
            // RouteEnd has no exception handling. The current task is marked executed even when
            // the model has no stop step, in which case nothing else happens.
            this.FinishTask(taskId, (int)WFEnums.WFTaskState.Executed, curUserId);

            //1.1 获取停止步骤
            ISelectDataSourceFace selectSql = new SelectSQL();
            selectSql.DataBaseAlias = DataSource.DS_MODEL;
            ((ISelectSQL)selectSql).SelectFromTable("ActivityModelSteps");
            ((ISelectSQL)selectSql).SelectColumns(new string[] { "ActivityModelStepId" });
            selectSql.AddWhere("ActivityModelGuid", priModelGuid);
            // The stop step is the model step whose ActionName is "StopStep". If several match,
            // only the first returned row is used.
            selectSql.AddWhere("ActionName", "StopStep");

            DataSet stopStep = selectSql.ExecuteDataSet();

            if (stopStep.Tables[0].Rows.Count > 0)
            {
                DataRow stopStepRow = stopStep.Tables[0].Rows[0];

                int stopStepId = Converter.ToInt32(stopStepRow["ActivityModelStepId"]);

                //1.2 获取全部待办的任务批次
                ISelectDataSourceFace selOtherBatch = new SelectSQL();
                selOtherBatch.DataBaseAlias = DataSource.DS_INSTANCE;
                ((ISelectSQL)selOtherBatch).SelectFromTable("ActInstanceTaskTodoList");
                ((ISelectSQL)selOtherBatch).SelectColumns(new string[] { "ActivityInstanceID", "ActivityTaskBatchID", "ActivityTaskID" });

                // No batch filter is added, so Accepted or Pending to-do rows from every batch of
                // this instance are selected.
                selOtherBatch.AddWhere("ActivityInstanceID", Comparison.Equals, this.priInstanceID);
                WhereClause clause = selOtherBatch.AddWhere("TaskState", Comparison.Equals, (int)WFEnums.WFTaskState.Accepted);
                clause.AddClause(LgOperator.Or, "TaskState", Comparison.Equals, (int)WFEnums.WFTaskState.Pending);

                DataSet sets = selOtherBatch.ExecuteDataSet();

                //1.3 激发任务被移除事件
                foreach (DataRow drow in sets.Tables[0].Rows)
                {
                    // Each event carries the row's own instance, batch and task ids, so tasks of
                    // other batches are reported too. All removal events are raised before the
                    // states are overwritten below.
                    TaskEventArgs e = new TaskEventArgs(Converter.ToInt32(drow["ActivityInstanceID"]), Converter.ToInt32(drow["ActivityTaskBatchID"]),
                        Converter.ToInt32(drow["ActivityTaskID"]));

                    OnTaskRemoved(e);
                }

                //1.4 更新任务状态
                ActInstanceTaskTodoListBLL.UpdateTaskStateByInstanceID(this.priInstanceID, (int)WFEnums.WFTaskState.Executed);

                //1.5 重启停止步骤
                List<ActivityModelStepsInfo> list = ActivityModelStepsBLL.SelectByStepId(priModelGuid, stopStepId);

                // The stop step is started with an empty born-id list. list[0] throws if the stop
                // step id no longer selects a step.
                stepHandler.StartupStep(list[0], new ArrayList());
            }
        }
        #endregion

        #region Help

        /// <summary>
        /// 任务完成方法：同体会关系保持
        /// </summary>
        /// <param name="taskID">任务标识</param>
        /// <param name="taskState">任务状态</param>
        /// <param name="curUserID">当前用户</param>
        private void FinishTask(int taskID, int taskState, string curUserID)
        {
            // Errors here are handled and not rethrown, so the calling method goes on to its
            // completion checks even if finishing the task failed.
            try
            {
                ActInstanceTaskTodoListBLL.Finish(priInstanceID, priTaskBatchID, taskID, taskState);
                TaskExecutedEventArgs e = new TaskExecutedEventArgs(priInstanceID, priTaskBatchID, taskID, curUserID);
                // TaskExecuted fires right after the to-do row is finished, before the done record
                // is written.
                OnTaskExecuted(e);

                // The to-do row supplies the EntityID for the done record. ibl1[0] throws when the
                // row is missing, and the catch then takes the exception.
                IList ibl1 = ActInstanceTaskTodoListBLL.SelectByTaskID(priInstanceID, priTaskBatchID, taskID);
                IList populations = ActInstanceTaskHaveDoneBLL.SelectByTaskID(this.priInstanceID, this.priTaskBatchID, taskID);
                // A done record is added only once per task, so finishing the same task again does
                // not add a second one. The record is always stored as Completed, whether the task
                // state passed in was Executed or BackSend.
                if (populations.Count == 0)
                {
                    ActInstanceTaskHaveDoneBLL.Add(
                        this.priInstanceID,
                        this.priTaskBatchID,
                        taskID,
                        curUserID,
                        (ibl1[0] as ActInstanceTaskTodoListInfo).EntityID,
                        DateTime.Now,
                        (int)WFEnums.WFTaskState.Completed, null);
                }
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
            }
        }

        /// <summary>
        /// 任务标记，暂定连入Token中
        /// </summary>
        /// <param name="stepTokens">连入步骤及标记</param>
        /// <returns>连入的步骤</returns>
        private ArrayList BuildStepId(ArrayList stepTokens)
        {
            // Keeps the part of each token before the first '|', without duplicates and in
            // first-seen order. For {"12|A", "12|B", "15"} the result is {"12", "15"}. Elements
            // that are not strings throw InvalidCastException in the foreach.
            ArrayList toStepId = new ArrayList();
            foreach (string s in stepTokens)
            {
                string stepId = s.Split('|')[0];
                if (!toStepId.Contains(stepId))
                {
                    toStepId.Add(stepId);
                }
            }
            return toStepId;
        }

        /// <summary>
        /// 任务批次标记，暂定连入token中
        /// </summary>
        /// <param name="stepTokens">连入步骤及标记</param>
        /// <returns>连入的步骤</returns>
        private ArrayList BuildBornId(ArrayList stepTokens)
        {
            // Keeps the part after the first '|', without duplicates. Tokens without '|'
            // contribute nothing. For {"12|A", "12|B", "15", "16|A"} the result is {"A", "B"}.
            ArrayList stepTokenId = new ArrayList();
            foreach (string s in stepTokens)
            {
                string[] stepToken = s.Split('|');
                if (stepToken.Length > 1)
                {
                    if (!stepTokenId.Contains(stepToken[1]))
                    {
                        stepTokenId.Add(stepToken[1]);
                    }
                }
            }
            return stepTokenId;
        }
        #endregion

        #region Events
        /// <summary>
        /// 绑定任务事件
        /// </summary>
        private void EventBinding()
        {
            // Removed first, so that a second call on the same element does not add it twice.
            this.stepHandler.TaskCreated -= _taskCreated;
            // The delegate subscribed is the value of _taskCreated at this moment. Handlers added
            // to TaskCreated later reach the step controller only after the next EventBinding
            // call. When _taskCreated is null, nothing is subscribed.
            this.stepHandler.TaskCreated += _taskCreated;
        }

        #region StepTask Group

        /// <summary>
        /// 转发流程启动事件
        /// </summary>
        public event FlowStartupEventHandler FlowStartup
        {
            // These accessors store the handlers on the step controller, not on this element, so
            // they take effect without any EventBinding call.
            add { this.stepHandler.FlowStartup += value; }
            remove { this.stepHandler.FlowStartup -= value; }
        }

        /// <summary>
        /// 转发流程结束事件
        /// </summary>
        public event FlowFinishEventHandler FlowFinish
        {
            add { this.stepHandler.FlowFinish += value; }
            remove { this.stepHandler.FlowFinish -= value; }
        }

        /// <summary>
        /// 转发步骤启动事件
        /// </summary>
        public event StepStartupEventHandler StepStartup
        {
            add { this.stepHandler.StepStartup += value; }
            remove { this.stepHandler.StepStartup -= value; }
        }

        /// <summary>
        /// 转发步骤结束事件
        /// </summary>
        public event StepFinishEventHandler StepFinish
        {
            add { this.stepHandler.StepFinish += value; }
            remove { this.stepHandler.StepFinish -= value; }
        }

        /// <summary>
        /// 转发子流程结束事件
        /// </summary>
        public event SubflowFinishEventHandler SubflowFinish
        {
            // The subflow events follow the same pattern: subscribing here subscribes directly on
            // the step controller.
            add { this.stepHandler.SubflowFinish += value; }
            remove { this.stepHandler.SubflowFinish -= value; }
        }

        /// <summary>
        /// 转发子流程启动事件
        /// </summary>
        public event SubflowStartupEventHandler SubflowStartup
        {
            add { this.stepHandler.SubflowStartup += value; }
            remove { this.stepHandler.SubflowStartup -= value; }
        }

        /// <summary>
        /// 转发子流程调用事件
        /// </summary>
        public event SubflowCallEventHandler SubflowCall
        {
            add { this.stepHandler.SubflowCall += value; }
            remove { this.stepHandler.SubflowCall -= value; }
        }

        /// <summary>
        /// 转发子流程回调事件
        /// </summary>
        public event SubflowCallbackEventHandler SubflowCallback
        {
            add { this.stepHandler.SubflowCallback += value; }
            remove { this.stepHandler.SubflowCallback -= value; }
        }

        /// <summary>
        /// 任务创建事件
        /// </summary>
        private TaskCreatedEventHandler _taskCreated;

        /// <summary>
        /// 转发创建任务事件
        /// </summary>
        public event TaskCreatedEventHandler TaskCreated
        {
            // Synchronized on an instance accessor locks the element itself, so concurrent adds
            // and removes on _taskCreated are serialized.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _taskCreated += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _taskCreated -= value; }
        }

        /// <summary>
        /// 激发创建任务事件
        /// </summary>
        /// <param name="e">任务创建事件参数</param>
        protected virtual void OnTaskCreated(TaskCreatedEventArgs e)
        {
            // With no subscribers, raising is skipped. Handlers receive this element as sender.
            if (_taskCreated != null)
            {
                _taskCreated(this, e);
            }
        }

        /// <summary>
        /// 任务移除事件
        /// </summary>
        private event TaskRemovedEventHandler PrivateTaskRemoved;

        /// <summary>
        /// 转发移除任务事件
        /// </summary>
        public event TaskRemovedEventHandler TaskRemoved
        {
            // Each handler is registered both on the step controller and on PrivateTaskRemoved.
            // Removals raised by the step controller and those raised by RouteEnd therefore reach
            // the same handler.
            add
            {
                this.stepHandler.TaskRemoved += value;
                this.PrivateTaskRemoved += value;
            }
            remove
            {
                this.stepHandler.TaskRemoved -= value;
                this.PrivateTaskRemoved -= value;
            }
        }


        /// <summary>
        /// 激发移除任务事件
        /// </summary>
        /// <param name="e">任务事件参数</param>
        protected virtual void OnTaskRemoved(TaskEventArgs e)
        {
            // PrivateTaskRemoved is raised only from this class, in RouteEnd.
            if (PrivateTaskRemoved != null)
            {
                PrivateTaskRemoved(this, e);
            }
        }

        /// <summary>
        /// 任务激活事件
        /// </summary>
        private TaskActivatedEventHandler _taskActivated;

        /// <summary>
        /// 转发任务启用事件
        /// </summary>
        public event TaskActivatedEventHandler TaskActivated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _taskActivated += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _taskActivated -= value; }
        }

        /// <summary>
        /// 激发任务启用事件
        /// </summary>
        /// <param name="e">任务事件参数</param>
        protected virtual void OnTaskActivated(TaskEventArgs e)
        {
            // TaskActivated is raised only by HoldTask, under the exclusive rule.
            if (_taskActivated != null)
            {
                _taskActivated(this, e);
            }
        }

        /// <summary>
        /// 任务放下事件
        /// </summary>
        private TaskPendingEventHandler _taskPending;

        /// <summary>
        /// 转发任务放下事件
        /// </summary>
        public event TaskPendingEventHandler TaskPending
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _taskPending += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _taskPending -= value; }
        }

        /// <summary>
        /// 激发任务放下事件
        /// </summary>
        /// <param name="e">任务事件参数</param>
        protected virtual void OnTaskPending(TaskEventArgs e)
        {
            // TaskPending is raised only by Release, once per task that was Pending.
            if (_taskPending != null)
            {
                _taskPending(this, e);
            }
        }

        /// <summary>
        /// 任务完成事件
        /// </summary>
        private TaskExecutedEventHandler _taskExecuted;

        /// <summary>
        /// 转发执行任务事件
        /// </summary>
        public event TaskExecutedEventHandler TaskExecuted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _taskExecuted += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _taskExecuted -= value; }
        }

        /// <summary>
        /// 激发执行任务事件
        /// </summary>
        /// <param name="e">任务执行事件参数</param>
        protected virtual void OnTaskExecuted(TaskExecutedEventArgs e)
        {
            // TaskExecuted is raised by FinishTask, which Submit, RollBack, Retreat and RouteEnd
            // each call first.
            if (_taskExecuted != null)
            {
                _taskExecuted(this, e);
            }
        }
        #endregion
        #endregion
    }
}
